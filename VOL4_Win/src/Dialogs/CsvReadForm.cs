// CsvReadForm: CSV入力 (CsvType 1-14)。入力の形は CSV出力 (csv_write と csv_*_write) の形。
// 読込みは MainForm.csv_read。点・線は計画境界用の csv_pkt_read / csv_pkl_read を対象リストに差し替えて使う。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VOL4_Win.Misc;

namespace VOL4_Win
{
    /// <summary>
    /// CsvType must be set before the form loads, because Build reads it to pick the title, the
    /// default file name and whether the drawing-coordinate box appears.
    /// </summary>
    public class CsvReadForm : DialogBase
    {
        public int CsvType = 0;
        public string dpath = "";
        public dzinf vdz = new dzinf();
        public string fname = "";                   // 既定のファイル名 (空なら CSV出力の既定名)

        /// <summary>
        /// Title and File0 are indexed by CsvType 1-14; index 0 is unused.
        /// </summary>
        static readonly string[] Title = { "", "格子点", "メッシュ土量（地山）", "メッシュ土量（換算）", "ブロック土量（地山）", "ブロック土量（換算）",
            "搬入ブロック", "搬出ブロック", "工区境界点", "工区境界線", "障害点", "障害線", "迂回点", "計画境界点", "計画境界線" };
        static readonly string[] File0 = { "", "Koushi", "MeshB_2", "MeshB_3", "BlockB_2", "BlockB_3",
            "Hannyu", "Hansyutu", "Kyokaip", "Kyokail", "Syogaip", "Syogail", "Ukai", "Keikakup", "Keikakul" };

        TextBox tf;
        /// <summary>
        /// cZhen stays null for types other than 8, 10, 12 and 13, which is why Accept tests it
        /// before use.
        /// </summary>
        CheckBox cRep, cKeep, cZhen;

        public CsvReadForm(MainForm o) : base(o, "CSV入力") { }

        protected override void Build()
        {
            Text = "CSV入力 - " + Title[CsvType];
            // With fname empty, the default is the CSV-output name for the type inside dpath; for
            // example CsvType 4 gives BlockB_2.csv. A null dpath is treated as empty.
            tf = Row("ファイル名", fname != "" ? fname : Path.Combine(dpath ?? "", File0[CsvType] + ".csv"));
            var bt = new Button { Text = "参照...", Left = 200, Top = rowY, Width = 75 };
            bt.Click += (s, e) =>
            {
                using (var od = new OpenFileDialog { Filter = "CSVファイル|*.csv|すべてのファイル(*.*)|*.*", InitialDirectory = dpath, FileName = Path.GetFileName(tf.Text) })
                {
                    if (od.ShowDialog() == DialogResult.OK) tf.Text = od.FileName;
                }
            };
            Controls.Add(bt);
            rowY += 30;
            cRep = Check("今のデータを消して置き換える", false);
            cKeep = Check("同じ番号の既存データを残す", false);
            // 点は図面(DXF)座標からの変換を選べる (csv_pkt_read が vdz.zhen を見る)
            if (CsvType == 8 || CsvType == 10 || CsvType == 12 || CsvType == 13) cZhen = Check("図面座標から変換する", vdz.zhen == 1);
            Buttons();
        }

        CheckBox Check(string text, bool on)
        {
            var c = new CheckBox { Text = text, Checked = on, Left = 12, Top = rowY, Width = 263 };
            Controls.Add(c);
            rowY += 26;
            return c;
        }

        protected override bool Accept()
        {
            if (!File.Exists(tf.Text))
            {
                MainForm.MsgBox("ファイル(" + tf.Text + ")がありません。");
                return false;
            }
            if (cZhen != null) vdz.zhen = cZhen.Checked ? 1 : 0;
            // owner.vdz is set before csv_read so the point readers see the conversion switch
            // chosen here.
            owner.vdz = new dzinf(vdz);
            Cursor = Cursors.WaitCursor;
            // The replace box maps to sw1 = 2 (otherwise 1, add), and the keep box maps to sw2 =
            // 1.
            int n = owner.csv_read(CsvType, tf.Text, cRep.Checked ? 2 : 1, cKeep.Checked ? 1 : 0);
            Cursor = Cursors.Default;
            // On a negative count the dialog stays open and nothing is redrawn.
            if (n < 0) return false;
            owner.all_disp();
            owner.MessageText(Title[CsvType] + "を" + n + "件読み込みました");
            return true;
        }
    }

    public partial class MainForm
    {
        /// <summary>
        /// CSV出力の形の CSV を読む (type は CsvReadForm.CsvType)。先頭項目が整数でない行 (表題・見出し) は飛ばす。
        /// sw1 == 2 は置換え、他は追加。sw2 == 1 は同じ番号 (格子点は I,J) の既存データを残す。
        /// lay (格子点のみ) は読む層 (CSV の標高列 0-15)、null なら全部。戻り値は読んだ件数、失敗は -1。
        /// </summary>
        public int csv_read(int type, string fname, int sw1, int sw2, bool[] lay = null)
        {
            // Detour points (type 12) have no line list, so this throwaway list gives
            // csv_ptln_read something to swap with vpkl.
            List<lndata> noln = new List<lndata>();
            switch (type)
            {
                case 1:
                    // Replacing clears vkh and its index list vkhc together; drawing code walks
                    // vkhc and indexes vkh with it.
                    if (sw1 == 2) { vkh.Clear(); vkhc.Clear(); }
                    // At least 3 fields are needed: I, J and one height.
                    return csv_rows(fname, 3, f =>
                    {
                        // I,J,h0..h13,h16,h17
                        khdata kh;
                        // With sw2 == 1 an existing I, J is skipped and not counted; otherwise the
                        // row goes to put_kh.
                        if (get_kh(StrToInt(f[0]), StrToInt(f[1]), out kh) >= 0 && sw2 == 1) return false;
                        kh.i = StrToInt(f[0]);
                        kh.j = StrToInt(f[1]);
                        // k = 0 makes the point count for drawing, which skips points with kh.k <
                        // 0.
                        kh.k = 0;
                        // Column c + 2 holds layer c, and layers 14 and 15 land in h[16] and
                        // h[17]. A short row stops early, so it sets only its first layers;
                        // unflagged layers in lay are not written.
                        for (int c = 0; c < 16 && c + 2 < f.Length; c++)
                        {
                            if (lay == null || lay[c]) kh.h[c < 14 ? c : c + 2] = StrToDouble(f[c + 2]);
                        }
                        put_kh(kh);
                        return true;
                    });
                case 2:
                case 3:
                    if (sw1 == 2) { vmv.Clear(); vmvc.Clear(); }
                    // csv_vol reads up to f[p + 23], which is f[26] for p = 3. Rows shorter than
                    // 28 fields are skipped before the callback runs.
                    int rm = csv_rows(fname, 28, f =>
                    {
                        // 工区,I,J,面積,… (csv_mv_write)
                        mvdata m = csv_vol(f, 3, type - 2);
                        m.k = StrToInt(f[0]);
                        m.i = StrToInt(f[1]);
                        m.j = StrToInt(f[2]);
                        // Meshes are matched on I, J and zone together, so the same I, J in two
                        // zones are separate entries.
                        if (find_mv(m.i, m.j, m.k) >= 0 && sw2 == 1) return false;
                        put_mv(m);
                        return true;
                    });
                    mv_jtok();
                    // vmvp is cleared even when nothing was read.
                    vmvp.Clear();               // 相対データは vmv と並びが合わなくなる (メッシュ土量計算で作り直す)
                    return rm;
                case 4:
                case 5:
                    if (sw1 == 2) vbv.Clear();
                    // Blocks put the volume columns at p = 6, so csv_vol reads up to f[29]; 31
                    // fields are required.
                    int rb = csv_rows(fname, 31, f =>
                    {
                        // 工区,B.No,Imin,Jmin,Imax,Jmax,面積,… (csv_bv_write)
                        mvdata m = csv_vol(f, 6, type - 4);
                        var b = new bvdata { k = StrToInt(f[0]), no = StrToInt(f[1]), iS = StrToInt(f[2]), jS = StrToInt(f[3]), iE = StrToInt(f[4]), jE = StrToInt(f[5]),
                            aa = m.aa, vc = m.vc, xc = m.xc, yc = m.yc, zc = m.zc, vb = m.vb, xb = m.xb, yb = m.yb, zb = m.zb, v = m.v };
                        // A block is matched on number and zone; n (-1 when nothing matches) is
                        // passed on to put_bv.
                        int n = vbv.FindIndex(x => x.no == b.no && x.k == b.k);
                        if (n >= 0 && sw2 == 1) return false;
                        put_bv(n, b);
                        return true;
                    });
                    bv_jtok();
                    return rb;
                case 6:
                    if (sw1 == 2) { vhio.Clear(); vhio3.Clear(); }
                    return csv_rows(fname, 20, f =>
                    {
                        // 工区,番号,初期土量,土質1-13,X,Y,Z,名称 (csv_hio_write)
                        var h = new hio { kn = StrToInt(f[0]), xh = StrToDouble(f[16]), yh = StrToDouble(f[17]), zh = StrToDouble(f[18]), name = f[19].Trim().Trim('"') };
                        // Soil kinds 1-13 come from f[3]..f[15], and their sum becomes v[15] and
                        // vs. The initial-volume column f[2] is not read.
                        for (int m = 1; m < 14; m++)
                        {
                            h.v[m] = StrToDouble(f[m + 2]);
                            h.v[15] += h.v[m];
                        }
                        h.vs = h.v[15];
                        // File numbers are 1-based. A number inside the current list replaces that
                        // entry, or is skipped with sw2 == 1; any other number is appended via -1.
                        // For example, with 3 entries, number 2 replaces index 1, while 0 or 5
                        // appends.
                        int n = StrToInt(f[1]) - 1;
                        if (n >= 0 && n < vhio.Count && sw2 == 1) return false;
                        put_hio(n >= 0 && n < vhio.Count ? n : -1, h);
                        return true;
                    });
                case 7:
                    if (sw1 == 2) { vhout.Clear(); vhout3.Clear(); }
                    // Haul-out rows need 7 fields: zone, number, volume, X, Y, Z and name, with
                    // quotes trimmed from the name.
                    return csv_rows(fname, 7, f =>
                    {
                        // 工区,番号,搬出土量,X,Y,Z,名称 (csv_hout_write)
                        var h = new hout { kn = StrToInt(f[0]), v = StrToDouble(f[2]), xh = StrToDouble(f[3]), yh = StrToDouble(f[4]), zh = StrToDouble(f[5]), name = f[6].Trim().Trim('"') };
                        int n = StrToInt(f[1]) - 1;
                        if (n >= 0 && n < vhout.Count && sw2 == 1) return false;
                        put_hout(n >= 0 && n < vhout.Count ? n : -1, h);
                        return true;
                    });
                case 8: return csv_ptln_read(fname, sw1, sw2, false, ref vkkt, ref vkkl);
                case 9: return csv_ptln_read(fname, sw1, sw2, true, ref vkkt, ref vkkl);
                case 10: return csv_ptln_read(fname, sw1, sw2, false, ref vsgt, ref vsgl);
                case 11: return csv_ptln_read(fname, sw1, sw2, true, ref vsgt, ref vsgl);
                // Detour points have only a point list; noln stands in for the line list and is
                // dropped afterwards.
                case 12: return csv_ptln_read(fname, sw1, sw2, false, ref vukt, ref noln);
                case 13: return csv_pkt_read(fname, sw1, sw2);
                case 14: return csv_pkl_read(fname, sw1, sw2);
            }
            // Any type outside 1-14 returns -1 without reading.
            return -1;
        }

        // 番号,X,Y / 番号,始点番号－１,終点番号－１ の形は計画境界と同じなので、対象の点・線リストを
        // vpkt / vpkl と入れ替えて csv_pkt_read / csv_pkl_read で読む
        private int csv_ptln_read(string fname, int sw1, int sw2, bool line, ref List<ptdata> pt, ref List<lndata> ln)
        {
            (vpkt, pt) = (pt, vpkt);
            (vpkl, ln) = (ln, vpkl);
            // While reading, the caller's lists sit in vpkt/vpkl. The finally swaps them back, so
            // the planning-boundary lists return even if the reader throws. Because pt and ln are
            // ref, a list the reader assigns to vpkt ends up in the caller's field.
            try
            {
                return line ? csv_pkl_read(fname, sw1, sw2) : csv_pkt_read(fname, sw1, sw2);
            }
            finally
            {
                (vpkt, pt) = (pt, vpkt);
                (vpkl, ln) = (ln, vpkl);
            }
        }

        // 先頭項目が整数で nf 項目以上の行ごとに row を呼ぶ (true を返した行を数える)
        private int csv_rows(string fname, int nf, Func<string[], bool> row)
        {
            int rd = 0;
            try
            {
                // The whole file is read as Shift_JIS. Any exception, including one thrown inside
                // row, shows its message and returns -1. Rows already put stay in the lists.
                foreach (string s in File.ReadAllLines(fname, Encoding.GetEncoding("Shift_JIS")))
                {
                    string[] f = s.Split(',');
                    // Rows with fewer than nf fields or a non-integer first field are passed over
                    // silently and not counted.
                    if (f.Length < nf || !int.TryParse(f[0], out _)) continue;
                    if (row(f)) rd++;
                }
            }
            catch (Exception ex)
            {
                MsgBox(ex.Message);
                return -1;
            }
            return rd;
        }

        // 土量列 (面積,Xc,Yc,Zc,切土13種,切土計,Xb,Yb,Zb,盛土3種,盛土計) を f[p] から読む。sw == 1 (換算) は rit1 で地山に戻す
        private mvdata csv_vol(string[] f, int p, int sw)
        {
            // Column layout from p: area and Xc, Yc, Zc at p..p+3, cut kinds 1-13 at p+4..p+16,
            // and Xb, Yb, Zb at p+18..p+20. Fill kinds 16-18 sit at p+21..p+23. The cut total at
            // p+17 and the column after p+23 are not read.
            var m = new mvdata { aa = StrToDouble(f[p]), xc = StrToDouble(f[p + 1]), yc = StrToDouble(f[p + 2]), zc = StrToDouble(f[p + 3]),
                xb = StrToDouble(f[p + 18]), yb = StrToDouble(f[p + 19]), zb = StrToDouble(f[p + 20]) };
            for (int j = 1; j < 19; j++)
            {
                // Slot 14 is unused and slot 15 is the cut total, so neither is read from the
                // file.
                if (j == 14 || j == 15) continue;
                m.v[j] = StrToDouble(f[p + (j < 14 ? 3 : 5) + j]);
                // Each value is divided by rit1[j] and passed through marume(…, 2); a rit1 at or
                // below 1e-9 gives 0 instead of a division.
                if (sw == 1) m.v[j] = vds.rit1[j] > 0.000000001 ? marume(m.v[j] / vds.rit1[j], 2) : 0;
                // Cut kinds 1-13 add into v[15] and fill kinds 16-18 into v[19], using the values
                // after conversion.
                m.v[j < 14 ? 15 : 19] += m.v[j];
            }
            m.vc = m.v[15];
            m.vb = m.v[19];
            return m;
        }
    }
}
