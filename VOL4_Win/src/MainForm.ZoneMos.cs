/*
 * Handles mouse clicks for two editing modes of the main form: zone points kept in vkkg, and frame
 * points kept in vdfrm. Each routine branches first on the mouse button and then on venv.vhensyu
 * (0, 1, or any other value). They share form state: venv.vreturn holds the index of the point
 * being worked on, venv.vkouku_no holds its number, and venv.vdtch is set to 1 when data is
 * changed. The frame routine is a small state machine run through the caller's img_st: 0 means
 * idle, 10 means a frame has been placed or picked, and 20 means it has been moved. Left clicks
 * position a point, and right clicks confirm, cancel or leave the mode. New or selected points are
 * drawn in a highlight colour and then kept or dropped according to the number dialog (NoSetForm)
 * or a yes/no prompt.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO.Compression;


namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        //-------------------------------------------------
        // 工区入力操作
        //-------------------------------------------------
        private void kyokaia_mos(System.Windows.Forms.MouseButtons Button)
        {
            // A left click edits zone data and a right click leaves the mode. In both cases, and
            // for any other button, mdsp_dat(0) runs at the end.
            if (Button == System.Windows.Forms.MouseButtons.Left)
            {
                int i;
                int j;
                int m;
                double wx;
                double wy;

                //取得した座標値変換
                try
                {
                    // The click position is read back from the coordinate labels, which may show a
                    // value wrapped in parentheses, so "(12.5)" becomes 12.5. If either label
                    // fails to convert, the method returns at once and skips the final mdsp_dat
                    // call.
                    wx = Convert.ToDouble(IX_Value.Text.Replace("(", "").Replace(")", ""));
                    wy = Convert.ToDouble(JY_Value.Text.Replace("(", "").Replace(")", ""));
                }
                catch
                {
                    return;
                }

                //工区入力
                if (venv.vhensyu == 0)
                {
                    // A new zone point is registered only when sel_cnt returns a negative value at
                    // tolerance GOSA. Otherwise an add-mode click changes nothing here and only
                    // refreshes the display at the end.
                    if (sel_cnt(wx, wy, GOSA) < 0)
                    {
                        //外周の領域の中か確認
                        if (get_blk(wx, wy) < 0)
                        {
                            MsgBox("工区外周が取得できません\n工区境界線が正しく結線されていない可能性があります");
                            return;
                        }
                        // An outline from gai with fewer than four points is reported with the
                        // same message as a failed get_blk.
                        if (gai.Count < 4)
                        {
                            MsgBox("工区外周が取得できません\n工区境界線が正しく結線されていない可能性があります");
                            return;
                        }
                        // The arrays have one slot beyond gai.Count, but only the first gai.Count
                        // entries are filled and passed on.
                        double[] wk_x = new double[gai.Count + 1];
                        double[] wk_y = new double[gai.Count + 1];

                        // Each outline vertex and, below, the clicked point go through xy_to_mt,
                        // so chk_naigai compares values in the same coordinate space.
                        for (i = 0; i < gai.Count; i++)
                        {
                            double dsp_xc = 0;
                            double dsp_yc = 0;
                            xy_to_mt(gai[i].px, gai[i].py, out dsp_xc, out dsp_yc);
                            wk_x[i] = dsp_xc;
                            wk_y[i] = dsp_yc;
                        }
                        // rt_cnt is passed unchanged into chk_naigai. Any non-zero result there
                        // rejects the click as outside the zone area.
                        int rt_cnt = chk_Left_Right(wk_x, wk_y, gai.Count);

                        double dsp_xc1 = 0;
                        double dsp_yc1 = 0;
                        xy_to_mt(wx, wy, out dsp_xc1, out dsp_yc1);
                        if (chk_naigai(dsp_xc1, dsp_yc1, wk_x, wk_y, gai.Count, rt_cnt) != 0)
                        {
                            MsgBox("工区領域の外を指定しています");
                            return;
                        }

                        //空きNoの確認
                        venv.vkouku_no = 0;
                        // The proposed number is one more than the largest positive pn, and points
                        // with pn of zero or less are ignored. For example, pn values 3, 0 and 7
                        // give 8, and an empty list gives 1.
                        for (i = 0; i < vkkg.Count; i++)
                        {
                            if (vkkg[i].pn > 0)
                            {
                                if (vkkg[i].pn > venv.vkouku_no)
                                {
                                    venv.vkouku_no = vkkg[i].pn;
                                }
                            }
                        }
                        venv.vkouku_no++;

                        //工区座標登録
                        venv.vreturn = vkkg.Count;
                        // venv.vreturn is set to the count before Add, which is the index the new
                        // point occupies, so the lines below can address it.
                        vkkg.Add(new ptdata(venv.vkouku_no, wx, wy)); 
                        // The tentative point, its number and the boundary lines are drawn in
                        // Sel_Color before the dialog asks for confirmation.
                        kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                        pntno_disp_g(venv.vkouku_no, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                        disp_bsen_g(dClr.Sel_Color);

                        // The dialog receives a copy of venv rather than venv itself. Only kno is
                        // read back, and only when ValueChange is 1.
                        using (NoSetForm frm = new NoSetForm(this))
                        {
                            frm.venv = new envData(venv);
                            frm.kno = venv.vkouku_no;
                            frm.ShowDialog();

                            if (frm.ValueChange == 1)
                            {
                                // The confirmed number may differ from the proposal and may equal
                                // another point's number, which is why the combo rebuild below
                                // skips repeats.
                                vkkg[venv.vreturn].pn = frm.kno;
                                vdsp.kno = frm.kno;    //表示対象工区番号
                                // The combo is rebuilt as "全体" at index 0, then each distinct
                                // positive pn in list order. j is the combo index the next added
                                // entry will get, and the entry equal to vdsp.kno becomes
                                // selected.
                                ComboKouku.Items.Clear();
                                ComboKouku.Items.Add("全体");
                                ComboKouku.SelectedIndex = 0;
                                j = 1;
                                for (i = 0; i < vkkg.Count; i++)
                                {
                                    if (vkkg[i].pn > 0)
                                    {
                                        // m stops below i when an earlier point has the same pn,
                                        // so only the first occurrence is added. For example, pn
                                        // values 2, 5, 2 give the items 全体, 2, 5.
                                        for(m = 0; m < i; m++)
                                        {
                                            if(vkkg[i].pn == vkkg[m].pn)
                                                break;
                                        }
                                        if (m != i)
                                            continue;

                                        ComboKouku.Items.Add(vkkg[i].pn.ToString());
                                        if (vdsp.kno == vkkg[i].pn)
                                        {
                                            ComboKouku.SelectedIndex = j;
                                        }
                                        j++;
                                    }
                                }
                                // If no entry matched vdsp.kno, the selection stays at 0, and
                                // vdsp.kno is reset to 0 to agree with the combo.
                                if (ComboKouku.SelectedIndex == 0)
                                {
                                    vdsp.kno = 0;
                                }
                                venv.vdtch = 1;
                            }
                            else
                            {
                                //工区座標登録取消
                                kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                // Drawing in Bmp_Color erases the tentative marker and number
                                // before the point is removed. The removal is safe by index
                                // because the point was appended last.
                                pntno_disp_g(venv.vkouku_no, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                vkkg.RemoveAt(venv.vreturn);
                            }
                        }

                        // After either dialog outcome, the boundary returns to Sgi_Color and
                        // kkga_disp_g redraws the zones.
                        disp_bsen_g(dClr.Sgi_Color);
                        kkga_disp_g();
                    }
                }

                //工区削除
                else if (venv.vhensyu == 1)
                {
                    // Delete mode and info mode pick the nearest point with tolerance 9999.9, not
                    // GOSA.
                    i = sel_cnt(wx, wy, 9999.9);
                    if (i != -1)
                    {
                        // The two delete branches differ only in the boundary. When get_blk finds
                        // an outline, disp_bsen_g highlights it and later resets it to Sgi_Color;
                        // otherwise only the point and its number are highlighted.
                        if (get_blk(vkkg[i].px, vkkg[i].py) >= 0)
                        {
                            venv.vreturn = i;
                            kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            disp_bsen_g(dClr.Sel_Color);
                            if (MsgBoxYN("指定工区を削除します。よろしいですか？"))
                            {
                                venv.vdtch = 1;
                                kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                // RemoveAt shifts later points down by one. venv.vreturn still
                                // holds the removed index, so the next info-mode click redraws
                                // whichever point now sits there.
                                vkkg.RemoveAt(venv.vreturn);

                                ComboKouku.Items.Clear();
                                ComboKouku.Items.Add("全体");
                                ComboKouku.SelectedIndex = 0;
                                j = 1;
                                for (i = 0; i < vkkg.Count; i++)
                                {
                                    if (vkkg[i].pn > 0)
                                    {
                                        for (m = 0; m < i; m++)
                                        {
                                            if (vkkg[i].pn == vkkg[m].pn)
                                                break;
                                        }
                                        if (m != i)
                                            continue;

                                        ComboKouku.Items.Add(vkkg[i].pn.ToString());
                                        if (vdsp.kno == vkkg[i].pn)
                                        {
                                            ComboKouku.SelectedIndex = j;
                                        }
                                        j++;
                                    }
                                }
                                // If the deleted point carried the selected zone number and no
                                // other point shares it, no entry matches, and vdsp.kno falls back
                                // to 0.
                                if (ComboKouku.SelectedIndex == 0)
                                {
                                    vdsp.kno = 0;
                                }
                            }
                            else
                            {
                                // Declining the prompt redraws the point and number in BSk_Color,
                                // the unselected colour the info mode also uses.
                                kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                                pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                            }
                            disp_bsen_g(dClr.Sgi_Color);
                            kkga_disp_g();
                        }
                        else
                        {
                            venv.vreturn = i;
                            kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            if (MsgBoxYN("指定工区を削除します。よろしいですか？"))
                            {
                                venv.vdtch = 1;
                                kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Bmp_Color, 0);
                                vkkg.RemoveAt(venv.vreturn);

                                ComboKouku.Items.Clear();
                                ComboKouku.Items.Add("全体");
                                ComboKouku.SelectedIndex = 0;
                                j = 1;
                                for (i = 0; i < vkkg.Count; i++)
                                {
                                    if (vkkg[i].pn > 0)
                                    {
                                        for (m = 0; m < i; m++)
                                        {
                                            if (vkkg[i].pn == vkkg[m].pn)
                                                break;
                                        }
                                        if (m != i)
                                            continue;

                                        ComboKouku.Items.Add(vkkg[i].pn.ToString());
                                        if (vdsp.kno == vkkg[i].pn)
                                        {
                                            ComboKouku.SelectedIndex = j;
                                        }
                                        j++;
                                    }
                                }
                                if (ComboKouku.SelectedIndex == 0)
                                {
                                    vdsp.kno = 0;
                                }
                            }
                            else
                            {
                                kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                                pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                            }
                            kkga_disp_g();
                        }

                    }
                }

                //工区情報確認
                else
                {
                    // Info mode first redraws the previous selection unselected, so only one zone
                    // stays highlighted. This requires venv.vreturn to still be a valid vkkg
                    // index.
                    if (venv.vreturn >= 0)
                    {
                        kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                        pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.BSk_Color, 0);
                        disp_bsen_g(dClr.Sgi_Color);
                    }

                    i = sel_cnt(wx, wy, 9999.9);
                    if (i != -1)
                    {
                        // The point is highlighted only when get_blk finds its outline. Otherwise
                        // a message is shown, and venv.vreturn keeps its earlier value.
                        if (get_blk(vkkg[i].px, vkkg[i].py) >= 0)
                        {
                            venv.vreturn = i;
                            kkgc_disp_g(vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            pntno_disp_g(vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                            disp_bsen_g(dClr.Sel_Color);
                        }
                        else
                        {
                            MsgBox("工区外周が取得できません\n工区境界線が正しく結線されていない可能性があります");
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right)
            {
                // vpic_sw = -1 together with Lbl_Change(2) is the same exit step the frame routine
                // uses to leave its mode.
                venv.vpic_sw = -1;
                Lbl_Change(2);
            }

            mdsp_dat(0);
        }

        //-------------------------------------------------
        //仮枠作成操作
        //-------------------------------------------------
        private void drwfrm_mos(System.Windows.Forms.MouseButtons Button, 
            ref int img_st, int X, int Y)
        {
            // Model coordinates of the click, produced by mouse_xy from the screen position X, Y.
            double wpx_value;   //クリックした座標X
            double wpy_value;   //クリックした座標Y
            int i;
            int j;

            if (Button == System.Windows.Forms.MouseButtons.Left)
            {
                mouse_xy(X, Y, out wpx_value, out wpy_value, 0);
                if (venv.vhensyu == 0)
                {
                    // A frame is placed or repositioned only when chk_drw returns a negative value
                    // for the clicked spot.
                    if (chk_drw(wpx_value, wpy_value) < 0)
                    {
                        if (img_st == 0)
                        {
                            // The proposed number is Count + 1, but pn is stored as -1 until the
                            // right-click dialog confirms it. img_st then moves from 0 to 10.
                            venv.vkouku_no = vdfrm.Count + 1;
                            venv.vreturn = vdfrm.Count;
                            vdfrm.Add(new ptdata(-1, wpx_value, wpy_value));
                            dfrm_disp_g(venv.vkouku_no, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                            MessageText("配置する枠の中心を指定して下さい。(右:決定)");
                            img_st = 10;
                        }
                        else if (img_st == 10)
                        {
                            // In state 10, each further left click clears the drawing with
                            // screen_disp and redraws the tentative frame at the new spot.
                            screen_disp();
                            vdfrm[venv.vreturn].px = wpx_value;
                            vdfrm[venv.vreturn].py = wpy_value;
                            dfrm_disp_g(venv.vkouku_no, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                        }
                    }
                }
                else if (venv.vhensyu == 1)
                {
                    if (img_st == 0)
                    {
                        // Picking a frame for a move saves its number in venv.vkouku_no and its
                        // position in wd_x and wd_y, so a cancelled move can restore both. Its pn
                        // is set to -1 while it moves.
                        i = sel_drw(wpx_value, wpy_value, 99999.9);
                        if (i != -1)
                        {
                            venv.vreturn = i;
                            venv.vkouku_no = vdfrm[venv.vreturn].pn;
                            vdfrm[venv.vreturn].pn = -1;
                            wd_x = vdfrm[venv.vreturn].px;
                            wd_y = vdfrm[venv.vreturn].py;
                            dfrm_disp_g(venv.vkouku_no, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                            MessageText("移動先の枠中心を指定して下さい。");
                            img_st = 10;
                        }
                    }
                    else if (img_st >= 10)    //20の場合あり
                    {
                        // Every left click in state 10 or 20 moves the frame. The first move
                        // changes the prompt and sets state 20, which is how the right click tells
                        // a moved frame from one that was only picked.
                        screen_disp();
                        vdfrm[venv.vreturn].px = wpx_value;
                        vdfrm[venv.vreturn].py = wpy_value;
                        dfrm_disp_g(venv.vkouku_no, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                        if (img_st == 10)
                        {
                            MessageText("移動先の枠中心を指定して下さい。(右:決定)");
                        }
                        img_st = 20;
                    }
                }
                else
                {
                    // Any vhensyu other than 0 or 1 is delete mode for frames.
                    i = sel_drw(wpx_value, wpy_value, 99999.9);
                    if (i != -1)
                    {
                        venv.vreturn = i;
                        dfrm_disp_g(vdfrm[venv.vreturn].pn, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                        if (MsgBoxYN("指定枠を削除します。よろしいですか？"))
                        {
                            venv.vdtch = 1;
                            // Deletion shifts coordinates down one slot instead of removing the
                            // picked slot, while each slot keeps its pn. With slots 0 to 3 and
                            // slot 1 deleted, slot 1 takes slot 2's position and slot 2 takes slot
                            // 3's. Slot 3 is then dropped, so the pn of slot 3 disappears rather
                            // than slot 1's.
                            for (j = venv.vreturn; j < vdfrm.Count - 1; j++)
                            {
                                dfrm_disp_g(vdfrm[j + 1].pn, vdfrm[j + 1].px, vdfrm[j + 1].py, 12);
                                vdfrm[j].px = vdfrm[j + 1].px;
                                vdfrm[j].py = vdfrm[j + 1].py;
                                dfrm_disp_g(vdfrm[j].pn, vdfrm[j].px, vdfrm[j].py, 13);
                            }
                            // The last slot is removed once its position has been copied down, and
                            // screen_disp redraws everything.
                            vdfrm.RemoveAt(vdfrm.Count - 1);
                            screen_disp();
                        }
                        else
                        {
                            // Declining redraws the frame in style 3, the style used for confirmed
                            // frames elsewhere in this routine.
                            dfrm_disp_g(vdfrm[venv.vreturn].pn, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 3);
                        }
                    }
                }
            }
            else if (Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (venv.vhensyu == 0)
                {
                    if (img_st == 0)
                    {
                        // A right click with nothing pending leaves the mode and calls
                        // snapshot_dispose.
                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10)
                    {
                        // The state returns to 0 before the dialog, so both confirm and cancel
                        // leave the routine ready for a new frame.
                        img_st = 0;
                        MessageText("配置する枠の中心を指定して下さい。");
                        // Confirming the frame number stores it in venv.vkouku_no and in the
                        // added frame's pn, and draws the frame as placed (style 3).
                        using (NoSetForm frm = new NoSetForm(this))
                        {
                            frm.venv = new envData(venv);
                            frm.kno = venv.vkouku_no;
                            frm.ShowDialog();

                            if (frm.ValueChange == 1)
                            {
                                venv.vkouku_no = frm.kno;
                                vdfrm[venv.vreturn].pn = frm.kno;
                                dfrm_disp_g(vdfrm[venv.vreturn].pn, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 3);
                                venv.vdtch = 1;
                            }
                            else
                            {
                                //座標登録取消
                                screen_disp();
                                // Cancelling clears the drawing and removes the tentative frame.
                                // It is the last slot because it was just appended.
                                vdfrm.RemoveAt(venv.vreturn);
                            }
                        }
                    }
                }
                else if (venv.vhensyu == 1)
                {
                    if (img_st == 0)
                    {
                        venv.vpic_sw = -1;
                        Lbl_Change(2);
                        snapshot_dispose();
                    }
                    else if (img_st == 10)
                    {
                        // A right click on a frame that was picked but not moved only restores its
                        // saved number and redraws it, and the position is unchanged.
                        vdfrm[venv.vreturn].pn = venv.vkouku_no;
                        dfrm_disp_g(vdfrm[venv.vreturn].pn, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 3);
                        img_st = 0;
                        MessageText("移動する枠の中心を指定して下さい。");
                    }
                    else
                    {
                        // The new position is kept only if the user answers yes and chk_drw
                        // returns -1 there. The prompt comes before the check, so a conflict
                        // reverts the move to wd_x and wd_y even after a yes.
                        bool bw = MsgBoxYN("指定枠を移動します。よろしいですか？");
                        int kno = chk_drw(vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py);
                        if ((bw == false) || (kno != -1))
                        {
                            //座標を元に戻す
                            screen_disp();
                            vdfrm[venv.vreturn].px = wd_x;
                            vdfrm[venv.vreturn].py = wd_y;
                        }
                        else
                        {
                            screen_disp();
                            venv.vdtch = 1;
                        }
                        // The saved number is written back in both outcomes, which ends the -1
                        // marking set when the frame was picked.
                        vdfrm[venv.vreturn].pn = venv.vkouku_no;
                        dfrm_disp_g(vdfrm[venv.vreturn].pn, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 3);
                        img_st = 0;
                        MessageText("移動する枠の中心を指定して下さい。");
                    }
                }
                else
                {
                    // In delete mode, a right click always leaves the mode regardless of img_st.
                    venv.vpic_sw = -1;
                    Lbl_Change(2);
                    snapshot_dispose();
                }

            }

        }
    }
}
