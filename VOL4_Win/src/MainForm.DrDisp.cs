/*
 * Draws the legend previews for the drawing dialogs and writes one PLT plot file for each placed
 * drawing frame. Every preview method goes through dr_text, which scales the shared dr_inf.sz and
 * the dw item table into a 480x480 preview. dr_plot loops over the frames, has WakuDrawing fill a
 * seven-value frame array ij, and passes the open writer and ij to a body callback such as
 * cont_plot or tki_plot. Those callbacks walk the grid cells inside the frame, clip them with
 * dr_in and read heights from vkh.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Win
{
    // 図面ダイアログ (Drw*Form) のための部分: dr_dispall のプレビュー項目と、図面枠ごとの PLT 出力
    public partial class MainForm : Form
    {
        // プレビュー (480x480、枠 40..440): 凡例の 1/100 メッシュ = 4 ピクセル
        // 項目 n を中心 (cx, cy) に書く。style 0:通常 1:選択 2:特別。chk なら dw[n].sw = 0 は書かない
        private void dr_text(Graphics g, int n, int style, float cx, float cy, string pre, bool chk)
        {
            if (n < 0 || n >= dr_inf.cnt || (chk && dw[n].sw == 0)) return;
            string s = pre + dw[n].nm;
            // Text height is four pixels per size unit with a floor of 4, so dr_inf.sz 3 gives 12
            // pixels and 0 still gives 4.
            using (Font fnt = new Font("ＭＳ ゴシック", Math.Max(dr_inf.sz * 4, 4), GraphicsUnit.Pixel))
            using (SolidBrush sb = new SolidBrush(style == 1 ? dClr.Sel_Color : style == 2 ? dClr.HYs_Color : dClr.HFn_Color))
            {
                SizeF z = g.MeasureString(s, fnt);
                g.DrawString(s, fnt, sb, cx - z.Width / 2, cy - z.Height / 2);
            }
        }

        // xx, yy の位置に書く (KH_Hanrei と同じ配置)
        private void dr_pos(Graphics g, int n, int style, string pre, bool chk)
        {
            // Legend units map linearly from pixel 40, so xx 50 lands at 40 + 200 = 240, the
            // preview centre.
            if (n >= 0 && n < dr_inf.cnt) dr_text(g, n, style, 40 + dw[n].xx * 4, 40 + dw[n].yy * 4, pre, chk);
        }

        // 矢線 (y = 240) の上 (up) または下に書く (MT_Hanrei の +0.2 / -1.2 文字高)
        private void dr_arrow(Graphics g, int n, int style, bool up)
        {
            float h = dr_inf.sz * 4;
            // Labels sit 0.7 text heights off the arrow line; sz 5 (20 pixels) centres the upper
            // label at y 226 and the lower at 254.
            dr_text(g, n, style, 240, up ? 240 - h * 0.7f : 240 + h * 0.7f, "", true);
        }

        // 格子点図・土量図 (KH_Hanrei)
        public void dr_disp(Graphics g, int n, int style)
        {
            dr_pos(g, n, style, "", true);
        }

        // 切盛高線図 (KH_Hanrei1: 項目は全部書く)
        public void dr_disp1(Graphics g, int n, int style)
        {
            dr_pos(g, n, style, "", false);
        }

        // 切盛高着色図 (KHV_Hanrei: 12..16 行に記号)
        public void dr_disp2(Graphics g, int n, int style)
        {
            string[] pre = { "H=", "K=", "F=", "A=", "C=" };
            // Only items 12 to 16 get a prefix, so item 14 is drawn as "F=" followed by its name.
            dr_pos(g, n, style, n >= 12 && n <= 16 ? pre[n - 12] : "", true);
        }

        // メッシュ内運土図 (MT_Hanrei ssww 0): 0 を矢線の上、1 を下
        public void dr_yasen1(Graphics g, int n, int style)
        {
            if (n < 2) dr_arrow(g, n, style, n == 0);
        }

        // プロット図 (MT_Hanrei ssww 10): 0..2 を xx, yy の位置
        public void dr_yasen11(Graphics g, int n, int style)
        {
            if (n < 3) dr_pos(g, n, style, "", true);
        }

        // ブロック内運土図 (MT_Hanrei ssww 1): 0..2 を位置に、3 を矢線の上、4 を下
        public void dr_yasen2(Graphics g, int n, int style)
        {
            if (n < 3) dr_pos(g, n, style, "", true);
            else if (n < 5) dr_arrow(g, n, style, n == 3);
        }

        // ブロック間運土図 (AT_Hanrei): 切土・盛土・迂回点の名前、60 / 80 行の線見本
        public void dr_yasen3(Graphics g, int n, int style)
        {
            float h = dr_inf.sz * 4;
            float[] cx = { 100, 380, 240 };
            if (n < 3)
            {
                dr_text(g, n, style, cx[n], 160 - h, "", true);
            }
            else if (n < 5 && n < dr_inf.cnt && dw[n].sw != 0)
            {
                // Item 3 moves up to y 280 only when dw[4].sw is 1, so that both samples fit;
                // otherwise item 3 uses y 360, and item 4 always uses y 360.
                float y = n == 3 && dw[4].sw != 1 ? 360 : n == 3 ? 280 : 360;
                using (Pen p = new Pen(dClr.HYs_Color))
                {
                    g.DrawLine(p, 100, y, 300, y);
                }
                dr_text(g, n, style, 370, y, "", true);
            }
        }

        // -----------------------------------------------------------------
        // 作図: 図面枠 (vdfrm, pn > 0) ごとに name + 枠番号 + .PLT を書いて ViewPLT に渡す。
        // body(sw, ij) が枠の中身を書く。ij は WakuDrawing の i1, i2, j1, j2, 原点 gx, gy, 縮尺。返り値は書いた枚数
        public int dr_plot(string name, string title, int[] fmsw, Action<StreamWriter, double[]> body)
        {
            int cnt = 0;
            for (int f = 0; f < vdfrm.Count; f++)
            {
                // Frames with pn 0 or below produce no file; pn becomes part of the file name, so
                // pn 2 writes name2.PLT in venv.vpath.
                if (vdfrm[f].pn <= 0) continue;
                string file = Path.Combine(venv.vpath, name + vdfrm[f].pn + ".PLT");
                StreamWriter sw;
                // A failed open stops the loop and returns the count so far; files written for
                // earlier frames stay, and their viewers are already running.
                if (!p_plots(out sw, file, title)) return cnt;
                double[] ij = new double[7];
                // The body callbacks read ij in this order: i1, i2, j1, j2, origin gx, gy, scale.
                WakuDrawing(sw, f, fmsw[0], fmsw[1], fmsw[2], ref ij, -1);
                body(sw, ij);
                p_close(sw);
                // The viewer starts only after p_close, and the quoted path keeps a path with
                // spaces as one argument.
                Protect.PStart("ViewPLT.exe", "\"" + file + "\"");
                cnt++;
            }
            if (cnt == 0) MsgBox("図面枠が配置されていません。");
            return cnt;
        }

        // 格子・メッシュ位置 (i, j) が枠 ij の中か
        public bool dr_in(double[] ij, double i, double j)
        {
            // GOSA widens every side, so points on the frame edge still count as inside despite
            // rounding.
            return i >= ij[0] - GOSA && i <= ij[1] + GOSA && j >= ij[2] - GOSA && j <= ij[3] + GOSA;
        }

        // XY 座標が枠 ij の中か
        public bool dr_in_xy(double[] ij, double x, double y)
        {
            double i, j;
            xy_to_ms(x, y, out i, out j);
            return dr_in(ij, i, j);
        }

        // 等高線図: 枠内の格子 (vkh[].h[cnt_pltsw]) を三角分割して Msh2 毎の等高線 (Msh1 の倍数は太線)
        public void cont_plot(StreamWriter sw, double[] ij)
        {
            cont_info ci = cnt_inf[cnt_pltsw];
            if (ci.Msh2 <= 0) return;
            // Only grid points with k >= 0 inside the frame count; if there are none, hmin stays
            // above hmax and no level is drawn.
            double hmin = 999999, hmax = -999999;
            foreach (khdata kh in vkh)
            {
                if (kh.k < 0 || !dr_in(ij, kh.i, kh.j)) continue;
                hmin = Math.Min(hmin, kh.h[cnt_pltsw]);
                hmax = Math.Max(hmax, kh.h[cnt_pltsw]);
            }
            // A From..To range wider than 0.01 clamps the levels in either order, so From 20 and
            // To 10 limit drawing to 10..20.
            if (Math.Abs(ci.To - ci.From) > 0.01)
            {
                hmin = Math.Max(hmin, Math.Min(ci.From, ci.To));
                hmax = Math.Min(hmax, Math.Max(ci.From, ci.To));
            }
            double[] px = new double[4], py = new double[4], ph = new double[4];
            khdata w;
            // Cells start at the first whole index at or above i1 and stop before i2, so each far
            // corner stays inside: i1 2 and i2 5 give cells 2, 3, 4.
            for (int i = (int)Math.Ceiling(ij[0] - GOSA); i < ij[1] - GOSA; i++)
            {
                for (int j = (int)Math.Ceiling(ij[2] - GOSA); j < ij[3] - GOSA; j++)
                {
                    // 四隅 0:(i,j) 1:(i+1,j) 2:(i+1,j+1) 3:(i,j+1)
                    int k;
                    for (k = 0; k < 4; k++)
                    {
                        int ci2 = i + (k == 1 || k == 2 ? 1 : 0), cj2 = j + (k >= 2 ? 1 : 0);
                        if (get_kh(ci2, cj2, out w) < 0) break;
                        double x, y;
                        ms_to_xy(ci2, cj2, out x, out y);
                        // xy_to_vh fills py before px; both are moved to the origin ij[4], ij[5]
                        // and multiplied by the scale ij[6].
                        xy_to_vh(x, y, out py[k], out px[k]);
                        px[k] = (px[k] - ij[4]) * ij[6];
                        py[k] = (py[k] - ij[5]) * ij[6];
                        ph[k] = w.h[cnt_pltsw];
                    }
                    // A cell with any missing corner leaves k below 4 and is skipped.
                    if (k < 4) continue;
                    // Levels are whole multiples of Msh2 within hmin..hmax; Msh2 0.5 and hmin 10.2
                    // give a first n of 21, height 10.5.
                    for (int n = (int)Math.Ceiling(hmin / ci.Msh2 - GOSA); n * ci.Msh2 <= hmax + GOSA; n++)
                    {
                        double h = n * ci.Msh2;
                        // With Msh1 1 the 11.0 level is thick and 11.5 thin; the GOSA tolerance
                        // absorbs rounding in the division.
                        bool main = ci.Msh1 > 0 && Math.Abs(h / ci.Msh1 - Math.Round(h / ci.Msh1)) < GOSA;
                        // 三角形 (0,1,2) と (0,2,3)
                        cont_tri(sw, px, py, ph, 0, 1, 2, h + GOSA, main);
                        // Raising the level by GOSA makes a corner exactly on it count as below,
                        // so a triangle is crossed on at most two edges.
                        cont_tri(sw, px, py, ph, 0, 2, 3, h + GOSA, main);
                    }
                }
            }
        }

        // 三角形 a, b, c を高さ h が横切る線分
        private void cont_tri(StreamWriter sw, double[] px, double[] py, double[] ph, int a, int b, int c, double h, bool main)
        {
            int[] v = { a, b, c };
            double[] x = new double[2], y = new double[2];
            int m = 0;
            for (int e = 0; e < 3 && m < 2; e++)
            {
                int p = v[e], q = v[(e + 1) % 3];
                if ((ph[p] - h) * (ph[q] - h) >= 0) continue;
                double t = (h - ph[p]) / (ph[q] - ph[p]);
                x[m] = px[p] + (px[q] - px[p]) * t;
                y[m] = py[p] + (py[q] - py[p]) * t;
                m++;
            }
            // Only a triangle crossed on exactly two edges gives a segment; corners 10, 12, 14 at
            // level 11 cross edge 0-1 at t 0.5 and edge 2-0 at t 0.75.
            if (m == 2) p_dline(sw, x[0], y[0], x[1], y[1], main ? lNum.LY_KN_Fut : lNum.LY_KN_Hos);
        }

        // 地形解析図: 枠内のメッシュ毎に現況面 (h[1]) の傾きを求め、kind 0:流向 1:方向 2:標高区分 3:勾配区分 を書く
        public void tki_plot(StreamWriter sw, double[] ij, tikei_data t, int kind)
        {
            khdata w;
            double[] hx = new double[4], vy = new double[4], z = new double[4];
            for (int i = (int)Math.Ceiling(ij[0] - GOSA); i < ij[1] - GOSA; i++)
            {
                for (int j = (int)Math.Ceiling(ij[2] - GOSA); j < ij[3] - GOSA; j++)
                {
                    int k;
                    for (k = 0; k < 4; k++)
                    {
                        // The corner order differs from cont_plot: (i,j), (i+1,j), (i,j+1),
                        // (i+1,j+1).
                        int ci = i + k % 2, cj = j + k / 2;
                        if (get_kh(ci, cj, out w) < 0) break;
                        double x, y;
                        ms_to_xy(ci, cj, out x, out y);
                        xy_to_vh(x, y, out vy[k], out hx[k]);
                        z[k] = w.h[1];
                    }
                    if (k < 4) continue;
                    // 四隅 0:(i,j) 1:(i+1,j) 2:(i,j+1) 3:(i+1,j+1) の平均の辺ベクトルの外積 = 面の法線
                    double ax = (hx[1] - hx[0] + hx[3] - hx[2]) / 2, ay = (vy[1] - vy[0] + vy[3] - vy[2]) / 2, az = (z[1] - z[0] + z[3] - z[2]) / 2;
                    double bx = (hx[2] - hx[0] + hx[3] - hx[1]) / 2, by = (vy[2] - vy[0] + vy[3] - vy[1]) / 2, bz = (z[2] - z[0] + z[3] - z[1]) / 2;
                    // For a plane z = p·x + q·y this normal is proportional to (-p, -q, 1), so
                    // dividing by nz gives the downhill vector (-p, -q).
                    double nx = ay * bz - az * by, ny = az * bx - ax * bz, nz = ax * by - ay * bx;
                    if (Math.Abs(nz) < GOSA) continue;
                    double gx = nx / nz, gy = ny / nz;                 // 下り方向 (= -勾配)
                    double tn = Math.Sqrt(gx * gx + gy * gy);
                    // With p 0.1 and q 0, gx is -0.1 and dir is 180; negative angles fold into
                    // 0..360.
                    double dir = Math.Atan2(gy, gx) * 180 / PAI;
                    if (dir < 0) dir += 360;
                    // tn 0.1 gives 5.71 degrees when ktsw is 1, otherwise 10 percent.
                    double slope = vdc.ktsw == 1 ? Math.Atan(tn) * 180 / PAI : tn * 100;
                    // Kind 2 uses the mean of the four corner heights; any kind above 2 draws
                    // slope classes.
                    if (kind == 0) TKI1_Drawing(sw, ij[4], ij[5], ij[6], i, j, dir, slope, t.YLength, t.YMSize, t.YMKeta);
                    else if (kind == 1) TKI2_Drawing(sw, ij[4], ij[5], ij[6], i, j, dir, t.RFrom, t.RTo);
                    else if (kind == 2) TKI3_Drawing(sw, ij[4], ij[5], ij[6], i, j, (z[0] + z[1] + z[2] + z[3]) / 4, t.HMark, t.HFrom, t.HTo);
                    else TKI4_Drawing(sw, ij[4], ij[5], ij[6], i, j, slope, t.KMark, t.KFrom, t.KTo);
                }
            }
        }
    }
}
