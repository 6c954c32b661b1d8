// 計算書ダイアログ (ブロック内運土・ブロック間運土・土量換算): 計算書レイアウトのスイッチを編集し、OK で計算書を書き出す
// (MainForm.prn_out)。スイッチの並びは MainForm.prn_ls (-1 = そのレイアウトに無い項目)。lb, rb は分類表の写しで、件数を表示するだけ。
using System.Collections.Generic;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// Shared form body: a derived class supplies the layout through Get and Put, and this class
    /// builds controls only for the switches that its ls array marks as present.
    /// </summary>
    public class PrnForm : DialogBase
    {
        public List<brinf> lb = new List<brinf>();
        public List<brinf> rb = new List<brinf>();
        protected int kind;
        protected int[] ls, dwsw;                   // 編集するレイアウトのスイッチと項目 (Get で読む)
        /// <summary>
        /// Indexed like ls; slots 0 and 7 have no checkbox because they use the combo box and the
        /// group text box.
        /// </summary>
        static readonly string[] lsName = { null, "合計行", "工区小計", "重心座標", "距離・勾配・仕事量", "分類集計", "手動運土", null };
        ComboBox dlBox;
        CheckBox[] cb = new CheckBox[8];
        TextBox sgpBox;
        CheckedListBox items;

        protected PrnForm(MainForm o, string title, int kind) : base(o, title) { this.kind = kind; }

        protected virtual void Get() { }            // レイアウト → ls, dwsw
        protected virtual void Put() { }            // ls → レイアウト (dwsw は同じ配列)

        protected override void Build()
        {
            Get();
            Controls.Add(new Label { Text = "数量区分", Left = 12, Top = rowY + 3, Width = 110 });
            dlBox = new ComboBox { Left = 125, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            dlBox.Items.AddRange(owner.prn_dls(kind));
            // A stored index outside the item list falls back to the first entry.
            dlBox.SelectedIndex = ls[0] >= 0 && ls[0] < dlBox.Items.Count ? ls[0] : 0;
            Controls.Add(dlBox);
            rowY += 26;
            for (int i = 1; i < 7; i++) {
                // A negative switch hides the item and leaves cb[i] null, which Accept checks
                // before reading.
                if (ls[i] < 0) continue;
                cb[i] = new CheckBox { Text = lsName[i], Left = 12, Top = rowY, Width = 263, Checked = ls[i] == 1 };
                Controls.Add(cb[i]);
                rowY += 24;
            }
            if (ls[7] >= 0) sgpBox = Row("グループ(0:全部)", ls[7].ToString());
            if (ls[5] >= 0) Info("分類表: 距離 " + lb.Count + " 区分, 勾配 " + rb.Count + " 区分");
            Info("出力項目");
            items = new CheckedListBox { Left = 12, Top = rowY, Width = 263, Height = 160, CheckOnClick = true };
            string[] nm = owner.prn_items(kind);
            // dwsw is indexed by item position, so it must be at least as long as the list from
            // prn_items.
            for (int i = 0; i < nm.Length; i++) items.Items.Add(nm[i], dwsw[i] != 0);
            Controls.Add(items);
            rowY += 166;
            Buttons("作成");
        }

        protected override bool Accept()
        {
            int g = 0;
            // The group number is parsed first, so a bad entry returns before ls or dwsw is
            // changed.
            if (sgpBox != null && !Int(sgpBox, out g)) return false;
            ls[0] = dlBox.SelectedIndex;
            for (int i = 1; i < 7; i++) if (cb[i] != null) ls[i] = cb[i].Checked ? 1 : 0;
            if (sgpBox != null) ls[7] = g;
            for (int i = 0; i < items.Items.Count; i++) dwsw[i] = items.GetItemChecked(i) ? 1 : 0;
            Put();
            // The return value of prn_out is what Accept reports, so a failed write keeps the
            // dialog's result false.
            return owner.prn_out(kind, ls, dwsw);
        }
    }

    public class PrnBTransForm : PrnForm
    {
        public laymt vlbt = new laymt();
        public PrnBTransForm(MainForm o) : base(o, "ブロック内運土計算書", MainForm.PRN_BT) { }
        protected override void Get() { ls = MainForm.prn_ls(vlbt); dwsw = vlbt.dwsw; }
        /// <summary>
        /// Stores ls[0], ls[1], ls[2], ls[4] and ls[5] into dl, rsw, gsw, lsw and bsw.
        /// </summary>
        protected override void Put() { vlbt.dl = ls[0]; vlbt.rsw = ls[1]; vlbt.gsw = ls[2]; vlbt.lsw = ls[4]; vlbt.bsw = ls[5]; }
    }

    public class PrnATransForm : PrnForm
    {
        public laytr vltr = new laytr();
        public PrnATransForm(MainForm o) : base(o, "ブロック間運土計算書", MainForm.PRN_AT) { }
        protected override void Get() { ls = MainForm.prn_ls(vltr); dwsw = vltr.dwsw; }
        protected override void Put()
        {
            // Same as the in-block form, plus the manual-transport switch ls[6] into ssw and the
            // group number ls[7] into sgp.
            vltr.dl = ls[0]; vltr.rsw = ls[1]; vltr.gsw = ls[2]; vltr.lsw = ls[4]; vltr.bsw = ls[5]; vltr.ssw = ls[6]; vltr.sgp = ls[7];
        }
    }

    public class PrnJConvForm : PrnForm
    {
        public layhy vlhy = new layhy();
        public PrnJConvForm(MainForm o) : base(o, "土量換算表", MainForm.PRN_HY) { }
        protected override void Get() { ls = MainForm.prn_ls(vlhy); dwsw = vlhy.dwsw; }
        /// <summary>
        /// Only the quantity class and the classification switch are stored for the conversion
        /// table.
        /// </summary>
        protected override void Put() { vlhy.dl = ls[0]; vlhy.bsw = ls[5]; }
    }
}
