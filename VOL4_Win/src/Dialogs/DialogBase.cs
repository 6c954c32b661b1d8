// DialogBase: 入力ダイアログの共通部分。Row() で「ラベル + テキストボックス」行 (Name = ラベル)、Info() で表示行、
// Buttons() で OK/キャンセル を並べる。OK は Accept() が true のとき ValueChange = 1 で閉じる。Num/Int は空・数値以外を MsgBox で拒否。
using System.Windows.Forms;

namespace VOL4_Win
{
    public class DialogBase : Form
    {
        public int ValueChange = 0;                 // 1 = OK で確定
        protected MainForm owner;
        protected Button OkButton;
        /// <summary>
        /// Row, Info and the form checks each add 26, and DrwFormBase.Check adds 24. Controls
        /// therefore stack in creation order, and Buttons must come last because it sizes the form
        /// from rowY.
        /// </summary>
        protected int rowY = 12;                    // 次の行の位置

        public DialogBase(MainForm o, string title)
        {
            owner = o;
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // 行は Shown までに作る (呼出し側が公開フィールドを設定した後)
            Load += (s, e) => Build();
        }

        /// <summary>行を作る。呼出し側が設定したフィールドを読むので Load で呼ばれる。</summary>
        protected virtual void Build() { }

        /// <summary>OK 押下時の検査と書き戻し。false なら閉じない。</summary>
        protected virtual bool Accept() { return true; }

        protected TextBox Row(string label, string text, bool readOnly = false)
        {
            Controls.Add(new Label { Text = label, Left = 12, Top = rowY + 3, Width = 110 });
            // Name keeps the label text for the messages in Num and Int. For example, label 桁数
            // gives "桁数を入力して下さい。".
            var t = new TextBox { Name = label, Text = text, Left = 125, Top = rowY, Width = 150, ReadOnly = readOnly };
            Controls.Add(t);
            rowY += 26;
            return t;
        }

        protected Label Info(string text)
        {
            var l = new Label { Text = text, Left = 12, Top = rowY + 3, Width = 263 };
            Controls.Add(l);
            rowY += 26;
            return l;
        }

        /// <summary>okText が null なら「閉じる」だけ。</summary>
        protected void Buttons(string okText = "OK", string cancelText = "キャンセル")
        {
            // With okText null only this Cancel button exists, so ValueChange stays 0 whatever the
            // user does.
            var cancel = new Button { Text = okText == null ? "閉じる" : cancelText, Left = 200, Top = rowY + 8, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.Add(cancel);
            CancelButton = cancel;
            if (okText != null)
            {
                OkButton = new Button { Text = okText, Left = 115, Top = rowY + 8, Width = 75 };
                OkButton.Click += (s, e) =>
                {
                    // DialogResult is set only after Accept passes; setting it is what closes the
                    // modal dialog.
                    if (!Accept()) return;
                    ValueChange = 1;
                    DialogResult = DialogResult.OK;
                };
                Controls.Add(OkButton);
                AcceptButton = OkButton;
            }
            // The width is fixed at 290; forms with wider content set ClientSize again after this
            // call.
            ClientSize = new System.Drawing.Size(290, rowY + 45);
        }

        public static bool Num(TextBox t, out double v)
        {
            v = 0;
            if (t.Text.Trim() == "") return Refuse(t, t.Name + "を入力して下さい。");
            // Blank text and unparsable text get separate messages; v is 0 whenever false is
            // returned.
            if (!double.TryParse(t.Text.Trim(), out v)) return Refuse(t, t.Name + "に数値を入力して下さい。");
            return true;
        }

        public static bool Int(TextBox t, out int v)
        {
            v = 0;
            if (t.Text.Trim() == "") return Refuse(t, t.Name + "を入力して下さい。");
            if (!int.TryParse(t.Text.Trim(), out v)) return Refuse(t, t.Name + "に整数を入力して下さい。");
            return true;
        }

        static bool Refuse(TextBox t, string msg)
        {
            MainForm.MsgBox(msg);
            // Focus and selection go to the bad box so the user can retype at once.
            t.Focus();
            t.SelectAll();
            return false;
        }

        /// <summary>土質行 from..to のうち集計対象 (ds.usw = 1、既定 owner.vds) の行だけ Row を作り、tb[n] に入れる。</summary>
        protected void SoilRows(TextBox[] tb, double[] v, int from, int to, dsinf ds = null)
        {
            ds = ds ?? owner.vds;
            for (int n = from; n <= to; n++)
            {
                // Full-width and half-width spaces are stripped from the soil name for the label.
                // Rows with usw != 1 get no control, and tb[n] keeps its old value.
                if (ds.usw[n] == 1) tb[n] = Row(ds.name[n].Replace("　", "").Replace(" ", ""), v[n].ToString());
            }
        }

        /// <summary>tb[n] がある行を読んで v[n] に入れる。1 つでも読めなければ false (v は途中まで書かれる)。</summary>
        protected static bool ReadRows(TextBox[] tb, double[] v)
        {
            for (int n = 0; n < tb.Length; n++)
            {
                if (tb[n] != null && !Num(tb[n], out v[n])) return false;
            }
            return true;
        }
    }
}
