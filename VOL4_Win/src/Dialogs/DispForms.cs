/*
 * Holds two JDlgBase dialogs: a display-settings form that edits the vdsp and vdsp2 copies through
 * getter/setter pairs, and a read-only table of earthwork totals per work zone. MainForm exposes
 * its zone and haul-group toolbar combos so the settings form can list their items and clear the
 * zone selection. The totals table switches mf.vdsp.kno to each zone in turn, calls kouku_cal for
 * that zone and restores the original kno afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VOL4_Win
{
    public partial class MainForm
    {
        // 表示設定ダイアログが項目を並べる画面上部の工区・運土グループコンボ
        public ToolStripComboBox KoukuCombo { get { return ComboKouku; } }
        public ToolStripComboBox UndoCombo { get { return ComboUndo; } }
    }

    //--------------------------------------------------
    // 表示設定（vdsp: 表示データ・線の表示・工区・運土グループ、vdsp2: 背景図の表示）
    //--------------------------------------------------
    public class DispOptionForms : JDlgBase
    {
        public Misc.dspinf vdsp = new Misc.dspinf();
        public Misc.haiinf vdsp2 = new Misc.haiinf();

        // 表示データ（mdsp_dat と同じ区分: 1 つだけ有効）
        static readonly string[] dnm = { "格子点", "メッシュ土量(運土前)", "メッシュ土量(運土後)", "ブロック土量(運土前)", "ブロック土量(運土後)",
            "メッシュ内運土", "ブロック内運土", "手動運土", "自動運土", "コンター図" };

        int Data()
        {
            // The array order matches dnm, so the index of a nonzero switch is its dnm entry.
            int[] v = { vdsp.khsw, vdsp.mvsw, vdsp.mvvsw, vdsp.bvsw, vdsp.bvvsw, vdsp.mtsw, vdsp.btsw, vdsp.stsw, vdsp.atsw, vdsp.c };
            // Returns the first nonzero switch, or -1 when all are zero; for example, only bvsw =
            // 2 gives 3.
            return Array.FindIndex(v, x => x != 0);
        }

        void SetData(int k)
        {
            // All ten switches are cleared so exactly one is on afterwards; a k outside 0-9 leaves
            // none on.
            vdsp.khsw = vdsp.mvsw = vdsp.mvvsw = vdsp.bvsw = vdsp.bvvsw = vdsp.mtsw = vdsp.btsw = vdsp.stsw = vdsp.atsw = vdsp.c = 0;
            // Mesh and block volumes take 2 when numbers are shown. For example, pnsw = 1 with k =
            // 3 gives bvsw = 2, and every other kind always takes 1.
            int n = vdsp.pnsw == 1 ? 2 : 1;     // 土量は番号表示なら 2
            switch (k)
            {
                case 0: vdsp.khsw = 1; break;
                case 1: vdsp.mvsw = n; break;
                case 2: vdsp.mvvsw = 1; break;
                case 3: vdsp.bvsw = n; break;
                case 4: vdsp.bvvsw = 1; break;
                case 5: vdsp.mtsw = 1; break;
                case 6: vdsp.btsw = 1; break;
                case 7: vdsp.stsw = 1; break;
                case 8: vdsp.atsw = 1; break;
                case 9: vdsp.c = 1; break;
            }
        }

        public DispOptionForms(MainForm owner) : base(owner, "表示設定")
        {
            Group("表示データ");
            Chk("pnsw", "番号表示", () => vdsp.pnsw, v => vdsp.pnsw = v);
            Sel("data", "表示データ", dnm, Data, SetData);    // pnsw の後に格納
            // 工区・運土グループは画面上部のコンボの項目番号（呼出し側がその番号を選び直す）。
            // 工区コンボは一旦選択を外すので、選び直しで必ず ComboKouku_SelectedIndexChanged が kno を工区番号に戻す
            var ck = new List<string>();
            foreach (object o in owner.KoukuCombo.Items) ck.Add(o.ToString());
            // k0 is read now, before any setter clears the combo selection.
            int k0 = owner.KoukuCombo.SelectedIndex;
            Sel("kno", "工区", ck.ToArray(), () => k0, v => { vdsp.kno = v; owner.KoukuCombo.SelectedIndex = -1; });
            // The haul-group row appears only when the combo has items.
            if (owner.UndoCombo.Items.Count > 0)
            {
                var cu = new List<string>();
                foreach (object o in owner.UndoCombo.Items) cu.Add(o.ToString());
                Sel("stgrp", "運土グループ", cu.ToArray(), () => vdsp.stgrp, v => vdsp.stgrp = v);
            }
            Group("線・点の表示");
            Chk("ksline", "格子線", () => vdsp.ksline, v => vdsp.ksline = v);
            Chk("mvline", "メッシュ線", () => vdsp.mvline, v => vdsp.mvline = v);
            Chk("bvline", "ブロック線", () => vdsp.bvline, v => vdsp.bvline = v);
            Chk("kkline", "工区境界", () => vdsp.kkline, v => vdsp.kkline = v);
            Chk("pkline", "計画点・計画線", () => vdsp.pkline, v => vdsp.pkline = v);
            Chk("sgline", "障害物", () => vdsp.sgline, v => vdsp.sgline = v);
            Chk("ukpnt", "迂回点", () => vdsp.ukpnt, v => vdsp.ukpnt = v);
            Chk("drwfrm", "図面枠", () => vdsp.drwfrm, v => vdsp.drwfrm = v);
            Group("背景図");
            Chk("ggsw", "現況の背景図", () => vdsp2.ggsw, v => vdsp2.ggsw = v);
            Chk("kksw", "計画の背景図", () => vdsp2.kksw, v => vdsp2.kksw = v);
        }
    }

    //--------------------------------------------------
    // 土量集計表（kouku_cal の工区別合計）
    //--------------------------------------------------
    public class SumForm : JDlgBase
    {
        public string vpath = "";
        public string dpath = "";

        public SumForm(MainForm owner) : base(owner, "土量集計表", false)
        {
            var g = Grid("sum", "工区別土量", 860, 300, false, "工区", "#面積", "#切土量", "#盛土量", "#切土量(切土変化率)", "#盛土量(切土変化率)", "#切土量(盛土変化率)", "#盛土量(盛土変化率)");
            g.ReadOnly = true;
            Bind(() =>
            {
                // 工区が無ければ全体、あれば工区毎（kouku_cal は vdsp.kno の工区だけを集計する）
                var kl = new List<int>();
                // Zone numbers are collected from the pn of each point in mf.vkkg, without
                // duplicates and in first-seen order; pn <= 0 is ignored.
                foreach (ptdata k in mf.vkkg)
                {
                    if (k.pn > 0 && !kl.Contains(k.pn)) kl.Add(k.pn);
                }
                // With no zones, a single pass with kno 0 is labelled 全体.
                if (kl.Count == 0) kl.Add(0);
                int kno = mf.vdsp.kno;
                double[] t = new double[7];
                foreach (int k in kl)
                {
                    double c1, b1, c2, b2, c3, b3, a;
                    mf.vdsp.kno = k;
                    mf.kouku_cal(out c1, out b1, out c2, out b2, out c3, out b3, out a);
                    // The out order of kouku_cal differs from the columns, so r puts the area
                    // first and then the cut/fill pairs.
                    double[] r = { a, c1, b1, c2, b2, c3, b3 };
                    Add(g, k == 0 ? "全体" : k.ToString(), r);
                    for (int i = 0; i < 7; i++) t[i] += r[i];
                }
                // kno is restored so the main view keeps its selected zone.
                mf.vdsp.kno = kno;
                // The total row appears only when more than one zone was listed.
                if (kl.Count > 1) Add(g, "合計", t);
            }, null, null);
        }

        static void Add(DataGridView g, string nm, double[] r)
        {
            var o = new object[8];
            o[0] = nm;
            // Every value is shown with two decimals, for example 12.345 as "12.35".
            for (int i = 0; i < 7; i++) o[i + 1] = r[i].ToString("F2");
            g.Rows.Add(o);
        }
    }
}
