/*
 * Reads and writes the od6 work file and creates the cross-section plot file. csv, dbl and num
 * convert using the invariant culture, so a file written under one locale reads under another.
 * od6_Read parses into fresh objects and swaps them into vds, ocal, ozm, odsp and ocl only after
 * the whole file has been parsed. od6_Write writes the fields in the same order, so a field change
 * must be made in both, with the version compared on read. Both methods move the path to the top
 * of the history through dfile_add. ZumenDraw converts each section's soil lines to paper
 * millimetres and writes plotter commands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public partial class MainForm : Form
    {
        // od6 ファイル: ZIP の中に Shift_JIS のカンマ区切りテキスト workOD6data.txt が一つ。
        //   1行目 ファイルバージョン
        //   土層条件 20行 (usw,rit1,rit2,name) / 計算条件 1行 + ファイル名 3行 / 作図条件 1行 / 表示色 1行
        //   断面数、断面ごとに 名称 1行、(DanSW,td) 1行、土層線 16本それぞれ 点数 1行 + 点 (no,ll,dl,hh,dh,fi,ra)
        const int OD6_VER = 100;
        /// <summary>
        /// The only entry that is read or written; if it is absent, Open fails on null and the read
        /// is reported as failed.
        /// </summary>
        const string OD6_ENTRY = "workOD6data.txt";
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        static string csv(params object[] v)
        {
            // Doubles use the round-trip format R, so dbl reads back exactly the value written;
            // everything else goes through Convert.ToString with the invariant culture.
            return string.Join(",", Array.ConvertAll(v, o => o is double ? ((double)o).ToString("R", inv) : Convert.ToString(o, inv)));
        }
        static double dbl(string s) { return double.Parse(s, inv); }
        static int num(string s) { return int.Parse(s, inv); }

        //  履歴の先頭へ
        void dfile_add(string path)
        {
            // Example: with history A,B,C,D,E, adding C gives C,A,B,D,E; a new path X starts the
            // shift at slot 4, gives X,A,B,C,D and drops E.
            int i = Array.IndexOf(env.dfile, path);
            for (i = i < 0 ? 4 : i; i > 0; i--) env.dfile[i] = env.dfile[i - 1];
            env.dfile[0] = path;
        }

        //  od6 ファイル読込  mode 0:すべて  1:条件のみ
        //
        public bool od6_Read(string path, int mode)
        {
            try
            {
                odn_dosou xds = new odn_dosou();
                odn_cal xcal = new odn_cal();
                odn_zumen xzm = new odn_zumen();
                odn_disp xdsp = new odn_disp();
                List<Odan_Dan> xdan = new List<Odan_Dan>();
                int bcol, h_sw, l_sw;
                // The archive owns the FileStream, so disposing the archive also closes the file.
                using (ZipArchive zip = new ZipArchive(new FileStream(path, FileMode.Open, FileAccess.Read)))
                using (StreamReader sr = new StreamReader(zip.GetEntry(OD6_ENTRY).Open(), Encoding.GetEncoding("Shift_JIS")))
                {
                    // A missing or non-numeric first line throws and is caught below; a readable
                    // number other than OD6_VER is refused with its own message.
                    if (num(sr.ReadLine()) != OD6_VER)
                    {
                        MessageBox.Show("od6ファイルのバージョンが違うため読み込めません");
                        return false;
                    }
                    string[] s;
                    for (int i = 0; i < 20; i++)
                    {
                        // The limit of 4 keeps any commas inside the soil name as part of the
                        // fourth field.
                        s = sr.ReadLine().Split(new char[] { ',' }, 4);
                        xds.usw[i] = num(s[0]); xds.rit1[i] = dbl(s[1]); xds.rit2[i] = dbl(s[2]); xds.name[i] = s[3];
                    }
                    // Expects 37 fields: 17 named values followed by the 20 CalSW switches.
                    s = sr.ReadLine().Split(',');
                    xcal.Choku = num(s[0]); xcal.k_td = dbl(s[1]); xcal.k_l = dbl(s[2]); xcal.k_i = num(s[3]); xcal.k_j = num(s[4]);
                    xcal.k_x = dbl(s[5]); xcal.k_y = dbl(s[6]); xcal.kankaku = dbl(s[7]); xcal.kc_sw = num(s[8]); xcal.km_sw = num(s[9]);
                    xcal.ka_sw = num(s[10]); xcal.Henkan = num(s[11]); xcal.keta_k = num(s[12]); xcal.keta_v = num(s[13]); xcal.keta_a = num(s[14]);
                    xcal.FumiSW = num(s[15]); xcal.HyodSW = num(s[16]);
                    for (int i = 0; i < 20; i++) xcal.CalSW[i] = num(s[17 + i]);
                    xcal.kc_file = sr.ReadLine(); xcal.km_file = sr.ReadLine(); xcal.ka_file = sr.ReadLine();
                    // Expects 28 fields: 12 values followed by 16 line types.
                    s = sr.ReadLine().Split(',');
                    xzm.SclH = dbl(s[0]); xzm.SclV = dbl(s[1]); xzm.SizeH = dbl(s[2]); xzm.SizeV = dbl(s[3]); xzm.GridH = dbl(s[4]); xzm.GridV = dbl(s[5]);
                    xzm.WakuX = dbl(s[6]); xzm.WakuY = dbl(s[7]); xzm.MojiS = dbl(s[8]); xzm.MojiH = dbl(s[9]); xzm.NameX = dbl(s[10]); xzm.NameY = dbl(s[11]);
                    for (int i = 0; i < 16; i++) xzm.LineType[i] = num(s[12 + i]);
                    s = sr.ReadLine().Split(',');
                    xdsp.zoom = dbl(s[0]);
                    // Colors are ARGB integers as written by ToArgb, 16 of them after zoom,
                    // followed by bcol, h_sw and l_sw at fields 17 to 19.
                    for (int i = 0; i < 16; i++) xdsp.color[i] = Color.FromArgb(num(s[1 + i]));
                    bcol = num(s[17]); h_sw = num(s[18]); l_sw = num(s[19]);
                    // Mode 1 stops after the conditions; sections and history stay untouched.
                    if (mode == 0)
                    {
                        int n = num(sr.ReadLine());
                        for (int k = 0; k < n; k++)
                        {
                            Odan_Dan d = new Odan_Dan();
                            d.dname = sr.ReadLine();
                            s = sr.ReadLine().Split(',');
                            d.DanSW = num(s[0]); d.td = dbl(s[1]);
                            for (int j = 0; j < 16; j++)
                            {
                                // Each of the 16 lines starts with its point count; a file that
                                // ends early throws and leaves the current data as it was.
                                int m = num(sr.ReadLine());
                                for (int i = 0; i < m; i++)
                                {
                                    s = sr.ReadLine().Split(',');
                                    d.lh[j].Add(new OdanLH(num(s[0]), dbl(s[1]), dbl(s[2]), dbl(s[3]), dbl(s[4]), dbl(s[5]), dbl(s[6])));
                                }
                            }
                            xdan.Add(d);
                        }
                    }
                }
                // 読み終えてから入れ替える（失敗時はデータをそのまま残す）
                vds = xds; ocal = xcal; ozm = xzm;
                // Only zoom and colors are taken from the file; the rest of odsp, such as scale
                // and center, stays as it is.
                odsp.zoom = xdsp.zoom; odsp.color = xdsp.color;
                ocl.bcol = bcol; ocl.h_sw = h_sw; ocl.l_sw = l_sw;
                if (mode == 0)
                {
                    // The list is cleared and refilled in place, so other references to oDan stay
                    // valid.
                    oDan.Clear();
                    oDan.AddRange(xdan);
                    // Only a full read enters the history.
                    dfile_add(path);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("ファイルを読み込めません" + Environment.NewLine + path + Environment.NewLine + e.Message);
                return false;
            }
            return true;
        }

        //  od6 ファイル書込
        //
        public bool od6_Write(string path)
        {
            try
            {
                // The usings close in reverse order: the writer flushes into the entry, then the
                // archive writes its directory, then the file closes.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
                using (StreamWriter sw = new StreamWriter(zip.CreateEntry(OD6_ENTRY).Open(), Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.WriteLine(OD6_VER);
                    for (int i = 0; i < 20; i++)
                        sw.WriteLine(csv(vds.usw[i], vds.rit1[i], vds.rit2[i], vds.name[i]));
                    List<object> c = new List<object> { ocal.Choku, ocal.k_td, ocal.k_l, ocal.k_i, ocal.k_j, ocal.k_x, ocal.k_y, ocal.kankaku,
                        ocal.kc_sw, ocal.km_sw, ocal.ka_sw, ocal.Henkan, ocal.keta_k, ocal.keta_v, ocal.keta_a, ocal.FumiSW, ocal.HyodSW };
                    // CalSW is appended after the 17 fixed values; the reader expects exactly 20
                    // of them.
                    foreach (int v in ocal.CalSW) c.Add(v);
                    sw.WriteLine(csv(c.ToArray()));
                    sw.WriteLine(ocal.kc_file);
                    sw.WriteLine(ocal.km_file);
                    sw.WriteLine(ocal.ka_file);
                    c = new List<object> { ozm.SclH, ozm.SclV, ozm.SizeH, ozm.SizeV, ozm.GridH, ozm.GridV, ozm.WakuX, ozm.WakuY,
                        ozm.MojiS, ozm.MojiH, ozm.NameX, ozm.NameY };
                    foreach (int v in ozm.LineType) c.Add(v);
                    sw.WriteLine(csv(c.ToArray()));
                    c = new List<object> { odsp.zoom };
                    // The reader takes exactly 16 colors before bcol, so the array has to hold 16
                    // entries.
                    foreach (Color v in odsp.color) c.Add(v.ToArgb());
                    c.Add(ocl.bcol); c.Add(ocl.h_sw); c.Add(ocl.l_sw);
                    sw.WriteLine(csv(c.ToArray()));
                    sw.WriteLine(oDan.Count);
                    foreach (Odan_Dan d in oDan)
                    {
                        sw.WriteLine(d.dname);
                        sw.WriteLine(csv(d.DanSW, d.td));
                        for (int j = 0; j < 16; j++)
                        {
                            sw.WriteLine(d.lh[j].Count);
                            foreach (OdanLH p in d.lh[j])
                                sw.WriteLine(csv(p.no, p.ll, p.dl, p.hh, p.dh, p.fi, p.ra));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("ファイルを保存できません" + Environment.NewLine + path + Environment.NewLine + e.Message);
                return false;
            }
            // History is updated only after the archive has been fully written and closed.
            dfile_add(path);
            return true;
        }

        //  横断図の作図データ（プロットファイル）作成
        //  断面ごとに用紙一枚を縦に並べ、作図枠（中心 WakuX, WakuY）の範囲を縮尺 1/SclH, 1/SclV で描く。単位 mm
        //
        public bool ZumenDraw(string pltFile)
        {
            try
            {
                int n = oDan.Count;
                // pw and ph are the paper size in mm; each section gets one sheet, with gap mm
                // between sheets.
                double pw = ozm.SizeH, ph = ozm.SizeV, gap = 10.0;
                // Moves from the frame center to its top-left corner in metres: 420 mm at 1/100 is
                // 42 m, so ox = WakuX - 21.
                double ox = ozm.WakuX - pw * ozm.SclH / 2000.0, oy = ozm.WakuY + ph * ozm.SclV / 2000.0;   // 枠左上の座標
                using (StreamWriter sw = new StreamWriter(pltFile, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.WriteLine("横断図");
                    sw.WriteLine("SC1,0,0,0");
                    // Sheets stack downward from y 0, so the lowest y is -n(ph + gap): 3 sheets of
                    // 297 mm with a 10 mm gap end at -921.
                    double ymin = -n * (ph + gap);
                    // All coordinates are written multiplied by 1e5, so 1 mm becomes 100000; the
                    // extent adds a 10 mm margin around all sheets.
                    sw.WriteLine("EM{0:F0},{1:F0},{2:F0},{3:F0}", -10 * 1e5, (ymin - 10) * 1e5, (pw + 10) * 1e5, 10 * 1e5);
                    sw.WriteLine("SZ{0:F0},{1:F0}", (pw + 20) * 1e5, (n * (ph + gap) + 20) * 1e5);
                    sw.WriteLine("LT100000,100000,1,1,DOT10-10");
                    sw.WriteLine("LT200000,100000,2,2,HIDDEN20-10");
                    sw.WriteLine("LT200000,100000,3,3,CENTER20-10");
                    sw.WriteLine("LT200000,100000,4,4,PHANTOM20-10");
                    for (int j = 0; j < 12; j++)
                        sw.WriteLine("LY{0},13,7,{1},{1:00}", ozm.LineType[j], j + 1);   // 土層線 j → ペン j+1
                    sw.WriteLine("LY0,25,7,13,13");                                        // 作図枠・断面名
                    for (int k = 0; k < n; k++)
                    {
                        double top = -k * (ph + gap);      // この断面の用紙の上端
                        // The four edges of the sheet, each given as start x,y and end x,y,
                        // running clockwise from the top-left corner.
                        double[,] fr = { { 0, top, pw, top }, { pw, top, pw, top - ph }, { pw, top - ph, 0, top - ph }, { 0, top - ph, 0, top } };
                        for (int i = 0; i < 4; i++)
                            sw.WriteLine("DL{0:F0},{1:F0},{2:F0},{3:F0},13", fr[i, 0] * 1e5, fr[i, 1] * 1e5, fr[i, 2] * 1e5, fr[i, 3] * 1e5);
                        // The section name is placed NameX to the right of and NameY below the
                        // sheet's top-left corner, with MojiS used for both size values.
                        sw.WriteLine("VJ{0:F0},{1:F0},{2:F0},{2:F0},0,0,13,{3}", ozm.NameX * 1e5, (top - ozm.NameY) * 1e5, ozm.MojiS * 1e5, oDan[k].dname);
                        for (int j = 0; j < 12; j++)
                        {
                            List<OdanLH> lh = oDan[k].lh[j];
                            for (int i = 0; i + 1 < lh.Count; i++)
                            {
                                // The same skip rules as ScreenDisp: a negative no or a coordinate
                                // beyond ±9000 at either end drops the segment.
                                if (lh[i].no < 0 || lh[i + 1].no < 0) continue;
                                if (Math.Abs(lh[i].ll) > 9000 || Math.Abs(lh[i].hh) > 9000 || Math.Abs(lh[i + 1].ll) > 9000 || Math.Abs(lh[i + 1].hh) > 9000) continue;
                                // Metres from the frame corner become paper mm by ×1000/scale,
                                // then ×1e5: ll 30 with ox 9 at 1/100 gives 21 m, then 210 mm,
                                // then 21000000. Heights are added to top because the sheet's top
                                // edge lies at the frame's top oy.
                                sw.WriteLine("DL{0:F0},{1:F0},{2:F0},{3:F0},{4}",
                                    (lh[i].ll - ox) * 1e3 / ozm.SclH * 1e5, (top + (lh[i].hh - oy) * 1e3 / ozm.SclV) * 1e5,
                                    (lh[i + 1].ll - ox) * 1e3 / ozm.SclH * 1e5, (top + (lh[i + 1].hh - oy) * 1e3 / ozm.SclV) * 1e5, j + 1);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any error during writing shows its message and makes the method return false.
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }
    }
}
