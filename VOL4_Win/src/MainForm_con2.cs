/*
 * Draws contour lines for the grid data onto the picture box image. cont2_disp first clips the
 * grid index range to the visible area and outlines each cell whose four corners exist. Then, for
 * each enabled layer, it collects into cnt_dat the points where that layer minus layer 0 changes
 * sign, along cell edges and along lines to the cell centre. skt_search links each point to
 * neighbours that share a triangle, and the tracing loop chains them into polylines, marking used
 * points through their s field. It then labels the cells listed in cnt_posc, and cont2_disp_g runs
 * the whole pass on a Graphics made from the current bitmap.
 */
namespace VOL4_Win {
  using System;
  using System.Drawing;

  //----------------------
  public partial class MainForm : System.Windows.Forms.Form {
    //**********************
    //** 等値線表示　数値検査あり **
    //**********************
    // 返り値 false : 範囲が無いえらー
    private bool cont2_disp(Graphics g) {
      int stt_i0, end_i0, stt_j0, end_j0;
      // min_d, max_x, max_x2 and mh are reused: first as presence flags for the corners (i,j+1),
      // (i+1,j), (i+1,j+1) and (i,j), and later as pixel coordinates of polyline endpoints.
      int min_d = 0, max_x = 0, max_x2 = 0, i, j;
      double dx1 = 0.0, dy1 = 0.0;
      double dx2 = 0.0, dy2 = 0.0;
      double dx3 = 0.0, dy3 = 0.0;
      double dx4 = 0.0, dy4 = 0.0;
      double dx0 = 0.0, dy0 = 0.0;
      double hx1 = 0.0, hx2 = 0.0, hx3 = 0.0, hx4 = 0.0, hx0 = 0.0;
      double vx1 = 0.0, vx2 = 0.0, vy1 = 0.0, vy2 = 0.0;
      double mx1, my1, mx2, my2;
      int mh = 0, mm = 0, posk;
      int k, l;
      khdata rkh1 = new khdata(), rkh2 = new khdata(), rkh3 = new khdata(), rkh4 = new khdata();
      Rectangle rct; int xp1, xp2, yp1, yp2;
      int cnt = -1, spos = 0;
      // Receives neighbour indexes from skt_search; only slots 0 and 1 are ever written.
      int[] cnx = new int[16];
      for (k = 0; k < 16; k++) { cnx[k] = 0; }
      int px = 0, py = 0, px2 = 0, py2 = 0;
      int mnx = 0, mny = 0, mxx = 0, mxy = 0;
      int width = pictureBox1.Width;
      int height = pictureBox1.Height;
      double crcl, hmm;
      Font font; double[] ha = new double[16], hb = new double[16], hc = new double[16], hd = new double[16], ht = new double[16];


      // area_kh fills the end values before the start values; when it reports no range, nothing is
      // drawn and false is returned.
      if (!area_kh(out end_i0, out stt_i0, out end_j0, out stt_j0)) { return false; }
      Pen pn = new Pen(Color.Black);
      pn.Width = 1;
      // Text height in pixels: the scale ratio times cnt_csize, converted from millimetres to
      // pixels with the image dpi / 25.4, then divided by the display scale and 3.5; hmm converts
      // 10 units the same way and is used as the label half-width.
      crcl = vdenv.scl / 1000.0 * cnt_csize * pictureBox1.Image.HorizontalResolution / 25.4 / vdsp.scl / 3.5;
      hmm = 10.0 * pictureBox1.Image.HorizontalResolution / 25.4 / vdsp.scl / 3.5;
      font = new Font("ＭＳ ゴシック", Math.Max(1, (int)crcl), GraphicsUnit.Pixel);
      // Maps the picture's corners to mesh coordinates. The 1e-7 nudges stop rounding noise from
      // widening the range, e.g. 2.9999999999 floors to 3 and 7.0000000001 ceils to 7.
      mouse_xy(0, 0, out mx1, out my1, 1);
      mouse_xy(pictureBox1.Width, pictureBox1.Height, out mx2, out my2, 1);
      if (mx1 < mx2) {
        vx1 = Math.Floor(mx1 + 0.0000001);
        vx2 = Math.Ceiling(mx2 - 0.0000001);
      } else {
        vx1 = Math.Floor(mx2 + 0.0000001);
        vx2 = Math.Ceiling(mx1 - 0.0000001);
      }
      if (my1 < my2) {
        vy1 = Math.Floor(my1 + 0.0000001);
        vy2 = Math.Ceiling(my2 - 0.0000001);
      } else {
        vy1 = Math.Floor(my2 + 0.0000001);
        vy2 = Math.Ceiling(my1 - 0.0000001);
      }
      // Clamps the data range to the visible index range so off-screen cells are skipped.
      if (stt_i0 < (int)vx1) { stt_i0 = (int)vx1; }
      if (end_i0 > (int)vx2) { end_i0 = (int)vx2; }
      if (stt_j0 < (int)vy1) { stt_j0 = (int)vy1; }
      if (end_j0 > (int)vy2) { end_j0 = (int)vy2; }

      // One extra index on each side, so cells cut by the picture border are still outlined.
      for (i = stt_i0 - 1; i <= end_i0 + 1; i++) {
        for (j = stt_j0 - 1; j <= end_j0 + 1; j++) {
          // A cell outline needs all four corners to pass get_ctkh.
          if (get_ctkh(i, j) >= 0 && get_ctkh(i, j + 1) >= 0 && get_ctkh(i + 1, j) >= 0 && get_ctkh(i + 1, j + 1) >= 0) {
            ms_to_xy(i, j, out dx1, out dy1);
            ms_to_xy(i + 1, j + 1, out dx4, out dy4);
            disp_xy(dx1, dy1, out xp1, out yp1, 1);
            disp_xy(dx4, dy4, out xp2, out yp2, 1);
            if (xp1 < xp2) { mnx = xp1; mxx = xp2; } else { mnx = xp2; mxx = xp1; }
            if (yp1 < yp2) { mny = yp1; mxy = yp2; } else { mny = yp2; mxy = yp1; }
            rct = new Rectangle(mnx, mny, mxx - mnx, mxy - mny);
            pn.Color = dClr.Grd_Color;
            g.DrawRectangle(pn, rct);
          }
        }
      }
      // Layers 1 to 11: layer 1 always, the others only when their usw flag is 1; cnt_dat is
      // rebuilt for each layer.
      for (l = 1; l < 12; l++) {
        if (l == 1 || vds.usw[l] == 1) {
          cnt_dat.Clear();
          for (i = stt_i0 - 1; i <= end_i0 + 1; i++) {
            for (j = stt_j0 - 1; j <= end_j0 + 1; j++) {
              // Each corner value is the layer height minus base height h[0], offset by GOSA; the
              // sign of this value decides which side of the contour the corner lies on.
              if (get_kh(i, j, out rkh1) >= 0) { mh = 1; hx1 = rkh1.h[l] - rkh1.h[0] + GOSA; } else { mh = 0; }
              if (get_kh(i, j + 1, out rkh2) >= 0) { min_d = 1; hx2 = rkh2.h[l] - rkh2.h[0] + GOSA; } else { min_d = 0; }
              if (get_kh(i + 1, j, out rkh3) >= 0) { max_x = 1; hx3 = rkh3.h[l] - rkh3.h[0] + GOSA; } else { max_x = 0; }
              if (get_kh(i + 1, j + 1, out rkh4) >= 0) { max_x2 = 1; hx4 = rkh4.h[l] - rkh4.h[0] + GOSA; } else { max_x2 = 0; }
              // Together these six tests pass exactly when at least one of (i,j)/(i+1,j+1) and at
              // least one of (i,j+1)/(i+1,j) is present, so a cell with only one diagonal pair is
              // skipped.
              if (mh != 0 || min_d != 0 || max_x != 0) {
                if (min_d != 0 || max_x != 0 || max_x2 != 0) {
                  if (max_x != 0 || max_x2 != 0 || mh != 0) {
                    if (max_x2 != 0 || mh != 0 || min_d != 0) {
                      if (mh != 0 || max_x2 != 0) {
                        if (min_d != 0 || max_x != 0) {
                          if (mh == 1) { ms_to_xy(i, j, out dx1, out dy1); }
                          if (min_d == 1) { ms_to_xy(i, j + 1, out dx2, out dy2); }
                          if (max_x == 1) { ms_to_xy(i + 1, j, out dx3, out dy3); }
                          if (max_x2 == 1) { ms_to_xy(i + 1, j + 1, out dx4, out dy4); }
                          // Missing corners are set first to -9999 and then to +9999, so the cell
                          // is skipped whenever the present values all share one sign and no
                          // crossing can occur.
                          if (mh == 0) { hx1 = -9999.0; }
                          if (min_d == 0) { hx2 = -9999.0; }
                          if (max_x == 0) { hx3 = -9999.0; }
                          if (max_x2 == 0) { hx4 = -9999.0; }
                          if (!(hx1 < 0.0 && hx2 < 0.0 && hx3 < 0.0 && hx4 < 0.0)) {
                            if (mh == 0) { hx1 = 9999.0; }
                            if (min_d == 0) { hx2 = 9999.0; }
                            if (max_x == 0) { hx3 = 9999.0; }
                            if (max_x2 == 0) { hx4 = 9999.0; }
                            if (!(hx1 > 0.0 && hx2 > 0.0 && hx3 > 0.0 && hx4 > 0.0)) {
                              // With three or four corners, a centre value is made. If one corner
                              // is missing, the centre value is the average of the diagonal that
                              // does not contain it: e.g. (i,j) missing, hx2=1, hx3=-3 gives
                              // hx0=-1. With only two corners, mm=0 and no centre crossings are
                              // made.
                              if (mh + min_d + max_x + max_x2 >= 3) {
                                mm = 1;
                                ms_to_xy(i + 0.5, j + 0.5, out dx0, out dy0);
                                if (mh == 0) { //左上が無い
                                  hx0 = (hx2 + hx3) / 2.0;
                                } else if (min_d == 0) { //右上が無い
                                  hx0 = (hx1 + hx4) / 2.0;
                                } else if (max_x == 0) { //左下が無い
                                  hx0 = (hx1 + hx4) / 2.0;
                                } else if (max_x2 == 0) { //右下が無い
                                  hx0 = (hx2 + hx3) / 2.0;
                                } else {
                                  hx0 = (hx1 + hx2 + hx3 + hx4) / 4.0;
                                }
                              } else {
                                mm = 0;
                              }
                              // Crossing types: 1 is edge (i,j)-(i,j+1), 2 is edge (i,j)-(i+1,j),
                              // and 3 to 6 run from corners (i,j), (i,j+1), (i+1,j), (i+1,j+1) to
                              // the centre. The point is linearly interpolated to zero: hx1=-1,
                              // hx2=3 puts it 0.25 of the way from corner 1. The cell's other two
                              // edges are recorded by neighbour cells as their types 1 and 2.
                              // Entries are appended in i, then j, then type order, which
                              // skt_search relies on.
                              if (mh == 1 && min_d == 1) {
                                if (hx1 < 0.0 && hx2 > 0.0 || hx1 > 0.0 && hx2 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 1, dx1 + (dx2 - dx1) * (0.0 - hx1) / (hx2 - hx1), dy1 + (dy2 - dy1) * (0.0 - hx1) / (hx2 - hx1), 0));
                                }
                              }
                              if (mh == 1 && max_x == 1) {
                                if (hx1 < 0.0 && hx3 > 0.0 || hx1 > 0.0 && hx3 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 2, dx1 + (dx3 - dx1) * (0.0 - hx1) / (hx3 - hx1), dy1 + (dy3 - dy1) * (0.0 - hx1) / (hx3 - hx1), 0));
                                }
                              }
                              if (mh == 1 && mm == 1) {
                                if (hx1 < 0.0 && hx0 > 0.0 || hx1 > 0.0 && hx0 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 3, dx1 + (dx0 - dx1) * (0.0 - hx1) / (hx0 - hx1), dy1 + (dy0 - dy1) * (0.0 - hx1) / (hx0 - hx1), 0));
                                }
                              }
                              if (min_d == 1 && mm == 1) {
                                if (hx2 < 0.0 && hx0 > 0.0 || hx2 > 0.0 && hx0 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 4, dx2 + (dx0 - dx2) * (0.0 - hx2) / (hx0 - hx2), dy2 + (dy0 - dy2) * (0.0 - hx2) / (hx0 - hx2), 0));
                                }
                              }
                              if (max_x == 1 && mm == 1) {
                                if (hx3 < 0.0 && hx0 > 0.0 || hx3 > 0.0 && hx0 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 5, dx3 + (dx0 - dx3) * (0.0 - hx3) / (hx0 - hx3), dy3 + (dy0 - dy3) * (0.0 - hx3) / (hx0 - hx3), 0));
                                }
                              }
                              if (max_x2 == 1 && mm == 1) {
                                if (hx4 < 0.0 && hx0 > 0.0 || hx4 > 0.0 && hx0 < 0.0) {
                                  cnt_dat.Add(new cont_data(i, j, 6, dx4 + (dx0 - dx4) * (0.0 - hx4) / (hx0 - hx4), dy4 + (dy0 - dy4) * (0.0 - hx4) / (hx0 - hx4), 0));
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
          // Chains the crossings into polylines; each point is marked s=1 once used so it is drawn
          // only once.
          if (cnt_dat.Count != 0) {
            if (l != 1) { pn.Color = dClr.Chs_Color; } else { pn.Color = dClr.CFt_Color; }
            spos = -1;
            while (true) {
              // -999 means no start was found, -1 means an open chain, and an index of 0 or more
              // means a closed loop that must return to that point.
              cnt = (-999);
              for (i = 0; i < cnt_dat.Count; i++) {
                // The first pass prefers points with exactly one free neighbour, so open chains
                // are traced from an end and not from their middle.
                if (cnt_dat[i].s <= 0 && skt_search(i, cnx) == 1) {
                  cnt = (-1); spos = i; cnt_dat[i].s = 1; disp_xy(cnt_dat[i].x, cnt_dat[i].y, out min_d, out max_x, 1);
                  break;
                }
              }
              if (cnt == (-999)) {
                // Only closed loops remain here; the start is kept in cnt so the loop can be
                // closed at the end.
                for (i = 0; i < cnt_dat.Count; i++) {
                  if (cnt_dat[i].s <= 0 && skt_search(i, cnx) > 0) {
                    cnt = i; spos = i; cnt_dat[i].s = 1; disp_xy(cnt_dat[i].x, cnt_dat[i].y, out min_d, out max_x, 1);
                    break;
                  }
                }
              }
              // Stops when no unused point has a neighbour; isolated points with no neighbour are
              // never drawn.
              if (cnt == (-999)) { break; }
              while (true) {
                // Follows the chain through cnx[0]. Earlier points are already marked, so
                // skt_search only returns the next unvisited one.
                if (skt_search(spos, cnx) == 0) { break; }
                k = cnx[0];
                spos = k; cnt_dat[k].s = 1; disp_xy(cnt_dat[k].x, cnt_dat[k].y, out mh, out max_x2, 1);
                if (min_d < mh) { mnx = min_d; mxx = mh; } else { mnx = mh; mxx = min_d; }
                if (max_x < max_x2) { mny = max_x; mxy = max_x2; } else { mny = max_x2; mxy = max_x; }
                // px and py stay 0, so this draws the segment only when its bounding box overlaps
                // the picture area.
                if (px < mxx && width > mnx && py < mxy && height > mny) {
                  g.DrawLine(pn, min_d, max_x, mh, max_x2);
                }
                // The end of this segment becomes the start of the next one.
                min_d = mh; max_x = max_x2;
              }
              // Closes a loop by drawing from the last traced point back to its first point.
              if (cnt >= 0) {
                k = cnt;
                disp_xy(cnt_dat[k].x, cnt_dat[k].y, out mh, out max_x2, 1);
                if (min_d < mh) { mnx = min_d; mxx = mh; } else { mnx = mh; mxx = min_d; }
                if (max_x < max_x2) { mny = max_x; mxy = max_x2; } else { mny = max_x2; mxy = max_x; }
                if (px < mxx) {
                  if (width > mnx) {
                    if (py < mxy) {
                      if (height > mny) {
                        g.DrawLine(pn, min_d, max_x, mh, max_x2);
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Cell labels. Entries with both hi and hj equal to -9999 are skipped, and the rest are
      // limited to the clamped range without the one-cell margin.
      for (mm = 0; mm < cnt_posc.Count; mm++) {
        if (cnt_posc[mm].hi != (-9999) || cnt_posc[mm].hj != (-9999)) {
          if (cnt_posc[mm].hi >= stt_i0 && cnt_posc[mm].hi <= end_i0 && cnt_posc[mm].hj >= stt_j0 && cnt_posc[mm].hj <= end_j0) {
            // Differences against h[0] for all 16 layers, without the GOSA offset used for the
            // lines.
            if (get_kh(cnt_posc[mm].hi, cnt_posc[mm].hj, out rkh1) < 0) { mh = 0; } else {
              mh = 1;
              for (l = 0; l < 16; l++) { ha[l] = rkh1.h[l] - rkh1.h[0]; }
            }
            if (get_kh(cnt_posc[mm].hi, cnt_posc[mm].hj + 1, out rkh2) < 0) { min_d = 0; } else {
              min_d = 1;
              for (l = 0; l < 16; l++) { hb[l] = rkh2.h[l] - rkh2.h[0]; }
            }
            if (get_kh(cnt_posc[mm].hi + 1, cnt_posc[mm].hj, out rkh3) < 0) { max_x = 0; } else {
              max_x = 1;
              for (l = 0; l < 16; l++) { hc[l] = rkh3.h[l] - rkh3.h[0]; }
            }
            if (get_kh(cnt_posc[mm].hi + 1, cnt_posc[mm].hj + 1, out rkh4) < 0) { max_x2 = 0; } else {
              max_x2 = 1;
              for (l = 0; l < 16; l++) { hd[l] = rkh4.h[l] - rkh4.h[0]; }
            }
            // A label is drawn only when all four corners exist.
            if (mh != 0 && min_d != 0 && max_x != 0 && max_x2 != 0) {
              // When the text would be under 7 pixels high, a box covering 0.15 to 0.85 of the
              // cell is drawn instead.
              if (crcl < 7.0) {
                pn.Color = dClr.CHk_Color;
                disp_xy(cnt_posc[mm].hi + 0.15, cnt_posc[mm].hj + 0.15, out mnx, out mny, 0);
                disp_xy(cnt_posc[mm].hi + 0.85, cnt_posc[mm].hj + 0.85, out mxx, out mxy, 0);
                if (mnx < mxx) { xp1 = mnx; xp2 = mxx; } else { xp1 = mxx; xp2 = mnx; }
                if (mny < mxy) { yp1 = mny; yp2 = mxy; } else { yp1 = mxy; yp2 = mny; }
                rct = new Rectangle(xp1, yp1, xp2 - xp1, yp2 - yp1);
                g.DrawRectangle(pn, rct); //四角表示
              } else {
                // Averages the four corners, then picks the highest enabled layer from 11 down to
                // 1 whose average is above zero; if none qualifies, name entry 18 is used.
                for (l = 0; l < 16; l++) {
                  ht[l] = (ha[l] + hb[l] + hc[l] + hd[l]) / 4.0;
                }
                disp_xy(cnt_posc[mm].hi + 0.5, cnt_posc[mm].hj + 0.5, out px2, out py2, 0);
                posk = 18;
                for (k = 11; k > 0; k--) { //名称を文字に変換する
                  if (ht[k] > 0.0) {
                    if (k == 1 || vds.usw[k] == 1) {
                      posk = k; break;
                    }
                  }
                }
                {
                  string strh = vds.name[posk];
                  double sposx, sposy, size;
                  // Centres the text on a horizontal span of px2±hmm, shifted by half the text
                  // height; the start point and size it returns go to g_vkanji.
                  centPosision(px2 - hmm, py2, px2 + hmm, py2, 0.0, -crcl / 2.0, out sposx, out sposy, out size);
                  g_vkanji(g, sposx, sposy, crcl, strh, size, 0);
                }
              }

            }
          }
        }
      }
      return true;
    }

    // 返り値 false : 範囲が無いえらー
    public bool cont2_disp_g() {
      // Draws onto the picture box's bitmap and assigns it back to Image so the control shows the
      // result; returns cont2_disp's status.
      Bitmap bm1 = (Bitmap)pictureBox1.Image;
      Graphics g = Graphics.FromImage(bm1);
      bool rt = cont2_disp(g);
      g.Dispose();
      pictureBox1.Image = bm1;
      return rt;
    }

    //**********************
    // 等値線ルーチン関数
    //**********************
    private int skt_search(int k, int[] kn) {
      // Writes up to two unused crossings that share a triangle with crossing k into kn and
      // returns how many were found (0, 1 or 2). A k outside the list returns 0.
      if (k < 0) { return 0; }
      if (k >= cnt_dat.Count) { return 0; }
      int i, j, l, m = 0;
      j = cnt_dat[k].i; l = cnt_dat[k].j; m = cnt_dat[k].k;
      int pos_n = 0;
      // The forward scan relies on the i ordering and stops past cell row i+1. Same-cell pairs
      // 1–3, 1–4, 2–3, 2–5, 3–4, 3–5, 4–6 and 5–6 are two sides of one triangle around the centre.
      // Types 4 and 6 link to type 2 of cell (i,j+1), and types 5 and 6 link to type 1 of cell
      // (i+1,j).
      for (i = k + 1; i < cnt_dat.Count; i++) {
        if (cnt_dat[i].s <= 0) {
          if (j + 1 < cnt_dat[i].i) { break; }
          {
            if (j == cnt_dat[i].i && l == cnt_dat[i].j) {
              if (m == 1 && cnt_dat[i].k == 3) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 1 && cnt_dat[i].k == 4) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 2 && cnt_dat[i].k == 3) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 2 && cnt_dat[i].k == 5) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 3 && cnt_dat[i].k == 4) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 3 && cnt_dat[i].k == 5) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 4 && cnt_dat[i].k == 6) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 5 && cnt_dat[i].k == 6) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
            if (j == cnt_dat[i].i && l + 1 == cnt_dat[i].j) {
              if (m == 4 && cnt_dat[i].k == 2) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 6 && cnt_dat[i].k == 2) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
            if (j + 1 == cnt_dat[i].i && l == cnt_dat[i].j) {
              if (m == 5 && cnt_dat[i].k == 1) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 6 && cnt_dat[i].k == 1) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
          }
        }
      }
      // The backward scan mirrors the forward pairs for entries with lower indexes, stopping
      // before cell row i-1.
      for (i = k - 1; i >= 0; i--) {
        if (cnt_dat[i].s <= 0) {
          if (j - 1 > cnt_dat[i].i) { break; }
          {
            if (j == cnt_dat[i].i && l == cnt_dat[i].j) {
              if (m == 6 && cnt_dat[i].k == 5) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 6 && cnt_dat[i].k == 4) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 5 && cnt_dat[i].k == 3) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 5 && cnt_dat[i].k == 2) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 4 && cnt_dat[i].k == 3) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 4 && cnt_dat[i].k == 1) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 3 && cnt_dat[i].k == 2) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 3 && cnt_dat[i].k == 1) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
            if (j == cnt_dat[i].i && l - 1 == cnt_dat[i].j) {
              if (m == 2 && cnt_dat[i].k == 4) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 2 && cnt_dat[i].k == 6) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
            if (j - 1 == cnt_dat[i].i && l == cnt_dat[i].j) {
              if (m == 1 && cnt_dat[i].k == 5) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
              if (m == 1 && cnt_dat[i].k == 6) { kn[pos_n] = i; pos_n++; if (pos_n == 2) { return 2; } }
            }
          }
        }
      }
      return pos_n;
    }

    //------------------------
    private int get_ctkh(int i, int j) {

      // Returns the vkhc index when the cell is found and its vkh entry has k of 0 or more, else
      // -1; callers use it only as a presence test.
      int n = find_kh(i, j);
      if (n >= 0 && vkh[vkhc[n]].k >= 0) { return vkhc[n]; }
      return -1;
    }
  }
  //------------------

}
