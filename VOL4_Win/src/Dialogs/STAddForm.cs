/*
 * Dialog for the earth amounts of one manual transport. Build copies vst[vreturn] and computes the
 * haul length along the detour polyline. When adding, it also fills the soil rows from the source
 * and destination amounts. Accept parses a new copy and derives its totals, work and slope. It
 * then swaps the copy into vst between syudo_del and syudo_add.
 */
using System;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// 手動運土 vst[vreturn] の土量入力 (vhensyu 0 = 追加、1 = 訂正)。起点・終点・迂回点は呼出し側が設定済み。
    /// 運搬距離と土質別運土量を入れ、運土量 vt・仕事量・勾配を計算して配点土量 (vbv3, vhio3, vhout3) から差し引く
    /// (訂正は元の運土を戻してから)。追加ではグループ (MCb の項目) も選べる。
    /// </summary>
    public class STAddForm : DialogBase
    {
        public int vhensyu = 0;
        public int vreturn = -1;
        public dcinf vdc = new dcinf();
        public dsinf vds = new dsinf();
        public ToolStripComboBox MCb;

        stdata st;
        TextBox tl;
        TextBox[] tv = new TextBox[24];
        ComboBox cg;

        public STAddForm(MainForm o) : base(o, "手動運土") { }

        protected override void Build()
        {
            MainForm o = owner;
            st = new stdata(o.vst[vreturn]);
            Text = vhensyu == 0 ? "手動運土の追加" : "手動運土の訂正";
            Info(string.Format("No.{0}　{1} → {2}", st.no,
                st.ck == 0 ? "切土 B" + o.vbv3[st.cn].no : "搬入 " + o.vhio3[st.cn].no,
                st.bk == 0 ? "盛土 B" + o.vbv3[st.bn].no : st.bk == 2 ? "搬出 " + o.vhout3[st.bn].no : "搬入 " + o.vhio3[st.bn].no));
            // 迂回点と距離 (起点 → 迂回点 → 終点 の折れ線)
            string ku = "";
            // Length adds each straight leg; e.g. start (0,0), detour (3,4) and end (3,10) give 5
            // + 6 = 11.
            double lt = 0, x = st.xc, y = st.yc;
            foreach (int i in st.ku)
            {
                ku += " " + o.vukt[i].pn;
                lt += Math.Sqrt((o.vukt[i].px - x) * (o.vukt[i].px - x) + (o.vukt[i].py - y) * (o.vukt[i].py - y));
                x = o.vukt[i].px; y = o.vukt[i].py;
            }
            lt += Math.Sqrt((st.xb - x) * (st.xb - x) + (st.yb - y) * (st.yb - y));
            if (ku != "") Info("迂回点" + ku);
            if (MCb != null && MCb.Items.Count > 0)
            {
                Controls.Add(new Label { Text = "グループ", Left = 12, Top = rowY + 3, Width = 110 });
                cg = new ComboBox { Left = 125, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = vhensyu == 0 };
                foreach (object it in MCb.Items) cg.Items.Add(it);
                // The stored group is clamped into the item range, so a negative g selects the
                // first item.
                cg.SelectedIndex = Math.Min(Math.Max(st.g, 0), cg.Items.Count - 1);
                Controls.Add(cg);
                rowY += 26;
            }
            if (vhensyu == 0)
            {
                // 追加: 起点の切土量と終点の盛土量 (搬出点は v[18]、搬入点は切土計) を集計対象の行の初期値にする
                st.lt = o.marume(lt, 3);
                // The source is a cut block in vbv3 when ck is 0, otherwise an inbound entry in
                // vhio3.
                double[] c = st.ck == 0 ? o.vbv3[st.cn].v : o.vhio3[st.cn].v;
                double cs = 0;
                for (int n = 1; n < 14; n++) cs += st.v[n] = vds.usw[n] * o.marume(c[n], 2);
                if (st.bk == 0) for (int n = 16; n < 19; n++) st.v[n] = vds.usw[n] * o.marume(o.vbv3[st.bn].v[n], 2);
                else st.v[18] = vds.usw[18] * (st.bk == 2 ? o.marume(o.vhout3[st.bn].v, 2) : cs);
            }
            tl = Row("運搬距離", st.lt.ToString());
            SoilRows(tv, st.v, 1, 13, vds);
            SoilRows(tv, st.v, 16, 18, vds);
            Buttons();
        }

        protected override bool Accept()
        {
            MainForm o = owner;
            stdata w = new stdata(st);
            if (!Num(tl, out w.lt) || !ReadRows(tv, w.v)) return false;
            w.v[15] = w.v[19] = 0;
            for (int n = 1; n < 14; n++) w.v[15] += w.v[n];
            for (int n = 16; n < 19; n++) w.v[19] += w.v[n];
            // The hauled amount is the smaller of the cut and fill totals; cut 120 against fill
            // 100 gives vt = 100.
            w.vt = Math.Min(w.v[15], w.v[19]);
            w.wt = o.marume(w.vt * w.lt, 5);
            for (int n = 0; n < 20; n++) w.w[n] = o.marume(w.v[n] * w.lt, 5);
            // Per-soil work is rounded first, and the totals are then summed from the rounded
            // parts.
            w.w[15] = w.w[19] = 0;
            for (int n = 1; n < 14; n++) w.w[15] += w.w[n];
            for (int n = 16; n < 19; n++) w.w[19] += w.w[n];
            // 勾配: ktsw = 1 は角度(度)、それ以外は百分率 (dist_hosei と同じ)
            double dz = w.zb - w.zc;
            // A length below 1e-7 gives slope 0 rather than dividing by it; with dz = 2 and lt =
            // 100 the percent mode gives 2.
            w.rt = w.lt < 0.0000001 ? 0 : vdc.ktsw == 1 ? Math.Atan2(dz, w.lt) * 180.0 / MainForm.PAI : dz * 100 / w.lt;
            w.rt = o.marume(w.rt, 6);
            if (cg != null && vhensyu == 0 && cg.SelectedIndex != w.g)
            {
                // グループを変えたらそのグループの次の番号
                w.g = cg.SelectedIndex;
                w.no = 1;
                // The new number is one more than the highest number among the other entries with
                // the same k and group; numbers 1 and 3 give 4, and no such entries give 1.
                for (int h = 0; h < o.vst.Count; h++)
                    if (h != vreturn && o.vst[h].k == w.k && o.vst[h].g == w.g && o.vst[h].no >= w.no) w.no = o.vst[h].no + 1;
            }
            // syudo_del runs while vst[vreturn] still holds the old entry, before it is replaced.
            if (vhensyu != 0) o.syudo_del(vreturn);
            o.vst[vreturn] = w;
            o.syudo_add(vreturn);
            return true;
        }
    }
}
