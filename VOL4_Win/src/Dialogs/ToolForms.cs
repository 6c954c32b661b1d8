/*
 * Settings dialogs built on JDlgBase. Each field is given as a key, a label and a getter/setter
 * pair on the dialog's public fields. TolVChangeForm also moves a percentage of one soil's amount
 * to another soil. The move covers the current zone's meshes and blocks, and the converted amounts
 * are rebuilt afterwards.
 */
using System;
using System.Collections.Generic;

namespace VOL4_Win
{
    //--------------------------------------------------
    // 格子間隔の変更（vdz.mi, mj）
    //--------------------------------------------------
    public class TolKDistForm : JDlgBase
    {
        public Misc.dzinf vdz = new Misc.dzinf();

        public TolKDistForm(MainForm owner) : base(owner, "格子間隔の変更")
        {
            Group("格子間隔");
            Num("mi", "格子間隔 i", () => vdz.mi, v => vdz.mi = v);
            Num("mj", "格子間隔 j", () => vdz.mj, v => vdz.mj = v);
        }
    }

    //--------------------------------------------------
    // 土量の一括変更: 選択中の工区のメッシュ・ブロック土量（地山）で、ある土質の土量の指定割合を
    // 別の土質へ振り替え、換算土量（mv_jtok / bv_jtok）を作り直す
    //--------------------------------------------------
    public class TolVChangeForm : JDlgBase
    {
        /// <summary>
        /// Maps a combo index to a soil number, because blank names and index 15 are skipped and
        /// the two no longer line up.
        /// </summary>
        readonly List<int> sno = new List<int>();      // 選択肢の土質番号
        /// <summary>
        /// These are combo positions, so the defaults pick the first and second listed soils, not
        /// soil numbers 0 and 1.
        /// </summary>
        int src = 0, dst = 1;
        double pct = 100;

        public TolVChangeForm(MainForm owner) : base(owner, "土量の一括変更")
        {
            var nm = new List<string>();
            for (int i = 1; i < 19; i++)
            {
                if (i == 15 || owner.vds.name[i] == "") continue;     // 15 は切土計
                sno.Add(i);
                nm.Add(i + ":" + owner.vds.name[i]);
            }
            Group("変更する土量（選択中の工区）");
            Sel("src", "変更前の土質", nm.ToArray(), () => src, v => src = v);
            Sel("dst", "変更後の土質", nm.ToArray(), () => dst, v => dst = v);
            Num("pct", "変更する割合(%)", () => pct, v => pct = v);
            Bind(null, null, Apply);
        }

        void Apply()
        {
            int a = sno[src], b = sno[dst];
            // Choosing the same soil for both sides changes nothing.
            if (a == b) return;
            // With no zones defined, every mesh and block is changed; otherwise only those whose k
            // equals vdsp.kno.
            bool all = mf.vkkg.Count == 0;
            foreach (mvdata m in mf.vmv)
            {
                if (all || m.k == mf.vdsp.kno) Move(m.v, a, b, out m.vc, out m.vb);
            }
            foreach (bvdata d in mf.vbv)
            {
                if (all || d.k == mf.vdsp.kno) Move(d.v, a, b, out d.vc, out d.vb);
            }
            // The converted lists are rebuilt from the changed v arrays only after both loops have
            // run.
            mf.mv_jtok();
            mf.bv_jtok();
        }

        // v[15] = 1..14 の切土計、v[19] = 16..18 の盛土計
        void Move(double[] v, int a, int b, out double vc, out double vb)
        {
            // The moved share is rounded by marume to 2 before both sides change, so the sum over
            // all soils stays the same; 50 at 30 percent moves 15 and leaves 35.
            double w = mf.marume(v[a] * pct / 100.0, 2);
            v[a] -= w;
            v[b] += w;
            // Totals are zeroed before summing so the old total does not feed into the new one;
            // the cut loop stops before 15, so the total never counts itself.
            v[15] = 0; v[19] = 0;
            for (int k = 1; k < 15; k++) v[15] += v[k];
            for (int k = 16; k < 19; k++) v[19] += v[k];
            vc = v[15];
            vb = v[19];
        }
    }

    //--------------------------------------------------
    // 背景図から標高取得の条件（vdsp2、hset_mos が使う）
    //--------------------------------------------------
    public class TolBackReadForm : JDlgBase
    {
        public Misc.haiinf vdsp2 = new Misc.haiinf();

        public TolBackReadForm(MainForm owner) : base(owner, "背景図から標高取得")
        {
            Group("付加する高さ");
            Sel("hsetgk", "付加先", new[] { "0:計画高（計画の背景図から）", "1:土層（現況の背景図から）" }, () => vdsp2.hsetgk, v => vdsp2.hsetgk = v);
            Int("dosounog", "土層番号（1 = 現況高）", () => vdsp2.dosounog, v => vdsp2.dosounog = v);
            Group("高さの求め方");
            Sel("hsetrule", "方法", new[] { "0:最寄りの線分", "1:周囲の線分の距離による重み付け" }, () => vdsp2.hsetrule, v => vdsp2.hsetrule = v);
            Int("bunkatu_N", "探索方向の数", () => vdsp2.bunkatu_N, v => vdsp2.bunkatu_N = v);
            Num("lenzero", "長さゼロの判定値（10000 = 1mm）", () => vdsp2.lenzero, v => vdsp2.lenzero = v);
            Chk("ExtSw", "ExtSw", () => vdsp2.ExtSw, v => vdsp2.ExtSw = v);
            Chk("EntitiesSw", "EntitiesSw", () => vdsp2.EntitiesSw, v => vdsp2.EntitiesSw = v);
        }
    }

    //--------------------------------------------------
    // コンター条件（cnt_inf[0] 計画高 / [1] 現況高、cnt_csize、cnt_pltsw）
    //--------------------------------------------------
    public class ContJokenForm : JDlgBase
    {
        public cont_info[] cnt_inf = { new cont_info(), new cont_info() };
        public double cnt_csize = 2.0;
        public int cnt_pltsw = 0;

        public ContJokenForm(MainForm owner) : base(owner, "コンター条件")
        {
            Group("コンター");
            Sel("cnt_pltsw", "対象", new[] { "0:計画高", "1:現況高", "2:切盛境界" }, () => cnt_pltsw, v => cnt_pltsw = v);
            Num("cnt_csize", "標高の文字サイズ", () => cnt_csize, v => cnt_csize = v);
            string[] t = { "計画高", "現況高" };
            for (int i = 0; i < 2; i++)
            {
                // Copying i keeps each lambda tied to its own cnt_inf entry; otherwise the shared
                // loop variable would read 2 by the time the getters run.
                int n = i;
                Group(t[i]);
                // Keys carry the index so the two height groups get distinct controls.
                Num("Size" + n, "サイズ", () => cnt_inf[n].Size, v => cnt_inf[n].Size = v);
                Num("Msh1_" + n, "計曲線間隔", () => cnt_inf[n].Msh1, v => cnt_inf[n].Msh1 = v);
                Num("Msh2_" + n, "等高線間隔", () => cnt_inf[n].Msh2, v => cnt_inf[n].Msh2 = v);
                Num("From" + n, "標高範囲 下限", () => cnt_inf[n].From, v => cnt_inf[n].From = v);
                Num("To" + n, "標高範囲 上限", () => cnt_inf[n].To, v => cnt_inf[n].To = v);
            }
        }
    }
}
