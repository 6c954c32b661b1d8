/*
 * Draws the overlay layers of the plan view onto a Graphics: scale numbers along the picture
 * edges, vkh points, vmv/vmv2 node squares and dots, vmt and vbt arrows, vbv block rectangles,
 * dots and numbers, and vat polylines with their depth markers. Each method turns grid or meter
 * coordinates into pixels through ms_to_xy and then disp_xy, and tests the result against
 * pictureBox1's width and height before drawing. Most layers walk the distinct positive group
 * numbers in vkkg, or a single group 0 when vkkg is empty, and vdsp.kno narrows the output to one
 * group. blockvv_disp paints han_disp fills before blockv_disp's outlines, and at_disp ends by
 * drawing the vbv3 block layer over its own lines.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace VOL4_Win
{
    partial class MainForm
    {

        //==============================================
        /// <summary>
        /// メモリ数値表示関数
        /// </summary>
        /// <param name="g">表示用のグラフィックス</param>
        void memori_disp (Graphics g)
        {
            // Meter-unit extents of the visible area; which of each pair is larger depends on the
            // flip applied by xy_to_ms, so they are sorted below.
            double xmin, ymax, xmax, ymin;
            // Screen scale per meter in each direction, vdz.mi or vdz.mj divided by the zoom
            // vdsp.scl; a larger value spreads the integers further apart on screen, so fewer of
            // them need to be skipped when labelling.
            double miv = vdz.mi / vdsp.scl;
            double mjv = vdz.mj / vdsp.scl;
            string str="";

            //フォントと色の設定
            Font fnt = new Font("ＭＳ ゴシック", 8, GraphicsUnit.Pixel);
            // One 8-pixel font and brush are shared by every label; fnt.Size and fnt.Height set
            // all the edge offsets and the visibility margins computed below.
            SolidBrush wslb = new SolidBrush(dClr.Mem_Color);

            //数値データ（m単位）に変換（座標変換前と変換後で上下反転）
            //m単位 座標
            xy_to_ms(vxmin, vymin, out xmin, out ymin);
            // Converting both view corners gives the meter range in view; after this the min and
            // max names may be reversed, which the next two blocks handle.
            xy_to_ms(vxmax, vymax, out xmax, out ymax);

            //メモリの始まりと終了の整数を得る
            int ixs, ixe, iys, iye;

            // ixs always ends up as the truncated larger x plus one and ixe as the truncated
            // smaller x minus one, so the loop covers every whole meter in view even though the
            // int cast truncates toward zero. Example: xmin 12.3 and xmax 3.8 give ixs 13 and ixe
            // 2.
            if (xmin > xmax)
            {
                ixs = (int)xmin + 1;
                ixe = (int)xmax - 1;
            }
            else
            {
                ixs = (int)xmax + 1;
                ixe = (int)xmin - 1;
            }

            // Same ordering and one-meter padding for y, so iye to iys covers every whole meter in
            // view whichever way the flip went.
            if (ymin > ymax)
            {
                iys = (int)ymin + 1;
                iye = (int)ymax - 1;
            }
            else
            {
                iys = (int)ymax + 1;
                iye = (int)ymin - 1;
            }

            //x方向のメモリ分割線
            int digy0, digy1;
            double px, py;
            int px0, py0, px1;
            int ksizex, ksizey;
            int ixSpace, iySpace, dxSpace;
            // Copies of dsizex and dsizey used as the right and bottom pixel limits for label
            // placement.
            ksizex = dsizex;
            ksizey = dsizey;
            // Labels are thinned so they sit at least about 50 pixels apart: dxSpace is the number
            // of integers per label. Example: miv 10 gives 50/10 = 5, so every fifth meter is
            // labelled; a miv above 50 gives 0, which is raised to 1 so every meter gets a label.
            dxSpace = (int)(50 / miv);
            if (dxSpace < 1) { dxSpace = 1; }
            // Starting at 99 lets the first in-range integer be labelled at once whenever dxSpace
            // is 99 or less. For a larger step, say miv 0.4 giving 125, the counter has to climb
            // from 99 to 125 first, so the first label falls 26 integers after ixe.
            ixSpace = 99;
            // Inclusive walk from the padded lower bound ixe up to the padded upper bound ixs.
            for (int ix = ixe; ix < ixs + 1; ix++)
            {
                // Counter trace with dxSpace 5: labelling ix resets the counter to 1, the next
                // four integers raise it to 5, and the fifth integer after the label is labelled
                // again. A candidate that lands off screen leaves the counter unchanged, so the
                // following integer is tried at once.
                if (ixSpace >= dxSpace)
                {
                    str = ix.ToString();
                    // Only the x meter matters here; the y of 0 is a filler, and just one of the
                    // two pixel coordinates that come back is used, chosen by the orientation test
                    // below.
                    ms_to_xy(ix, 0, out px, out py);

                    disp_xy(px, py, out px0, out py0, 1);
                    // With vdz.ksw 1 or 2 an x meter maps to a screen row (py0), so its number is
                    // drawn at both the left and the right edge on that row; otherwise it maps to
                    // a column and goes at the top and bottom edges.
                    if (vdz.ksw == 1 || vdz.ksw == 2)//X方向が長い場合
                    {
                        // The row must leave room for one font size above it and lie inside the
                        // drawing height; rows outside that band are not labelled.
                        if (((py0 >= fnt.Size) && (py0 < ksizey)))
                        {
                            digy0 = (int)fnt.Size / 2;
                            digy1 = py0 - fnt.Height;
                            // The right-edge label is pulled in by half a character per digit plus
                            // one. Example: an 8-pixel font and "123" give 8*4/2 = 16, so px1 is
                            // ksizex minus 16, while the left label sits at 4.
                            px1 = ksizex - (int)fnt.Size * (str.Length + 1) / 2;
                            g.DrawString(str, fnt, wslb, digy0, digy1);

                            g.DrawString(str, fnt, wslb, px1, digy1);

                            // The counter resets only after a label is drawn, which keeps the
                            // spacing measured from the last visible label.
                            ixSpace = 1;
                        }
                    }
                    else//Y方向が長い場合
                    {
                        // The column needs a margin on both sides that grows with the digit count.
                        // Example: an 8-pixel font and "123" give 8*(3+5)/4 = 16, so px0 must lie
                        // in [16, ksizex - 16).
                        if (((px0 >= fnt.Size * (str.Length + 1 + 4) / 4) && (px0 < ksizex - (fnt.Size * (str.Length + 1 + 4) / 4))))
                        {
                            // Shifts the text left by about half its width so the number is
                            // centred on the scale column; with "123" at 8 pixels the offset is
                            // 8*4/4 = 8.
                            digy0 = px0 - (int)fnt.Size * (str.Length + 1) / 4;
                            digy1 = 0;
                            g.DrawString(str, fnt, wslb, digy0, digy1); //上段側縦書き文字の表示

                            // The second copy sits one font height above the bottom edge,
                            // mirroring the copy drawn at the top.
                            digy1 = ksizey - fnt.Height;
                            g.DrawString(str, fnt, wslb, digy0, digy1); //下段側縦書き文字の表示
                            
                            ixSpace = 1;
                        }
                    }
                }
                else
                {
                    // Unlabelled integers advance the counter toward dxSpace.
                    ixSpace = ixSpace + 1;
                }
            }

            //y方向のメモリ分割線
            dxSpace = (int)(50 / mjv);
            // The y labels use the same thinning rule with mjv, clamped to at least one integer
            // per label.
            if (dxSpace < 1) { dxSpace = 1; }
            // Starting at 99 again lets the first in-range y integer be labelled straight away, as
            // in the x pass.
            iySpace = 99;

            // Inclusive walk over the padded y range from iye up to iys.
            for (int iy = iye; iy < iys + 1; iy++)
            {
                if (iySpace >= dxSpace)
                {
                    str = iy.ToString();
                    // Only the y meter matters; the x of 0 is a filler.
                    ms_to_xy(0, iy, out px, out py);
                    
                    disp_xy(px, py, out px0, out py0, 1);
                    // The y pass mirrors the x pass: in ksw 1 or 2 a y meter maps to a column and
                    // is labelled at the top and bottom edges, using the same digit-based side
                    // margin.
                    if (vdz.ksw == 1 || vdz.ksw == 2)//X方向が長い場合
                    {
                        if (((px0 >= fnt.Size * (str.Length + 1 + 4) / 4) && (px0 < ksizex - (fnt.Size * (str.Length + 1 + 4) / 4))))
                        {
                            digy0 = px0 - (int)fnt.Size * (str.Length + 1) / 4;
                            digy1 = 0;
                            g.DrawString(str, fnt, wslb, digy0, digy1); //上段側縦書き文字の表示

                            digy1 = ksizey - fnt.Height;
                            g.DrawString(str, fnt, wslb, digy0, digy1); //下段側縦書き文字の表示

                            iySpace = 1;
                        }
                    }
                    else//Y方向が長い場合
                    {
                        // Otherwise y maps to a row, labelled at the left and right edges with the
                        // same margins as the x labels in the other orientation.
                        if (((py0 >= fnt.Size) && (py0 < ksizey)))
                        {
                            digy0 = (int)fnt.Size / 2;
                            digy1 = py0 - fnt.Height;
                            px1 = ksizex - (int)fnt.Size * (str.Length + 1) / 2;
                            g.DrawString(str, fnt, wslb, digy0, digy1);

                            g.DrawString(str, fnt, wslb, px1, digy1);

                            // Reset after a drawn label; off-screen candidates leave the counter
                            // unchanged so the next integer is tried.
                            iySpace = 1;
                        }
                    }
                }
                else
                {
                    // Unlabelled y integers advance the counter toward the step.
                    iySpace = iySpace + 1;
                }
            }
        }
        
        
        
        

        /// <summary>
        /// Fills a 6-pixel square at each vkh grid point whose index lies inside both the area
        /// reported by area_kh and the visible meter range. Returns false only when vkh is empty;
        /// otherwise it returns true even if nothing ends up on screen or area_kh reports no area.
        /// </summary>
        private bool koshi_disp(Graphics g)
        {
            // An empty vkh skips all drawing and reports false to the caller.
            if (vkh.Count == 0) { return false; }

            int j, k;
            int jmin, kmin, jmax, kmax;
            double xh, yh;
            int xy0, xy1;
            double xmax, xmin;
            double ymin, ymax;

            //数値データ（m単位）に変換（座標変換前と変換後で上下反転）
            //m単位 座標
            xy_to_ms(vxmin, vymin, out xmin, out ymax);
            // Here the first call yields ymax and the second ymin, the reverse of memori_disp; the
            // ordering block below makes the result the same either way.
            xy_to_ms(vxmax, vymax, out xmax, out ymin);

            //節点として存在する範囲
            int ixmn, iymn, ixmx, iymx;

            // ixmn receives the padded upper x bound and ixmx the padded lower one; the names are
            // used this way in the clamping that follows, and iymn/iymx follow the same pattern
            // for y.
            if (xmin > xmax)
            {
                ixmn = (int)xmin + 1;
                ixmx = (int)xmax - 1;
            }
            else
            {
                ixmn = (int)xmax + 1;
                ixmx = (int)xmin - 1;
            }

            // Padded y bounds: iymn holds the truncated larger y plus one, iymx the truncated
            // smaller y minus one.
            if (ymin > ymax)
            {
                iymn = (int)ymin + 1;
                iymx = (int)ymax - 1;
            }
            else
            {
                iymn = (int)ymax + 1;
                iymx = (int)ymin - 1;
            }

            int i;

            // As the loops below use them, jmax and kmin are the upper and lower x indices and
            // jmin and kmax the upper and lower y indices of the area area_kh reports; if it
            // reports no area, nothing is drawn.
            if (area_kh(out jmax, out kmin, out jmin, out kmax))
            {
                //最小（最大）値が存在する範囲の最小（最大）値
                if (jmax > ixmn) jmax = ixmn;
                // Each bound is clamped to the visible range, so the loops scan only the overlap
                // of the data area and the view. Example: data x 0..500 with view x 97..143
                // narrows the x loop to 97..143.
                if (kmin < ixmx) kmin = ixmx;
                if (jmin > iymn) jmin = iymn;
                if (kmax < iymx) kmax = iymx;

                // Fill colour for the point squares, taken from the display colour settings.
                SolidBrush kshb = new SolidBrush(dClr.Kst_Color);

                //加振点を四角表示
                for (j = kmin; j < jmax + 1; j++)
                {
                    // Every index pair in the clamped rectangle is probed, so the cost grows with
                    // the visible area in cells, not with the number of vkh entries.
                    for (k = kmax; k < jmin + 1; k++)
                    {
                        //加振点が存在するか判定する
                        i = find_kh(j, k);
                        // find_kh returns a negative value when no point sits at (j, k); a hit is
                        // an index into vkhc, which in turn selects the vkh entry.
                        if (i >= 0)
                        {
                            // Entries with a negative k are skipped and never drawn.
                            if (vkh[vkhc[i]].k >= 0)
                            {
                                ms_to_xy(j, k, out xh, out yh);
                                disp_xy(xh, yh, out xy0, out xy1, 1);
                                // The square is 6 by 6 pixels with its top-left corner 3 pixels up
                                // and left of the converted point, so it is centred on the point.
                                g.FillRectangle(kshb, xy0 - 3, xy1 - 3, 6, 6);//四角を描画
                            }
                        }
                    }
                }
            }

            // Reached whenever vkh is non-empty, whether or not any square was drawn.
            return true;
        }




        /// <summary>
        /// 格子点固定表示関数
        /// </summary>
        /// <param name="g">表示用グラフィックス</param>
        bool meshv_disp (Graphics g, int Flg)
        {
            // Flg 0 takes node values from vmv and any other value from vmv2. Squares are drawn
            // only for Flg 0 with vdsp.mvsw not 1; all other cases draw dots. Returns false only
            // when vmv is empty.
            if (vmv.Count == 0) { return false; }

            int i, j;
            int xy0, xy1, xy2, xy3;
            double xh, yh, xh1, yh1;
            int iXMin, iXMax, iYMin, iYMax;

            // Pixel limits of the picture box; every marker is tested against them inclusively
            // before it is drawn.
            double fXMin = 0;
            double fYMin = 0;
            double fXMax = pictureBox1.Width;
            double fYMax = pictureBox1.Height;

            int ks, ke;
            // With no vkkg entries the loop runs once with index -1, which the else branch treats
            // as group 0; otherwise it visits each vkkg entry in turn.
            if (vkkg.Count == 0)
            {
                ks = -1;
                ke = 0;
            }
            else
            {
                ks = 0;
                ke = vkkg.Count;
            }

            mvdata mvd;
            // The pen and brush colours are reassigned for each marker, so these starting colours
            // only matter until the first marker is drawn.
            Pen ppen = new Pen(dClr.MCu_Color);
            ppen.Width = 1;
            SolidBrush pbrh = new SolidBrush(dClr.MCu_Color);

            for (i = ks; i < ke; i++)
            {
                if (i >= 0)
                {
                    // Group numbers of zero or below are skipped.
                    if (vkkg[i].pn <= 0) { continue; }
                    var kno = vkkg[i].pn;

                    // Scans earlier vkkg entries for the same pn; a match breaks out with j below
                    // i, so each group number is drawn only at its first occurrence.
                    for (j = ks; j < i; j++)
                    {
                        if (kno == vkkg[j].pn) { break; }
                    }
                    // j reaches i only when no earlier entry shares this group number.
                    if (j >= i)
                    {
                        // vdsp.kno 0 shows every group; any other value shows only the matching
                        // group.
                        if ((vdsp.kno == 0) || (vdsp.kno == kno))
                        {
                            // area_mv gives the inclusive index bounds of this group's nodes, and
                            // the nested loops probe each (j, nn) pair inside them.
                            int nn;
                            //波面の最大最小格子を検索（先頭と最終）
                            if (area_mv(kno, out iXMax, out iXMin, out iYMax, out iYMin))
                            {
                                //波高表示
                                for (j = iXMin; j < iXMax + 1; j++)
                                {
                                    for (nn = iYMin; nn < iYMax + 1; nn++)
                                    {
                                        // find_mv returns a negative value when the group has no
                                        // node at (j, nn); a hit indexes vmvc, which selects the
                                        // vmv or vmv2 entry.
                                        int nnp = find_mv(j, nn, kno);
                                        if (nnp >= 0)
                                        {
                                            // The existence test reads vmv even when Flg selects
                                            // vmv2, so vmv2 is indexed through the same vmvc
                                            // positions and has to line up with vmv.
                                            if (vmv[vmvc[nnp]].k >= 0)
                                            {
                                                // Flg 0 copies the node from vmv; any other value
                                                // copies it from vmv2.
                                                if (Flg == 0)
                                                {
                                                    mvd = new mvdata(vmv[vmvc[nnp]]);
                                                }
                                                else
                                                {
                                                    mvd = new mvdata(vmv2[vmvc[nnp]]);
                                                }
                                                //格子点座標計算格子点上（四角）
                                                if ((Flg == 0) && (vdsp.mvsw != 1))
                                                {
                                                    //座標変換z
                                                    if (vdc.calsw == 1)
                                                    {
                                                        // With calsw 1 the square spans index - 0.2 to index
                                                        // + 0.2, centred on the node; otherwise it spans +
                                                        // 0.3 to + 0.7, centred half a cell away. Example: j
                                                        // 4 gives 3.8..4.2 or 4.3..4.7.
                                                        ms_to_xy(j - 0.2, nn - 0.2, out xh, out yh);
                                                    }
                                                    else
                                                    {
                                                        // The other corner's offset (+0.7) is chosen so the
                                                        // square keeps a side of 0.4 cell in either mode.
                                                        ms_to_xy(j + 0.7, nn + 0.7, out xh, out yh);
                                                    }
                                                    // First corner converted to pixels.
                                                    disp_xy(xh, yh, out xy0, out xy1, 1);
                                                    //座標変換
                                                    if (vdc.calsw == 1)
                                                    {
                                                        ms_to_xy(j + 0.2, nn + 0.2, out xh1, out yh1);
                                                    }
                                                    else
                                                    {
                                                        ms_to_xy(j + 0.3, nn + 0.3, out xh1, out yh1);
                                                    }
                                                    // Second corner converted to pixels; the two corners
                                                    // may come out in either order after the flip.
                                                    disp_xy(xh1, yh1, out xy2, out xy3, 1);
                                                    //四角描画

                                                    if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)) || (((fXMin <= xy2) && (fXMax >= xy2) && (fYMin <= xy3) && (fYMax >= xy3))))
                                                    {
                                                        // The outline colour shows which of vc and vb is
                                                        // larger; a tie, including both at zero, takes
                                                        // MBa_Color.
                                                        if (mvd.vc > mvd.vb) ppen.Color = dClr.MCu_Color;
                                                        else ppen.Color = dClr.MBa_Color;
                                                        // Min and Abs rebuild a positive-size rectangle
                                                        // whichever corner ended up upper-left after
                                                        // conversion. The square is drawn when either corner
                                                        // is on screen.
                                                        g.DrawRectangle(ppen, Math.Min(xy0, xy2), Math.Min(xy1, xy3), Math.Abs(xy2 - xy0), Math.Abs(xy3 - xy1));
                                                    }
                                                }
                                                else
                                                {
                                                    //格子点座標計算格子点上（丸い点）
                                                    //座標変換
                                                    if (mvd.vc > 0.0000001)
                                                    {
                                                        // In dot mode the stored xc, yc go straight to
                                                        // disp_xy with no ms_to_xy step, unlike the grid
                                                        // indices used for squares.
                                                        disp_xy(mvd.xc, mvd.yc, out xy0, out xy1, 1);
                                                        if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)))
                                                        {
                                                            pbrh.Color = dClr.MCu_Color;
                                                            //円描画
                                                            g.FillEllipse(pbrh, xy0 - 3, xy1 - 3, 6, 6);
                                                        }
                                                    }
                                                    // The vb dot is tested on its own, so a node with
                                                    // both values above the threshold shows two dots in
                                                    // different colours.
                                                    if (mvd.vb > 0.0000001)
                                                    {
                                                        disp_xy(mvd.xb, mvd.yb, out xy0, out xy1, 1);
                                                        if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)))
                                                        {
                                                            pbrh.Color = dClr.MBa_Color;
                                                            //円描画
                                                            g.FillEllipse(pbrh, xy0 - 3, xy1 - 3, 6, 6);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs only when vkkg is empty: the same node drawing as above for the single
                    // group 0, so a change to either copy needs the same change in the other.
                    int kno = 0;
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == kno))
                        {
                            int nn;
                            //波面の最大最小格子を検索（先頭と最終）
                            if (area_mv(kno, out iXMax, out iXMin, out iYMax, out iYMin))
                            {
                                //波高表示
                                for (j = iXMin; j < iXMax + 1; j++)
                                {
                                    for (nn = iYMin; nn < iYMax + 1; nn++)
                                    {
                                        int nnp = find_mv(j, nn, kno);
                                        if (nnp >= 0)
                                        {
                                            if (vmv[vmvc[nnp]].k >= 0)
                                            {
                                                if (Flg == 0)
                                                {
                                                    // Same source choice as above: vmv for Flg 0, vmv2
                                                    // otherwise.
                                                    mvd = new mvdata(vmv[vmvc[nnp]]);
                                                }
                                                else
                                                {
                                                    mvd = new mvdata(vmv2[vmvc[nnp]]);
                                                }
                                                //格子点座標計算格子点上（四角）
                                                if ((Flg == 0) && (vdsp.mvsw != 1))
                                                {
                                                    //座標変換z
                                                    if (vdc.calsw == 1)
                                                    {
                                                        // Same square corners as the group branch: ±0.2
                                                        // around the node with calsw 1, +0.3..+0.7
                                                        // otherwise.
                                                        ms_to_xy(j - 0.2, nn - 0.2, out xh, out yh);
                                                    }
                                                    else
                                                    {
                                                        ms_to_xy(j + 0.7, nn + 0.7, out xh, out yh);
                                                    }
                                                    disp_xy(xh, yh, out xy0, out xy1, 1);
                                                    //座標変換
                                                    if (vdc.calsw == 1)
                                                    {
                                                        ms_to_xy(j + 0.2, nn + 0.2, out xh1, out yh1);
                                                    }
                                                    else
                                                    {
                                                        ms_to_xy(j + 0.3, nn + 0.3, out xh1, out yh1);
                                                    }
                                                    disp_xy(xh1, yh1, out xy2, out xy3, 1);
                                                    //四角描画

                                                    if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)) || (((fXMin <= xy2) && (fXMax >= xy2) && (fYMin <= xy3) && (fYMax >= xy3))))
                                                    {
                                                        if (mvd.vc > mvd.vb) ppen.Color = dClr.MCu_Color;
                                                        else ppen.Color = dClr.MBa_Color;
                                                        // Same rectangle rebuild with Min and Abs as the
                                                        // group branch.
                                                        g.DrawRectangle(ppen, Math.Min(xy0, xy2), Math.Min(xy1, xy3), Math.Abs(xy2 - xy0), Math.Abs(xy3 - xy1));
                                                    }
                                                }
                                                else
                                                {
                                                    //格子点座標計算格子点上（丸い点）
                                                    //座標変換
                                                    if (mvd.vc > 0.0000001)
                                                    {
                                                        // Dot at the stored c position, drawn only when it
                                                        // falls inside the picture box.
                                                        disp_xy(mvd.xc, mvd.yc, out xy0, out xy1, 1);
                                                        if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)))
                                                        {
                                                            pbrh.Color = dClr.MCu_Color;
                                                            //円描画
                                                            g.FillEllipse(pbrh, xy0 - 3, xy1 - 3, 6, 6);
                                                        }
                                                    }
                                                    if (mvd.vb > 0.0000001)
                                                    {
                                                        // Dot at the stored b position, tested on its own as
                                                        // in the group branch.
                                                        disp_xy(mvd.xb, mvd.yb, out xy0, out xy1, 1);
                                                        if (((fXMin <= xy0) && (fXMax >= xy0) && (fYMin <= xy1) && (fYMax >= xy1)))
                                                        {
                                                            pbrh.Color = dClr.MBa_Color;
                                                            //円描画
                                                            g.FillEllipse(pbrh, xy0 - 3, xy1 - 3, 6, 6);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returned whenever vmv is non-empty, whether or not anything was drawn.
            return true;
        }




        /// <summary>
        /// 格子点表示関数
        /// </summary>
        /// <param name="g">表示用のグラフィック</param>
        /// <returns>偽（vmt配列が空）</returns>
        bool mesht_disp (Graphics g)
        {
            // Draws each vmt link as an arrow in MUn_Color, then one dot per vmv2 node for the
            // larger of vc and vb, for each shown group. The early false return tells the caller
            // vmt is empty.
            if (vmt.Count == 0) return false;

            mvdata mvd;
            mtdata mtd;
            int i, j, k, n;
            int ikno;
            int x0, y0, x1, y1, x2, y2;
            int iXMin, iXMax, iYMin, iYMax;
            double fXMin = 0;
            double fYMin = 0;
            double fXMax = pictureBox1.Width;
            double fYMax = pictureBox1.Height;

            int ks, ke;
            if (vkkg.Count == 0)
            {
                ks = -1;
                ke = 0;
            }
            else
            {
                ks = 0;
                ke = vkkg.Count;
            }
            double xb, yb, xc;
            // The link pen stays MUn_Color and width 1 throughout; only the dot brush changes
            // colour.
            Pen ppen = new Pen(dClr.MUn_Color);
            ppen.Width = 1;
            SolidBrush pbrh = new SolidBrush(dClr.MCu_Color);
            // Same group walk as meshv_disp: index -1 stands for group 0 when vkkg is empty.
            for (j = ks; j < ke; j++)
            {
                if (j >= 0)
                {
                    // Group numbers of zero or below are skipped.
                    if (vkkg[j].pn <= 0) { continue; }
                    ikno = vkkg[j].pn;

                    // First-occurrence check: a repeated pn breaks early, leaving i below j, and
                    // the group is skipped.
                    for (i = ks; i < j; i++)
                    {
                        if (ikno == vkkg[i].pn) { break; }
                    }
                    // Only the first vkkg entry carrying each group number gets past this test.
                    if (i >= j)
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == ikno))
                        {
                            // The whole vmt list is scanned for each group and filtered by k, so
                            // the cost grows with groups times links.
                            for (i = 0; i < vmt.Count; i++)
                            {
                                mtd = new mtdata(vmt[i]);
                                // Only links whose k matches the current group are drawn in this
                                // pass.
                                if (mtd.k == ikno)
                                {
                                    //始点座標計算
                                    disp_xy(mtd.xc, mtd.yc, out x0, out y0, 1);
                                    //終点座標計算
                                    disp_xy(mtd.xb, mtd.yb, out x1, out y1, 1);
                                    //線描画
                                    if (((fXMin <= x0) || (fXMin <= x1)) && ((fYMin <= y0) || (fYMin <= y1)) && ((fXMax >= x0) || (fXMax >= x1)) && ((fYMax >= y0) || (fYMax >= y1)))
                                    {
                                        // The test before this line rejects a segment only when
                                        // both ends lie beyond the same picture edge; segments
                                        // crossing a corner diagonally may still be drawn even
                                        // though they never show.
                                        g.DrawLine(ppen, x0, y0, x1, y1);

                                        // Direction vector of the drawn link in pixels; these
                                        // double variables are reused here only for the arrowhead.
                                        xb = x1 - x0;
                                        yb = y1 - y0;
                                        xc = Math.Sqrt(xb * xb + yb * yb);
                                        // Arrowheads are skipped for links 4 pixels long or less,
                                        // where they would hide the shaft.
                                        if (xc > 4)
                                        {
                                            // Each barb ends 6 pixels back along the link and 3
                                            // pixels to one side. Example: a link from (0,0) to
                                            // (10,0) gives barbs from (4,3) and (4,-3) to (10,0).
                                            x0 = x1 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                            y0 = y1 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x0, y0, x1, y1);

                                            // The second barb flips the sign of the sideways
                                            // 3-pixel term to land on the other side of the shaft.
                                            x0 = x1 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                            y0 = y1 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x0, y0, x1, y1);
                                        }
                                    }
                                }
                            }

                            //波面の最大最小格子を検索（先頭と最終）
                            if (area_mv(ikno, out iXMax, out iXMin, out iYMax, out iYMin))
                            {
                                //波高表示
                                for (i = iXMin; i < iXMax + 1; i++)
                                {
                                    for (k = iYMin; k < iYMax + 1; k++)
                                    {
                                        n = find_mv(i, k, ikno);
                                        if (n >= 0)
                                        {
                                            // Existence is checked on vmv but the drawn values
                                            // come from vmv2 through the same vmvc index.
                                            if (vmv[vmvc[n]].k >= 0)
                                            {
                                                // Always vmv2 here; this method takes no Flg
                                                // argument.
                                                mvd = new mvdata(vmv2[vmvc[n]]);
                                                //障害物の有無によって表示を変える
                                                //データあり＆＆vc＞vb
                                                if (mvd.vc > mvd.vb)
                                                {
                                                    //座標変換
                                                    disp_xy(mvd.xc, mvd.yc, out x2, out y2, 1);
                                                    // Only the c position is drawn, and only when it
                                                    // lies inside the picture box.
                                                    if (((fXMin <= x2) && (fXMax >= x2) && (fYMin <= y2) && (fYMax >= y2)))
                                                    {
                                                        pbrh.Color = dClr.MCu_Color;
                                                        //円描画
                                                        g.FillEllipse(pbrh, x2 - 3, y2 - 3, 6, 6);
                                                    }
                                                }
                                                //データあり＆＆vc＜vb
                                                else if (mvd.vb > mvd.vc)
                                                {
                                                    //座標変換
                                                    disp_xy(mvd.xb, mvd.yb, out x2, out y2, 1);
                                                    // Only the b position is drawn; when vc equals vb
                                                    // neither branch runs and the node gets no dot.
                                                    if (((fXMin <= x2) && (fXMax >= x2) && (fYMin <= y2) && (fYMax >= y2)))
                                                    {
                                                        pbrh.Color = dClr.MBa_Color;
                                                        //円描画
                                                        g.FillEllipse(pbrh, x2 - 3, y2 - 3, 6, 6);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs only when vkkg is empty: the links and dots for group 0, mirroring the
                    // group branch above.
                    int ikno2 = 0;
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == ikno2))
                        {
                            for (i = 0; i < vmt.Count; i++)
                            {
                                // Copies each vmt entry so its k can be matched against group 0.
                                mtd = new mtdata(vmt[i]);
                                if (mtd.k == ikno2)
                                {
                                    //始点座標計算
                                    disp_xy(mtd.xc, mtd.yc, out x0, out y0, 1);
                                    //終点座標計算
                                    disp_xy(mtd.xb, mtd.yb, out x1, out y1, 1);
                                    //線描画
                                    if (((fXMin <= x0) || (fXMin <= x1)) && ((fYMin <= y0) || (fYMin <= y1)) && ((fXMax >= x0) || (fXMax >= x1)) && ((fYMax >= y0) || (fYMax >= y1)))
                                    {
                                        // Shaft of the link arrow, after the same loose off-screen
                                        // test as above.
                                        g.DrawLine(ppen, x0, y0, x1, y1);

                                        xb = x1 - x0;
                                        yb = y1 - y0;
                                        xc = Math.Sqrt(xb * xb + yb * yb);
                                        if (xc > 4)
                                        {
                                            // Same barb geometry: 6 pixels back and 3 pixels
                                            // sideways from the end point.
                                            x0 = x1 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                            y0 = y1 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x0, y0, x1, y1);

                                            x0 = x1 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                            y0 = y1 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x0, y0, x1, y1);
                                        }
                                    }
                                }
                            }

                            //波面の最大最小格子を検索（先頭と最終）
                            if (area_mv(ikno2, out iXMax, out iXMin, out iYMax, out iYMin))
                            {
                                //波高表示
                                for (i = iXMin; i < iXMax + 1; i++)
                                {
                                    for (k = iYMin; k < iYMax + 1; k++)
                                    {
                                        n = find_mv(i, k, ikno2);
                                        if (n >= 0)
                                        {
                                            if (vmv[vmvc[n]].k >= 0)
                                            {
                                                // Values come from vmv2 after the vmv existence
                                                // check.
                                                mvd = new mvdata(vmv2[vmvc[n]]);
                                                //障害物の有無によって表示を変える
                                                //データあり＆＆vc＞vb
                                                if (mvd.vc > mvd.vb)
                                                {
                                                    //座標変換
                                                    disp_xy(mvd.xc, mvd.yc, out x2, out y2, 1);
                                                    if (((fXMin <= x2) && (fXMax >= x2) && (fYMin <= y2) && (fYMax >= y2)))
                                                    {
                                                        pbrh.Color = dClr.MCu_Color;
                                                        //円描画
                                                        g.FillEllipse(pbrh, x2 - 3, y2 - 3, 6, 6);
                                                    }
                                                }
                                                //データあり＆＆vc＜vb
                                                else if (mvd.vb > mvd.vc)
                                                {
                                                    //座標変換
                                                    disp_xy(mvd.xb, mvd.yb, out x2, out y2, 1);
                                                    if (((fXMin <= x2) && (fXMax >= x2) && (fYMin <= y2) && (fYMax >= y2)))
                                                    {
                                                        // b-side dot in MBa_Color; equal values draw
                                                        // nothing.
                                                        pbrh.Color = dClr.MBa_Color;
                                                        //円描画
                                                        g.FillEllipse(pbrh, x2 - 3, y2 - 3, 6, 6);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returned whenever vmt is non-empty.
            return true;
        }




        /// <summary>
        /// 潜堤・防波堤表示
        /// </summary>
        /// <param name="g">表示用グラフィックス</param>
        private bool blockv_disp(Graphics g, int Flg)
        {
            // Flg picks the source list: 0 takes vbv, 1 takes vbv2, any other value takes vbv3.
            // Only Flg 0 with vdsp.bvsw not 1 draws rectangles; all other cases draw dots, plus a
            // centred number when venv.vpic_sw is 75. Returns false only when vbv is empty.
            if (vbv.Count == 0) { return false; }

            bvdata bvd;
            int i, j;
            int x0, y0, xymin, xymax;

            double fXMin = 0;
            double fYMin = 0;
            double fXMax = pictureBox1.Width;
            double fYMax = pictureBox1.Height;
            double xs, ys, xe, ye;
            int ixs, iys, ixe, iye;
            string str;
            // The pen starts at width 1 but is set to 2 by the first rectangle and stays at 2 for
            // the rest of the call.
            Pen ppen = new Pen(dClr.Grd_Color);
            ppen.Width = 1;
            // The 10-pixel font is replaced by each rectangle label, and the last size set is the
            // one the later dot labels use.
            Font fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
            SolidBrush pbrh = new SolidBrush(dClr.Mem_Color);
            int ks, ke;
            if (vkkg.Count == 0)
            {
                ks = -1;
                ke = 0;
            }
            else
            {
                ks = 0;
                ke = vkkg.Count;
            }

            // Same group walk as the other layers, with index -1 standing for group 0 when vkkg is
            // empty.
            for (i = ks; i < ke; i++)
            {
                if (i >= 0)
                {
                    if (vkkg[i].pn <= 0) { continue; }
                    var kno = vkkg[i].pn;

                    // Repeated group numbers are skipped so each group is drawn once.
                    for (j = ks; j < i; j++)
                    {
                        if (kno == vkkg[j].pn) { break; }
                    }
                    if (j >= i)
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == kno))
                        {
                            // The loop bound is vbv.Count even when Flg picks vbv2 or vbv3, so
                            // those lists must hold at least as many entries as vbv.
                            int jj;
                            //潜堤物（四角）表示
                            for (jj = 0; jj < vbv.Count; jj++)
                            {
                                // Each entry is copied from the list Flg selects before its k is
                                // compared with the group.
                                if (Flg == 0)
                                {
                                    bvd = new bvdata(vbv[jj]);
                                }
                                else if (Flg == 1)
                                {
                                    bvd = new bvdata(vbv2[jj]);
                                }
                                else
                                {
                                    bvd = new bvdata(vbv3[jj]);
                                }

                                // Only blocks belonging to the current group are drawn.
                                if (bvd.k == kno)
                                {
                                    if ((Flg == 0) && (vdsp.bvsw != 1))
                                    {
                                        if (vdc.calsw == 1)
                                        {
                                            // Rectangle corners follow the square rule in
                                            // meshv_disp applied to the start and end indices.
                                            // Example: iS 2 and iE 5 span 1.8..5.2 with calsw 1
                                            // and 2.7..5.3 otherwise.
                                            ms_to_xy(bvd.iS - 0.2, bvd.jS - 0.2, out xs, out ys);
                                        }
                                        else
                                        {
                                            ms_to_xy(bvd.iS + 0.7, bvd.jS + 0.7, out xs, out ys);
                                        }
                                        disp_xy(xs, ys, out ixs, out iys, 1);
                                        if (vdc.calsw == 1)
                                        {
                                            ms_to_xy(bvd.iE + 0.2, bvd.jE + 0.2, out xe, out ye);
                                        }
                                        else
                                        {
                                            ms_to_xy(bvd.iE + 0.3, bvd.jE + 0.3, out xe, out ye);
                                        }
                                        disp_xy(xe, ye, out ixe, out iye, 1);
                                        // The rectangle is drawn when either converted corner
                                        // falls inside the picture box.
                                        if (((fXMin <= ixs) && (fXMax >= ixs) && (fYMin <= iys) && (fYMax >= iys)) || (((fXMin <= ixe) && (fXMax >= ixe) && (fYMin <= iye) && (fYMax >= iye))))
                                        {
                                            // Outline colour shows which of vc and vb is larger;
                                            // ties take BBa_Color.
                                            if (bvd.vc > bvd.vb) ppen.Color = dClr.BCu_Color;
                                            else ppen.Color = dClr.BBa_Color;
                                            // Width 2 from here on, for every later rectangle in
                                            // this call.
                                            ppen.Width = 2;
                                            g.DrawRectangle(ppen, Math.Min(ixs, ixe), Math.Min(iys, iye), Math.Abs(ixe - ixs), Math.Abs(iye - iys));
                                            //潜堤物の番号を表示
                                            if (Math.Abs(ixs - ixe) / 3 < 10)
                                            {
                                                // The label font is a third of the rectangle's pixel
                                                // width, but never below 10 pixels. Example: 45
                                                // pixels wide gives 15; 27 wide gives 9, which is
                                                // raised to 10.
                                                fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
                                            }
                                            else
                                            {
                                                fnt = new Font("ＭＳ ゴシック", Math.Abs(ixs - ixe) / 3, GraphicsUnit.Pixel);
                                            }
                                            // The number is drawn in the same colour as the
                                            // outline.
                                            pbrh.Color = ppen.Color;
                                            str = bvd.no.ToString();
                                            SizeF sz = g.MeasureString(str, fnt);
                                            // Centres the text on the rectangle using the measured
                                            // string size in pixels.
                                            xymin = (ixs + ixe) / 2 - (int)sz.Width / 2;
                                            xymax = (iys + iye) / 2 - (int)sz.Height / 2;
                                            g.DrawString(str, fnt, pbrh, xymin, xymax);
                                        }
                                    }
                                    else
                                    {
                                        //潜堤物の番号を表示
                                        int nosw = 1;  //line等の場合、表示しない(= 0)
                                        // With Flg 0 and venv.vpic_sw 75, the block number is
                                        // centred over the block's span, computed as for a
                                        // rectangle, and the rectangle itself is not drawn.
                                        if (Flg == 0 && venv.vpic_sw == 75)
                                        {
                                            if (vdc.calsw == 1)
                                            {
                                                ms_to_xy(bvd.iS - 0.2, bvd.jS - 0.2, out xs, out ys);
                                            }
                                            else
                                            {
                                                ms_to_xy(bvd.iS + 0.7, bvd.jS + 0.7, out xs, out ys);
                                            }
                                            disp_xy(xs, ys, out ixs, out iys, 1);
                                            if (vdc.calsw == 1)
                                            {
                                                ms_to_xy(bvd.iE + 0.2, bvd.jE + 0.2, out xe, out ye);
                                            }
                                            else
                                            {
                                                ms_to_xy(bvd.iE + 0.3, bvd.jE + 0.3, out xe, out ye);
                                            }
                                            disp_xy(xe, ye, out ixe, out iye, 1);
                                            if (((fXMin <= ixs) && (fXMax >= ixs) && (fYMin <= iys) && (fYMax >= iys)) || (((fXMin <= ixe) && (fXMax >= ixe) && (fYMin <= iye) && (fYMax >= iye))))
                                            {
                                                if (bvd.vc > bvd.vb) pbrh.Color = dClr.BCu_Color;
                                                else pbrh.Color = dClr.BBa_Color;

                                                if (Math.Abs(ixs - ixe) / 3 < 10)
                                                {
                                                    fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
                                                }
                                                else
                                                {
                                                    fnt = new Font("ＭＳ ゴシック", Math.Abs(ixs - ixe) / 3, GraphicsUnit.Pixel);
                                                }

                                                str = bvd.no.ToString();
                                                SizeF sz = g.MeasureString(str, fnt);
                                                xymin = (ixs + ixe) / 2 - (int)sz.Width / 2;
                                                xymax = (iys + iye) / 2 - (int)sz.Height / 2;
                                                g.DrawString(str, fnt, pbrh, xymin, xymax);

                                                // Clearing nosw keeps the dots below from drawing a
                                                // second copy of the number.
                                                nosw = 0;
                                            }
                                        }

                                        //節点座標計算
                                        //データありvc＞0
                                        if (bvd.vc > 0.0000001)
                                        {
                                            // Dot at the stored c position in BCu_Color when vc
                                            // exceeds the tiny threshold; the stored coordinates
                                            // go straight to disp_xy.
                                            disp_xy(bvd.xc, bvd.yc, out x0, out y0, 1);
                                            if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                            {
                                                pbrh.Color = dClr.BCu_Color;
                                                //円描画
                                                g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                                //潜堤物の番号を表示
                                                if (vdsp.pnsw == 1 && nosw == 1)
                                                {
                                                    // With vdsp.pnsw 1 the number is placed just above
                                                    // the dot: centred horizontally and raised by 1.2
                                                    // times its measured height.
                                                    str = bvd.no.ToString();
                                                    SizeF sz = g.MeasureString(str, fnt);
                                                    xymin = x0 - (int)sz.Width / 2;
                                                    // The 1.2 factor leaves a small gap between the text
                                                    // and the 6-pixel dot.
                                                    xymax = y0 - (int)(sz.Height * 1.2);
                                                    g.DrawString(str, fnt, pbrh, xymin, xymax);
                                                }
                                            }
                                        }
                                        //データありvb＞0
                                        if (bvd.vb > 0.0000001)
                                        {
                                            // Dot at the stored b position in BBa_Color, tested
                                            // separately, so a block can show two dots.
                                            disp_xy(bvd.xb, bvd.yb, out x0, out y0, 1);
                                            if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                            {
                                                pbrh.Color = dClr.BBa_Color;
                                                //円描画
                                                g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                                //潜堤物の番号を表示
                                                if (vdsp.pnsw == 1 && nosw == 1)
                                                {
                                                    str = bvd.no.ToString();
                                                    SizeF sz = g.MeasureString(str, fnt);
                                                    xymin = x0 - (int)sz.Width / 2;
                                                    xymax = y0 - (int)(sz.Height * 1.2);
                                                    g.DrawString(str, fnt, pbrh, xymin, xymax);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs only when vkkg is empty: the same block drawing for the single group 0,
                    // so edits here have to mirror the group branch.
                    int kno = 0;
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == kno))
                        {
                            int jj;
                            //潜堤物（四角）表示
                            for (jj = 0; jj < vbv.Count; jj++)
                            {
                                if (Flg == 0)
                                {
                                    bvd = new bvdata(vbv[jj]);
                                }
                                else if (Flg == 1)
                                {
                                    bvd = new bvdata(vbv2[jj]);
                                }
                                else
                                {
                                    bvd = new bvdata(vbv3[jj]);
                                }

                                if (bvd.k == kno)
                                {
                                    if ((Flg == 0) && (vdsp.bvsw != 1))
                                    {
                                        if (vdc.calsw == 1)
                                        {
                                            ms_to_xy(bvd.iS - 0.2, bvd.jS - 0.2, out xs, out ys);
                                        }
                                        else
                                        {
                                            // Same corner offsets as the group branch: ±0.2 with
                                            // calsw 1, +0.7 start and +0.3 end otherwise.
                                            ms_to_xy(bvd.iS+0.7, bvd.jS + 0.7, out xs, out ys);
                                        }
                                        disp_xy(xs, ys, out ixs, out iys, 1);
                                        if (vdc.calsw == 1)
                                        {
                                            ms_to_xy(bvd.iE + 0.2, bvd.jE + 0.2, out xe, out ye);
                                        }
                                        else
                                        {
                                            ms_to_xy(bvd.iE + 0.3, bvd.jE + 0.3, out xe, out ye);
                                        }
                                        disp_xy(xe, ye, out ixe, out iye, 1);
                                        if (((fXMin <= ixs) && (fXMax >= ixs) && (fYMin <= iys) && (fYMax >= iys)) || (((fXMin <= ixe) && (fXMax >= ixe) && (fYMin <= iye) && (fYMax >= iye))))
                                        {
                                            if (bvd.vc > bvd.vb) ppen.Color = dClr.BCu_Color;
                                            else ppen.Color = dClr.BBa_Color;
                                            ppen.Width = 2;
                                            // Rectangle rebuilt with Min and Abs so the corner
                                            // order after conversion does not matter.
                                            g.DrawRectangle(ppen, Math.Min(ixs, ixe), Math.Min(iys, iye), Math.Abs(ixe - ixs), Math.Abs(iye - iys));

                                            //潜堤物の番号を表示
                                            if (Math.Abs(ixs - ixe) / 3 < 10)
                                            {
                                                fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
                                            }
                                            else
                                            {
                                                fnt = new Font("ＭＳ ゴシック", Math.Abs(ixs - ixe) / 3, GraphicsUnit.Pixel);
                                            }
                                            pbrh.Color = ppen.Color;
                                            str = bvd.no.ToString();
                                            SizeF sz = g.MeasureString(str, fnt);
                                            xymin = (ixs + ixe) / 2 - (int)sz.Width / 2;
                                            xymax = (iys + iye) / 2 - (int)sz.Height / 2;
                                            g.DrawString(str, fnt, pbrh, xymin, xymax);
                                        }
                                    }
                                    else
                                    {
                                        //潜堤物の番号を表示
                                        int nosw = 1; //line等の場合、表示しない(= 0)
                                        // Same centred-number mode as the group branch when Flg is
                                        // 0 and venv.vpic_sw is 75.
                                        if (Flg == 0 && venv.vpic_sw == 75)
                                        {
                                            if (vdc.calsw == 1)
                                            {
                                                ms_to_xy(bvd.iS - 0.2, bvd.jS - 0.2, out xs, out ys);
                                            }
                                            else
                                            {
                                                ms_to_xy(bvd.iS + 0.7, bvd.jS + 0.7, out xs, out ys);
                                            }
                                            disp_xy(xs, ys, out ixs, out iys, 1);
                                            if (vdc.calsw == 1)
                                            {
                                                ms_to_xy(bvd.iE + 0.2, bvd.jE + 0.2, out xe, out ye);
                                            }
                                            else
                                            {
                                                ms_to_xy(bvd.iE + 0.3, bvd.jE + 0.3, out xe, out ye);
                                            }
                                            disp_xy(xe, ye, out ixe, out iye, 1);
                                            if (((fXMin <= ixs) && (fXMax >= ixs) && (fYMin <= iys) && (fYMax >= iys)) || (((fXMin <= ixe) && (fXMax >= ixe) && (fYMin <= iye) && (fYMax >= iye))))
                                            {
                                                if (bvd.vc > bvd.vb) pbrh.Color = dClr.BCu_Color;
                                                else pbrh.Color = dClr.BBa_Color;

                                                if (Math.Abs(ixs - ixe) / 3 < 10)
                                                {
                                                    fnt = new Font("ＭＳ ゴシック", 10, GraphicsUnit.Pixel);
                                                }
                                                else
                                                {
                                                    fnt = new Font("ＭＳ ゴシック", Math.Abs(ixs - ixe) / 3, GraphicsUnit.Pixel);
                                                }

                                                str = bvd.no.ToString();
                                                SizeF sz = g.MeasureString(str, fnt);
                                                xymin = (ixs + ixe) / 2 - (int)sz.Width / 2;
                                                xymax = (iys + iye) / 2 - (int)sz.Height / 2;
                                                g.DrawString(str, fnt, pbrh, xymin, xymax);

                                                // Suppresses the per-dot labels once the centred
                                                // number is drawn.
                                                nosw = 0;
                                            }
                                        }

                                        //節点座標計算
                                        //データありvc＞0
                                        if (bvd.vc > 0.0000001)
                                        {
                                            disp_xy(bvd.xc, bvd.yc, out x0, out y0, 1);
                                            if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                            {
                                                pbrh.Color = dClr.BCu_Color;
                                                //円描画
                                                g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                                //潜堤物の番号を表示
                                                if (vdsp.pnsw == 1 && nosw == 1)
                                                {
                                                    str = bvd.no.ToString();
                                                    SizeF sz = g.MeasureString(str, fnt);
                                                    xymin = x0 - (int)sz.Width / 2;
                                                    xymax = y0 - (int)(sz.Height * 1.2);
                                                    // Label above the c dot, drawn only when pnsw is 1
                                                    // and no centred number was drawn.
                                                    g.DrawString(str, fnt, pbrh, xymin, xymax);
                                                }
                                            }
                                        }
                                        //データありvb＞0
                                        if (bvd.vb > 0.0000001)
                                        {
                                            disp_xy(bvd.xb, bvd.yb, out x0, out y0, 1);
                                            if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                            {
                                                pbrh.Color = dClr.BBa_Color;
                                                //円描画
                                                g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                                //潜堤物の番号を表示
                                                if (vdsp.pnsw == 1 && nosw == 1)
                                                {
                                                    str = bvd.no.ToString();
                                                    SizeF sz = g.MeasureString(str, fnt);
                                                    xymin = x0 - (int)sz.Width / 2;
                                                    xymax = y0 - (int)(sz.Height * 1.2);
                                                    g.DrawString(str, fnt, pbrh, xymin, xymax);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returned whenever vbv is non-empty, whether or not anything was drawn.
            return true;
        }




        //バーチャルブロック
        private int blockvv_disp(Graphics g)
        {
            //ブロック毎の塗りつぶし領域追加
            han_disp(g, 0);
            // The two han_disp fills are painted first so the outlines and dots from blockv_disp
            // land on top of them.
            han_disp(g, 1);

            //外枠線等
            blockv_disp(g, 1);

            // Always returns 0; the return values of the three calls are not used.
            return 0;

        }



        /// <summary>
        /// 格子点線表示関数
        /// </summary>
        /// <param name="g">表示用のグラフィック</param>
        /// <returns>偽（vbt配列が空）</returns>
        bool blockt_disp (Graphics g)
        {
            // Draws each vbt link as an arrow, then one vbv2 dot per block with an optional
            // 8-pixel number, for each shown group. Returns false only when vbt is empty.
            if (vbt.Count == 0) { return false; }

            bvdata bvd;
            btdata btd;
            int i, j;
            int ikno;
            int x0, y0, x1, y1, x2, y2;

            double fXMin = 0;
            double fYMin = 0;
            double fXMax = pictureBox1.Width;
            double fYMax = pictureBox1.Height;

            double xb, yb, xc;
            int xymin, xymax;
            string str;

            // Links are drawn in BUn_Color at width 1, while the brush is recoloured for each dot.
            Pen ppen = new Pen(dClr.BUn_Color);
            ppen.Width = 1;
            Font fnt = new Font("ＭＳ ゴシック", 8, GraphicsUnit.Pixel);
            SolidBrush pbrh = new SolidBrush(dClr.BUn_Color);
            int ks, ke;
            if (vkkg.Count == 0)
            {
                ks = -1;
                ke = 0;
            }
            else
            {
                ks = 0;
                ke = vkkg.Count;
            }
            // Same group walk: index -1 stands for group 0 when vkkg is empty.
            for (j = ks; j < ke; j++)
            {
                if (j >= 0)
                {
                    if (vkkg[j].pn <= 0) { continue; }
                    // Group numbers of zero or below were skipped on the line before.
                    ikno = vkkg[j].pn;

                    for (i = ks; i < j; i++)
                    {
                        if (ikno == vkkg[i].pn) { break; }
                    }
                    // Only the first vkkg entry with each group number is drawn.
                    if (i >= j)
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == ikno))
                        {
                            // The whole vbt list is scanned for each group and filtered by k.
                            for (i = 0; i < vbt.Count; i++)
                            {
                                btd = new btdata(vbt[i]);
                                if (btd.k == ikno)
                                {
                                    //始点座標計算
                                    disp_xy(btd.xc, btd.yc, out x1, out y1, 1);
                                    //終点座標計算
                                    disp_xy(btd.xb, btd.yb, out x2, out y2, 1);
                                    //線描画
                                    if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                                    {
                                        // Shaft drawn unless both ends lie beyond the same picture
                                        // edge.
                                        g.DrawLine(ppen, x1, y1, x2, y2);

                                        xb = x2 - x1;
                                        yb = y2 - y1;
                                        xc = Math.Sqrt(xb * xb + yb * yb);
                                        // No arrowhead on links 4 pixels long or less.
                                        if (xc > 4)
                                        {
                                            // Barbs end 6 pixels back along the link and 3 to each
                                            // side; a link from (0,0) to (10,0) gets barbs from
                                            // (4,3) and (4,-3).
                                            x1 = x2 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                            y1 = y2 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x1, y1, x2, y2);

                                            x1 = x2 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                            y1 = y2 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x1, y1, x2, y2);
                                        }
                                    }
                                }
                            }

                            // The loop bound is vbv.Count while the entries come from vbv2, so
                            // vbv2 must be at least as long as vbv.
                            for (i = 0; i < vbv.Count; i++)
                            {
                                bvd = new bvdata(vbv2[i]);
                                if (bvd.k == ikno)
                                {
                                    //障害物の有無によって表示を変える
                                    //データあり＆＆vc＞vb
                                    if (bvd.vc > bvd.vb)
                                    {
                                        //座標変換
                                        disp_xy(bvd.xc, bvd.yc, out x0, out y0, 1);
                                        // An off-screen dot continues to the next block, which
                                        // also skips its number.
                                        if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                        {
                                            pbrh.Color = dClr.BCu_Color;
                                            //円描画
                                            g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                        }
                                        else continue;
                                    }
                                    //データあり＆＆vc＜vb
                                    else if (bvd.vb > bvd.vc)
                                    {
                                        //座標変換
                                        disp_xy(bvd.xb, bvd.yb, out x0, out y0, 1);
                                        // b-side dot in BBa_Color; when vc equals vb the final
                                        // else skips the block entirely.
                                        if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                        {
                                            pbrh.Color = dClr.BBa_Color;
                                            //円描画
                                            g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                        }
                                        else continue;
                                    }
                                    else continue;

                                    //潜堤物の番号を表示
                                    if (vdsp.pnsw == 1)
                                    {
                                        // The number is drawn only after a dot, using that dot's
                                        // pixel position and colour, and is raised 1.2 text
                                        // heights above it.
                                        str = bvd.no.ToString();
                                        SizeF sz = g.MeasureString(str, fnt);
                                        xymin = x0 - (int)sz.Width / 2;
                                        xymax = y0 - (int)(sz.Height * 1.2);
                                        g.DrawString(str, fnt, pbrh, xymin, xymax);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs only when vkkg is empty: the links and dots for group 0, mirroring the
                    // branch above.
                    int uu = 0;
                    {
                        if ((vdsp.kno == 0) || (vdsp.kno == uu))
                        {
                            for (i = 0; i < vbt.Count; i++)
                            {
                                btd = new btdata(vbt[i]);
                                if (btd.k == uu)
                                {
                                    //始点座標計算
                                    disp_xy(btd.xc, btd.yc, out x1, out y1, 1);
                                    //終点座標計算
                                    disp_xy(btd.xb, btd.yb, out x2, out y2, 1);
                                    //線描画
                                    if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                                    {
                                        g.DrawLine(ppen, x1, y1, x2, y2);

                                        xb = x2 - x1;
                                        yb = y2 - y1;
                                        xc = Math.Sqrt(xb * xb + yb * yb);
                                        if (xc > 4)
                                        {
                                            x1 = x2 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                            y1 = y2 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x1, y1, x2, y2);

                                            x1 = x2 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                            y1 = y2 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                            g.DrawLine(ppen, x1, y1, x2, y2);
                                        }
                                    }
                                }
                            }

                            for (i = 0; i < vbv.Count; i++)
                            {
                                // Block values again come from vbv2, bounded by vbv's count.
                                bvd = new bvdata(vbv2[i]);
                                if (bvd.k == uu)
                                {
                                    //障害物の有無によって表示を変える
                                    //データあり＆＆vc＞vb
                                    if (bvd.vc > bvd.vb)
                                    {
                                        //座標変換
                                        disp_xy(bvd.xc, bvd.yc, out x0, out y0, 1);
                                        if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                        {
                                            pbrh.Color = dClr.BCu_Color;
                                            //円描画
                                            g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                        }
                                        else continue;
                                    }
                                    //データあり＆＆vc＜vb
                                    else if (bvd.vb > bvd.vc)
                                    {
                                        //座標変換
                                        disp_xy(bvd.xb, bvd.yb, out x0, out y0, 1);
                                        if (((fXMin <= x0) && (fXMax >= x0) && (fYMin <= y0) && (fYMax >= y0)))
                                        {
                                            pbrh.Color = dClr.BBa_Color;
                                            //円描画
                                            g.FillEllipse(pbrh, x0 - 3, y0 - 3, 6, 6);
                                        }
                                        else continue;
                                    }
                                    else continue;

                                    //潜堤物の番号を表示
                                    if (vdsp.pnsw == 1)
                                    {
                                        str = bvd.no.ToString();
                                        SizeF sz = g.MeasureString(str, fnt);
                                        xymin = x0 - (int)sz.Width / 2;
                                        xymax = y0 - (int)(sz.Height * 1.2);
                                        // Number above the dot in the dot's colour, only when
                                        // vdsp.pnsw is 1.
                                        g.DrawString(str, fnt, pbrh, xymin, xymax);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returned whenever vbt is non-empty.
            return true;
        }




        /// <summary>
        /// 護岸表示
        /// </summary>
        /// <param name="g">表示用グラフィックス</param>
        bool at_disp (Graphics g)
        {
            // For each shown group, draws the vat polylines as arrows in two passes, AMj_Color for
            // entries whose avld switch is set and AUn_Color for the rest, then the vhio3 and
            // vhout3 markers. blockv_disp then draws the vbv3 blocks over everything. Unlike the
            // other layers it has no empty check and always returns true.
            atdata atd;
            Color wscr;

            // A single pen is reused for both passes, with its colour and width reset before each.
            Pen ppen = new Pen(dClr.BUn_Color);

            int j, k, i;
            // iz saves venv.vreturn around each pass so it can be put back afterwards.
            int iz = -1;
            double xb, yb, xc;

            double fXMin = 0;
            double fYMin = 0;
            double fXMax = pictureBox1.Width;
            double fYMax = pictureBox1.Height;
            //複数解析用KBC表示用
            int ks, ke;
            // Index -1 stands for group 0 when vkkg is empty, as in the other layers.
            if (vkkg.Count == 0)
            {
                ks = -1;
                ke = 0;
            }
            else
            {
                ks = 0;
                ke = vkkg.Count;
            }
            for (j = ks; j < ke; j++)
            {
                int ikno;
                // Negative indices mean the implicit group 0; otherwise the group number comes
                // from vkkg.
                if (j >= 0)
                {
                    if (vkkg[j].pn <= 0) { continue; }
                    ikno = vkkg[j].pn;

                    for (i = ks; i < j; i++)
                    {
                        if (ikno == vkkg[i].pn) { break; }
                    }
                    // A group number already seen at an earlier index skips the rest of this
                    // iteration, so each group is drawn once.
                    if (i < j) { continue; }
                }
                else
                {
                    ikno = 0;
                }

                // vdsp.kno 0 shows all groups; any other value shows only the match.
                if ((vdsp.kno == 0) || (vdsp.kno == ikno))
                {
                    int x0, y0, x1, y1, x2, y2;
                    //護岸線（線）表示
                    ppen.Color = dClr.AMj_Color;

                    // First pass: width 1 in AMj_Color.
                    ppen.Width = 1;

                    //スタック保護
                    iz = venv.vreturn;

                    // First pass over all vat entries; only those whose avld switch is non-zero
                    // are drawn here.
                    for (i = 0; i < vat.Count; i++)
                    {
                        atd = new atdata(vat[i]);
                        // An entry is drawn only if it belongs to this group and both ck and bk
                        // are zero or above.
                        if ((atd.k == ikno) && (atd.ck >= 0 && atd.bk >= 0))
                        {
                            // avld is indexed with the same i as vat, so the two lists must line
                            // up entry for entry.
                            if (avld[i].sw == 0)
                                continue;

                            // avl_disp(g, 2) is called once per drawn entry with venv.vreturn
                            // holding that entry's index.
                            venv.vreturn = i;
                            avl_disp(g, 2);

                            //座標変換
                            disp_xy(atd.xc, atd.yc, out x1, out y1, 1);

                            //高さ孔配列数分表示
                            for (k = 0; k < atd.ku.Count; k++)
                            {
                                // Only vukt points with pn above zero become vertices; the others
                                // are left out of the polyline.
                                if (vukt[atd.ku[k]].pn > 0)
                                {
                                    //座標変換
                                    disp_xy(marume(vukt[atd.ku[k]].px, 4), marume(vukt[atd.ku[k]].py, 4), out x2, out y2, 1);
                                    // Each segment is drawn only if not wholly beyond one picture
                                    // edge, but the start point advances either way, so the next
                                    // segment still begins at this vertex.
                                    if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                                    {
                                        g.DrawLine(ppen, x1 , y1, x2, y2);
                                        x1 = x2;
                                        y1 = y2;
                                    }
                                    else
                                    {
                                        // Advances the start point without drawing, keeping the
                                        // polyline continuous for the next vertex.
                                        x1 = x2;
                                        y1 = y2;
                                    }
                                }
                            }
                            //座標変換
                            disp_xy(atd.xb, atd.yb, out x2, out y2, 1);
                            // The last segment runs from the final vertex, or from the start point
                            // if none qualified, to (xb, yb) and carries the arrowhead.
                            if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                            {
                                //矢印表示
                                g.DrawLine(ppen, x1, y1, x2, y2);
                                xb = x2 - x1;
                                yb = y2 - y1;
                                xc = Math.Sqrt(xb * xb + yb * yb);
                                if (xc > 4)
                                {
                                    x0 = x2 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                    y0 = y2 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                    g.DrawLine(ppen, x0, y0, x2, y2);

                                    x0 = x2 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                    y0 = y2 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                    g.DrawLine(ppen, x0, y0, x2, y2);
                                }
                            }
                        }
                    }

                    // Puts back the venv.vreturn value saved before the pass.
                    venv.vreturn = iz;

                    // Second pass: AUn_Color for entries whose avld switch is zero, the complement
                    // of the first pass.
                    ppen.Color = dClr.AUn_Color;

                    ppen.Width = 1;
                    //スタック保護
                    iz = venv.vreturn;

                    // Same polyline drawing as the first pass, now for the entries the first pass
                    // left out.
                    for (i = 0; i < vat.Count; i++)
                    {
                        atd = new atdata(vat[i]);
                        if ((atd.k == ikno) && (atd.ck >= 0 && atd.bk >= 0))
                        {
                            // Entries already drawn in the first pass are skipped here.
                            if (avld[i].sw != 0)
                                continue;

                            // Same index handover through venv.vreturn before each avl_disp call.
                            venv.vreturn = i;
                            avl_disp(g, 2);

                            //座標変換
                            disp_xy(atd.xc, atd.yc, out x1, out y1, 1);

                            //高さ孔配列数分表示
                            for (k = 0; k < atd.ku.Count; k++)
                            {
                                if (vukt[atd.ku[k]].pn > 0)
                                {
                                    //座標変換
                                    disp_xy(marume(vukt[atd.ku[k]].px, 4), marume(vukt[atd.ku[k]].py, 4), out x2, out y2, 1);
                                    // Same loose visibility test, with the start point advancing
                                    // whether or not the segment is drawn.
                                    if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                                    {
                                        g.DrawLine(ppen, x1, y1, x2, y2);
                                        x1 = x2;
                                        y1 = y2;
                                    }
                                    else
                                    {
                                        x1 = x2;
                                        y1 = y2;
                                    }
                                }
                            }
                            //座標変換
                            disp_xy(atd.xb, atd.yb, out x2, out y2, 1);
                            if (((fXMin <= x1) || (fXMin <= x2)) && ((fYMin <= y1) || (fYMin <= y2)) && ((fXMax >= x1) || (fXMax >= x2)) && ((fYMax >= y1) || (fYMax >= y2)))
                            {
                                //矢印表示
                                g.DrawLine(ppen, x1, y1, x2, y2);
                                xb = x2 - x1;
                                yb = y2 - y1;
                                xc = Math.Sqrt(xb * xb + yb * yb);
                                if (xc > 4)
                                {
                                    x0 = x2 - (int)(xb * 6 / xc) - (int)(yb * 3 / xc);
                                    y0 = y2 - (int)(yb * 6 / xc) + (int)(xb * 3 / xc);
                                    g.DrawLine(ppen, x0, y0, x2, y2);

                                    x0 = x2 - (int)(xb * 6 / xc) + (int)(yb * 3 / xc);
                                    y0 = y2 - (int)(yb * 6 / xc) - (int)(xb * 3 / xc);
                                    g.DrawLine(ppen, x0, y0, x2, y2);
                                }
                            }
                        }
                    }

                    // Restores venv.vreturn after the second pass.
                    venv.vreturn = iz;

                    int m;
                    //入力側水深表示
                    for (m = 0; m < vhio3.Count; m++)
                    {
                        // The colour is set on every iteration; input-side markers use BCu_Color.
                        wscr = dClr.BCu_Color;
                        // Only entries of this group with vs at or above the tiny threshold are
                        // marked.
                        if ((vhio3[m].kn == ikno) && (vhio3[m].vs >= 0.0000001))
                        {
                            // kkgc_disp draws the marker with mode 1 for the input side, and
                            // pntno_disp adds its number with mode 0; both get the coordinates
                            // after marume(…, 4).
                            kkgc_disp(g, marume(vhio3[m].xh, 4), marume(vhio3[m].yh, 4), wscr, 1);
                            pntno_disp(g, vhio3[m].no, marume(vhio3[m].xh, 4), marume(vhio3[m].yh, 4), wscr, 0);
                        }
                    }
                    //出力側水深表示
                    for (m = 0; m < vhout3.Count; m++)
                    {
                        // Output-side markers use BBa_Color.
                        wscr = dClr.BBa_Color;
                        // Output entries are filtered on v instead of vs, with the same threshold.
                        if ((vhout3[m].kn == ikno) && (vhout3[m].v >= 0.0000001))
                        {
                            // Mode 2 tells kkgc_disp this is an output-side marker.
                            kkgc_disp(g, marume(vhout3[m].xh, 4), marume(vhout3[m].yh, 4), wscr, 2);
                            pntno_disp(g, vhout3[m].no, marume(vhout3[m].xh, 4), marume(vhout3[m].yh, 4), wscr, 0);
                        }
                    }
                }
            }
            // Runs once after every group, painting the vbv3 blocks over the lines; blockv_disp
            // applies its own group and vdsp.kno filters.
            blockv_disp(g, 2);

            // Always true.
            return true;
        }
    }
}
