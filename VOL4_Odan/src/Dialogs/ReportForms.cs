// 帳票印刷（DanPrintForm）と Excel出力（DanExcelForm）: 平均断面法の土量計算書を Shift_JIS の表のファイルへ
// （計算は DanCalc）。Excel出力は書いたファイルを関連付けのアプリで開く。
// データ変換（DataConvForm）: 断面を格子点に変換して格子点CSV（VOL4Win・VOL4Csv の形式）を書く。
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public class DanPrintForm : OdanDialog
    {
        public Denv env;
        public odn_cal ocal;
        public odn_dosou vds;
        protected TextBox tFile, tK, tA, tV;
        protected CheckedListBox soils;
        protected bool open;                // 書いた後に開く

        public DanPrintForm() : this("帳票印刷") { }

        protected DanPrintForm(string title) : base(title, 400)
        {
            tFile = FileRow("出力ファイル", "CSVファイル(*.csv)|*.csv");
            tK = Row("距離の小数桁数");
            tA = Row("面積の小数桁数");
            tV = Row("土量の小数桁数");
            Controls.Add(new Label { Text = "計算する土質", Left = 12, Top = rowY, Width = 200 });
            rowY += 20;
            soils = Add(new CheckedListBox { CheckOnClick = true }, 170);
            Buttons("出力");
        }

        protected override void Fill()
        {
            // The default name is the data file's name without extension, or Odan when there is
            // none, plus _土量計算書.csv, in the saved folder.
            tFile.Text = Path.Combine(env.dpath ?? "", (env.bname == "" || env.bname == null ? "Odan" : Path.GetFileNameWithoutExtension(env.bname)) + "_土量計算書.csv");
            tK.Text = ocal.keta_k.ToString();
            tA.Text = ocal.keta_a.ToString();
            tV.Text = ocal.keta_v.ToString();
            for (int s = 0; s < DanCalc.NLine - 1; s++)
                if (vds.usw[s] != 0) soils.Items.Add(new KeyValuePair<int, string>(s, vds.name[s]), ocal.CalSW[s] != 0);
            soils.DisplayMember = "Value";
        }

        protected override bool Accept()
        {
            int k, a, v;
            if (!Int(tK, out k) || !Int(tA, out a) || !Int(tV, out v)) return false;
            if (mf.oDan.Count == 0) return Refuse(tFile, "断面がありません。");
            // Starting from a copy of CalSW keeps the switches of unlisted soils and lets same
            // compare the old and new settings.
            int[] sw = (int[])ocal.CalSW.Clone();
            for (int i = 0; i < soils.Items.Count; i++)
                sw[((KeyValuePair<int, string>)soils.Items[i]).Key] = soils.GetItemChecked(i) ? 1 : 0;
            bool same = k == ocal.keta_k && a == ocal.keta_a && v == ocal.keta_v && sw.SequenceEqual(ocal.CalSW);
            // The new digits and switches are kept even if writing below fails.
            ocal.keta_k = k; ocal.keta_a = a; ocal.keta_v = v; ocal.CalSW = sw;
            try
            {
                // Calc, Table and Write run in that order. Any exception, such as a file in use,
                // is shown and the dialog stays open.
                DanCalc.Write(tFile.Text, "土量計算書（平均断面法）", DanCalc.Table(DanCalc.Calc(mf.oDan, ocal), ocal, vds));
            }
            catch (Exception e)
            {
                return Refuse(tFile, e.Message);
            }
            env.dpath = Path.GetDirectoryName(Path.GetFullPath(tFile.Text));
            if (open)
            {
                // Process.Start on a file path opens it with the associated application. A failure
                // only shows a message, and the file stays written.
                try { Process.Start(tFile.Text); }
                catch { MessageBox.Show("ファイル(" + tFile.Text + ")のオープンに失敗しました"); }
            }
            else MessageBox.Show("土量計算書を作成しました。" + Environment.NewLine + tFile.Text);
            if (same) { DialogResult = DialogResult.Cancel; return false; }    // 条件は変わらない: ValueChange 0 で閉じる
            return true;
        }
    }

    public class DanExcelForm : DanPrintForm
    {
        /// <summary>
        /// Same dialog and output; only open is set, so the file is opened instead of a message
        /// being shown.
        /// </summary>
        public DanExcelForm() : base("Excel出力") { open = true; }
    }

    // データ変換: 断面（追加距離 td・距離 ll）→ 格子点 (I, J)。基準は 追加距離 k_td・距離 k_l の点が 格子点 (k_i, k_j)・座標 (k_x, k_y)、
    // 格子間隔 kankaku。Choku 0: 断面が I の行（点は J 方向）、1: 断面が J の列（点は I 方向）。
    // Henkan 0: 行の先頭は I,J、1: X,Y 座標。kc_sw が 1 なら kc_file に書く（土層線 0～11 の標高、無い土層線は 0）
    public class DataConvForm : OdanDialog
    {
        public Denv env;
        public odn_cal ocal;
        /// <summary>
        /// One text box for each entry of names, in the same order as the values Fill loads.
        /// </summary>
        TextBox[] t;
        CheckBox cChoku, cHenkan, cOut;
        TextBox tFile;
        static readonly string[] names = { "基準追加距離", "基準距離", "基準格子点 I", "基準格子点 J", "基準座標 X", "基準座標 Y", "格子間隔" };

        public DataConvForm() : base("データ変換", 400)
        {
            t = names.Select(n => Row(n)).ToArray();
            cChoku = Check("断面を J 方向の列にする（しない: I 方向の行）");
            cHenkan = Check("座標 (X,Y) で出力する（しない: 格子点 I,J）");
            cOut = Check("格子点CSVファイルを出力する");
            tFile = FileRow("格子点CSV", "CSVファイル(*.csv)|*.csv");
            Buttons();
        }

        protected override void Fill()
        {
            double[] v = { ocal.k_td, ocal.k_l, ocal.k_i, ocal.k_j, ocal.k_x, ocal.k_y, ocal.kankaku };
            for (int i = 0; i < t.Length; i++) t[i].Text = v[i].ToString(Inv);
            cChoku.Checked = ocal.Choku != 0;
            cHenkan.Checked = ocal.Henkan != 0;
            cOut.Checked = ocal.kc_sw != 0;
            tFile.Text = string.IsNullOrEmpty(ocal.kc_file) ? Path.Combine(env.dpath ?? "", "Koushi.csv") : ocal.kc_file;
        }

        protected override bool Accept()
        {
            double[] v = new double[t.Length];
            int ki, kj;
            // All seven boxes are parsed as numbers first; the two grid indices must also parse as
            // integers.
            for (int i = 0; i < t.Length; i++) if (!Num(t[i], out v[i])) return false;
            if (!Int(t[2], out ki) || !Int(t[3], out kj)) return false;
            // A positive interval is required because Convert divides by it.
            if (v[6] <= 0) return Refuse(t[6], "格子間隔に正の値を入力して下さい。");
            // Settings are stored even when no file is written.
            ocal.k_td = v[0]; ocal.k_l = v[1]; ocal.k_i = ki; ocal.k_j = kj; ocal.k_x = v[4]; ocal.k_y = v[5]; ocal.kankaku = v[6];
            ocal.Choku = cChoku.Checked ? 1 : 0;
            ocal.Henkan = cHenkan.Checked ? 1 : 0;
            ocal.kc_sw = cOut.Checked ? 1 : 0;
            ocal.kc_file = tFile.Text;
            if (ocal.kc_sw == 0) return true;
            try
            {
                Convert(mf.oDan, ocal, tFile.Text);
            }
            catch (Exception e)
            {
                return Refuse(tFile, e.Message);
            }
            env.dpath = Path.GetDirectoryName(Path.GetFullPath(tFile.Text));
            MessageBox.Show("格子点CSVファイルを作成しました");
            return true;
        }

        // 格子点CSV: 表題、見出し、格子点ごとに I,J（または X,Y）と 16 土層の標高
        public static void Convert(List<Odan_Dan> dan, odn_cal c, string path)
        {
            double g = c.kankaku;
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("Shift_JIS")))
            {
                sw.WriteLine("\"格子点標高リスト\"");
                sw.WriteLine(c.Henkan == 0 ? "\"Ｉ\",\"Ｊ\"" : "\"Ｘ\",\"Ｙ\"");
                foreach (Odan_Dan d in dan)
                {
                    // Example: k_td 0, g 20, td 60 and base index 1 give a = 3 + 1 = 4.
                    int a = (int)Math.Round((d.td - c.k_td) / g) + (c.Choku == 0 ? c.k_i : c.k_j);   // 断面の格子番号
                    List<double> xs = d.lh.Take(DanCalc.NLine).SelectMany(l => l).Where(p => !DanCalc.Gap(p)).Select(p => p.ll).ToList();
                    if (xs.Count == 0) continue;
                    // These are the grid positions within the section's point extent, widened by
                    // GOSA so that a point lying a rounding error off a grid line still yields it.
                    // E.g. with a small GOSA, min −10, max 25, k_l 0 and g 5 give b0 = −2 and b1 =
                    // 5.
                    int b0 = (int)Math.Ceiling((xs.Min() - c.k_l) / g - MainForm.GOSA), b1 = (int)Math.Floor((xs.Max() - c.k_l) / g + MainForm.GOSA);
                    for (int b = b0; b <= b1; b++)
                    {
                        double ll = c.k_l + b * g;
                        // Sixteen columns are written. Columns 12–15 never have a line and, like
                        // lines absent at this distance, are written as 0.
                        double[] h = Enumerable.Range(0, 16).Select(n => n < DanCalc.NLine ? H(d.lh[n], ll) : double.NaN).ToArray();
                        // Grid points where no line has a height are skipped entirely.
                        if (h.All(double.IsNaN)) continue;
                        int i = c.Choku == 0 ? a : b + c.k_i, j = c.Choku == 0 ? b + c.k_j : a;
                        string ij = c.Henkan == 0 ? i + "," + j : Fmt(c.k_x + (j - c.k_j) * g, 3) + "," + Fmt(c.k_y + (i - c.k_i) * g, 3);
                        sw.WriteLine(ij + "," + string.Join(",", h.Select(x => Fmt(double.IsNaN(x) ? 0 : x, 3))));
                    }
                }
            }
        }

        static double H(List<OdanLH> lh, double x)
        {
            // Trying the right-hand segment first and then the left one lets a line's last point
            // still return its height.
            double h = DanCalc.Height(lh, x, 1);
            return double.IsNaN(h) ? DanCalc.Height(lh, x, -1) : h;
        }
    }
}
