/*
 * Handles left and right mouse clicks on the drawing for three input modes: picking a block to
 * show or edit its values (block_mos), adding, editing or moving haul-out (vhout) and haul-in
 * (vhio) points (hansyu_mos), and building transport records in vst from a start point through
 * optional via points to a destination (undo_mos). Each handler reads the clicked world position
 * from the IX_Value and JY_Value label texts, picks the nearest item with a selection helper, and
 * branches on venv.vhensyu and on the caller-owned img_st step counter. img_st moves from 0 to 10,
 * and to 20 in the move mode, across successive clicks. Chosen indexes reach the dialogs and the
 * popf window through venv.vreturn or their vreturn property, and accepted changes set venv.vdtch
 * to 1. Right clicks step back one stage or, at stage 0, set venv.vpic_sw to -1 and call
 * Lbl_Change(2) to leave the mode.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using VOL4_Win.Properties;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// cn and bn start as empty arrays rather than null, so code that reads their Length sees 0
        /// until they are replaced.
        /// </summary>
        public int[] cn = new int[0];
        public int[] bn = new int[0];

        /// <summary>
        /// Block mode. A left click picks the block nearest the cursor with selb_pnt. When
        /// venv.vhensyu is below 3 it opens BlockForm modally; otherwise it redraws that block's
        /// values and shows the modeless popf window at the pointer. A right click hides popf and
        /// leaves the mode.
        /// </summary>
        private void block_mos(MouseButtons Button)                     //  C : ブロック単価入力
        {
            if (Button == MouseButtons.Left)
            {
                int j;
                double x, y;
                try
                {
                    // The labels show the coordinates wrapped in parentheses, so the brackets are
                    // stripped before parsing; for example "(123.45)" becomes 123.45.
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのx座標
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのy座標
                }
                catch
                {
                    // If either label cannot be parsed, for example because its text is empty, the
                    // click does nothing.
                    return;
                }
                // 9999.9 is the search tolerance, so a block is found even when the click is far
                // from it; -1 is treated as no hit.
                j = selb_pnt(x, y, 9999.9);

                if (j != -1)
                {
                    // Below 3 the block is edited in a modal dialog; at 3 and above the persistent
                    // popf window is used instead.
                    if (venv.vhensyu < 3)
                    {
                        venv.vreturn = j;

                        // The using block disposes the dialog after ShowDialog returns;
                        // ValueChange is read inside the block, while the form still exists.
                        using (var Frm = new BlockForm(this))
                        {
                            Frm.vreturn = j;
                            Frm.vpic_sw = venv.vpic_sw;
                            Frm.ShowDialog(this);

                            // Any nonzero ValueChange marks the data as changed through
                            // venv.vdtch.
                            if (Frm.ValueChange != 0)
                            {
                                venv.vdtch = 1;
                            }
                        }
                    }
                    else
                    {
                        // popf is hidden first so it can be refilled and moved for the new block
                        // before Show is called again.
                        popf.Visible = false;
                        // dxc, dyc, dxb, dyb, dvc and dvb still hold what the previous click drew.
                        // That output is redrawn with modes 4 and 5 at the stored positions before
                        // the fields are overwritten. A value at or below 0.0000001 counts as zero
                        // and was never drawn, so it is skipped.
                        if (j >= 0)
                        {
                            //　直前のブロック単価情報を消去　クリア
                            if (dvc > 0.0000001)
                            {
                                doryo_disp(vbv[j].no, dxc, dyc, 4);
                            }
                            if (dvb > 0.0000001)
                            {
                                doryo_disp(vbv[j].no, dxb, dyb, 5);
                            }
                        }
                        // These fields keep the new block's two positions and values between
                        // calls, so the next click can clear them.
                        dxc = vbv[j].xc;
                        dyc = vbv[j].yc;
                        dxb = vbv[j].xb;
                        dyb = vbv[j].yb;
                        dvc = vbv[j].vc;
                        dvb = vbv[j].vb;
                        //　新しいブロック単価情報を表示
                        if (dvc > 0.0000001)
                        {
                            // Mode 0 draws the new block's values at both positions, again only
                            // for values above 0.0000001.
                            doryo_disp(vbv[j].no, dxc, dyc, 0);
                        }
                        if (dvb > 0.0000001)
                        {
                            doryo_disp(vbv[j].no, dxb, dyb, 0);
                        }
                        int no, kind;
                        // disp_xy refreshes the title display for the clicked coordinates, called
                        // with flag 1.
                        disp_xy(x, y, out no, out kind, 1); // タイトル表示

                        //　ブロック単価情報を編集
                        popf.vreturn = j;
                        // popf receives the block index, venv.vhensyu and venv.vpic_sw before Show
                        // so it opens on the chosen block, placed at the current pointer position.
                        popf.vhensyu = venv.vhensyu;
                        popf.vpic_sw = venv.vpic_sw;
                        popf.Location = Cursor.Position;
                        popf.Show();
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                // Setting venv.vpic_sw to -1 clears the current mode before Lbl_Change(2)
                // refreshes the labels.
                venv.vpic_sw = -1;
                popf.Visible = false;
                Lbl_Change(2);
            }
        }

        /// <summary>
        /// Mouse handler for haul-out points (venv.vpic_sw == 'B', list vhout) and haul-in or
        /// collection points (list vhio). venv.vhensyu selects the action. At 0 a left click adds a
        /// point if none lies within 0.0001. At 1 and 2 it opens the nearest point's dialog. At 3
        /// it moves a point over several clicks, with the caller's img_st holding the step: 0 means
        /// pick, 10 means picked, 20 means moved at least once.
        /// </summary>
        private void hansyu_mos(MouseButtons Button, ref int img_st)      //  D : 搬入搬出単価入力
        {
            int j, k, h;
            double x = 0.0, y = 0.0;

            if (Button == MouseButtons.Left)
            {
                try
                {
                    x = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのx座標
                    y = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのy座標
                }
                catch
                {
                    return;
                }
                if (venv.vhensyu == 0)
                {
                    // vpic_sw - 'A' turns the mode character into the list selector passed to
                    // sel_han, so 'B' gives 1. The small 0.0001 tolerance refuses a new point only
                    // when one already sits on practically the same spot.
                    k = sel_han(x, y, 0.0001, venv.vpic_sw - 'A');
                    if (k < 0)
                    {
                        if (venv.vpic_sw == 'B')        // 搬出点
                        {
                            // venv.vreturn gets the index the new point will take, the current
                            // count, while no is 1-based. With 3 points in vhout, the new one gets
                            // index 3 and number 4.
                            venv.vreturn = vhout.Count;

                            hout hot = new hout();
                            hot.no = vhout.Count + 1;
                            hot.kn = vdsp.kno;
                            hot.v = 0.0;
                            hot.xh = x;
                            hot.yh = y;
                            hot.zh = get_height(x, y);
                            hot.name = string.Format("搬出土ブロック［{0}］", hot.no);

                            // The new point is drawn highlighted, with marker type 2 (vhio points
                            // use type 1) and its number, at coordinates rounded to 4 decimals by
                            // marume.
                            kkgc_disp_g(marume(hot.xh, 4), marume(hot.yh, 4), dClr.Sel_Color, 2);
                            pntno_disp_g(hot.no, marume(hot.xh, 4), marume(hot.yh, 4), dClr.Sel_Color, 0);

                            // put_hout is called with -1 before the dialog opens, and the dialog
                            // is pointed at vhout.Count - 1, the last index after the call. The
                            // point therefore stays in the list even if the dialog changes
                            // nothing; ValueChange only decides whether venv.vdtch is set.
                            put_hout(-1, hot);

                            using (var Frm = new HanOutForm(this))
                            {
                                Frm.vreturn = vhout.Count - 1;
                                Frm.vpic_sw = venv.vpic_sw;
                                Frm.vhensyu = venv.vhensyu;
                                Frm.ShowDialog(this);

                                if (Frm.ValueChange != 0)
                                {
                                    venv.vdtch = 1;
                                }
                            }
                        }
                        else
                        {
                            // The vhio branch follows the same creation path: the index goes to
                            // venv.vreturn, no is 1-based, and the totals start at zero.
                            venv.vreturn = vhio.Count;          // 搬入/集積点

                            hio hio1 = new hio();
                            hio1.no = vhio.Count + 1;
                            hio1.kn = vdsp.kno;
                            hio1.vs = 0.0;

                            // Every one of the DSO per-class values is zeroed, so hio1.v must
                            // already hold at least DSO elements.
                            for (h = 0; h < DSO; h++)
                            {
                                hio1.v[h] = 0.0;
                            }

                            hio1.xh = x;
                            hio1.yh = y;
                            hio1.zh = get_height(x, y);
                            hio1.name = string.Format("搬入点ブロック［{0}］", hio1.no);

                            kkgc_disp_g(marume(hio1.xh, 4), marume(hio1.yh, 4), dClr.Sel_Color, 1);
                            pntno_disp_g(hio1.no, marume(hio1.xh, 4), marume(hio1.yh, 4), dClr.Sel_Color, 0);

                            // As with put_hout, the point is stored before the dialog opens, and
                            // the dialog edits the last index of vhio.
                            put_hio(-1, hio1);

                            using (var Frm = new HanIOForm(this))
                            {
                                Frm.vreturn = vhio.Count - 1;
                                Frm.vpic_sw = venv.vpic_sw;
                                Frm.vhensyu = venv.vhensyu;
                                Frm.ShowDialog(this);
                                if (Frm.ValueChange != 0)
                                {
                                    venv.vdtch = 1;
                                }
                            }
                        }
                    }
                }
                else if (venv.vhensyu == 1 || venv.vhensyu == 2)
                {
                    // With the 9999.9 tolerance, the nearest existing point of the selected list
                    // is picked. The dialog receives venv.vhensyu, so it knows whether it was
                    // opened for 1 or 2.
                    j = sel_han(x, y, 9999.9, venv.vpic_sw - 'A');

                    if (j != -1)
                    {
                        venv.vreturn = j;
                        if (venv.vpic_sw == 'B')        // 搬出点
                        {
                            // The chosen point is highlighted in Sel_Color before the modal dialog
                            // opens, so it stays marked while the dialog is shown.
                            kkgc_disp_g(marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 2);
                            pntno_disp_g(vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                            using (var Frm = new HanOutForm(this))
                            {
                                Frm.vreturn = j;
                                Frm.vpic_sw = venv.vpic_sw;
                                Frm.vhensyu = venv.vhensyu;
                                Frm.ShowDialog(this);

                                if (Frm.ValueChange != 0)
                                {
                                    venv.vdtch = 1;
                                }
                            }
                        }
                        else
                        {
                            kkgc_disp_g(marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 1);
                            pntno_disp_g(vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                            using (var Frm = new HanIOForm(this))
                            {
                                Frm.vreturn = j;
                                Frm.vpic_sw = venv.vpic_sw;
                                Frm.vhensyu = venv.vhensyu;

                                Frm.ShowDialog(this);
                                if (Frm.ValueChange != 0)
                                {
                                    venv.vdtch = 1;
                                }
                            }
                        }
                    }
                }
                else if (venv.vhensyu == 3)
                {
                    // Move mode. The first left click (img_st 0) picks a point; later left clicks
                    // (img_st 10 or more) place it at the clicked position.
                    if (img_st == 0)
                    {
                        j = sel_han(x, y, 9999.9, venv.vpic_sw - 'A');

                        if (j != -1)
                        {
                            venv.vreturn = j;
                            if (venv.vpic_sw == 'B')        // 搬出点
                            {
                                kkgc_disp_g(marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 2);
                                pntno_disp_g(vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                                // wd_x and wd_y keep the original position, so a right click can
                                // restore it or test the new position against it.
                                wd_x = vhout[venv.vreturn].xh;
                                wd_y = vhout[venv.vreturn].yh;
                                MessageText("搬出ブロックの移動先を指定して下さい。");
                            }
                            else
                            {
                                kkgc_disp_g(marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 1);
                                pntno_disp_g(vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                                wd_x = vhio[venv.vreturn].xh;
                                wd_y = vhio[venv.vreturn].yh;
                                MessageText("搬入ブロックの移動先を指定して下さい。");
                            }
                            // ButtonXY is shown while a point is picked but not yet moved, and
                            // img_st 10 marks that step.
                            ButtonXY.Visible = true;
                            img_st = 10;
                        }
                    }
                    else if (img_st >= 10)
                    {
                        if (venv.vpic_sw == 'B')        // 搬出点
                        {
                            // vhout and vhout3 are updated together so the two lists stay in step.
                            // screen_disp redraws the screen before the moved point is highlighted
                            // again at its new spot.
                            vhout[venv.vreturn].xh = x;
                            vhout[venv.vreturn].yh = y;
                            vhout3[venv.vreturn].xh = x;
                            vhout3[venv.vreturn].yh = y;
                            screen_disp();
                            kkgc_disp_g(marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 2);
                            pntno_disp_g(vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                            // Only the first move, while img_st is still 10, switches the prompt
                            // to mention right-click confirmation and hides ButtonXY. Once img_st
                            // is 20, further left clicks just keep moving the point.
                            if (img_st == 10)
                            {
                                MessageText("搬出ブロックの移動先を指定して下さい。(右:決定)");
                                ButtonXY.Visible = false;
                            }
                        }
                        else
                        {
                            // The same move step for a vhio point keeps vhio and vhio3 in step.
                            vhio[venv.vreturn].xh = x;
                            vhio[venv.vreturn].yh = y;
                            vhio3[venv.vreturn].xh = x;
                            vhio3[venv.vreturn].yh = y;
                            screen_disp();
                            kkgc_disp_g(marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 1);
                            pntno_disp_g(vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                            if (img_st == 10)
                            {
                                MessageText("搬入ブロックの移動先を指定して下さい。(右:決定)");
                                ButtonXY.Visible = false;
                            }
                        }
                        // img_st 20 records that the point has moved; the right-click handler then
                        // asks for confirmation.
                        img_st = 20;
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                // In move mode, a right click depends on the step: at 0 it leaves the mode, at 10
                // it drops the picked point, and at 20 it asks whether to keep the move.
                if (venv.vhensyu == 3)
                {
                    if (img_st == 0)
                    {
                        // Leaving move mode at step 0 also calls snapshot_dispose, besides
                        // clearing venv.vpic_sw.
                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10)
                    {
                        // Cancelling at step 10: the point has not moved, so it is redrawn in its
                        // normal colour (BBa_Color for vhout, BCu_Color for vhio) and the prompt
                        // asks for a point again.
                        if (venv.vpic_sw == 'B')        // 搬出点
                        {
                            kkgc_disp_g(marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.BBa_Color, 2);
                            pntno_disp_g(vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.BBa_Color, 0);
                            MessageText("移動する搬出ブロックを指定して下さい。");
                        }
                        else
                        {
                            kkgc_disp_g(marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.BCu_Color, 1);
                            pntno_disp_g(vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.BCu_Color, 0);
                            MessageText("移動する搬入ブロックを指定して下さい。");
                        }
                        img_st = 0;
                        ButtonXY.Visible = false;
                    }
                    else
                    {
                        // Step 20 confirmation. The current position is saved in x and y, and the
                        // point is put back at wd_x, wd_y. sel_han, with tolerance GOSA, then
                        // looks for a point at the new spot without finding the moving point
                        // there.
                        if (venv.vpic_sw == 'B')        // 搬出点
                        {
                            bool yn = MsgBoxYN("搬出ブロックを移動します。よろしいですか？");
                            x = vhout[venv.vreturn].xh;
                            y = vhout[venv.vreturn].yh;
                            vhout[venv.vreturn].xh = wd_x;
                            vhout[venv.vreturn].yh = wd_y;
                            vhout3[venv.vreturn].xh = wd_x;
                            vhout3[venv.vreturn].yh = wd_y;
                            k = sel_han(marume(x, 4), marume(y, 4), GOSA, venv.vpic_sw - 'A');
                            // The move is refused if the answer is no or sel_han gets a hit at the
                            // target. For example, dragging a point back onto its starting
                            // position hits the point itself, since it now sits at wd_x, wd_y, so
                            // it stays where it began. Refusal keeps the original coordinates and
                            // redraws the screen.
                            if (yn == false || k != -1)
                            {
                                vhout[venv.vreturn].xh = wd_x;
                                vhout[venv.vreturn].yh = wd_y;
                                vhout3[venv.vreturn].xh = wd_x;
                                vhout3[venv.vreturn].yh = wd_y;
                                screen_disp();
                            }
                            else
                            {
                                // Accepting marks the data changed and writes the saved target
                                // position back into both lists.
                                venv.vdtch = 1;
                                vhout[venv.vreturn].xh = x;
                                vhout[venv.vreturn].yh = y;
                                vhout3[venv.vreturn].xh = x;
                                vhout3[venv.vreturn].yh = y;
                            }
                            // Either way the point ends in its normal colour, and the prompt asks
                            // for the next point to move.
                            kkgc_disp_g(marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.BBa_Color, 2);
                            pntno_disp_g(vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.BBa_Color, 0);
                            MessageText("移動する搬出ブロックを指定して下さい。");
                        }
                        else
                        {
                            // The vhio branch repeats the same confirmation, collision test and
                            // restore, using vhio and vhio3.
                            bool yn = MsgBoxYN("搬入ブロックを移動します。よろしいですか？");
                            x = vhio[venv.vreturn].xh;
                            y = vhio[venv.vreturn].yh;
                            vhio[venv.vreturn].xh = wd_x;
                            vhio[venv.vreturn].yh = wd_y;
                            vhio3[venv.vreturn].xh = wd_x;
                            vhio3[venv.vreturn].yh = wd_y;
                            k = sel_han(marume(x, 4), marume(y, 4), GOSA, venv.vpic_sw - 'A');
                            if (yn == false || k != -1)
                            {
                                vhio[venv.vreturn].xh = wd_x;
                                vhio[venv.vreturn].yh = wd_y;
                                vhio3[venv.vreturn].xh = wd_x;
                                vhio3[venv.vreturn].yh = wd_y;
                                screen_disp();
                            }
                            else
                            {
                                venv.vdtch = 1;
                                vhio[venv.vreturn].xh = x;
                                vhio[venv.vreturn].yh = y;
                                vhio3[venv.vreturn].xh = x;
                                vhio3[venv.vreturn].yh = y;
                            }
                            kkgc_disp_g(marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.BCu_Color, 1);
                            pntno_disp_g(vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.BCu_Color, 0);
                            MessageText("移動する搬入ブロックを指定して下さい。");
                        }
                        // Both outcomes return to step 0 and hide ButtonXY.
                        img_st = 0;
                        ButtonXY.Visible = false;
                    }
                }
                else
                {
                    // Outside move mode, a right click simply leaves the mode.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                }
            }
        }

        /// <summary>
        /// Mouse handler that builds transport records in vst. Each record has a start (ck and cn,
        /// the kind and index from selc_blk, plus xc/yc/zc), a chain of via point indexes into vukt
        /// held in ku, and a destination (bk, bn, xb/yb/zb). Each also belongs to a group given by
        /// k and g. img_st 0 waits for a start and 10 waits for via points or the destination. X
        /// and Y are the raw mouse position for mouse_xy, and wl_x/wl_y keep the rubber-band line's
        /// free end between calls. Returns -1 when a pick is refused and 0 otherwise.
        /// </summary>
        private int undo_mos(MouseButtons Button, ref int img_st, int X, int Y, ref double wl_x, ref double wl_y)  //  E : 運土条件入力
        {
            // sst is a scratch record: it builds the new record before put_st and later holds
            // snapshots used for drawing and reordering.
            stdata sst = new stdata();
            ar_drw ad = new ar_drw();
            int i, j, k, l, h;
            int r = 0;

            if (Button == MouseButtons.Left)
            {
                double mxc, myc;
                try
                {
                    mxc = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのx座標
                    myc = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));  // マウスのy座標
                }
                catch
                {
                    return 0;
                }

                if (img_st == 0)
                {
                    // selc_blk returns the start item's index and its kind through j. Kind 0 reads
                    // its position from vbv3; any other kind reads from vhio3.
                    i = selc_blk(mxc, myc, 9999.9, venv.vhensyu, out j);
                    if (i != -1)
                    {
                        sst.ck = j;
                        sst.cn = i;

                        if (j == 0)
                        {
                            sst.xc = marume(vbv3[sst.cn].xc, 4);
                            sst.yc = marume(vbv3[sst.cn].yc, 4);
                            sst.zc = marume(vbv3[sst.cn].zc, 4);
                        }
                        else
                        {
                            sst.xc = marume(vhio3[sst.cn].xh, 4);
                            sst.yc = marume(vhio3[sst.cn].yh, 4);
                            sst.zc = marume(vhio3[sst.cn].zh, 4);
                        }
                        sst.bk = 0;
                        // bn -1 marks a record with no destination yet. bk 0 and the zero
                        // coordinates are placeholders until state 10 fills them.
                        sst.bn = -1;
                        sst.xb = 0.0;
                        sst.yb = 0.0;
                        sst.zb = 0.0;
                        // The record joins the current group given by vdsp.kno and vdsp.stgrp.
                        sst.k = vdsp.kno;
                        sst.g = vdsp.stgrp;

                        // When creating (vhensyu 0), the new number is one past the highest no
                        // used in the same k/g group. For example, existing numbers 1, 2 and 5
                        // give 6, and an empty group gives 1. Other modes use 0, because the
                        // record only serves to look up existing ones.
                        if (venv.vhensyu == 0)
                        {
                            l = 0;

                            for (h = 0; h < vst.Count; h++)
                            {
                                if (vst[h].k == vdsp.kno && vst[h].g == vdsp.stgrp)
                                {
                                    if (l < vst[h].no)
                                    {
                                        l = vst[h].no;
                                    }
                                }
                            }
                            l = l + 1;
                        }
                        else
                        {
                            l = 0;
                        }
                        sst.no = l;
                        sst.vt = 0.0;
                        sst.wt = 0.0;
                        sst.rt = 0.0;
                        sst.lt = 0.0;

                        // All DSO entries of v and w are zeroed and ku is emptied, so a new record
                        // starts with no volumes and no via points.
                        for (h = 0; h < DSO; h++)
                        {
                            sst.v[h] = 0.0;
                            sst.w[h] = 0.0;
                        }
                        sst.ku.Clear();

                        // put_st(-1, sst) stores the record and returns its index. venv.vreturn
                        // keeps that index, and later calls use it to find the record being built.
                        venv.vreturn = put_st(-1, sst);

                        sst_disp_g(0);
                        if (venv.vhensyu == 0)
                        {
                            // mouse_xy converts the pixel position X, Y to drawing coordinates.
                            // The rubber-band line is drawn from the start to that point, and the
                            // state moves to 10 to wait for the next pick.
                            mouse_xy(X, Y, out mxc, out myc, 0);
                            wl_x = mxc;
                            wl_y = myc;

                            line_disp_g(marume(sst.xc, 4), marume(sst.yc, 4), wl_x, wl_y, dClr.Sel_Color);

                            img_st = 10;
                            MessageText("盛土/搬出/搬入(集積)/迂回点を指定して下さい。");
                        }
                        else
                        {
                            // Edit and delete modes. The temporary record at tmp only serves to
                            // find existing records. Each record of the same group with ck and bk
                            // in 0..3, the same start kind and index, and a destination (bn >= 0)
                            // is counted and drawn, and venv.vreturn ends on the last match. The
                            // temporary record has bn -1, so it is never counted.
                            int t = 0;
                            int tmp = venv.vreturn;
                            for (h = 0; h < vst.Count; h++)
                            {
                                if (vst[h].k == vdsp.kno && vst[h].g == vdsp.stgrp &&
                                    (vst[h].ck >= 0 && vst[h].ck <= 3) &&
                                    (vst[h].bk >= 0 && vst[h].bk <= 3) &&
                                    vst[h].ck == j && vst[h].cn == i && vst[h].bn >= 0)
                                {
                                    venv.vreturn = h;
                                    sst_disp_g(0);
                                    t++;
                                }
                            }
                            // Exactly one match: the start alone identifies the record, so the
                            // temporary record is removed and the match is edited or deleted
                            // directly.
                            if (t == 1)
                            {
                                if (venv.vhensyu == 1)
                                {
                                    del_st(tmp);
                                    sst_disp_g(0);
                                    // STAddForm opens on the matched record, with new dcinf and
                                    // dsinf objects built from vdc and vds and with ComboUndo as
                                    // MCb. Only ValueChange == 1 marks the data changed.
                                    using (var Frm = new STAddForm(this))
                                    {
                                        Frm.Owner = this;
                                        Frm.vhensyu = venv.vhensyu;
                                        Frm.vreturn = venv.vreturn;
                                        Frm.vdc = new dcinf(vdc);
                                        Frm.vds = new dsinf(vds);
                                        Frm.MCb = ComboUndo;
                                        Frm.ShowDialog();
                                        if (Frm.ValueChange == 1)
                                        {
                                            venv.vdtch = 1;
                                        }
                                    }
                                    sst_disp_g(2);
                                }
                                else
                                {
                                    // Delete path. After confirmation, vat is cleared, the record
                                    // is erased from the screen with sst_disp_g(1), syudo_del runs
                                    // on its index, and del_st removes it.
                                    del_st(tmp);
                                    sst_disp_g(0);
                                    bool yn = MsgBoxYN("指定運土を削除します。よろしいですか？");
                                    if (yn)
                                    {
                                        vat.Clear();
                                        venv.vdtch = 1;
                                        sst_disp_g(1);
                                        k = vst[venv.vreturn].k;
                                        l = vst[venv.vreturn].g;
                                        syudo_del(venv.vreturn);
                                        h = venv.vreturn;
                                        del_st(h);
                                        // After del_st, h is read as the index of the record that
                                        // followed the deleted one. The loop lowers no by one for
                                        // each record still in the same k/g group and stops at the
                                        // first record of another group, which relies on vst being
                                        // ordered by k, g and no. For example, deleting number 2
                                        // of a group 1, 2, 3 renumbers the old 3 to 2.
                                        for (; h < vst.Count; h++)
                                        {
                                            if (vst[h].k != k || vst[h].g != l)
                                            {
                                                break;
                                            }
                                            vst[h].no = vst[h].no - 1;
                                        }
                                    }
                                    else
                                    {
                                        sst_disp_g(2);
                                    }
                                }
                                img_st = 0;
                                screen_disp();                         // 運土表示モードの画面再表示
                                MessageText("切土/搬入点を指定して下さい。");
                            }
                            else if (t > 0)
                            {
                                // Several records share this start, so the temporary record is
                                // kept and state 10 lets the destination pick choose among them.
                                venv.vreturn = tmp;
                                img_st = 10;
                                MessageText("盛土/搬出/搬入(集積)点を指定して下さい。");
                            }
                            else
                            {
                                // No match: the temporary record is erased and removed, and the
                                // state stays at 0.
                                sst_disp_g(1);
                                del_st(tmp);
                            }
                        }
                    }
                }
                else if (img_st == 10)
                {
                    // selb_blk returns the picked item's index and its kind through j. Kind 4 is a
                    // via point in vukt; any other kind is taken as the destination.
                    i = selb_blk(mxc, myc, 9999.9, venv.vhensyu, out j);
                    if (i != -1)
                    {
                        if (venv.vhensyu == 0)
                        {
                            // When creating, two picks are refused with -1 and leave the record
                            // unchanged: a kind-3 pick equal to the record's own start, and a via
                            // point equal to the last one added.
                            if (j == 3 && vst[venv.vreturn].ck == j && vst[venv.vreturn].cn == i)
                            {
                                return -1;
                            }
                        }
                        if (venv.vhensyu == 0)
                        {
                            if (j == 4 && vst[venv.vreturn].ku.Count > 0 && vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1] == i)
                            {
                                return -1;
                            }
                        }

                        if (venv.vhensyu == 0)
                        {
                            if (vst[venv.vreturn].ku.Count == 0)
                            {
                                // The rubber-band line from the current anchor (the start, or the
                                // last via point) to wl_x/wl_y is erased in Ers_Color before
                                // anything changes.
                                line_disp_g(vst[venv.vreturn].xc, vst[venv.vreturn].yc, wl_x, wl_y, dClr.Ers_Color);
                            }
                            else
                            {
                                line_disp_g(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), wl_x, wl_y, dClr.Ers_Color);
                            }
                        }
                        // Via point: it is appended to ku, and the new segment is checked with
                        // sgt_crs. That segment runs from the start for the first via point, or
                        // from the previous via point otherwise.
                        if (j == 4)
                        {
                            vst[venv.vreturn].ku.Add(i);
                            sst = new stdata(vst[venv.vreturn]);
                            sst_disp_g(0);
                            if (vst[venv.vreturn].ku.Count == 1)
                            {
                                r = sgt_crs(vst[venv.vreturn].xc, vst[venv.vreturn].yc, marume(vukt[i].px, 4), marume(vukt[i].py, 4));
                            }
                            else
                            {
                                r = sgt_crs(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 2]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 2]].py, 4), marume(vukt[i].px, 4), marume(vukt[i].py, 4));
                            }
                            // A nonzero sgt_crs result asks whether the crossing is acceptable.
                            // Answering no removes the via point again, redraws the line from the
                            // remaining anchor and returns 0 with the state still 10.
                            if (r != 0)
                            {
                                bool yn = MsgBoxYN("障害線と交差します。よろしいですか？");
                                if (!yn)
                                {
                                    sst_disp_g(1);
                                    vst[venv.vreturn].ku.RemoveAt(vst[venv.vreturn].ku.Count - 1);
                                    sst_disp_g(0);
                                    if (vst[venv.vreturn].ku.Count == 0)
                                    {
                                        line_disp_g(vst[venv.vreturn].xc, vst[venv.vreturn].yc, wl_x, wl_y, dClr.Sel_Color);
                                    }
                                    else
                                    {
                                        line_disp_g(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), wl_x, wl_y, dClr.Sel_Color);
                                    }
                                    return 0;
                                }
                            }
                            // Once the via point is accepted, the rubber-band line runs from it to
                            // the current mouse position.
                            mouse_xy(X, Y, out mxc, out myc, 0);
                            wl_x = mxc;
                            wl_y = myc;

                            line_disp_g(marume(vukt[i].px, 4), marume(vukt[i].py, 4), wl_x, wl_y, dClr.Sel_Color);
                        }
                        else
                        {
                            // Destination: bk and bn are set, then vst is scanned for another
                            // record (h != venv.vreturn) with the same group, start and
                            // destination. r holds that record's index, or -1 if there is none.
                            vst[venv.vreturn].bk = j;
                            vst[venv.vreturn].bn = i;
                            r = -1;
                            for (h = 0; h < vst.Count; h++)
                            {
                                if (h != venv.vreturn &&
                                        vst[h].k == vst[venv.vreturn].k && vst[h].g == vst[venv.vreturn].g &&
                                        vst[h].ck == vst[venv.vreturn].ck && vst[h].cn == vst[venv.vreturn].cn &&
                                        vst[h].bk == vst[venv.vreturn].bk && vst[h].bn == vst[venv.vreturn].bn)
                                {
                                    r = h;
                                    break;
                                }
                            }

                            // Creation refuses a duplicate of an existing record and shows a
                            // message. Edit and delete (1, 2) need such a record and give up
                            // silently without one. In every refusal the in-progress record is
                            // erased and removed, the state returns to 0 and -1 is returned.
                            if (venv.vhensyu == 0 && r >= 0 ||
                                venv.vhensyu == 1 && r < 0 ||
                                venv.vhensyu == 2 && r < 0)
                            {
                                if (venv.vhensyu == 0)
                                {
                                    MsgBox("同一グループに同じ切盛点の運土があります。");
                                }

                                sst = new stdata(vst[venv.vreturn]);
                                sst_disp_g(1);
                                del_st(venv.vreturn);
                                img_st = 0;
                                screen_disp();                         // 運土表示モードの画面再表示
                                MessageText("切土/搬入点を指定して下さい。");
                                return -1;
                            }

                            if (venv.vhensyu == 0)
                            {
                                // The destination's coordinates depend on its kind: kind 0 reads
                                // vbv3 xb/yb/zb, kind 2 reads vhout3, and any other kind reads
                                // vhio3, each rounded to 4 decimals.
                                if (j == 0)
                                {
                                    vst[venv.vreturn].xb = marume(vbv3[vst[venv.vreturn].bn].xb, 4);
                                    vst[venv.vreturn].yb = marume(vbv3[vst[venv.vreturn].bn].yb, 4);
                                    vst[venv.vreturn].zb = marume(vbv3[vst[venv.vreturn].bn].zb, 4);
                                }
                                else if (j == 2)
                                {
                                    vst[venv.vreturn].xb = marume(vhout3[vst[venv.vreturn].bn].xh, 4);
                                    vst[venv.vreturn].yb = marume(vhout3[vst[venv.vreturn].bn].yh, 4);
                                    vst[venv.vreturn].zb = marume(vhout3[vst[venv.vreturn].bn].zh, 4);
                                }
                                else
                                {
                                    vst[venv.vreturn].xb = marume(vhio3[vst[venv.vreturn].bn].xh, 4);
                                    vst[venv.vreturn].yb = marume(vhio3[vst[venv.vreturn].bn].yh, 4);
                                    vst[venv.vreturn].zb = marume(vhio3[vst[venv.vreturn].bn].zh, 4);
                                }

                                sst = new stdata(vst[venv.vreturn]);
                                sst_disp_g(0);
                                // The final segment, from the start or the last via point to the
                                // destination, is checked with sgt_crs in the same way as via
                                // points.
                                if (vst[venv.vreturn].ku.Count == 0)
                                {
                                    r = sgt_crs(vst[venv.vreturn].xc, vst[venv.vreturn].yc, vst[venv.vreturn].xb, vst[venv.vreturn].yb);
                                }
                                else
                                {
                                    r = sgt_crs(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), vst[venv.vreturn].xb, vst[venv.vreturn].yb);
                                }
                                if (r != 0)
                                {
                                    bool yn = MsgBoxYN("障害線と交差します。よろしいですか？");
                                    if (!yn)
                                    {
                                        sst_disp_g(1);
                                        // Refusing the crossing sets bn back to -1 so the record
                                        // again has no destination. The rubber-band line is
                                        // redrawn and 0 is returned in state 10, so another
                                        // destination can be picked.
                                        vst[venv.vreturn].bn = -1;
                                        sst_disp_g(0);
                                        if (vst[venv.vreturn].ku.Count == 0)
                                        {
                                            line_disp_g(vst[venv.vreturn].xc, vst[venv.vreturn].yc, wl_x, wl_y, dClr.Sel_Color);
                                        }
                                        else
                                        {
                                            line_disp_g(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), wl_x, wl_y, dClr.Sel_Color);
                                        }
                                        return 0;
                                    }
                                }

                                // The record is completed in STAddForm. Only ValueChange == 1
                                // keeps it; otherwise it is erased and removed.
                                using (var Frm = new STAddForm(this))
                                {
                                    Frm.Owner = this;
                                    Frm.vhensyu = venv.vhensyu;
                                    Frm.vreturn = venv.vreturn;
                                    Frm.vdc = new dcinf(vdc);
                                    Frm.vds = new dsinf(vds);
                                    Frm.MCb = ComboUndo;
                                    Frm.ShowDialog();
                                    if (Frm.ValueChange == 1)
                                    {
                                        venv.vdtch = 1;
                                        sst = new stdata(vst[venv.vreturn]);
                                        sst_disp_g(2);
                                        // Reorders vst by k, then g, then no. Starting at
                                        // vst.Count - 2, each record that sorts after sst moves up
                                        // one slot, and sst is written into the gap, with the last
                                        // slot treated as the one being refilled. For example,
                                        // with keys (1,1,1), (1,1,3), (1,2,1) and the new (1,1,2)
                                        // last, (1,2,1) and (1,1,3) each move up and sst lands at
                                        // index 1.
                                        for (h = vst.Count - 2; h >= 0; h--)
                                        {
                                            if (vst[h].k < sst.k || (vst[h].k == sst.k && (vst[h].g < sst.g || (vst[h].g == sst.g && vst[h].no <= sst.no))))
                                            {
                                                break;
                                            }

                                            vst[h + 1] = new stdata(vst[h]);
                                        }
                                        vst[h + 1] = new stdata(sst);
                                    }
                                    else
                                    {
                                        sst_disp_g(1);
                                        del_st(venv.vreturn);
                                    }
                                }
                            }
                            else if (venv.vhensyu == 1)
                            {
                                // Edit with a matching record r: the temporary record is removed
                                // and the dialog opens on r.
                                int tmp = venv.vreturn;
                                venv.vreturn = r;
                                del_st(tmp);
                                sst_disp_g(0);
                                using (var Frm = new STAddForm(this))
                                {
                                    Frm.Owner = this;
                                    Frm.vhensyu = venv.vhensyu;
                                    Frm.vreturn = venv.vreturn;
                                    Frm.vdc = new dcinf(vdc);
                                    Frm.vds = new dsinf(vds);
                                    Frm.MCb = ComboUndo;
                                    Frm.ShowDialog();
                                    if (Frm.ValueChange == 1)
                                    {
                                        venv.vdtch = 1;
                                    }
                                }
                                sst_disp_g(2);
                            }
                            else if (venv.vhensyu == 2)
                            {
                                // Delete with a matching record r follows the same confirm,
                                // syudo_del, del_st and renumbering steps as the single-match path
                                // in state 0.
                                int tmp = venv.vreturn;
                                venv.vreturn = r;
                                del_st(tmp);
                                sst_disp_g(0);
                                bool yn = MsgBoxYN("指定運土を削除します。よろしいですか？");
                                if (yn)
                                {
                                    vat.Clear();
                                    venv.vdtch = 1;
                                    sst_disp_g(1);
                                    k = vst[venv.vreturn].k;
                                    l = vst[venv.vreturn].g;
                                    syudo_del(venv.vreturn);
                                    h = venv.vreturn;
                                    del_st(h);
                                    for (; h < vst.Count; h++)
                                    {
                                        if (vst[h].k != k || vst[h].g != l)
                                        {
                                            break;
                                        }
                                        vst[h].no = vst[h].no - 1;
                                    }
                                }
                                else
                                {
                                    sst_disp_g(2);
                                }
                            }
                            // Every finished destination pick ends in state 0, with a redraw and
                            // the prompt for a new start.
                            img_st = 0;
                            screen_disp();                         // 運土表示モードの画面再表示
                            MessageText("切土/搬入点を指定して下さい。");
                        }
                    }
                }
            }
            else if (Button == MouseButtons.Right)
            {
                // Right click: in state 0 it leaves the mode, and in state 10 it steps back.
                if (img_st == 0)
                {
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }
                else if (img_st == 10)
                {
                    // When creating with via points, one right click removes only the last via
                    // point. It then redraws the screen and the rubber-band line from the new
                    // anchor and returns 0 in state 10.
                    if (venv.vhensyu == 0)
                    {
                        if (vst[venv.vreturn].ku.Count == 0)
                        {

                            line_disp_g(marume(vst[venv.vreturn].xc, 4), marume(vst[venv.vreturn].yc, 4), wl_x, wl_y, dClr.Sel_Color);
                        }
                        else
                        {
                            line_disp_g(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), wl_x, wl_y, dClr.Sel_Color);
                            sst_disp_g(1);
                            vst[venv.vreturn].ku.RemoveAt(vst[venv.vreturn].ku.Count - 1);
                            screen_disp();
                            sst_disp_g(0);
                            if (vst[venv.vreturn].ku.Count == 0)
                            {
                                line_disp_g(vst[venv.vreturn].xc, vst[venv.vreturn].yc, wl_x, wl_y, dClr.Sel_Color);
                            }
                            else
                            {
                                line_disp_g(marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].px, 4), marume(vukt[vst[venv.vreturn].ku[vst[venv.vreturn].ku.Count - 1]].py, 4), wl_x, wl_y, dClr.Sel_Color);
                            }
                            return 0;
                        }
                    }

                    // Without via points, or outside creation, the in-progress record is erased
                    // and removed and the state goes back to 0.
                    sst_disp_g(1);
                    del_st(venv.vreturn);
                    img_st = 0;
                    screen_disp();                         // 運土表示モードの画面再表示
                    MessageText("切土/搬入点を指定して下さい。");
                }
            }
            // Every path not refused above returns 0.
            return 0;
        }
    }
}
