// CsvForm: 横断CSV の読み込み（Mode 0）と書き出し（Mode 1）。1 ファイル 1 土層線。
// 形式（VOL4Csv の VolToOdan と同じ、Shift_JIS）:
//   "断面名",ll,dl,hh,dh,fi,ra   断面の最初の点
//   ,ll,dl,hh,dh,fi,ra           続く点（hh 9999.9 は欠測の印）
//   ,9999.9                      断面の終わり
// 読み込んだ断面は断面名で既存の断面に重ね（その土層線を置き換え）、無ければ追加する。追加距離は断面名から（No.n+x）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public class CsvForm : OdanDialog
    {
        public int Mode;                    // 0:読み込み 1:書き出し
        public Denv env;
        public List<Odan_Dan> oDan;
        TextBox tFile;
        ComboBox cLine;

        public CsvForm() : base("横断CSV", 420)
        {
            tFile = FileRow("ファイル名", "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*");
            Controls.Add(new Label { Text = "土層線", Left = 12, Top = rowY + 3, Width = 120 });
            cLine = new ComboBox { Left = 135, Top = rowY, Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(cLine);
            rowY += 26;
            Buttons();
        }

        /// <summary>
        /// Read by the base class at each browse click, so Mode may be set after construction and
        /// still picks a save or an open dialog.
        /// </summary>
        protected override bool SaveFile { get { return Mode == 1; } }

        protected override void Fill()
        {
            Text = Mode == 0 ? "横断CSV読み込み" : "横断CSV書き出し";
            foreach (object o in mf.ComboBox_Dosou.Items) cLine.Items.Add(o);
            // A LinePnt below 0 falls back to the first line; the items must be copied before the
            // index is set.
            cLine.SelectedIndex = Math.Max(0, mf.ocl.LinePnt);
            // On import the default is just the saved folder; on export it also names a file.
            tFile.Text = Path.Combine(env.dpath ?? "", Mode == 0 ? "" : "Odan.csv");
        }

        protected override bool Accept()
        {
            // Refuse keeps the dialog open with the message; the folder is remembered only after
            // success.
            string err = Mode == 0 ? Import(tFile.Text, cLine.SelectedIndex) : Export(tFile.Text, cLine.SelectedIndex);
            if (err != null) return Refuse(tFile, err);
            env.dpath = Path.GetDirectoryName(Path.GetFullPath(tFile.Text));
            MessageBox.Show(Mode == 0 ? "横断CSVファイルを読み込みました" : "横断CSVファイルを書き出しました");
            return true;
        }

        // 読み込み。誤りがあれば何も変えずにその内容を返す
        public string Import(string path, int line)
        {
            List<Odan_Kei> kei = new List<Odan_Kei>();
            Odan_Kei k = null;
            int n = 0;
            try
            {
                // Every line is parsed into kei before oDan is touched, which is what lets an
                // error return without any change.
                foreach (string s in File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS")))
                {
                    // n counts blank lines too, so messages give the line number in the file.
                    n++;
                    string[] f = s.Split(',');
                    if (s.Trim() == "") continue;
                    double[] v = new double[6];
                    int cnt = 0;
                    // At most six numbers after the name are read and counted in cnt; further
                    // fields are ignored.
                    for (int i = 1; i < f.Length && i <= 6; i++, cnt++)
                        if (!ToNum(f[i], out v[i - 1])) return n + "行目の数値が正しくありません";
                    if (f[0].Trim() != "")
                    {
                        string name = f[0].Trim().Trim('"');
                        k = new Odan_Kei { dname = name, td = DanCalc.NameToTd(name, mf.ocal.kankaku) };
                        kei.Add(k);
                    }
                    else if (k == null) return n + "行目の前に断面名がありません";
                    // An end line has exactly one number above 9000 in magnitude. Clearing k makes
                    // the next point line require a name.
                    if (cnt == 1 && Math.Abs(v[0]) > 9000) { k = null; continue; }   // 断面の終わり
                    // Four numbers (ll, dl, hh, dh) are required; fi and ra stay 0 when absent.
                    if (cnt < 4) return n + "行目の項目が足りません";
                    int no = k.lh.Count + 1;
                    // Points are numbered from 1 within the section and negated when hh is the gap
                    // mark, which Gap then recognises.
                    k.lh.Add(new OdanLH(Math.Abs(v[2]) > 9000 ? -no : no, v[0], v[1], v[2], v[3], v[4], v[5]));
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            // Drops sections that ended before any point, such as a name line that is itself the
            // end mark.
            kei.RemoveAll(x => x.lh.Count == 0);
            if (kei.Count == 0) return "横断データがありません";

            foreach (Odan_Kei x in kei)
            {
                // Matching is by exact name. On an existing section only the chosen line is
                // replaced; its chainage and other lines stay.
                Odan_Dan d = oDan.Find(y => y.dname == x.dname);
                if (d == null)
                    oDan.Add(new Odan_Dan(line, new Odan_Kei(x.dname, x.td, x.lh)));
                else
                    d.lh[line] = x.lh;
            }
            env.vdtch = 1;
            return null;
        }

        // 書き出し。その土層線に点のある断面だけ
        public string Export(string path, int line)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    foreach (Odan_Dan d in oDan)
                    {
                        // Sections with no points on this line write nothing, not even the end
                        // line.
                        for (int i = 0; i < d.lh[line].Count; i++)
                        {
                            OdanLH p = d.lh[line][i];
                            // Every value is written with three decimals, gap points included as
                            // stored.
                            sw.WriteLine((i == 0 ? "\"" + d.dname + "\"" : "") + "," + string.Join(",", new[] { p.ll, p.dl, p.hh, p.dh, p.fi, p.ra }.Select(x => Fmt(x, 3))));
                        }
                        if (d.lh[line].Count > 0) sw.WriteLine(",9999.9");
                    }
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return null;
        }
    }
}
