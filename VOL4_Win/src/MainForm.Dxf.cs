/*
 * Imports background line work from a DXF file. The menu handler chooses the current-ground or
 * plan list, dxf_read parses the file's code/value line pairs into point lists, and dxf_add turns
 * each finished list into converted segments. The file name and display flag are recorded only
 * after a successful read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        //-------------------------------------------------
        // 条件 > 背景図読込: DXF の線分を現況 (g2, ggf, ggsw) か 計画 (k2, kkf, kksw) の背景図にする
        //-------------------------------------------------
        private void HBImageMenuItem_Click(object sender, EventArgs e)
        {
            int sw = MsgBoxYNC("現況地盤の背景図として読み込みますか？\n（はい：現況地盤　いいえ：計画）");
            if (sw == (int)DLG_YNC.Cancel) return;
            openFileDialog1.FileName = "";
            openFileDialog1.InitialDirectory = venv.dpath;
            openFileDialog1.Filter = "DXFファイル(*.dxf)|*.dxf|すべてのファイル(*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "背景図(DXF)ファイルを選択してください";
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            string fname = openFileDialog1.FileName;
            int n = dxf_read(fname, sw == (int)DLG_YNC.Yes ? g2 : k2);
            // On a read error the list and flags are untouched; a file with no lines still turns
            // the background on.
            if (n < 0) return;
            if (sw == (int)DLG_YNC.Yes)
            {
                vdsp2.ggf = fname;
                vdsp2.ggsw = 1;
            }
            else
            {
                vdsp2.kkf = fname;
                vdsp2.kksw = 1;
            }
            venv.vdtch = 1;
            all_disp();
            MessageText("背景図の線分を" + n + "本読み込みました");
        }

        /// <summary>
        /// DXF の ENTITIES の LINE / LWPOLYLINE / POLYLINE を線分にして lst を置き換える。
        /// 座標は csv_pkt_read の座標変換と同じ (DXF_to_XY2 → DXF_to_XY3 sw=1)。戻り値は線分数、読めなければ -1。
        /// </summary>
        public int dxf_read(string fname, List<haikeizu> lst)
        {
            var pt = new List<double[]>();      // 読み込み中の図形の点 (x, y, z)
            string ent = "";
            bool sec = false, poly = false, closed = false;
            double elv = 0;                     // LWPOLYLINE(38)/POLYLINE(30) の高さ
            string[] ln;
            try
            {
                ln = File.ReadAllLines(fname);
            }
            catch (Exception ex)
            {
                MsgBox(ex.Message);
                return -1;
            }
            lst.Clear();
            // Group codes and values alternate line by line, so pairs are read two at a time and
            // an odd last line is ignored.
            for (int n = 0; n + 1 < ln.Length; n += 2)
            {
                int code = StrToInt(ln[n]);
                string v = ln[n + 1].Trim();
                double d = StrToDouble(v);
                if (code == 0)
                {
                    // VERTEX adds a point without ending the POLYLINE, so its coordinates fill
                    // that newest point.
                    if (poly && v == "VERTEX")
                    {
                        pt.Add(new double[3]);
                        continue;
                    }
                    // Any other code 0 ends the previous entity, so SEQEND finishes a POLYLINE.
                    dxf_add(lst, pt, closed, elv);      // 前の図形を確定 (POLYLINE は SEQEND で)
                    pt.Clear();
                    closed = false;
                    elv = 0;
                    if (v == "ENDSEC") sec = false;
                    ent = v;
                    poly = sec && v == "POLYLINE";
                    // Codes 10/20/30 fill the start and 11/21/31 the end, so a LINE always gives
                    // one segment.
                    if (sec && v == "LINE")
                    {
                        pt.Add(new double[3]);
                        pt.Add(new double[3]);
                    }
                }
                else if (code == 2 && ent == "SECTION") sec = v == "ENTITIES";
                else if (!sec) continue;
                else if (code == 70 && (ent == "LWPOLYLINE" || ent == "POLYLINE") && pt.Count == 0) closed = (StrToInt(v) & 1) != 0;
                else if (code == 38 || (code == 30 && ent == "POLYLINE" && pt.Count == 0)) elv = d;
                else if (code == 10 || code == 20 || code == 30 || code == 11 || code == 21 || code == 31)
                {
                    if (code == 10 && ent == "LWPOLYLINE") pt.Add(new double[3]);
                    // For non-LINE entities, codes ending in 0 fill the newest point and the rest
                    // are dropped; before the first point k is -1, so header coordinates are
                    // ignored. code/10 - 1 picks x, y or z.
                    int k = ent == "LINE" ? code % 10 : (code % 10 == 0 ? pt.Count - 1 : -1);
                    if (k >= 0 && k < pt.Count) pt[k][code / 10 - 1] = d;
                }
            }
            // The last entity has no closing code 0 after it.
            dxf_add(lst, pt, closed, elv);
            return lst.Count;
        }

        // 点列を線分にして加える (closed なら終点から始点へも)
        private void dxf_add(List<haikeizu> lst, List<double[]> pt, bool closed, double elv)
        {
            int n = pt.Count;
            // A closed list of more than two points adds a segment from the last point back to the
            // first through i % n, so four points give four segments; fewer than two give none.
            for (int i = 1; i < n + (closed && n > 2 ? 1 : 0); i++)
            {
                double[] a = pt[i - 1], b = pt[i % n];
                var h = new haikeizu();
                DXF_to_XY2(a[0], a[1], out h.sx, out h.sy);
                DXF_to_XY3(ref h.sx, ref h.sy, 1);
                DXF_to_XY2(b[0], b[1], out h.ex, out h.ey);
                DXF_to_XY3(ref h.ex, ref h.ey, 1);
                // The elevation from code 38 or the POLYLINE header's code 30 is added to each
                // point's own z.
                h.sz = a[2] + elv;
                h.ez = b[2] + elv;
                lst.Add(h);
            }
        }
    }
}
