// CsvKhReadForm: 層別の2次元CSV (1 層 1 ファイル) から格子点の標高を読む。
// 変換は VOL4Csv の CsvIO.CsvToVol1 で一時の格子点CSVにし、それを格子点CSV入力 (csv_read 1) で読む。
using System;
using System.IO;
using System.Windows.Forms;
using VOL4_Csv;

namespace VOL4_Win
{
    /// <summary>
    /// Build must create all 17 text boxes before Accept runs, since Accept copies every tx[k] into
    /// CsvIO.tx and reads Text from the first 16.
    /// </summary>
    public class CsvKhReadForm : DialogBase
    {
        public string dpath = "";
        public TextBox[] tx = new TextBox[17];      // 0-15: 層 (格子点CSVの標高列) のファイル名、16: 一時ファイル
        public TextBox ti, tj;                      // 1 行目・1 列目の I, J
        public ComboBox cz;                         // 座標系 (CsvIO.ZahyoSwitch)
        Label msg;

        public CsvKhReadForm(MainForm o) : base(o, "格子点CSV入力（層別２次元CSV）") { }

        protected override void Build()
        {
            for (int k = 0; k < 16; k++)
            {
                // Layer rows 0-13 take soil-row names 0-13, and rows 14 and 15 skip ahead to 16
                // and 17. This matches the kh.h index that csv_read type 1 writes. For example, k
                // = 14 is labelled with vds.name[16]. Rows 0 and 1 use fixed labels instead.
                int h = k < 14 ? k : k + 2;
                tx[k] = Row(k == 0 ? "計 画 高" : k == 1 ? "現 況 高" : owner.vds.name[h], "");
                var tb = tx[k];
                var bt = new Button { Text = "...", Left = 280, Top = tb.Top, Width = 28, Height = tb.Height };
                // Each handler captures its own tb, so a browse button fills only the row beside
                // it.
                bt.Click += (s, e) =>
                {
                    using (var od = new OpenFileDialog { Filter = "CSVファイル|*.csv|すべてのファイル(*.*)|*.*", InitialDirectory = dpath })
                    {
                        if (od.ShowDialog() == DialogResult.OK) tb.Text = od.FileName;
                    }
                };
                Controls.Add(bt);
            }
            // tx[16] is never added to the form; it only carries the temporary file name between
            // CsvIO and csv_read.
            tx[16] = new TextBox();
            ti = Row("1行目の Ｉ", "0");
            tj = Row("1列目の Ｊ", "0");
            Controls.Add(new Label { Text = "座標系", Left = 12, Top = rowY + 3, Width = 110 });
            cz = new ComboBox { Left = 125, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            cz.Items.AddRange(new object[] { "右上", "右下", "左下", "左上", "右上左回り", "右下左回り", "左下左回り", "左上左回り" });
            cz.SelectedIndex = 0;
            Controls.Add(cz);
            rowY += 26;
            msg = Info("");
            Buttons();
            ClientSize = new System.Drawing.Size(320, ClientSize.Height);
        }

        protected override bool Accept()
        {
            int i, j;
            if (!Int(ti, out i) || !Int(tj, out j)) return false;
            var c = new CsvIO { ti = ti, tj = tj, msgLabel = msg, keta = 3, ZahyoSwitch = cz.SelectedIndex };
            bool[] lay = new bool[16];
            for (int k = 0; k < 17; k++)
            {
                c.tx[k] = tx[k];
                // A layer is flagged only when its file name is not blank, and csv_read gets the
                // same flags, so blank layers write no heights.
                if (k < 16) lay[k] = tx[k].Text.Trim() != "";
            }
            // GetTempFileName creates the file at once; the finally deletes it on every path,
            // including the early return when conversion fails.
            tx[16].Text = Path.GetTempFileName();
            try
            {
                if (!c.CsvToVol1()) return false;
                Cursor = Cursors.WaitCursor;
                // sw1 = 1 adds to the current grid points, and sw2 = 0 writes rows whose I, J
                // already exist instead of skipping them.
                int n = owner.csv_read(1, tx[16].Text, 1, 0, lay);
                Cursor = Cursors.Default;
                if (n < 0) return false;
                owner.all_disp();
                owner.MessageText("格子点を" + n + "点読み込みました");
                return true;
            }
            finally
            {
                File.Delete(tx[16].Text);
            }
        }
    }
}
