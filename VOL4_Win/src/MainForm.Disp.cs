/*
 * Draws the plan view onto the bitmap held by pictureBox1: zone centres, boundaries, planned and
 * obstacle lines, detour points, carry-in and carry-out points, earth-moving routes with labels,
 * drawing frames, background lines and contours. Every X_disp routine converts world coordinates
 * to pixels with disp_xy, skips shapes that in_scr rejects, and draws on the Graphics it is given,
 * so composite routines can call the primitives on one surface. Each X_disp_g wrapper goes through
 * disp_g, which draws onto the existing bitmap. Several routines read form state instead of
 * parameters: venv.vreturn selects the route, vdsp selects the zone, group and numbering, and
 * contour tracing shares cnt_dat and cnt_pltsw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VOL4_Win
{
    // 画面描画ルーチン  X_disp(g, …) は g に描く。X_disp_g(…) は pictureBox1.Image に描いて戻す。
    public partial class MainForm : Form
    {
        // *_disp_g 共通: pictureBox1.Image に描いて戻す
        private void disp_g(Action<Graphics> f)
        {
            // The cast needs pictureBox1.Image to already hold a Bitmap, and drawing happens
            // directly on that object.
            Bitmap bm = (Bitmap)pictureBox1.Image;
            Graphics g = Graphics.FromImage(bm);
            f(g);
            g.Dispose();
            // The same bitmap is assigned back so that the PictureBox picks up the change and
            // repaints.
            pictureBox1.Image = bm;
        }

        // 点が画面内か
        private bool in_scr(int px, int py)
        {
            // The bounds are inclusive, so in an 800-pixel-wide box px 800 counts as inside and
            // 801 does not.
            return px >= 0 && px <= pictureBox1.Width && py >= 0 && py <= pictureBox1.Height;
        }

        // 線分が画面にかかるか（at_disp と同じ判定）
        private bool in_scr(int x1, int y1, int x2, int y2)
        {
            // A segment is rejected only when both ends lie beyond the same edge. For example,
            // x1=-5 with x2=-20 is skipped, but x1=-5 with x2=900 is kept and left for GDI+ to
            // clip.
            return (x1 >= 0 || x2 >= 0) && (y1 >= 0 || y2 >= 0)
                && (x1 <= pictureBox1.Width || x2 <= pictureBox1.Width) && (y1 <= pictureBox1.Height || y2 <= pictureBox1.Height);
        }

        // 線（XY座標）
        private void line_disp(Graphics g, double x1, double y1, double x2, double y2, Pen pn)
        {
            int px1, py1, px2, py2;
            disp_xy(x1, y1, out px1, out py1, 1);
            disp_xy(x2, y2, out px2, out py2, 1);
            if (in_scr(px1, py1, px2, py2)) g.DrawLine(pn, px1, py1, px2, py2);
        }

        public void line_disp_g(double x1, double y1, double x2, double y2, Color clr)
        {
            disp_g(g => line_disp(g, x1, y1, x2, y2, new Pen(clr)));
        }

        // 点線（障害物線）
        public void line_dotp_g(double x1, double y1, double x2, double y2, Color clr)
        {
            disp_g(g => line_disp(g, x1, y1, x2, y2, new Pen(clr) { DashStyle = DashStyle.Dot }));
        }

        // 点マーカー  sw 0:● 1:■(格子点)
        public void kpnt_disp(Graphics g, double x, double y, Color clr, int sw)
        {
            int px, py;
            disp_xy(x, y, out px, out py, 1);
            if (!in_scr(px, py)) return;
            SolidBrush sb = new SolidBrush(clr);
            // Both shapes are 6 by 6 pixels around the point, so for px=100 they cover pixels 97
            // to 102.
            if (sw == 1) g.FillRectangle(sb, px - 3, py - 3, 6, 6);
            else g.FillEllipse(sb, px - 3, py - 3, 6, 6);
        }

        public void kpnt_disp_g(double x, double y, Color clr, int sw)
        {
            disp_g(g => kpnt_disp(g, x, y, clr, sw));
        }

        // 点番号（点の上 1.2 文字高）  kind 0:工区中心/搬入出点 1:障害物点 2:迂回点(U) 3:境界点 4:計画点
        public void pntno_disp(Graphics g, int no, double x, double y, Color clr, int kind)
        {
            int px, py;
            disp_xy(x, y, out px, out py, 1);
            if (!in_scr(px, py)) return;
            // Only kind 2 changes the text, so number 5 becomes "U5". Every other kind prints the
            // bare number.
            string str = (kind == 2 ? "U" : "") + no.ToString();
            Font fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
            SizeF sz = g.MeasureString(str, fnt);
            // The text is centred horizontally and its top sits 1.2 text heights above the point,
            // which keeps it clear of the 6-pixel marker. For a height of 12 the top is at py-14.
            g.DrawString(str, fnt, new SolidBrush(clr), px - (int)sz.Width / 2, py - (int)(sz.Height * 1.2));
        }

        public void pntno_disp_g(int no, double x, double y, Color clr, int kind)
        {
            disp_g(g => pntno_disp(g, no, x, y, clr, kind));
        }

        // 記号  sw 0:工区中心(□＋十字) 1:搬入(二重丸＋点) 2:搬出(丸＋点)
        public void kkgc_disp(Graphics g, double x, double y, Color clr, int sw)
        {
            int px, py;
            disp_xy(x, y, out px, out py, 1);
            if (!in_scr(px, py)) return;
            Pen pn = new Pen(clr);
            if (sw == 0)
            {
                g.DrawRectangle(pn, px - 5, py - 5, 10, 10);
                g.DrawLine(pn, px - 5, py, px + 5, py);
                g.DrawLine(pn, px, py - 5, px, py + 5);
                return;
            }
            // Any sw other than 0 gets the 12-pixel circle and the filled 4-pixel dot. Only sw 1
            // adds the inner 8-pixel ring, so sw 2 draws a single circle with a dot.
            g.DrawEllipse(pn, px - 6, py - 6, 12, 12);
            if (sw == 1) g.DrawEllipse(pn, px - 4, py - 4, 8, 8);
            g.FillEllipse(new SolidBrush(clr), px - 2, py - 2, 4, 4);
        }

        public void kkgc_disp_g(double x, double y, Color clr, int sw)
        {
            disp_g(g => kkgc_disp(g, x, y, clr, sw));
        }

        // 全工区中心
        public void kkga_disp(Graphics g)
        {
            foreach (ptdata p in vkkg)
            {
                // Entries whose pn is zero or negative are skipped, which is the same rule
                // pl_disp, han_pnt and dfra_disp apply.
                if (p.pn > 0)
                {
                    kkgc_disp(g, p.px, p.py, dClr.BSk_Color, 0);
                    pntno_disp(g, p.pn, p.px, p.py, dClr.BSk_Color, 0);
                }
            }
        }

        public void kkga_disp_g()
        {
            disp_g(g => kkga_disp(g));
        }

        // 工区境界線（get_blk/get_kek が作った gai）
        public void disp_bsen(Graphics g, Color clr)
        {
            Pen pn = new Pen(clr, 2);
            // gai is drawn as an open polyline joining each point to the next. The outline closes
            // only if gai repeats its first point, and a list of 0 or 1 points draws nothing.
            for (int i = 0; i < gai.Count - 1; i++)
            {
                line_disp(g, marume(gai[i].px, 4), marume(gai[i].py, 4), marume(gai[i + 1].px, 4), marume(gai[i + 1].py, 4), pn);
            }
        }

        public void disp_bsen_g(Color clr)
        {
            disp_g(g => disp_bsen(g, clr));
        }

        // 点と線 (ln が null なら点のみ)。点番号は pnsw==1 のとき
        private void pl_disp(Graphics g, List<ptdata> pt, List<lndata> ln, Color clr, int kind, DashStyle ds)
        {
            Pen pn = new Pen(clr) { DashStyle = ds };
            // A null ln is used by kyokai_disp and ukai_disp to draw points without any connecting
            // lines.
            if (ln != null)
            {
                foreach (lndata l in ln)
                {
                    // ls and le are indices into pt, so ln must describe the same list that is
                    // passed as pt. Lines with ln <= 0 are skipped.
                    if (l.ln > 0) line_disp(g, marume(pt[l.ls].px, 4), marume(pt[l.ls].py, 4), marume(pt[l.le].px, 4), marume(pt[l.le].py, 4), pn);
                }
            }
            foreach (ptdata p in pt)
            {
                if (p.pn <= 0) continue;
                kpnt_disp(g, marume(p.px, 4), marume(p.py, 4), clr, 0);
                // kind is passed through unchanged, so only detour points (kind 2) get the "U"
                // prefix on their numbers.
                if (vdsp.pnsw == 1) pntno_disp(g, p.pn, marume(p.px, 4), marume(p.py, 4), clr, kind);
            }
        }

        // 工区境界（kno≠0 はその工区の外周のみ）
        public void kyokai_disp(Graphics g)
        {
            if (vdsp.kno == 0)
            {
                pl_disp(g, vkkt, vkkl, dClr.KKi_Color, 3, DashStyle.Solid);
                return;
            }
            foreach (ptdata p in vkkg)
            {
                if (p.pn == vdsp.kno)
                {
                    // get_blk fills gai for this zone centre, and disp_bsen then draws it, so
                    // these two calls must stay in this order.
                    get_blk(p.px, p.py);
                    disp_bsen(g, dClr.KKi_Color);
                }
            }
            // After the selected zone's outline, all boundary points are still drawn, but with no
            // boundary lines.
            pl_disp(g, vkkt, null, dClr.KKi_Color, 3, DashStyle.Solid);
        }

        // 計画点・計画線
        public void keikak_disp(Graphics g)
        {
            pl_disp(g, vpkt, vpkl, dClr.PKi_Color, 4, DashStyle.Solid);
        }

        // 障害物点・障害物線（点線）
        public void syogai_disp(Graphics g)
        {
            pl_disp(g, vsgt, vsgl, dClr.Sgi_Color, 1, DashStyle.Dot);
        }

        // 迂回点
        public void ukai_disp(Graphics g)
        {
            pl_disp(g, vukt, null, dClr.Uki_Color, 2, DashStyle.Solid);
        }

        // 表示工区か（kno 0 は全工区）
        private bool kno_disp(int k)
        {
            // With kno 3, zone 3 returns true and zone 5 returns false. With kno 0, every zone
            // returns true.
            return vdsp.kno == 0 || vdsp.kno == k;
        }

        // 搬出(sw 0)／搬入(sw 1)点
        public void han_disp(Graphics g, int sw)
        {
            if (sw == 0)
            {
                // Carry-out points use BBa_Color with symbol 2 (a single circle). Carry-in points
                // use BCu_Color with symbol 1 (a double circle).
                foreach (hout h in vhout) han_pnt(g, h.no, h.kn, h.xh, h.yh, dClr.BBa_Color, 2);
            }
            else
            {
                foreach (hio h in vhio) han_pnt(g, h.no, h.kn, h.xh, h.yh, dClr.BCu_Color, 1);
            }
        }

        private void han_pnt(Graphics g, int no, int kn, double x, double y, Color clr, int sw)
        {
            if (no <= 0 || !kno_disp(kn)) return;
            kkgc_disp(g, marume(x, 4), marume(y, 4), clr, sw);
            pntno_disp(g, no, marume(x, 4), marume(y, 4), clr, 0);
        }

        // 運土経路: (xc,yc)→迂回点 ku→(xb,yb)、最終区間に矢印。end が false なら終点なし（入力中）
        private void route_disp(Graphics g, double xc, double yc, List<int> ku, double xb, double yb, bool end, Pen pn)
        {
            int x1, y1, x2, y2;
            // (x1,y1) always holds the previous pixel, so the segments chain from the start point
            // through each detour point.
            disp_xy(xc, yc, out x1, out y1, 1);
            foreach (int k in ku)
            {
                // ku holds indices into vukt. A detour point with pn <= 0 is skipped, so the line
                // goes straight from the previous point to the next valid one.
                if (vukt[k].pn <= 0) continue;
                disp_xy(marume(vukt[k].px, 4), marume(vukt[k].py, 4), out x2, out y2, 1);
                if (in_scr(x1, y1, x2, y2)) g.DrawLine(pn, x1, y1, x2, y2);
                x1 = x2; y1 = y2;
            }
            // While a route is still being entered, drawing stops at the last detour point, with
            // no final segment and no arrow.
            if (!end) return;
            disp_xy(xb, yb, out x2, out y2, 1);
            if (!in_scr(x1, y1, x2, y2)) return;
            g.DrawLine(pn, x1, y1, x2, y2);
            // The arrowhead goes back 6 pixels along the last segment and 3 pixels to either side
            // of it. For a segment running right with xv=100, yv=0 and l=100, the two strokes
            // start at (x2-6, y2+3) and (x2-6, y2-3). Requiring l > 4 also avoids dividing by zero
            // when the two ends coincide.
            double xv = x2 - x1, yv = y2 - y1, l = Math.Sqrt(xv * xv + yv * yv);
            if (l > 4)
            {
                g.DrawLine(pn, x2 - (int)(xv * 6 / l) - (int)(yv * 3 / l), y2 - (int)(yv * 6 / l) + (int)(xv * 3 / l), x2, y2);
                g.DrawLine(pn, x2 - (int)(xv * 6 / l) + (int)(yv * 3 / l), y2 - (int)(yv * 6 / l) - (int)(xv * 3 / l), x2, y2);
            }
        }

        // 運土ラベル (ATY_Drawing と同じ文字)。cl は g_vkanji の色番号
        private void lbl_disp(Graphics g, ar_drw vl, int ck, int cn, int bk, int bn, double lt, int cl)
        {
            // sw 0 draws no label and sw 1 shows only volume and length. Any other sw adds a
            // source→destination prefix: ck 0 gives C plus the vbv number, otherwise H plus the
            // vhio number; bk 0 gives B, bk 2 gives H from vhout, and any other bk gives H from
            // vhio. An example is "C12→H3 V=… L=…".
            if (vl.sw == 0) return;
            string text = "V=" + num_to_str(vl.vt, 2) + " L=" + num_to_str(lt, 3);
            if (vl.sw != 1)
            {
                text = (ck == 0 ? "C" + vbv[cn].no : "H" + vhio[cn].no) + "→"
                    + (bk == 0 ? "B" + vbv[bn].no : bk == 2 ? "H" + vhout[bn].no : "H" + vhio[bn].no) + " " + text;
            }
            int x1, y1, x2, y2;
            double sx, sy, rd;
            // Two points 10 units either side of (vl.x, vl.y) along angle vl.r give the label's
            // direction on screen. centPosision then receives them with the smaller x first.
            disp_xy(vl.x - 10 * Math.Cos(vl.r), vl.y - 10 * Math.Sin(vl.r), out x1, out y1, 1);
            disp_xy(vl.x + 10 * Math.Cos(vl.r), vl.y + 10 * Math.Sin(vl.r), out x2, out y2, 1);
            // 文字が逆さにならない向き
            if (x2 < x1) centPosision(x2, y2, x1, y1, 0.0, 0.0, out sx, out sy, out rd);
            else centPosision(x1, y1, x2, y2, 0.0, 0.0, out sx, out sy, out rd);
            g_vkanji(g, sx, sy, 10, text, rd, cl);
        }

        // 自動運土 vat[venv.vreturn]  sw 0:選択 1:消去 2:通常
        public void aat_disp(Graphics g, int sw)
        {
            // The caller must set venv.vreturn to the route index before calling. In normal mode
            // the pen is AMj_Color when avld's sw is non-zero and AUn_Color otherwise.
            atdata a = vat[venv.vreturn];
            Pen pn = new Pen(sw == 0 ? dClr.Sel_Color : sw == 1 ? dClr.Ers_Color : avld[venv.vreturn].sw != 0 ? dClr.AMj_Color : dClr.AUn_Color);
            route_disp(g, a.xc, a.yc, a.ku, a.xb, a.yb, true, pn);
            avl_disp(g, sw);
        }

        // 自動運土ラベル avld[venv.vreturn]  sw 0:選択 1:消去 2:通常
        public void avl_disp(Graphics g, int sw)
        {
            atdata a = vat[venv.vreturn];
            // The label colour codes are 1, 2 and 3 for select, erase and normal. sst_disp uses 4
            // instead of 3 for normal manual routes.
            lbl_disp(g, avld[venv.vreturn], a.ck, a.cn, a.bk, a.bn, a.lt, sw == 0 ? 1 : sw == 1 ? 2 : 3);
        }

        // 手動運土 vst[venv.vreturn]（bn<0 は入力中）  sw 0:選択 1:消去 2:通常
        public void sst_disp(Graphics g, int sw)
        {
            stdata s = vst[venv.vreturn];
            Pen pn = new Pen(sw == 0 ? dClr.Sel_Color : sw == 1 ? dClr.Ers_Color : dClr.SMj_Color);
            // bn < 0 marks a route still being entered, so it is drawn without the final segment,
            // the arrow and the label.
            route_disp(g, s.xc, s.yc, s.ku, s.xb, s.yb, s.bn >= 0, pn);
            if (s.bn >= 0) lbl_disp(g, svld[venv.vreturn], s.ck, s.cn, s.bk, s.bn, s.lt, sw == 0 ? 1 : sw == 1 ? 2 : 4);
        }

        public void sst_disp_g(int sw)
        {
            disp_g(g => sst_disp(g, sw));
        }

        // 手動運土（表示工区・表示グループ）と運土後のブロック・搬入出点
        public void st_disp(Graphics g)
        {
            // sst_disp reads its route index from venv.vreturn, so the loop overwrites that field
            // for each route and restores the saved value afterwards to keep the current
            // selection.
            int iz = venv.vreturn;
            for (int i = 0; i < vst.Count; i++)
            {
                stdata s = vst[i];
                // A route is drawn only if its zone is displayed, its group equals vdsp.stgrp, ck
                // and bk are both in 0..3, and it is complete (bn >= 0).
                if (kno_disp(s.k) && s.g == vdsp.stgrp && s.ck >= 0 && s.ck <= 3 && s.bk >= 0 && s.bk <= 3 && s.bn >= 0)
                {
                    venv.vreturn = i;
                    sst_disp(g, 2);
                }
            }
            venv.vreturn = iz;
            // Blocks are drawn after the routes, so they appear on top of them.
            blockvv_disp(g);
        }

        // 図面枠（WakuDrawing と同じ中心の丸め、icnt×jcnt メッシュ）  sw%10 1:選択 2:消去 3:通常
        public void dfrm_disp(Graphics g, int no, double x, double y, int sw)
        {
            double px, py;
            xy_to_ms(x, y, out px, out py);
            bool c1 = vdc.calsw == 1;
            // The centre snaps to a whole grid value when the count's evenness differs from
            // calsw==1, and to a half value otherwise. With calsw 0 and icnt 4, px 3.3 snaps to 3,
            // so the edges at ±2 fall on 1 and 5. With icnt 3 it snaps to 3.5, so the edges at
            // ±1.5 fall on 2 and 5.
            double dic = (vdenv.icnt % 2 == 0) != c1 ? Math.Ceiling(px - 0.5) : Math.Ceiling(px) - 0.5;
            double djc = (vdenv.jcnt % 2 == 0) != c1 ? Math.Ceiling(py - 0.5) : Math.Ceiling(py) - 0.5;
            // The corner offsets go round the rectangle in order, so DrawPolygon closes the frame
            // correctly.
            double[] di = { -1, 1, 1, -1 }, dj = { -1, -1, 1, 1 };
            Point[] pt = new Point[4];
            int cx, cy;
            for (int k = 0; k < 4; k++)
            {
                disp_xy(dic + di[k] * vdenv.icnt / 2.0, djc + dj[k] * vdenv.jcnt / 2.0, out cx, out cy, 0);
                pt[k] = new Point(cx, cy);
            }
            // Only the last digit of sw is used, so 13 is treated the same as 3 (normal).
            Color clr = sw % 10 == 1 ? dClr.Sel_Color : sw % 10 == 2 ? dClr.Ers_Color : dClr.Mem_Color;
            g.DrawPolygon(new Pen(clr), pt);
            disp_xy(dic, djc, out cx, out cy, 0);
            Font fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
            SizeF sz = g.MeasureString(no.ToString(), fnt);
            g.DrawString(no.ToString(), fnt, new SolidBrush(clr), cx - (int)sz.Width / 2, cy - (int)sz.Height / 2);
        }

        public void dfrm_disp_g(int no, double x, double y, int sw)
        {
            disp_g(g => dfrm_disp(g, no, x, y, sw));
        }

        // 全図面枠
        public void dfra_disp(Graphics g)
        {
            foreach (ptdata p in vdfrm)
            {
                if (p.pn > 0) dfrm_disp(g, p.pn, p.px, p.py, 3);
            }
        }

        public void dfra_disp_g()
        {
            disp_g(g => dfra_disp(g));
        }

        // ブロック土量位置（点＋番号）  sw 0:選択 4:切土色に戻す 5:盛土色に戻す
        public void doryo_disp(int no, double x, double y, int sw)
        {
            // Any sw other than 4 or 5 uses the selection colour.
            Color clr = sw == 4 ? dClr.BCu_Color : sw == 5 ? dClr.BBa_Color : dClr.Sel_Color;
            disp_g(g =>
            {
                kpnt_disp(g, x, y, clr, 0);
                pntno_disp(g, no, x, y, clr, 0);
            });
        }

        // 背景図  sw 0:現況 g2 1:コンター k2（XY座標の線分）
        public void genkyoDXF_disp(Graphics g, int sw)
        {
            Pen pn = new Pen(sw == 0 ? dClr.Grd_Color : dClr.Chs_Color);
            // sw 0 draws g2 in Grd_Color. Any other value draws k2 in Chs_Color.
            foreach (haikeizu h in sw == 0 ? g2 : k2)
            {
                line_disp(g, h.sx, h.sy, h.ex, h.ey, pn);
            }
        }

        // 画面に見える格子範囲（cont2_disp と同じ）
        private bool cnt_area(out int si, out int ei, out int sj, out int ej)
        {
            double mx1, my1, mx2, my2;
            // If area_kh returns false, both contour routines draw nothing.
            if (!area_kh(out ei, out si, out ej, out sj)) return false;
            // Both screen corners are converted back, and Min/Max make the result independent of
            // axis direction. The 0.0000001 nudges stop values that sit a hair off an integer from
            // widening the range by one: for example, 4.99999996 floors to 5. The final range is
            // the overlap of the data range and the visible range.
            mouse_xy(0, 0, out mx1, out my1, 1);
            mouse_xy(pictureBox1.Width, pictureBox1.Height, out mx2, out my2, 1);
            si = Math.Max(si, (int)Math.Floor(Math.Min(mx1, mx2) + 0.0000001));
            ei = Math.Min(ei, (int)Math.Ceiling(Math.Max(mx1, mx2) - 0.0000001));
            sj = Math.Max(sj, (int)Math.Floor(Math.Min(my1, my2) + 0.0000001));
            ej = Math.Min(ej, (int)Math.Ceiling(Math.Max(my1, my2) - 0.0000001));
            return true;
        }

        // コンター（vkh[].h[cnt_pltsw]）: 格子枠、From..To を Msh2 毎の等高線、標高記入
        public void cont1_disp(Graphics g)
        {
            int si, ei, sj, ej, i, j, x1, y1, x2, y2;
            if (!cnt_area(out si, out ei, out sj, out ej)) return;
            cont_info ci = cnt_inf[cnt_pltsw];
            Pen pn = new Pen(dClr.Grd_Color);
            // The loops reach one cell past the visible range on every side, so cells only partly
            // on screen are still drawn.
            for (i = si - 1; i <= ei + 1; i++)
            {
                for (j = sj - 1; j <= ej + 1; j++)
                {
                    if (get_ctkh(i, j) >= 0 && get_ctkh(i, j + 1) >= 0 && get_ctkh(i + 1, j) >= 0 && get_ctkh(i + 1, j + 1) >= 0)
                    {
                        // Min and Abs handle either direction of the screen axes, so the rectangle
                        // is correct whichever corner maps higher on screen.
                        disp_xy(i, j, out x1, out y1, 0);
                        disp_xy(i + 1, j + 1, out x2, out y2, 0);
                        g.DrawRectangle(pn, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                    }
                }
            }
            // 標高範囲（データの最小最大、From/To で狭める: ContAdd と同じ）
            double hmin = 999999, hmax = -999999;
            foreach (khdata kh in vkh)
            {
                if (kh.k < 0) continue;
                hmin = Math.Min(hmin, kh.h[cnt_pltsw]);
                hmax = Math.Max(hmax, kh.h[cnt_pltsw]);
            }
            // From/To narrow the range only when they differ by more than 0.01, and they work in
            // either order. Data from 10 to 50 with From 20 and To 40 gives 20..40.
            if (Math.Abs(ci.To - ci.From) > 0.01)
            {
                hmin = Math.Max(hmin, Math.Min(ci.From, ci.To));
                hmax = Math.Min(hmax, Math.Max(ci.From, ci.To));
            }
            // A non-positive Msh2 stops before both the contour lines and the elevation labels.
            if (ci.Msh2 <= 0) return;
            // The loop starts at the smallest multiple of Msh2 that is at least hmin. With hmin
            // 12.3 and Msh2 5, i starts at 3, giving levels 15, 20 and so on up to hmax.
            for (i = (int)Math.Ceiling(hmin / ci.Msh2 - 0.0000001); i * ci.Msh2 <= hmax + 0.0000001; i++)
            {
                cont1_disp1(g, i * ci.Msh2, 0);
            }
            // 標高記入（セル中央）
            double crcl = vdenv.scl / 1000.0 * cnt_csize * pictureBox1.Image.HorizontalResolution / 25.4 / vdsp.scl / 3.5;
            // A whole-number Msh2 prints labels with no decimals, otherwise one decimal is shown.
            // For example, 5 gives 50 % 10 = 0, so "F0"; 2.5 gives 25 % 10 = 5, so "F1".
            string fm = (int)(ci.Msh2 * 10 + 0.01) % 10 == 0 ? "F0" : "F1";
            foreach (cont_posi cp in cnt_pos[cnt_pltsw])
            {
                disp_xy(cp.hi + 0.5, cp.hj + 0.5, out x1, out y1, 0);
                if (in_scr(x1, y1)) g_vkanji(g, x1, y1, Math.Max(crcl, 10.0), cp.hv.ToString(fm), 0.0, 0);
            }
        }

        // 標高 h の等高線 1 本（cont2_disp の三角分割とたどり方）  sw 0:通常(Msh1 の倍数は CFt) 1:選択
        public void cont1_disp1(Graphics g, double h, int sw)
        {
            int si, ei, sj, ej, i, j, k;
            if (!cnt_area(out si, out ei, out sj, out ej)) return;
            double[] hx = new double[5], dx = new double[5], dy = new double[5];    // 0:セル中心 1-4:四隅
            bool[] ok = new bool[5];
            // Each cell is split into triangles around its centre (index 0). It records only sides
            // 1-2 and 1-3 plus the four spokes, because its other two sides are recorded by the
            // neighbouring cells, so each shared side is visited only once.
            int[] ea = { 1, 1, 1, 2, 3, 4 }, eb = { 2, 3, 0, 0, 0, 0 };            // 辺コード 1-6 の両端
            khdata kh;
            // cnt_dat is rebuilt for every level, and skt_search reads it during tracing.
            cnt_dat.Clear();
            for (i = si - 1; i <= ei + 1; i++)
            {
                for (j = sj - 1; j <= ej + 1; j++)
                {
                    int n = 0, neg = 0, pos = 0;
                    for (k = 1; k <= 4; k++)
                    {
                        // 1:(i,j) 2:(i,j+1) 3:(i+1,j) 4:(i+1,j+1)
                        int ci = i + (k - 1) / 2, cj = j + (k - 1) % 2;
                        ok[k] = get_kh(ci, cj, out kh) >= 0;
                        if (!ok[k]) continue;
                        // The sign of hx decides which side of the level a corner is on. A corner
                        // at exactly 0 counts as neither negative nor positive, so no crossing is
                        // recorded on its edges.
                        hx[k] = kh.h[cnt_pltsw] - h + GOSA;
                        ms_to_xy(ci, cj, out dx[k], out dy[k]);
                        n++;
                        if (hx[k] < 0.0) neg++;
                        if (hx[k] > 0.0) pos++;
                    }
                    // A cell is skipped unless each diagonal has at least one corner with data and
                    // the corners lie on both sides of the level. For example, four corners all
                    // above the level give pos == n, so the cell is skipped.
                    if (!((ok[1] || ok[4]) && (ok[2] || ok[3])) || neg == n || pos == n) continue;
                    ok[0] = n >= 3;
                    if (ok[0])
                    {
                        ms_to_xy(i + 0.5, j + 0.5, out dx[0], out dy[0]);
                        // With four corners the centre gets their mean. With three corners it gets
                        // the mean of the complete diagonal: if corner 1 or 4 is missing, it uses
                        // corners 2 and 3.
                        hx[0] = n == 4 ? (hx[1] + hx[2] + hx[3] + hx[4]) / 4.0 : (!ok[1] || !ok[4]) ? (hx[2] + hx[3]) / 2.0 : (hx[1] + hx[4]) / 2.0;
                    }
                    for (k = 0; k < 6; k++)
                    {
                        int a = ea[k], b = eb[k];
                        if (ok[a] && ok[b] && (hx[a] < 0.0 && hx[b] > 0.0 || hx[a] > 0.0 && hx[b] < 0.0))
                        {
                            // The crossing is found by linear interpolation. For hx[a]=-1 and
                            // hx[b]=3, t is 0.25, so the crossing lies a quarter of the way from a
                            // to b.
                            double t = (0.0 - hx[a]) / (hx[b] - hx[a]);
                            cnt_dat.Add(new cont_data(i, j, k + 1, dx[a] + (dx[b] - dx[a]) * t, dy[a] + (dy[b] - dy[a]) * t, 0));
                        }
                    }
                }
            }
            double m1 = cnt_inf[cnt_pltsw].Msh1;
            // A level is major when it is a multiple of Msh1. With Msh1 10, h 30 is drawn in
            // CFt_Color while h 35 uses Chs_Color.
            bool major = m1 > 0 && Math.Abs(h / m1 - Math.Round(h / m1)) < 0.000001;
            Pen pn = new Pen(sw == 1 ? dClr.Sel_Color : major ? dClr.CFt_Color : dClr.Chs_Color, sw == 1 ? 2 : 1);
            // 開いた線は端点(隣 1 個)から、残りは閉じた線としてたどる
            int[] cnx = new int[16];
            while (true)
            {
                int st = -1;
                bool open = false;
                // Starting from a crossing with exactly one neighbour means open lines are drawn
                // from one end, not split at a middle point.
                for (i = 0; i < cnt_dat.Count && st < 0; i++)
                {
                    if (cnt_dat[i].s <= 0 && skt_search(i, cnx) == 1) { st = i; open = true; }
                }
                // When no open end is left, any unvisited crossing that has neighbours starts a
                // closed line. Crossings with no neighbours never start a line.
                for (i = 0; i < cnt_dat.Count && st < 0; i++)
                {
                    if (cnt_dat[i].s <= 0 && skt_search(i, cnx) > 0) st = i;
                }
                if (st < 0) break;
                cnt_dat[st].s = 1;
                k = st;
                // Each step moves to cnx[0] and marks it with s=1. The walk continues for as long
                // as skt_search still reports a neighbour.
                while (skt_search(k, cnx) != 0)
                {
                    j = cnx[0];
                    cnt_dat[j].s = 1;
                    line_disp(g, cnt_dat[k].x, cnt_dat[k].y, cnt_dat[j].x, cnt_dat[j].y, pn);
                    k = j;
                }
                // A closed line is finished by joining its last crossing back to the starting
                // crossing.
                if (!open) line_disp(g, cnt_dat[k].x, cnt_dat[k].y, cnt_dat[st].x, cnt_dat[st].y, pn);
            }
        }

        public void cont1_disp1_g(double h, int sw)
        {
            disp_g(g => cont1_disp1(g, h, sw));
        }
    }
}
