// OdanDialog: 横断ダイアログの共通部分。コントロールはコンストラクタで作り、値は Load で Fill() が入れる
// （呼出し側が Owner や公開フィールドを設定した後）。OK は Accept() が true のとき ValueChange = 1 で閉じる。
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public class OdanDialog : Form
    {
        public int ValueChange = 0;                 // 1 = OK で確定
        /// <summary>
        /// Each helper places its controls at rowY and advances it, so controls appear in the order
        /// they are created.
        /// </summary>
        protected int rowY = 12;                    // 次の行の位置
        protected int width;
        /// <summary>
        /// Null when Owner is unset or not a MainForm, so subclasses using mf need the caller to
        /// set Owner.
        /// </summary>
        protected MainForm mf { get { return Owner as MainForm; } }

        public OdanDialog(string title, int w = 300)
        {
            Text = title;
            width = w;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += (s, e) => Fill();
        }

        protected virtual void Fill() { }
        protected virtual bool Accept() { return true; }

        // ラベル + テキストボックス（Name = ラベル、拒否メッセージに使う）
        protected TextBox Row(string label)
        {
            Controls.Add(new Label { Text = label, Left = 12, Top = rowY + 3, Width = 120 });
            // Name holds the label so that Num and Int can name the field in their messages.
            TextBox t = new TextBox { Name = label, Left = 135, Top = rowY, Width = width - 150 };
            Controls.Add(t);
            rowY += 26;
            return t;
        }

        // ファイル名の行（参照ボタン付き）
        protected virtual bool SaveFile { get { return true; } }   // 参照で保存ダイアログを使う
        protected TextBox FileRow(string label, string filter)
        {
            TextBox t = Row(label);
            t.Width -= 60;
            Button b = new Button { Text = "参照", Left = width - 72, Top = t.Top - 1, Width = 57 };
            b.Click += (s, e) =>
            {
                // SaveFile is read at each click, so a subclass can switch between save and open
                // after construction.
                FileDialog d = SaveFile ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
                d.Filter = filter;
                // A non-empty path sets the dialog's folder and file name; the chosen file
                // replaces the text only on OK.
                if (t.Text != "") { d.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(t.Text)); d.FileName = Path.GetFileName(t.Text); }
                if (d.ShowDialog(this) == DialogResult.OK) t.Text = d.FileName;
                d.Dispose();
            };
            Controls.Add(b);
            return t;
        }

        protected CheckBox Check(string label)
        {
            CheckBox c = new CheckBox { Text = label, Left = 12, Top = rowY, Width = width - 24 };
            Controls.Add(c);
            rowY += 26;
            return c;
        }

        // 幅いっぱいのコントロール（一覧、表）
        protected T Add<T>(T c, int height) where T : Control
        {
            // The width leaves a 12 margin on each side; rowY advances by the height plus an 8
            // gap.
            c.SetBounds(12, rowY, width - 24, height);
            Controls.Add(c);
            rowY += height + 8;
            return c;
        }

        // 点・土層の表
        protected DataGridView Grid(int height, params string[] cols)
        {
            DataGridView g = Add(new DataGridView { AllowUserToResizeRows = false, RowHeadersWidth = 60 }, height);
            foreach (string c in cols) g.Columns.Add(c, c);
            return g;
        }

        // OK/キャンセル（okText が null なら「閉じる」だけ）
        protected void Buttons(string okText = "OK", string cancelText = "キャンセル")
        {
            // The cancel button always exists and closes with Cancel; when okText is null its text
            // becomes 閉じる.
            Button cancel = new Button { Text = okText == null ? "閉じる" : cancelText, Left = width - 90, Top = rowY + 8, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.Add(cancel);
            CancelButton = cancel;
            if (okText != null)
            {
                Button ok = new Button { Text = okText, Left = width - 175, Top = rowY + 8, Width = 75 };
                // OK has no DialogResult of its own, so the form stays open unless Accept returns
                // true. Accept may also set DialogResult itself to close.
                ok.Click += (s, e) =>
                {
                    if (!Accept()) return;
                    ValueChange = 1;
                    DialogResult = DialogResult.OK;
                };
                Controls.Add(ok);
                AcceptButton = ok;
            }
            // The size comes from rowY, so Buttons must be called after every row has been added.
            ClientSize = new System.Drawing.Size(width, rowY + 45);
        }

        // 数値の読み書き（ファイルも画面も '.' の小数点）
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Invariant culture with Float style accepts '.' decimals and exponents whatever the
        /// system locale; surrounding spaces are trimmed first.
        /// </summary>
        public static bool ToNum(string s, out double v) { return double.TryParse(s.Trim(), NumberStyles.Float, Inv, out v); }
        /// <summary>
        /// Fixed-point with keta decimals, e.g. Fmt(1.5, 3) gives "1.500".
        /// </summary>
        public static string Fmt(double v, int keta) { return v.ToString("F" + keta, Inv); }

        protected static bool Num(TextBox t, out double v)
        {
            if (ToNum(t.Text, out v)) return true;
            return Refuse(t, t.Name + "に数値を入力して下さい。");
        }

        protected static bool Int(TextBox t, out int v)
        {
            if (int.TryParse(t.Text.Trim(), out v)) return true;
            return Refuse(t, t.Name + "に整数を入力して下さい。");
        }

        /// <summary>
        /// Always returns false so validators can write return Refuse(...).
        /// </summary>
        protected static bool Refuse(Control t, string msg)
        {
            MessageBox.Show(msg);
            t.Focus();
            return false;
        }
    }
}
