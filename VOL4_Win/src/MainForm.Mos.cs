/*
 * Handles left and right clicks on the drawing for each edit mode. The caller picks the handler by
 * venv.vpic_sw and passes a stage counter (img_st, img_st2) by ref, which moves 0 → 10 → 20 as the
 * clicks come in. Grid or drawing coordinates come from the IX_Value/JY_Value labels through
 * mos_xy, not from the mouse event. A right click steps back one stage or leaves the mode, mostly
 * through mos_end. Edits set venv.vdtch = 1 and call screen_disp. Deletions only mark entries (k =
 * -999, pn = -1, ln = -1) and leave them in their lists, so stored indexes such as ls/le and
 * venv.vreturn stay valid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VOL4_Win
{
    // 画面マウス操作（pictureBox1 の MouseDown/MouseUp から venv.vpic_sw 毎に呼ばれる）
    public partial class MainForm : Form
    {
        /// <summary>
        /// Only rect_mos reads this field. The caller must set it before each call: a press starts
        /// a rectangle, and a right button acts only on the press.
        /// </summary>
        int rect_dn = 0;        // 範囲指定: 1 = MouseDown からの呼出し, 0 = MouseUp から

        // IX_Value/JY_Value の座標値（括弧付き）。読めなければ false
        private bool mos_xy(out double x, out double y)
        {
            // Both out values get 0 first, so they are defined on every return. If x parses but y
            // does not, x keeps its parsed value while false is returned, and callers then ignore
            // both.
            x = y = 0;
            try
            {
                x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
            }
            catch
            {
                return false;
            }
            return true;
        }

        // 右ボタンでのモード終了
        private void mos_end()
        {
            // Setting vpic_sw to -1 is what ends the mode. zoom_mos checks for -1 before asking
            // for a snapshot.
            venv.vpic_sw = -1;
            Lbl_Change(2);
            snapshot_dispose();
        }

        //-------------------------------------------------
        // 格子点の訂正/削除/確認 (vpic_sw 0)  vhensyu 1:訂正 2:削除 3:確認
        //-------------------------------------------------
        private void koushi_mos(MouseButtons Button)
        {
            if (Button == MouseButtons.Left)
            {
                double x, y;
                khdata kh;
                if (!mos_xy(out x, out y)) return;
                // The label value is rounded to the nearest grid index, so 3.6 selects column 4
                // and 3.4 selects column 3.
                int i = (int)Math.Round(x), j = (int)Math.Round(y);
                // get_kh gives a negative index when no grid point exists at (i, j), and the click
                // is then ignored.
                int n = get_kh(i, j, out kh);
                if (n < 0) return;
                // il_x >= 0 means a point is still highlighted from the last click. Its normal
                // colour is restored before the new point is highlighted, so only one point is
                // ever shown as selected.
                if (il_x >= 0)                              // 直前の選択点を元の色に
                {
                    ms_to_xy(il_x, il_y, out x, out y);
                    kpnt_disp_g(x, y, dClr.Kst_Color, 1);
                }
                il_x = i; il_y = j;
                ms_to_xy(i, j, out x, out y);
                kpnt_disp_g(x, y, dClr.Sel_Color, 1);
                // The chosen index is stored in venv.vreturn so other code can read which point is
                // being edited.
                venv.vreturn = n;
                if (venv.vhensyu == 2)
                {
                    if (MsgBoxYN("指定格子点を削除します。よろしいですか？"))
                    {
                        // The point is removed only after the user confirms. If the user declines,
                        // the point is just drawn in its normal colour again.
                        del_kh(i, j);
                        venv.vdtch = 1;
                        screen_disp();
                    }
                    else
                    {
                        kpnt_disp_g(x, y, dClr.Kst_Color, 1);
                    }
                    // The highlight is gone on both branches, so il_x is reset. Otherwise the next
                    // click would recolour a point that may no longer exist.
                    il_x = -1;
                }
                else
                {
                    // 訂正(1)/確認(3) は格子点フォーム（EKAdd と同じ渡し方）
                    using (KoushiForm form_kous = new KoushiForm(this))
                    {
                        form_kous.SamePointSW = venv.SamePointSW;
                        form_kous.vreturn = n;
                        form_kous.vhensyu = venv.vhensyu;
                        form_kous.ShowDialog();
                        // Only a reported change sets the dirty flag and redraws. If nothing
                        // changed, the point stays highlighted and il_x is kept, so the next click
                        // restores its colour.
                        if (form_kous.ValueChange == 1)
                        {
                            venv.vdtch = 1;
                            screen_disp();
                            il_x = -1;
                        }
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                mos_end();
            }
        }

        //-------------------------------------------------
        // 範囲指定（vpic_sw 40, 30 共通）。MouseDown と MouseUp の両方から呼ばれる。
        // 押下で１点目、解放（またはもう一度のクリック）で２点目。X,Y はスクリーン座標。
        // 範囲が決まったとき true と格子範囲 i1..i2, j1..j2 を返す。
        //-------------------------------------------------
        private bool rect_mos(MouseButtons Button, ref int img_st, ref int hzm_x1, ref int hzm_y1, ref int hzm_x2, ref int hzm_y2,
            int X, int Y, string name, out int i1, out int j1, out int i2, out int j2)
        {
            double x, y;
            bool dn = rect_dn == 1;
            i1 = j1 = i2 = j2 = 0;
            // A right click acts only on the press, so its release does nothing. At stage 10 it
            // drops the first corner and asks for it again. At stage 0 it leaves the mode.
            if (Button == MouseButtons.Right)
            {
                if (!dn) return false;
                if (img_st == 10)
                {
                    img_st = 0;
                    im_x = -1;
                    screen_disp();
                    MessageText(name + "(１点目)を指定して下さい。");
                }
                else
                {
                    pictureBox1.Cursor = Cursors.Default;
                    mos_end();
                }
                return false;
            }
            // Buttons other than left, and coordinate text that cannot be read, are ignored
            // without changing the stage.
            if (Button != MouseButtons.Left || !mos_xy(out x, out y)) return false;
            int i = (int)Math.Round(x), j = (int)Math.Round(y);
            // The first corner can be set only by a press. The screen position X,Y is turned into
            // picture-box client coordinates and stored as both ends of hzm_*, so the rectangle
            // starts with zero size.
            if (img_st == 0)
            {
                if (!dn) return false;
                Point p = pictureBox1.PointToClient(new Point(X, Y));
                hzm_x1 = hzm_x2 = p.X;
                hzm_y1 = hzm_y2 = p.Y;
                // im_x/im_y hold the grid index of the first corner until the rectangle is
                // finished. im_x = -1 means there is no first corner.
                im_x = i; im_y = j;
                img_st = 10;
                MessageText(name + "(２点目)を指定して下さい。");
                return false;
            }
            // 押したまま動かさずに離したときは２点目のクリックを待つ
            if (!dn && i == im_x && j == im_y) return false;
            // The two corners are put in order, and the bounds include both ends. For example, a
            // first corner at (5,8) and a second at (2,10) give i1=2, i2=5, j1=8, j2=10. A second
            // press on the same point is accepted and gives a one-point range.
            i1 = Math.Min(im_x, i); i2 = Math.Max(im_x, i);
            j1 = Math.Min(im_y, j); j2 = Math.Max(im_y, j);
            // The stage goes back to 0 so the next press starts a new rectangle. Callers show the
            // first-corner prompt again.
            img_st = 0;
            im_x = -1;
            return true;
        }

        //-------------------------------------------------
        // 格子点の範囲指定削除 (vpic_sw 40)
        //-------------------------------------------------
        private void kdel_mos(MouseButtons Button, ref int img_st, ref int hzm_x1, ref int hzm_y1, ref int hzm_x2, ref int hzm_y2, int X, int Y)
        {
            int i1, j1, i2, j2, n = 0;
            double x, y;
            if (!rect_mos(Button, ref img_st, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, X, Y, "格子点を削除する範囲",
                out i1, out j1, out i2, out j2)) return;
            // The drawing is redrawn, and then every live point (k >= 0) inside the inclusive
            // range is highlighted. The user sees exactly which points will go before confirming.
            screen_disp();
            foreach (khdata kh in vkh)
            {
                if (kh.k >= 0 && kh.i >= i1 && kh.i <= i2 && kh.j >= j1 && kh.j <= j2)
                {
                    ms_to_xy(kh.i, kh.j, out x, out y);
                    kpnt_disp_g(x, y, dClr.Sel_Color, 1);
                    n++;
                }
            }
            // When no point lies in the range, no question is asked and nothing is deleted.
            if (n > 0 && MsgBoxYN(n + "点の格子点を削除します。よろしいですか？"))
            {
                foreach (khdata kh in vkh)
                {
                    // Deleting only sets k to -999. The entry stays in vkh, and every loop in this
                    // code skips entries with k < 0.
                    if (kh.k >= 0 && kh.i >= i1 && kh.i <= i2 && kh.j >= j1 && kh.j <= j2) kh.k = -999;
                }
                venv.vdtch = 1;
            }
            // The drawing is redrawn whether or not the user confirmed. This removes the
            // highlight, and the mode stays active for the next range.
            screen_disp();
            MessageText("格子点を削除する範囲(１点目)を指定して下さい。");
        }

        //-------------------------------------------------
        // 背景図の線分から格子点の高さを付加 (vpic_sw 30)
        // vdsp2: hsetgk 0:計画高 h[0] に k2 から  1:土層 h[dosounog] (1=現況高) に g2 から
        //        hsetrule 0:最寄りの線分（格子間隔の半分以内）の高さ  1:bunkatu_N 方向に探した線分の高さを距離で重み付け平均
        //        lenzero 長さゼロとみなす値（10000 = 1mm）
        //-------------------------------------------------
        private void hset_mos(MouseButtons Button, ref int img_st, ref int zoom_sw, ref int hzm_x1, ref int hzm_y1, ref int hzm_x2, ref int hzm_y2, int X, int Y)
        {
            int i1, j1, i2, j2, n = 0;
            double x, y, h;
            if (!rect_mos(Button, ref img_st, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, X, Y, "高さを付加する範囲",
                out i1, out j1, out i2, out j2)) return;
            // hsetgk 0 reads the k2 segments, and any other value reads g2.
            List<haikeizu> sg = vdsp2.hsetgk == 0 ? k2 : g2;
            // The height index is 0 for the planned height. Otherwise dosounog is clamped into
            // 1..13, so dosounog 0 writes h[1] and dosounog 20 writes h[13].
            int hk = vdsp2.hsetgk == 0 ? 0 : Math.Max(1, Math.Min(13, vdsp2.dosounog));
            // With no segments loaded, nothing changes and n stays 0, so the closing message
            // reports 0 points. The same happens when the user cancels.
            if (sg.Count == 0)
            {
                MsgBox("背景図が読み込まれていません");
            }
            else if (MsgBoxYN("指定範囲の格子点に高さを付加します。よろしいですか？"))
            {
                foreach (khdata kh in vkh)
                {
                    if (kh.k >= 0 && kh.i >= i1 && kh.i <= i2 && kh.j >= j1 && kh.j <= j2)
                    {
                        // Each grid point is turned into drawing coordinates with ms_to_xy, and
                        // bg_height compares these with the segment ends.
                        ms_to_xy(kh.i, kh.j, out x, out y);
                        // A point for which bg_height finds no height keeps its old value and is
                        // not counted.
                        if (bg_height(sg, x, y, out h))
                        {
                            // The height is stored after marume(h, 0).
                            kh.h[hk] = marume(h, 0);
                            n++;
                        }
                    }
                }
                // The data is marked as changed only when at least one height was written.
                if (n > 0) venv.vdtch = 1;
            }
            screen_disp();
            MessageText(n + "点の格子点に高さを付加しました。高さを付加する範囲(１点目)を指定して下さい。");
        }

        // 点 (x,y) の背景図線分からの高さ
        private bool bg_height(List<haikeizu> sg, double x, double y, out double h)
        {
            // zlen is a length in the same units as the segments. lenzero 10000 gives 0.001. It
            // serves both as the smallest segment length (compared squared) and as the "on the
            // segment" distance.
            double zlen = vdsp2.lenzero * 1.0e-7;
            h = 0;
            if (vdsp2.hsetrule == 0)
            {
                // The search radius starts at half the larger grid spacing. With mi=10 and mj=5 it
                // is 5, so segments farther away than that are never used.
                double dmin = Math.Max(vdz.mi, vdz.mj) / 2.0;
                bool ok = false;
                foreach (haikeizu s in sg)
                {
                    double dx = s.ex - s.sx, dy = s.ey - s.sy, ll = dx * dx + dy * dy;
                    // u is where the perpendicular from the point meets the segment, clamped to
                    // 0..1. A segment shorter than zlen is treated as its start point (u=0). For
                    // the segment (0,0)-(10,0) and the point (4,3), u=0.4 and the distance is 3.
                    double u = ll < zlen * zlen ? 0 : Math.Max(0, Math.Min(1, ((x - s.sx) * dx + (y - s.sy) * dy) / ll));
                    double d = Math.Sqrt(Math.Pow(s.sx + u * dx - x, 2) + Math.Pow(s.sy + u * dy - y, 2));
                    // The radius shrinks to each new best distance. Because the test is <=, the
                    // later segment wins a tie.
                    if (d <= dmin)
                    {
                        dmin = d;
                        // The height is interpolated along the segment. With sz=100, ez=110 and
                        // u=0.4 it is 104.
                        h = s.sz + u * (s.ez - s.sz);
                        ok = true;
                    }
                }
                // false means no segment came within the radius, and h is then still 0.
                return ok;
            }
            // 方向毎の最寄り交点を 1/距離 で重み付け
            int nd = Math.Max(vdsp2.bunkatu_N, 1);
            double sw = 0, sh = 0;
            for (int k = 0; k < nd; k++)
            {
                // (cx, cy) is a unit vector, so the t found below is a real distance along the
                // ray.
                double cx = Math.Cos(2 * PAI * k / nd), cy = Math.Sin(2 * PAI * k / nd);
                // tmin is the nearest hit in this direction. Its staying at MaxValue means the ray
                // crossed no segment.
                double tmin = double.MaxValue, zt = 0;
                foreach (haikeizu s in sg)
                {
                    double dx = s.ex - s.sx, dy = s.ey - s.sy;
                    // den is the cross product of the ray and the segment. Parallel segments (den
                    // near 0) and segments shorter than zlen are skipped.
                    double den = cx * dy - cy * dx;
                    if (Math.Abs(den) < 1.0e-12 || dx * dx + dy * dy < zlen * zlen) continue;
                    // t and u solve point + t·c = s + u·d by Cramer's rule. t is the distance
                    // along the ray, and u is the position on the segment.
                    double t = ((s.sx - x) * dy - (s.sy - y) * dx) / den;       // 方向上の距離
                    double u = ((s.sx - x) * cy - (s.sy - y) * cx) / den;       // 線分上の位置
                    // Only hits ahead of the point (t >= 0) and within the segment (0 <= u <= 1)
                    // count. Of these, the nearest one wins.
                    if (t >= 0 && t < tmin && u >= 0 && u <= 1)
                    {
                        tmin = t;
                        zt = s.sz + u * (s.ez - s.sz);
                    }
                }
                // A direction with no hit adds nothing to the average.
                if (tmin == double.MaxValue) continue;
                // A point within zlen of a segment takes that height directly. This also avoids
                // weights of 1/t for t near 0.
                if (tmin <= zlen)
                {
                    h = zt;
                    return true;
                }
                // Each direction adds a weight of 1/t. Hits at t=2 with z=10 and at t=6 with z=18
                // give sw≈0.667 and sh=8, so h=12.
                sw += 1 / tmin;
                sh += zt / tmin;
            }
            // No hit in any direction gives false, and h stays 0.
            if (sw <= 0) return false;
            h = sh / sw;
            return true;
        }

        //-------------------------------------------------
        // メッシュ土量の訂正/確認 (vpic_sw 70)。block_mos と同じダイアログを使う
        //-------------------------------------------------
        private void mesh_mos(MouseButtons Button)
        {
            if (Button == MouseButtons.Left)
            {
                double x, y;
                if (!mos_xy(out x, out y)) return;
                // selm_pnt returns the index of the picked mesh entry, or -1 when none is found.
                int j = selm_pnt(x, y, 9999.9);
                if (j == -1) return;
                venv.vreturn = j;
                // vhensyu values below 3 open the modal BlockForm. 3 (check only) shows the popf
                // popup without blocking.
                if (venv.vhensyu < 3)
                {
                    using (var Frm = new BlockForm(this))
                    {
                        Frm.vreturn = j;
                        Frm.vpic_sw = venv.vpic_sw;
                        Frm.ShowDialog(this);
                        // Only a change reported by the form marks the data dirty. This branch
                        // does not redraw.
                        if (Frm.ValueChange != 0)
                        {
                            venv.vdtch = 1;
                        }
                    }
                }
                else
                {
                    popf.Visible = false;
                    // 直前のメッシュ土量位置を元の色に戻し、新しい位置を選択色で表示
                    if (dvc > 0.0000001) kpnt_disp_g(dxc, dyc, dClr.MCu_Color, 0);
                    if (dvb > 0.0000001) kpnt_disp_g(dxb, dyb, dClr.MBa_Color, 0);
                    // vdc.ukbn chooses whether the volumes come from vmv or vmv2.
                    mvdata mv = vdc.ukbn == 0 ? vmv[j] : vmv2[j];
                    // The new positions are kept so the next click can restore their colours.
                    dxc = mv.xc; dyc = mv.yc; dvc = mv.vc;
                    dxb = mv.xb; dyb = mv.yb; dvb = mv.vb;
                    if (dvc > 0.0000001) kpnt_disp_g(dxc, dyc, dClr.Sel_Color, 0);
                    if (dvb > 0.0000001) kpnt_disp_g(dxb, dyb, dClr.Sel_Color, 0);
                    popf.vreturn = j;
                    popf.vhensyu = venv.vhensyu;
                    popf.vpic_sw = venv.vpic_sw;
                    // The popup opens at the mouse position in screen coordinates.
                    popf.Location = Cursor.Position;
                    popf.Show();
                }
            }
            else if (Button == MouseButtons.Right)
            {
                // A right click leaves the mode, hides the popup and zeroes dvc/dvb, so a later
                // entry does not recolour stale positions.
                venv.vpic_sw = -1;
                popf.Visible = false;
                dvc = dvb = 0;
                Lbl_Change(2);
            }
        }

        //-------------------------------------------------
        // 点入力（追加/移動/削除）共通。ukaip_mos/keikakp_mos と同じ手順
        // pt:点 ln:点に関連する線（削除時に一緒に削除） sel:点探索 chk:空き枠 clr:通常色 kind:番号表示種別
        //-------------------------------------------------
        private void pnt_mos(MouseButtons Button, ref int img_st, List<ptdata> pt, List<lndata> ln,
            Func<double, double, double, int> sel, Func<int> chk, Color clr, int kind, string name)
        {
            int nw_no, i;
            double x, y;
            if (Button == MouseButtons.Left)
            {
                if (!mos_xy(out x, out y)) return;
                // vhensyu 0 adds points, 1 moves them, and any other value deletes them.
                if (venv.vhensyu == 0)                      //新規追加
                {
                    if (img_st == 0)
                    {
                        // venv.vreturn < 0 means there is no free slot, so a new point numbered
                        // Count+1 is appended. Otherwise the slot at vreturn is reused and
                        // renumbered to index+1. A live point's pn is therefore always its index +
                        // 1.
                        if (venv.vreturn < 0)
                        {
                            pt.Add(new ptdata(pt.Count + 1, x, y));
                            venv.vreturn = pt.Count - 1;
                        }
                        else
                        {
                            pt[venv.vreturn].pn = venv.vreturn + 1;
                            pt[venv.vreturn].px = x;
                            pt[venv.vreturn].py = y;
                        }
                        pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                        MessageText("追加する" + name + "の位置を指定して下さい。(右:決定)");
                        // ButtonXY is hidden while a new point is waiting for confirmation.
                        ButtonXY.Visible = false;
                        // Stage 10 means the point is placed but not confirmed. Further left
                        // clicks only move it, and a right click confirms it.
                        img_st = 10;
                    }
                    else if (img_st == 10)
                    {
                        // The point is moved, the whole drawing is redrawn, and the point is
                        // highlighted again at its new place.
                        pt[venv.vreturn].px = x;
                        pt[venv.vreturn].py = y;
                        screen_disp();
                        pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                    }
                }
                else if (venv.vhensyu == 1)                 //移動
                {
                    if (img_st == 0)
                    {
                        // sel returns the index of the nearest point, or -1 when none is found.
                        nw_no = sel(x, y, 9999.9);
                        if (nw_no != -1)
                        {
                            venv.vreturn = nw_no;
                            // The original position is saved in wd_x/wd_y so a refused move can
                            // put the point back.
                            wd_x = pt[venv.vreturn].px;
                            wd_y = pt[venv.vreturn].py;
                            pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                            MessageText("指定" + name + "の移動先を指定して下さい。");
                            ButtonXY.Visible = true;
                            img_st = 10;
                        }
                    }
                    else
                    {
                        // Each click after the point was picked moves it to the clicked position.
                        // The first of these clicks also changes the prompt and moves the stage to
                        // 20, which a right click then confirms.
                        pt[venv.vreturn].px = x;
                        pt[venv.vreturn].py = y;
                        screen_disp();
                        pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                        if (img_st == 10)
                        {
                            MessageText("指定" + name + "の移動先を指定して下さい。(右:決定)");
                            ButtonXY.Visible = false;
                        }
                        img_st = 20;
                    }
                }
                else                                        //削除
                {
                    nw_no = sel(x, y, 9999.9);
                    if (nw_no != -1)
                    {
                        venv.vreturn = nw_no;
                        pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                        if (MsgBoxYN("指定" + name + "を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1;
                            // pn = -1 marks the point as deleted while keeping its slot.
                            pt[venv.vreturn].pn = -1;
                            // 点に関連する線も削除
                            for (i = 0; ln != null && i < ln.Count; i++)
                            {
                                if (ln[i].ln > 0 && (ln[i].ls == venv.vreturn || ln[i].le == venv.vreturn)) ln[i].ln = -1;
                            }
                            screen_disp();
                        }
                        else
                        {
                            // If the user declines, the normal colour is restored.
                            pnt_sel(pt, venv.vreturn, clr, kind);
                        }
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                if (venv.vhensyu == 0 && img_st == 10)
                {
                    bool black = MsgBoxYN(name + "を追加します。よろしいですか？");
                    // 同じ座標の点を探すため自分を一時的に外す
                    pt[venv.vreturn].pn = -1;
                    // The search uses the point's position passed through marume(…, 4) and the
                    // GOSA tolerance. i >= 0 means another live point already sits at that place.
                    i = sel(marume(pt[venv.vreturn].px, 4), marume(pt[venv.vreturn].py, 4), GOSA);
                    pt[venv.vreturn].pn = venv.vreturn + 1;
                    // The new point is kept only if the user agreed and no point already sits
                    // there. chk() then gives the slot for the next addition, and a negative
                    // result makes the next add append.
                    if (black && i < 0)
                    {
                        venv.vdtch = 1;
                        pnt_sel(pt, venv.vreturn, clr, kind);
                        venv.vreturn = chk();
                    }
                    else
                    {
                        // A rejected point is marked deleted. venv.vreturn still points at its
                        // slot, so the next addition reuses that slot.
                        pt[venv.vreturn].pn = -1;
                        screen_disp();
                    }
                    ButtonXY.Visible = true;
                    img_st = 0;
                    MessageText("追加する" + name + "の位置を指定して下さい。");
                }
                else if (venv.vhensyu == 1 && img_st == 10)
                {
                    // At stage 10 the point has not moved yet, so cancelling only removes its
                    // highlight and returns to picking.
                    pnt_sel(pt, venv.vreturn, clr, kind);
                    img_st = 0;
                    MessageText("移動する" + name + "を指定して下さい。");
                    ButtonXY.Visible = false;
                }
                else if (venv.vhensyu == 1 && img_st == 20)
                {
                    // The same duplicate check applies to a move. If the user refuses or the spot
                    // is taken, the point goes back to wd_x/wd_y.
                    bool black = MsgBoxYN(name + "を移動します。よろしいですか？");
                    pt[venv.vreturn].pn = -1;
                    i = sel(marume(pt[venv.vreturn].px, 4), marume(pt[venv.vreturn].py, 4), GOSA);
                    pt[venv.vreturn].pn = venv.vreturn + 1;
                    if (black && i == -1)
                    {
                        venv.vdtch = 1;
                    }
                    else
                    {
                        pt[venv.vreturn].px = wd_x;
                        pt[venv.vreturn].py = wd_y;
                    }
                    screen_disp();
                    img_st = 0;
                    MessageText("移動する" + name + "を指定して下さい。");
                }
                else
                {
                    // Any other right click leaves the mode.
                    ButtonXY.Visible = false;
                    mos_end();
                }
            }
        }

        // 点とその番号の表示
        private void pnt_sel(List<ptdata> pt, int n, Color clr, int kind)
        {
            // Both coordinates pass through marume(…, 4) before drawing. The number label is drawn
            // only when vdsp.pnsw is 1.
            kpnt_disp_g(marume(pt[n].px, 4), marume(pt[n].py, 4), clr, 0);
            if (vdsp.pnsw == 1)
            {
                pntno_disp_g(pt[n].pn, marume(pt[n].px, 4), marume(pt[n].py, 4), clr, kind);
            }
        }

        //  障害点入力 (vpic_sw 55)
        private void syogaip_mos(MouseButtons Button, ref int img_st)
        {
            // This binds the point handler to vsgt and vsgl, so deleting an obstacle point also
            // deletes the obstacle lines that use it.
            pnt_mos(Button, ref img_st, vsgt, vsgl, sels_pnt, syogaip_chk, dClr.Sgi_Color, 1, "障害点");
        }

        //-------------------------------------------------
        // 線入力（連続追加/削除）共通。kyokail_mos と同じ手順
        // pt,ln:点と線 selp:点探索 sels:線探索 ld:線の描画 clr:通常色 kind:番号表示種別
        //-------------------------------------------------
        private void lin_mos(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y,
            List<ptdata> pt, List<lndata> ln, Func<double, double, double, int> selp, Func<double, double, double, int> sels,
            Action<double, double, double, double, Color> ld, Color clr, int kind, string name)
        {
            int nw_no, nw_no1, i, p1, p2;
            double x, y;
            if (Button == MouseButtons.Left)
            {
                if (!mos_xy(out x, out y)) return;
                if (venv.vhensyu == 0)
                {
                    nw_no = selp(x, y, 9999.9);
                    // A click that finds no point, or picks the current start point again, is
                    // ignored. This keeps zero-length lines out.
                    if (nw_no == -1 || (img_st == 10 && nw_no == venv.vreturn)) return;
                    if (img_st == 10)                       //終点指定
                    {
                        screen_disp();
                        // Lines are stored with ls <= le, so the order of the clicks does not
                        // matter for duplicates. Picking 7 and then 3 stores (3,7).
                        p1 = Math.Min(venv.vreturn, nw_no);
                        p2 = Math.Max(venv.vreturn, nw_no);
                        // 9999:空き枠なし -1:登録済み その他:再利用する削除枠
                        nw_no1 = 9999;
                        for (i = 0; i < ln.Count; i++)
                        {
                            // A deleted entry (ln <= 0) or a degenerate entry (ls == le) is a free
                            // slot, and the first such slot is remembered. An existing identical
                            // line overrides this with -1 and ends the scan.
                            if (ln[i].ln <= 0 || ln[i].ls == ln[i].le)
                            {
                                if (nw_no1 == 9999) nw_no1 = i;
                            }
                            else if (ln[i].ls == p1 && ln[i].le == p2)
                            {
                                nw_no1 = -1; break;
                            }
                        }
                        if (nw_no1 == 9999)
                        {
                            venv.vdtch = 1;
                            // With no free slot, the line is appended and numbered Count+1.
                            ln.Add(new lndata(ln.Count + 1, p1, p2));
                        }
                        else if (nw_no1 >= 0)
                        {
                            venv.vdtch = 1;
                            // A reused slot is renumbered to index+1, the same rule the point
                            // lists follow.
                            ln[nw_no1].ln = nw_no1 + 1;
                            ln[nw_no1].ls = p1;
                            ln[nw_no1].le = p2;
                        }
                        // The line is drawn in its normal colour even when it already existed. In
                        // that case the data is not marked dirty.
                        ld(marume(pt[p1].px, 4), marume(pt[p1].py, 4), marume(pt[p2].px, 4), marume(pt[p2].py, 4), clr);
                    }
                    // 指定点が次の線の始点
                    venv.vreturn = nw_no;
                    pnt_sel(pt, venv.vreturn, dClr.Sel_Color, kind);
                    // The rubber band runs from the new start point to the position mouse_xy gives
                    // for X,Y. That position is kept in wl_x/wl_y.
                    mouse_xy(X, Y, out x, out y, 0);
                    wl_x = x; wl_y = y;
                    ld(marume(pt[venv.vreturn].px, 4), marume(pt[venv.vreturn].py, 4), wl_x, wl_y, dClr.Sel_Color);
                    img_st = 10;
                    MessageText(name + "(終点)を指定して下さい。");
                }
                else                                        //削除
                {
                    // sels returns the index of the nearest line, or -1 when none is found.
                    nw_no = sels(x, y, 9999.9);
                    if (nw_no != -1)
                    {
                        venv.vreturn = nw_no;
                        ld(marume(pt[ln[nw_no].ls].px, 4), marume(pt[ln[nw_no].ls].py, 4),
                            marume(pt[ln[nw_no].le].px, 4), marume(pt[ln[nw_no].le].py, 4), dClr.Sel_Color);
                        if (MsgBoxYN("指定" + name + "を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1;
                            // ln = -1 frees the slot, and the add branch reuses it for the next
                            // new line.
                            ln[nw_no].ln = -1;
                            screen_disp();
                        }
                        else
                        {
                            ld(marume(pt[ln[nw_no].ls].px, 4), marume(pt[ln[nw_no].ls].py, 4),
                                marume(pt[ln[nw_no].le].px, 4), marume(pt[ln[nw_no].le].py, 4), clr);
                        }
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                if (venv.vhensyu == 0 && img_st == 10)
                {
                    // 始点を取り消し、始点指定に戻る（追加済みの線は残る）
                    screen_disp();
                    pnt_sel(pt, venv.vreturn, clr, kind);
                    img_st = 0;
                    MessageText(name + "(始点)を指定して下さい。");
                }
                else
                {
                    // Any other right click, including one in delete mode, leaves the mode.
                    mos_end();
                }
            }
        }

        //  障害線入力 (vpic_sw 56)
        private void syogail_mos(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)
        {
            lin_mos(Button, ref img_st, X, Y, ref wl_x, ref wl_y, vsgt, vsgl, sels_pnt, sels_sen, line_dotp_g, dClr.Sgi_Color, 1, "障害線");
        }

        //  計画境界線入力 (vpic_sw 81)
        private void keikakl_mos(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)
        {
            // Plan boundary lines use vpkt/vpkl, solid drawing and number style 4. Obstacle lines
            // use dotted drawing and style 1.
            lin_mos(Button, ref img_st, X, Y, ref wl_x, ref wl_y, vpkt, vpkl, selp_pnt, selp_sen, line_disp_g, dClr.PKi_Color, 4, "計画境界線");
        }

        //-------------------------------------------------
        // 計画高設定 方法1 (vpic_sw 96): 指定格子点の計画高を入力
        //-------------------------------------------------
        private void keikakXY_set(MouseButtons Button)
        {
            if (Button == MouseButtons.Left)
            {
                double x, y, h;
                khdata kh;
                if (!mos_xy(out x, out y)) return;
                // The nearest grid point is found by rounding, as in koushi_mos. A miss is
                // ignored.
                int n = get_kh((int)Math.Round(x), (int)Math.Round(y), out kh);
                if (n < 0) return;
                ms_to_xy(kh.i, kh.j, out x, out y);
                kpnt_disp_g(x, y, dClr.Sel_Color, 1);
                // The current planned height is offered as the default in the input box.
                h = kh.h[0];
                if (h_input("格子点(" + kh.i + "," + kh.j + ")の計画高", ref h))
                {
                    vkh[n].h[0] = h;
                    venv.vdtch = 1;
                }
                // The drawing is redrawn even on cancel, so the highlight goes away.
                screen_disp();
                Dsp_Mdata();
            }
            else if (Button == MouseButtons.Right)
            {
                mos_end();
            }
        }

        // 計画高設定 方法2/3 (vpic_sw 97: 入力高  98: 現況高+入力高)
        private void keikakH_set(MouseButtons Button)
        {
            // vpic_sw 97 sets the entered height directly. Any other value (98) adds it to the
            // current ground height.
            keikak_h(Button, venv.vpic_sw == 97 ? 0 : 1);
        }

        // 計画高変更 (vpic_sw 87: 絶対値  88: 相対値)
        private void keikakH_chg(MouseButtons Button)
        {
            // vpic_sw 87 sets the entered height directly. Any other value (88) adds it to the
            // current planned height.
            keikak_h(Button, venv.vpic_sw == 87 ? 0 : 2);
        }

        //-------------------------------------------------
        // 指定計画境界内（表示工区があればその工区内）の格子点の計画高 h[0] を
        // sw 0: 入力高  1: 現況高 h[1]+入力高  2: 計画高+入力高 にする
        //-------------------------------------------------
        private void keikak_h(MouseButtons Button, int sw)
        {
            if (Button == MouseButtons.Right)
            {
                mos_end();
                return;
            }
            double x, y, h = 0;
            double[] kx, ky, zx = null, zy = null;
            int klr, zlr = 0, n = 0;
            if (Button != MouseButtons.Left || !mos_xy(out x, out y)) return;
            // A get_kek result below 4 is treated as "no boundary found", and nothing changes.
            if (get_kek(x, y) < 4)
            {
                MsgBox("計画境界が取得できません\n計画境界線が正しく結線されていない可能性があります");
                return;
            }
            gai_arr(out kx, out ky, out klr);
            // The boundary outline is copied into kx/ky by gai_arr, and the clicked point must lie
            // inside it.
            if (!gai_in(kx, ky, klr, x, y))
            {
                MsgBox("計画境界の外を指定しています");
                return;
            }
            line_gai_g(dClr.Sel_Color);
            // 表示工区の外周
            foreach (ptdata kg in vkkg)
            {
                // When a work area is displayed (kno > 0), the first vkkg entry with that number
                // is used. After get_blk succeeds, gai_arr is called again to fill zx/zy, while
                // kx/ky keep the earlier copy. zx stays null when no area applies, and then only
                // the boundary test is used.
                if (vdsp.kno > 0 && kg.pn == vdsp.kno && get_blk(kg.px, kg.py) >= 4)
                {
                    gai_arr(out zx, out zy, out zlr);
                    break;
                }
            }
            string[] msg = { "計画高", "現況高からの高さ", "計画高の変更量" };
            // sw also picks the prompt text. The input box starts at 0.
            if (h_input(msg[sw], ref h))
            {
                foreach (khdata kh in vkh)
                {
                    if (kh.k < 0) continue;
                    ms_to_xy(kh.i, kh.j, out x, out y);
                    // A grid point is changed only if it is live and lies inside the boundary and,
                    // when one applies, inside the work area too.
                    if (!gai_in(kx, ky, klr, x, y) || (zx != null && !gai_in(zx, zy, zlr, x, y))) continue;
                    // With sw 1, a ground height h[1]=12.3 and an input of 1.5 give 13.8. sw 2
                    // adds the input to the existing planned height instead.
                    kh.h[0] = sw == 0 ? h : sw == 1 ? kh.h[1] + h : kh.h[0] + h;
                    n++;
                }
                if (n > 0) venv.vdtch = 1;
                MessageText(n + "点の格子点の計画高を設定しました。");
            }
            screen_disp();
            Dsp_Mdata();
        }

        // gai（多角形）を内外判定用の配列に
        private void gai_arr(out double[] wx, out double[] wy, out int lr)
        {
            // The arrays are one element longer than gai, and the last element stays 0. gai_in
            // passes Length-1, so chk_naigai sees exactly gai.Count vertices.
            wx = new double[gai.Count + 1];
            wy = new double[gai.Count + 1];
            for (int i = 0; i < gai.Count; i++)
            {
                xy_to_mt(gai[i].px, gai[i].py, out wx[i], out wy[i]);
            }
            // The orientation that chk_Left_Right finds is kept in lr, and every later inside test
            // passes it to chk_naigai.
            lr = chk_Left_Right(wx, wy, gai.Count);
        }

        /// <summary>
        /// The test point is converted with xy_to_mt, the same conversion the vertices got. A
        /// chk_naigai result of 0 counts as inside.
        /// </summary>
        private bool gai_in(double[] wx, double[] wy, int lr, double x, double y)
        {
            double mx, my;
            xy_to_mt(x, y, out mx, out my);
            return chk_naigai(mx, my, wx, wy, wx.Length - 1, lr) == 0;
        }

        // gai の外周線表示
        private void line_gai_g(Color clr)
        {
            // Consecutive vertices are joined from the first to the last. Fewer than two vertices
            // draw nothing.
            for (int i = 1; i < gai.Count; i++)
            {
                line_disp_g(gai[i - 1].px, gai[i - 1].py, gai[i].px, gai[i].py, clr);
            }
        }

        // 高さの入力。OK で true
        private bool h_input(string msg, ref double h)
        {
            // A small dialog is built for each call and disposed by the using block.
            using (Form f = new Form())
            {
                TextBox tb = new TextBox { Left = 10, Top = 30, Width = 200, Text = h.ToString() };
                Button ok = new Button { Text = "OK", Left = 10, Top = 60, DialogResult = DialogResult.OK };
                Button cn = new Button { Text = "キャンセル", Left = 110, Top = 60, DialogResult = DialogResult.Cancel };
                f.Text = msg;
                f.ClientSize = new Size(220, 95);
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.StartPosition = FormStartPosition.CenterParent;
                f.Controls.AddRange(new Control[] { new Label { Text = msg, Left = 10, Top = 8, Width = 200 }, tb, ok, cn });
                // Enter acts as OK and Esc as Cancel.
                f.AcceptButton = ok;
                f.CancelButton = cn;
                double v;
                // Cancel, or text that double.TryParse (current culture) cannot read, returns
                // false and leaves h unchanged.
                if (f.ShowDialog(this) != DialogResult.OK || !double.TryParse(tb.Text, out v)) return false;
                h = v;
                return true;
            }
        }

        //-------------------------------------------------
        // コンター標高記入位置の追加/削除 (vpic_sw 20)
        //-------------------------------------------------
        private void contid_mos(MouseButtons Button, double edt_hk)
        {
            if (Button == MouseButtons.Left)
            {
                double x, y;
                int i;
                if (!mos_xy(out x, out y)) return;
                // The click is reduced to the cell that contains it by taking the floor. x=3.7 and
                // y=5.2 give cell (3,5).
                int hi = (int)Math.Floor(x), hj = (int)Math.Floor(y);
                if (cnt_pltsw == 0 || cnt_pltsw == 1)
                {
                    List<cont_posi> cp = cnt_pos[cnt_pltsw];
                    // The height is moved down to a multiple of Msh2. The 1e-7 term keeps values
                    // that float slightly below a step on that step. With Msh2=0.5, 12.3 gives
                    // 12.0 and 12.5 stays 12.5.
                    double hv = Math.Floor(edt_hk / cnt_inf[cnt_pltsw].Msh2 + 1.0E-7) * cnt_inf[cnt_pltsw].Msh2;
                    for (i = 0; i < cp.Count; i++)
                    {
                        // A click toggles the label. An entry with the same cell and a height
                        // within 0.001 is removed. Otherwise a new entry is added with sw = 1.
                        if (cp[i].hi == hi && cp[i].hj == hj && Math.Abs(cp[i].hv - hv) < 0.001) break;
                    }
                    if (i < cp.Count) cp.RemoveAt(i);
                    else cp.Add(new cont_posi { hv = hv, hi = hi, hj = hj, sw = 1 });
                }
                else
                {
                    // For any other cnt_pltsw value, labels are kept in cnt_posc and matched by
                    // cell alone.
                    i = cnt_posc.FindIndex(c => c.hi == hi && c.hj == hj);
                    if (i >= 0) cnt_posc.RemoveAt(i);
                    else cnt_posc.Add(new cont_post { hi = hi, hj = hj });
                }
                // Either toggle changes data, so the data is always marked dirty.
                venv.vdtch = 1;
                screen_disp();
                Dsp_Mdata();
            }
            else if (Button == MouseButtons.Right)
            {
                ComboCont.Visible = false;
                LabelCont.Visible = false;
                mos_end();
            }
        }

        //-------------------------------------------------
        // 運土量記入（個別）自動運土 (vpic_sw 101:記入 103:削除)
        //-------------------------------------------------
        private void vl_mos1(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)
        {
            vl_mos(Button, ref img_st, ref wl_x, ref wl_y, false);
        }

        // 運土量記入（個別）手動運土 (vpic_sw 102:記入 104:削除)
        private void vl_mos2(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)
        {
            vl_mos(Button, ref img_st, ref wl_x, ref wl_y, true);
        }

        // img_st 0: 切土/搬入点を指定 -> 10: 盛土/搬出/搬入点を指定 -> 20: 記入位置を指定
        // n_cut_kbn/n_cut, n_bank_kbn/n_bank は Dsp_Mdata の強調表示が読む
        private void vl_mos(MouseButtons Button, ref int img_st, ref double wl_x, ref double wl_y, bool st)
        {
            double x, y;
            int i, kbn;
            string msg0 = "切土/搬入点を指定して下さい。";
            if (Button == MouseButtons.Left)
            {
                if (!mos_xy(out x, out y)) return;
                if (img_st == 0)
                {
                    // selc_blk returns the index of the picked cut-side block and its category in
                    // kbn. Any earlier bank choice is cleared.
                    i = selc_blk(x, y, 9999.9, 1, out kbn);
                    if (i == -1) return;
                    n_cut_kbn = kbn; n_cut = i;
                    n_bank_kbn = -1; n_bank = -1;
                    // The handler moves on only if some earth-moving record of the displayed area
                    // starts at this cut block. Otherwise it stays at stage 0.
                    if (vl_find(st, false) < 0) return;
                    img_st = 10;
                    MessageText("盛土/搬出/搬入(集積)点を指定して下さい。");
                }
                else if (img_st == 10)
                {
                    i = selb_blk(x, y, 9999.9, 1, out kbn);
                    if (i == -1) return;
                    n_bank_kbn = kbn; n_bank = i;
                    // r is the last record that matches both the cut side and the bank side. It is
                    // -1 when there is none, and then the handler stays at stage 10.
                    int r = vl_find(st, true);
                    if (r < 0) return;
                    img_st = 20;
                    // vpic_sw 103 and 104 are the delete modes. Here the label's sw is cleared
                    // after confirmation, and the handler returns to stage 0 without asking for a
                    // position.
                    if (venv.vpic_sw >= 103)
                    {
                        screen_disp();
                        Dsp_Mdata();
                        if (MsgBoxYN("運土量の記入を削除します。よろしいですか？"))
                        {
                            (st ? svld : avld)[r].sw = 0;
                            venv.vdtch = 1;
                        }
                        img_st = 0;
                        MessageText(msg0);
                    }
                    else
                    {
                        MessageText("運土量の記入位置を指定して下さい。");
                    }
                }
                else
                {
                    // The record is found again from n_cut/n_bank, which were stored at the
                    // earlier stages. Index r is used in both the label list and the matching
                    // vst/vat list.
                    int r = vl_find(st, true);
                    ar_drw ad = (st ? svld : avld)[r];
                    ad.x = x; ad.y = y;
                    // A hidden label (sw 0) is switched on, and any other non-zero sw is left as
                    // it is. The moved-soil value vt is copied from the record.
                    if (ad.sw == 0) ad.sw = 1;
                    ad.vt = st ? vst[r].vt : vat[r].vt;
                    wl_x = x; wl_y = y;
                    venv.vdtch = 1;
                    img_st = 0;
                    MessageText(msg0);
                }
            }
            else if (Button == MouseButtons.Right)
            {
                // A right click at stage 0 leaves the mode and returns before the redraw. At later
                // stages it drops the picks and starts over.
                if (img_st == 0)
                {
                    mos_end();
                    return;
                }
                img_st = 0;
                MessageText(msg0);
            }
            // The drawing is redrawn after every handled click, so the cut and bank highlights
            // that Dsp_Mdata draws follow n_cut and n_bank.
            screen_disp();
            Dsp_Mdata();
        }

        // 表示工区の運土で切土側（bank=true なら盛土側も）が一致する最後のもの。なければ -1
        private int vl_find(bool st, bool bank)
        {
            int r = -1;
            for (int i = 0; i < (st ? vst.Count : vat.Count); i++)
            {
                int k = st ? vst[i].k : vat[i].k, ck = st ? vst[i].ck : vat[i].ck, cn = st ? vst[i].cn : vat[i].cn;
                int bk = st ? vst[i].bk : vat[i].bk, bn = st ? vst[i].bn : vat[i].bn;
                // A record counts only if it belongs to the displayed area vdsp.kno, has both
                // categories in 0..3 and, for the manual list, belongs to the group vdsp.stgrp.
                if (k != vdsp.kno || (st && vst[i].g != vdsp.stgrp) || ck < 0 || ck > 3 || bk < 0 || bk > 3) continue;
                // A later match overwrites r, so the last matching record wins. With bank false,
                // only the cut side is compared.
                if (ck == n_cut_kbn && cn == n_cut && (!bank || (bk == n_bank_kbn && bn == n_bank))) r = i;
            }
            return r;
        }

        //-------------------------------------------------
        // 拡大縮小/画面移動 (zoom_sw = Zoom_Mode)。X,Y はスクリーン座標
        // 範囲拡大/縮小: 押下で１点目、解放で２点目  画面移動: ドラッグ  中心拡大/縮小: クリック位置を中心に２倍/半分
        //-------------------------------------------------
        private void zoom_mos(MouseButtons Button, ref int img_st2, ref int zoom_sw, ref int zoom_x1, ref int zoom_y1, ref int zoom_x2, ref int zoom_y2, int X, int Y)
        {
            Point p = pictureBox1.PointToClient(new Point(X, Y));
            // A right click cancels any pending range or drag, clears the Drag button and redraws.
            if (Button == MouseButtons.Right)
            {
                img_st2 = 0;
                ButtonDrag.Checked = false;
                Zoom_Clr();
                screen_disp();
                Dsp_Mdata();
                return;
            }
            if (Button != MouseButtons.Left) return;
            if (zoom_sw == (int)Zoom_Mode.クリック位置拡大 || zoom_sw == (int)Zoom_Mode.クリック位置縮小)
            {
                // The first click keeps the client corner. The second click turns it back into
                // screen coordinates, so screen_zoom receives two screen points.
                if (img_st2 == 0)
                {
                    zoom_x1 = zoom_x2 = p.X;
                    zoom_y1 = zoom_y2 = p.Y;
                    img_st2 = 10;
                    return;
                }
                Point s = pictureBox1.PointToScreen(new Point(zoom_x1, zoom_y1));
                img_st2 = 0;
                screen_zoom(zoom_sw, s.X, s.Y, X, Y);
                Dsp_Mdata();
                Zoom_Clr();
            }
            else if (zoom_sw == (int)Zoom_Mode.左右クリック)
            {
                if (img_st2 == 0)
                {
                    // 画面移動開始: 背景の退避画像を移動量 0 から動かす
                    zoom_x2 = X;
                    zoom_y2 = Y;
                    ssxmin = 0;
                    ssymin = 0;
                    if (buffer_bitmap == null)
                    {
                        snapshot_flag = 1;
                        screen_disp();
                    }
                    img_st2 = 10;
                    return;
                }
                // The second click ends the drag and asks for a full redraw with a new snapshot.
                img_st2 = 0;
                snapshot_flag = 1;
                screen_flag = 1;
                screen_disp();
                Dsp_Mdata();
            }
            else
            {
                double x, y;
                // The clicked point becomes the new centre vcentx/vcenty.
                mouse_xy(p.X, p.Y, out x, out y, 0);
                vcentx = x;
                vcenty = y;
                if (zoom_sw == (int)Zoom_Mode.中心拡大)
                {
                    // Halving scl zooms in, but not below 1% of bscl. With bscl=1000 and scl=15
                    // the result is max(7.5, 10) = 10.
                    vdsp.scl = Math.Max(vdsp.scl / 2.0, venv.bscl * 0.01);
                }
                else
                {
                    // Doubling scl zooms out, capped at 2 × bscl. With bscl=1000 and scl=1500 the
                    // result is 2000.
                    vdsp.scl = Math.Min(vdsp.scl * 2.0, venv.bscl * 2.0);
                }
                // A new snapshot is requested only while an edit mode is active.
                if (venv.vpic_sw != -1) snapshot_flag = 1;
                screen_flag = 1;
                screen_disp();
                Dsp_Mdata();
                Zoom_Clr();
            }
        }
    }
}
