/*
 * Lets the user view and correct the soil volumes of one block or mesh record. BlockForm gets the
 * record's array through Rec, clones it, shows rows 1–13 and 16–18 for editing, and on Accept
 * passes the edited array back to Rec, which copies those rows and recomputes the totals.
 * PopUpForm calls the same Rec without a set array and lists the volumes read-only whenever it
 * becomes visible. Both rely on vreturn being a valid index into the chosen list or the as-is
 * list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// ブロック土量 (vpic_sw 75) / メッシュ土量 (vpic_sw 70) の訂正。vreturn の土質別土量 v[] を直接書き換え、
    /// 切土計 v[15] = vc, 盛土計 v[19] = vb を計算し直す。
    /// </summary>
    public class BlockForm : DialogBase
    {
        public int vreturn = -1;
        public int vpic_sw = 75;

        TextBox[] tv = new TextBox[24];
        double[] v;

        public BlockForm(MainForm o) : base(o, "土量の訂正") { }

        protected override void Build()
        {
            string title;
            // Edits a clone, so the record itself stays unchanged unless Accept succeeds.
            v = (double[])Rec(owner, vpic_sw, vreturn, null, out title).Clone();
            Info(title);
            SoilRows(tv, v, 1, 13);
            SoilRows(tv, v, 16, 18);
            Buttons();
        }

        protected override bool Accept()
        {
            // If ReadRows fails, nothing is written back to the record.
            if (!ReadRows(tv, v)) return false;
            string title;
            Rec(owner, vpic_sw, vreturn, v, out title);
            return true;
        }

        /// <summary>
        /// 対象の土量配列。dkbn/ukbn で 地山 (vbv, vmv)・換算 (vbv1, vmv1)・運土後換算 (vbv2, vmv2) を選ぶ
        /// (その一覧がまだ無いときは地山)。set があればそれを書き、切土計・盛土計を計算し直す。
        /// </summary>
        internal static double[] Rec(MainForm o, int vpic_sw, int j, double[] set, out string title)
        {
            // n is 0 when dkbn is 0, otherwise 1 when ukbn is 0, otherwise 2: dkbn 1 with ukbn 0
            // picks the converted list.
            int n = o.vdc.dkbn == 0 ? 0 : o.vdc.ukbn == 0 ? 1 : 2;
            if (vpic_sw == 70)
            {
                List<mvdata> l = new[] { o.vmv, o.vmv1, o.vmv2 }[n];
                // Falls back to the as-is list whenever j is not below the chosen list's Count,
                // not only when that list is empty.
                mvdata m = (j < l.Count ? l : o.vmv)[j];
                title = string.Format("メッシュ Ｉ={0} Ｊ={1}", m.i, m.j);
                // Copies rows 1 to 13 from set and stores their sum in both vc and v[15]; row 14
                // is never copied.
                if (set != null) m.vc = m.v[15] = Sum(m.v, set, 1, 13);
                if (set != null) m.vb = m.v[19] = Sum(m.v, set, 16, 18);
                return m.v;
            }
            List<bvdata> lb = new[] { o.vbv, o.vbv1, o.vbv2 }[n];
            bvdata b = (j < lb.Count ? lb : o.vbv)[j];
            title = string.Format("ブロック No.{0}", b.no);
            if (set != null) b.vc = b.v[15] = Sum(b.v, set, 1, 13);
            if (set != null) b.vb = b.v[19] = Sum(b.v, set, 16, 18);
            return b.v;
        }

        // set[from..to] を v にコピーして合計を返す
        static double Sum(double[] v, double[] set, int from, int to)
        {
            double s = 0;
            // Each element is assigned and added in one step: set values 2 and 3 at rows 1 and 2
            // give v[1] = 2 and v[2] = 3, and the method returns 5.
            for (int i = from; i <= to; i++) s += v[i] = set[i];
            return s;
        }
    }

    /// <summary>
    /// ブロック/メッシュ土量の確認用の非モーダル窓 (vhensyu 3, 4)。呼出し側が vreturn などを設定して Show するたびに
    /// 表示し直す。閉じるボタンでは隠すだけ。
    /// </summary>
    public class PopUpForm : Form
    {
        public int vreturn = -1;
        public int vhensyu = 0;
        public int vpic_sw = 75;

        MainForm owner;
        Label lbl = new Label { AutoSize = true, Left = 8, Top = 8 };

        public PopUpForm(MainForm o)
        {
            owner = o;
            Text = "土量";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(0, 0, 8, 8);
            Controls.Add(lbl);
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            // Refreshes only when the window is shown with a record chosen; with vreturn -1 the
            // previous text stays.
            if (Visible && vreturn >= 0)
            {
                string title;
                double[] v = BlockForm.Rec(owner, vpic_sw, vreturn, null, out title);
                var s = new System.Text.StringBuilder(title);
                for (int n = 1; n < 20; n++)
                {
                    // The totals 15 and 19 are always shown and row 14 never is; any other row
                    // appears only when that soil's usw is 1.
                    if (n == 15 || n == 19 || (n != 14 && owner.vds.usw[n] == 1))
                        s.AppendFormat("\n{0}\t{1:0.00}", owner.vds.name[n], v[n]);
                }
                lbl.Text = s.ToString();
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only a close by the user becomes a hide, so the window and its settings survive
                // until the next Show; other close reasons proceed.
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
