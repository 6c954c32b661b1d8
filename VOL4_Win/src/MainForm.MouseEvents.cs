/*
 * Handles mouse input on the main picture box: hover tracking, button press and release, wheel
 * zoom and live drag feedback, plus the redraw helpers they share. Press and release are routed
 * first by zoom_sw, then by the mode number in venv.vpic_sw, to per-mode handlers that receive
 * either screen or client coordinates; a mode of -1 resets the selection, labels and zoom state.
 * Wheel notches rescale vdsp.scl around the cursor and start a timer whose TickHandler does one
 * final redraw after the wheel has been idle for span. OnMouseSW and OnMouseMv gate MouseMove and
 * MouseWheel, and Dsp_Mdata paints the current mode's selected item onto the image after
 * screen_disp has redrawn it.
 */
namespace VOL4_Win
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    using System.Runtime.InteropServices;					// ClipCursor用

    //****************************************************************************************************
    //
    public partial class MainForm : Form
    {
        //Pictureboxイベント
        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            // Marks the pointer as over the picture box; MouseMove and MouseWheel return early
            // while OnMouseSW is negative, and TickHandler also sets it back to 1.
            OnMouseSW = 1;
        }
        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            // Set negative on leave so stray wheel and move events are ignored until the pointer
            // re-enters.
            OnMouseSW = -1;
        }

        // マウスボタン押下時
        private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (atcal_switch != 0)                                      // 計算中は何もしない
            {
                return;
            }
            rect_dn = 1;                                                // 範囲指定用: 押下
            // Cursor.Position is in screen coordinates; zoom_mos, kdel_mos and hset_mos take this
            // screen point, while the other handlers get the client point p2.
            Point p1 = Cursor.Position;                                 //マウス座標を取得
            // An active zoom state takes the click before the mode dispatch, so during a zoom only
            // zoom_mos sees the press whatever the mode is.
            if (zoom_sw > 0)
            {
                zoom_mos(e.Button, ref img_st2, ref zoom_sw, ref zoom_x1, ref zoom_y1, ref zoom_x2, ref zoom_y2, p1.X, p1.Y);
                return;
            }
            Point p2 = pictureBox1.PointToClient(p1);
            // Each non-negative mode number routes to its own handler; the pairs 66/67, 101/103,
            // 102/104, 97/98 and 87/88 share one handler, and a value not listed does nothing.
            // img_st, wl_x and wl_y go by ref, so the handlers' changes persist in the form
            // fields.
            if (venv.vpic_sw >= 0)
            {
                switch (venv.vpic_sw)
                {
                    case 0:
                        koushi_mos(e.Button);
                        break;
                    case 40:
                        kdel_mos(e.Button, ref img_st, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, p1.X, p1.Y);
                        break;
                    case 70:
                        mesh_mos(e.Button);
                        break;
                    case 75:
                        block_mos(e.Button);
                        break;
                    case 66:
                    case 67:
                        hansyu_mos(e.Button, ref img_st);
                        break;
                    case 55:
                        syogaip_mos(e.Button, ref img_st);
                        break;
                    case 56:
                        // wl_x and wl_y hold the last model coordinate MouseMove computed in this
                        // mode, so the handler sees both the click point and the rubber-band end
                        // point.
                        syogail_mos(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 60:
                        ukaip_mos(e.Button, ref img_st);
                        break;
                    case 90:
                        undo_mos(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 101:
                    case 103:
                        vl_mos1(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 102:
                    case 104:
                        vl_mos2(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 50:
                        kyokaip_mos(e.Button, ref img_st);
                        break;
                    case 51:
                        kyokail_mos(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 52:
                        kyokaia_mos(e.Button);
                        break;
                    case 80:
                        keikakp_mos(e.Button, ref img_st);
                        break;
                    case 81:
                        keikakl_mos(e.Button, ref img_st, p2.X, p2.Y, ref wl_x, ref wl_y);
                        break;
                    case 96:
                        keikakXY_set(e.Button);
                        break;
                    case 97:
                    case 98:
                        keikakH_set(e.Button);
                        break;
                    case 87:
                    case 88:
                        keikakH_chg(e.Button);
                        break;
                    case 10:
                        drwfrm_mos(e.Button, ref img_st, p2.X, p2.Y);
                        break;
                    case 20:
                        contid_mos(e.Button, edt_hk);
                        break;
                    case 30:
                        hset_mos(e.Button, ref img_st, ref zoom_sw, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, p1.X, p1.Y);
                        break;
                }
            }
            // Tested after the switch, so it sees vpic_sw as any handler left it; -1 clears the
            // selection in vreturn, the coordinate labels, the message line and any zoom state,
            // and re-enables ComboKouku unless vdsp.khsw is 1. Values below -1 skip both blocks.
            if (venv.vpic_sw == -1)
            {
                venv.vreturn = -1;
                if (vdsp.khsw != 1)
                {
                    ComboKouku.Enabled = true;
                }
                Zoom_Clr();
                IX_Value.Text = "";
                JY_Value.Text = "";
                Label_IX.Text = "";
                Label_JY.Text = "";
                MessageText("");
            }
        }

        // マウスボタン解放時
        private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (atcal_switch != 0)                                      // 計算中は何もしない
            {
                return;
            }
            rect_dn = 0;                                                // 範囲指定用: 解放
            Point p1 = Cursor.Position;                                 //マウス座標を取得
            // zoom_sw above 3 ignores the release entirely: zoom_mos is not called and the method
            // returns before the final OnMouseMv reset.
            if (zoom_sw > 3)
            {
                return;
            }
            // zoom_sw 1 to 3 passes the release to zoom_mos with screen coordinates, mirroring the
            // press.
            if (zoom_sw > 0)
            {
                zoom_mos(e.Button, ref img_st2, ref zoom_sw, ref zoom_x1, ref zoom_y1, ref zoom_x2, ref zoom_y2, p1.X, p1.Y);
            }
            else
            {
                pictureBox1.PointToClient(p1);
                // Only modes 40 and 30 react to release, with the same screen-coordinate arguments
                // as on press; between press and release MouseMove draws their live outline from
                // hzm_x1/hzm_y1 to hzm_x2/hzm_y2.
                if (venv.vpic_sw >= 0)
                {
                    if (venv.vpic_sw == 40)
                    {
                        kdel_mos(e.Button, ref img_st, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, p1.X, p1.Y);
                    }
                    else if (venv.vpic_sw == 30)
                    {
                        hset_mos(e.Button, ref img_st, ref zoom_sw, ref hzm_x1, ref hzm_y1, ref hzm_x2, ref hzm_y2, p1.X, p1.Y);
                    }
                }
                // Same reset as on press; a right-button release in mode -1 also redraws the whole
                // screen.
                if (venv.vpic_sw == -1)
                {
                    venv.vreturn = -1;
                    if (vdsp.khsw != 1)
                    {
                        ComboKouku.Enabled = true;
                    }
                    Zoom_Clr();
                    IX_Value.Text = "";
                    JY_Value.Text = "";
                    Label_IX.Text = "";
                    Label_JY.Text = "";
                    MessageText("");
                    if (e.Button == MouseButtons.Right)
                    {
                        screen_disp();
                    }
                }
            }
            // Releases MouseMove's reentrancy guard at the end of the release.
            OnMouseMv = -1;
        }

        private void pictureBox1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (OnMouseSW < 0)            // マウスポインタがリーブ
            {
                return;
            }
            // viewFlag is 1 only while TickHandler performs its final redraw; wheel events
            // arriving then, including ones dispatched by its DoEvents call, are dropped here.
            if (viewFlag == 1) return;

			// firstFlag 0 marks the first notch of a burst: it creates a fresh 100 ms timer and
			// stopwatch, saves vdsp2.kksw and vdsp2.ggsw and sets both to 0 for the burst;
			// TickHandler restores them. Later notches only refresh wheelTime, which postpones the
			// final redraw.
			if (firstFlag == 0)
			{
				timer = new Timer();
				timer.Interval = 100;
				timer.Tick += new EventHandler( TickHandler );
				timer.Start();
				stopwatch = new System.Diagnostics.Stopwatch();
				stopwatch.Start();
				wheelTime = stopwatch.Elapsed;
				bgkksw = vdsp2.kksw;
				bgggsw = vdsp2.ggsw;
				vdsp2.kksw = 0;
				vdsp2.ggsw = 0;
				firstFlag = 1;
			}
			else
			{
				wheelTime = stopwatch.Elapsed;
			}

			// Holding OnMouseMv at 1 makes MouseMove return while the view is rescaled.
			OnMouseMv = 1;
            Point p1 = this.pictureBox1.PointToClient(Cursor.Position);
            OnMouseXX = p1.X;
            OnMouseYY = p1.Y;
            double clkx = 0;
            double clky = 0;
            double difx = 0;
            double dify = 0;
            // Mode 0 converts the cursor to model coordinates; difx/dify are its offset from the
            // view centre, used below to keep that model point under the cursor.
            mouse_xy(OnMouseXX, OnMouseYY, out clkx, out clky,0);
            difx = clkx - vcentx;
            dify = clky - vcenty;

            // Positive Delta zooms in by dividing vdsp.scl by 1.1, so a smaller scl means a closer
            // view.
            if(e.Delta > 0)                 //  拡大
            {
                // Zoom_Clr ends any click-zoom state first; in mode -1 the labels are blanked and
                // the snapshot disposed, otherwise only snapshot_flag is set.
                Zoom_Clr();
                if (venv.vpic_sw == -1)
                {
                    IX_Value.Text = "";
                    JY_Value.Text = "";
                    Label_IX.Text = "";
                    Label_JY.Text = "";
                    MessageText("");
                    this.snapshot_dispose();
                }
                else
                {
                    snapshot_flag = 1;
                }
                // The 1e-7 tolerance keeps repeated division from stopping just above the floor of
                // bscl × 0.01 without ever reaching it; for bscl 100 the floor is 1.0.
                if(vdsp.scl > venv.bscl * 0.01 + 1.0e-7)
                {
                    // Shrinking the cursor's offset by the same factor keeps the pointed model
                    // point fixed: clkx 100 and vcentx 80 give difx 20, and the new vcentx is 100
                    // − 20/1.1 ≈ 81.82.
                    vcentx = clkx - (difx / 1.1);
                    vcenty = clky - (dify / 1.1);
                    vdsp.scl = vdsp.scl / 1.1;
                    // Clamp so the last step lands exactly on the floor, e.g. scl 1.05 / 1.1 ≈
                    // 0.955 becomes 1.0 for bscl 100.
                    if (vdsp.scl < venv.bscl * 0.01) vdsp.scl = venv.bscl * 0.01;
                    // The redraw and both Dsp_Mdata calls run on every notch; TickHandler repeats
                    // them once the burst ends.
                    screen_flag = 1;
                    screen_disp();
                    Dsp_Mdata();
                    Dsp_Mdata2();
                }
                else
                {
                    MsgBox("拡大率は既に最大です。これ以上拡大できません。");
                }
            }
            else                            // 縮小
            {
                // Same clearing as for zoom in before the scale changes.
                Zoom_Clr();
                if (venv.vpic_sw == -1)
                {
                    IX_Value.Text = "";
                    JY_Value.Text = "";
                    Label_IX.Text = "";
                    Label_JY.Text = "";
                    MessageText("");
                    this.snapshot_dispose();
                }
                else
                {
                    snapshot_flag = 1;
                }
                // Zoom out is bounded at bscl × 2.0 with the same tolerance; for bscl 100 the
                // ceiling is 200.
                if (vdsp.scl < venv.bscl * 2.0 - 1.0e-7)
                {
                    // Here the offset grows by 1.1, so with clkx 100 and difx 20 the new vcentx is
                    // 100 − 22 = 78 and the point under the cursor stays put.
                    vcentx = clkx - (difx * 1.1);
                    vcenty = clky - (dify * 1.1);
                    vdsp.scl = vdsp.scl * 1.1;
                    // Clamp the final step, e.g. 190 × 1.1 = 209 becomes 200 for bscl 100.
                    if (vdsp.scl > venv.bscl * 2.0) vdsp.scl = venv.bscl * 2.0;
                    screen_flag = 1;
                    screen_disp();
                    Dsp_Mdata();
                    Dsp_Mdata2();
                }
                else
                {
                    MsgBox("縮小率は既に最大です。これ以上縮小できません。");
                }

            }

            // Lets MouseMove run again after the rescale.
            OnMouseMv = -1;
        }

		// タイマー処理
		private void TickHandler( object sender, System.EventArgs e )
		{
			// Runs every 100 ms but acts only once the wheel has been idle longer than span,
			// measured from the last notch's wheelTime.
			if (stopwatch.Elapsed - wheelTime > span)
			{
				// Disabling the picture box and raising viewFlag blocks input while the final
				// redraw runs.
				this.pictureBox1.Enabled = false;
				viewFlag = 1;
				if (venv.vpic_sw == -1)
				{
					IX_Value.Text = "";
					JY_Value.Text = "";
					Label_IX.Text = "";
					Label_JY.Text = "";
					MessageText("");
					this.snapshot_dispose();
				}
				else
				{
					snapshot_flag = 1;
				}
				// Stopping the timer and resetting firstFlag makes the next notch create a new
				// timer and stopwatch; kksw and ggsw get their saved values back before this
				// redraw.
				timer.Stop();						// タイマー停止
				stopwatch.Reset();
				vdsp2.kksw = bgkksw;
				vdsp2.ggsw = bgggsw;
				firstFlag = 0;
				screen_flag= 1;
				screen_disp();
				Dsp_Mdata();
				Dsp_Mdata2();
				// DoEvents lets queued messages run while viewFlag is still 1, so wheel events
				// piled up during the redraw are discarded by the MouseWheel guard.
				Application.DoEvents();
				viewFlag = 0;
				this.pictureBox1.Enabled = true;
				// OnMouseSW is set back to 1 even if a leave event ran during DoEvents.
				OnMouseSW = 1;
			}
		}

        // マウスドラッグ時
        private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (OnMouseSW < 0)            // マウスポインタがリーブ
            {
                return;
            }
            // Reentrancy guard: a move already in progress, or a wheel rescale, holds OnMouseMv at
            // 1, so nested moves dispatched by the DoEvents below return here. Every exit after
            // this point resets it to -1.
            if (OnMouseMv > 0) return;
            OnMouseMv = 1;
            Application.DoEvents();

            double x, y;
			Point p1 = Cursor.Position;                                 //マウス座標を取得
            Point p2 = pictureBox1.PointToClient(p1);

            // Points outside the client area are dropped; the test is inclusive, so X equal to
            // Width still passes.
            if (p2.X < 0 || p2.X > pictureBox1.Width || p2.Y < 0 || p2.Y > pictureBox1.Height)
            {
                OnMouseMv = -1;
                return;
            }
            // OnMouseXX/YY record the last in-box client point even when a calculation is running
            // and the move is otherwise ignored.
            OnMouseXX = p2.X;
            OnMouseYY = p2.Y;

            if (atcal_switch != 0)                                      // 計算中は何もしない
            {
                OnMouseMv = -1;
                return;
            }

            // While zoom_sw is set, coordinates are shown and the zoom rubber band drawn;
            // otherwise the mode-specific feedback in the else branch runs.
            if (zoom_sw > 0)
            {
                // An unchanged pointer skips all work; zoom_x2/zoom_y2 hold the previous position.
                if (zoom_x2 == p1.X && zoom_y2 == p1.Y)
                {
                    OnMouseMv = -1;
                    return;
                }
                if (venv.vpic_sw < 0)
                {
                    // mouse_xy mode 1 with F0 formatting shows whole numbers; F0 rounds, so 12.7
                    // shows as (13).
                    if (vdsp.khsw == 1 || vdsp.c == 1)
                    {
                        mouse_xy(p2.X, p2.Y, out x, out y,1);
                        IX_Value.Text = "(" + x.ToString("F0") + ")";		// 整数値のみ返す
                        JY_Value.Text = "(" + y.ToString("F0") + ")";
                    }
                    else
                    {
                        mouse_xy(p2.X, p2.Y, out x, out y, 0);
                        IX_Value.Text = "(" + num_to_str(x, 4) + ")";
                        JY_Value.Text = "(" + num_to_str(y, 4) + ")";
                    }
                }
                else if (venv.vpic_sw < 50 || venv.vpic_sw == 96)
                {
                    mouse_xy(p2.X, p2.Y, out x, out y, 1);
                    // Mode 20 floors instead of rounding: 12.7 shows as (12) and −0.3 as (−1).
                    if (venv.vpic_sw == 20)  // 高さ段彩図
                    {
                        IX_Value.Text = "(" + Math.Floor(x).ToString("F0") + ")";
                        JY_Value.Text = "(" + Math.Floor(y).ToString("F0") + ")";
                    }
                    else
                    {
                        IX_Value.Text = "(" + x.ToString("F0") + ")";
                        JY_Value.Text = "(" + y.ToString("F0") + ")";
                    }
                }
                else if (venv.vpic_sw >= 50)
                {
                    // Modes 50 and up, apart from 96, use mouse_xy mode 0 and four places via
                    // num_to_str.
                    mouse_xy(p2.X, p2.Y, out x, out y, 0);
                    IX_Value.Text = "(" + num_to_str(x, 4) + ")";
                    JY_Value.Text = "(" + num_to_str(y, 4) + ")";
                }

                // img_st2 10 is the dragging state: below zoom_sw 3 the outline is redrawn; from 3
                // up screen_zoom gets the previous and current screen points.
                if (img_st2 == 10)
                {
                    if (zoom_sw < 3)
                    {
                        // screen_disp repaints the base image first so the previous rectangle is
                        // erased before the new one is drawn on the same bitmap.
                        screen_disp();
                        Bitmap bmp = (Bitmap)pictureBox1.Image;
                        Graphics g = Graphics.FromImage(bmp);

                        zoom_x2 = p2.X;
                        zoom_y2 = p2.Y;
                        OnMouseMv = -1;
                        Pen p = new Pen(dClr.Sel_Color);
                        // Four lines from the anchor (zoom_x1, zoom_y1) to the current client
                        // point form the rectangle, whichever direction the drag goes.
                        g.DrawLine(p, new Point(zoom_x1, zoom_y1), new Point(zoom_x2, zoom_y1));
                        g.DrawLine(p, new Point(zoom_x1, zoom_y1), new Point(zoom_x1, zoom_y2));
                        g.DrawLine(p, new Point(zoom_x2, zoom_y1), new Point(zoom_x2, zoom_y2));
                        g.DrawLine(p, new Point(zoom_x1, zoom_y2), new Point(zoom_x2, zoom_y2));
                        g.Dispose();
                        // Reassigning Image makes the picture box show the edited bitmap.
                        pictureBox1.Image = (Image)bmp;
                    }
                    else
                    {
                        // The stored previous point and the current screen point are passed as a
                        // pair, then the current point becomes the previous one for the next move.
                        int sx1 = zoom_x2, sy1 = zoom_y2, sx2 = p1.X, sy2 = p1.Y;

                        screen_zoom(zoom_sw, sx1, sy1, sx2, sy2);          // zoomimgにてbitmap再取得
                        zoom_x2 = p1.X;
                        zoom_y2 = p1.Y;
                    }
                    OnMouseMv = -1;
                    return;                                     // 未描画を避けるため強制リターン
                }
                else
                {
                        // Other zoom states only track the screen pointer for the duplicate test.
                        zoom_x2 = p1.X;
                        zoom_y2 = p1.Y;
                }
            }
            else
            {
                // Without zoom, hzm_x2/hzm_y2 serve as the previous pointer for the duplicate
                // test.
                if (hzm_x2 == p1.X && hzm_y2 == p1.Y)
                {
                    OnMouseMv = -1;
                    return;
                }
                if (venv.vpic_sw >= 0)
                {
                    if (venv.vpic_sw < 50 || venv.vpic_sw == 96)
                    {
                        mouse_xy(p2.X, p2.Y, out x, out y, 1);
                        if (venv.vpic_sw == 20)  // 高さ段彩図
                        {
                            IX_Value.Text = "(" + Math.Floor(x).ToString("F0") + ")";
                            JY_Value.Text = "(" + Math.Floor(y).ToString("F0") + ")";
                        }
                        else
                        {
                            IX_Value.Text = "(" + x.ToString("F0") + ")";
                            JY_Value.Text = "(" + y.ToString("F0") + ")";
                        }
                        // Modes 30 and 40 with img_st 10 draw the drag rectangle from (hzm_x1,
                        // hzm_y1), which kdel_mos and hset_mos receive by ref, and return before
                        // the screen point is stored below.
                        if ((venv.vpic_sw == 30 || venv.vpic_sw == 40) && img_st == 10)
                        {
                            screen_disp();
                            Bitmap bmp = (Bitmap)pictureBox1.Image;
                            Graphics g = Graphics.FromImage(bmp);
                            hzm_x2 = p2.X;
                            hzm_y2 = p2.Y;
                            OnMouseMv = -1;
                            Pen p = new Pen(dClr.Sel_Color);
                            g.DrawLine(p, new Point(hzm_x1, hzm_y1), new Point(hzm_x2, hzm_y1));
                            g.DrawLine(p, new Point(hzm_x1, hzm_y1), new Point(hzm_x1, hzm_y2));
                            g.DrawLine(p, new Point(hzm_x2, hzm_y1), new Point(hzm_x2, hzm_y2));
                            g.DrawLine(p, new Point(hzm_x1, hzm_y2), new Point(hzm_x2, hzm_y2));
                            g.Dispose();
                            pictureBox1.Image = (Image)bmp;
                            OnMouseMv = -1;
                            return;
                        }
                    }
                    else if (venv.vpic_sw >= 50)
                    {
                        mouse_xy(p2.X, p2.Y, out x, out y, 0);
                        IX_Value.Text = "(" + num_to_str(x, 4) + ")";
                        JY_Value.Text = "(" + num_to_str(y, 4) + ")";
                        // In modes 56, 51, 81 and 90, with img_st 10 and vhensyu 0, a rubber-band
                        // line runs from the point selected by venv.vreturn to the cursor; mode 56
                        // draws it dotted via line_dotp_g.
                        if (venv.vpic_sw == 56)
                        {
                            if (venv.vhensyu == 0 && img_st == 10)
                            {
                                screen_disp();
                                Dsp_Mdata();
                                line_dotp_g(marume(vsgt[venv.vreturn].px, 4), marume(vsgt[venv.vreturn].py, 4), x, y, dClr.Sel_Color);
                                // wl_x/wl_y keep the end point for the next MouseDown, which
                                // passes them to the mode's handler by ref.
                                wl_x = x;
                                wl_y = y;
                            }
                        }
                        else if (venv.vpic_sw == 51)
                        {
                            if (venv.vhensyu == 0 && img_st == 10)
                            {
                                screen_disp();
                                Dsp_Mdata();
                                line_disp_g(marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), x, y, dClr.Sel_Color);
                                wl_x = x;
                                wl_y = y;
                            }
                        }
                        else if (venv.vpic_sw == 81)
                        {
                            if (venv.vhensyu == 0 && img_st == 10)
                            {
                                screen_disp();
                                Dsp_Mdata();
                                line_disp_g(marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), x, y, dClr.Sel_Color);
                                wl_x = x;
                                wl_y = y;
                            }
                        }
                        else if (venv.vpic_sw == 90)
                        {
                            if (venv.vhensyu == 0 && img_st == 10)
                            {
                                // Works on a copy of the vst entry; with no ku entries the line
                                // starts at (xc, yc), otherwise at the vukt point indexed by the
                                // last ku value.
                                stdata wst = new stdata(vst[venv.vreturn]);
                                if (wst.ku.Count == 0)
                                {
                                    screen_disp();
                                    sst_disp_g(0);
                                    line_disp_g(wst.xc, wst.yc, x, y, dClr.Sel_Color);
                                }
                                else
                                {
                                    screen_disp();
                                    sst_disp_g(0);
                                        line_disp_g(marume(vukt[wst.ku[wst.ku.Count - 1]].px, 4),
                                                marume(vukt[wst.ku[wst.ku.Count - 1]].py, 4), x, y, dClr.Sel_Color);
                                }
                                wl_x = x;
                                wl_y = y;
                            }
                        }
                    }

                    // For modes 0 and up the screen pointer is stored for the next duplicate test.
                    hzm_x2 = p1.X;
                    hzm_y2 = p1.Y;
                }
                else
                    Lbl_Change(2);
            }

            OnMouseMv = -1;
        }

        // pictureBox1  イベント終了

        // 　主要メソッド

        // 拡大ｸﾘｯｸ実行中はｸﾘｯｸ終了後消滅する。
        // ﾊﾟﾝﾎﾞﾀﾝで拡大したときは次のｸﾘｯｸで解除。実行中のﾊﾟﾝﾎﾞﾀﾝもOKとした。
        // 従ってﾏｳｽｲﾍﾞﾝﾄはzoom_swが設定されているかで判断している。
        private void Zoom_Clr()
        {
            if (zoom_sw > 0)                                              // 拡大状態の解除
            {
                zoom_sw = 0;
                pictureBox1.Cursor = Cursors.Default;                       // カーソルを元に戻す
            }
            // Only in mode -1 are the label and main menu reset, so a zoom cancelled during an
            // edit mode leaves that mode's UI alone.
            if (venv.vpic_sw < 0)
            {
                Lbl_Change(0);
                main_mnu();
                if (vdsp.khsw != 1)
                {
                    ComboKouku.Enabled = true;                          // 拡大縮小中はComboboxへのﾌｫｰｶｽ移動を抑止
                }
            }
        }

        // BitMap上のメッシュデータ描画
        private void Dsp_Mdata()
        {
            // Draws onto the bitmap currently shown, so callers run screen_disp first for a fresh
            // base image; the item at venv.vreturn is highlighted in dClr.Sel_Color, and for modes
            // not listed nothing is drawn though the image is still reassigned.
            Bitmap bmp;
            Graphics g;
            bmp = (Bitmap)pictureBox1.Image;
            g = Graphics.FromImage(bmp);

            // Each case resets the cursor only when no zoom is active, so the zoom cursor survives
            // a redraw.
            switch(venv.vpic_sw)
            {
                case 66:        // 方向角出力
                    if(zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    // Some cases draw at img_st 10 or above, others only at exactly 10; positions
                    // pass through marume(…, 4) before drawing.
                    if (img_st >= 10)
                    {
                        kkgc_disp(g, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 2);
                        pntno_disp(g, vhout[venv.vreturn].no, marume(vhout[venv.vreturn].xh, 4), marume(vhout[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                    }
                    break;
                case 67:        // 始終点入力
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st >= 10)
                    {
                        kkgc_disp(g, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 1);
                        pntno_disp(g, vhio[venv.vreturn].no, marume(vhio[venv.vreturn].xh, 4), marume(vhio[venv.vreturn].yh, 4), dClr.Sel_Color, 0);
                    }
                    break;
                case 55:        // S点座標ファイル出力
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st >= 10)
                    {
                        kpnt_disp(g, marume(vsgt[venv.vreturn].px, 4), marume(vsgt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        // Point numbers are added only when vdsp.pnsw is 1; the last argument
                        // differs per list: 1 for vsgt, 2 for vukt, 3 for vkkt, 4 for vpkt.
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vsgt[venv.vreturn].pn, marume(vsgt[venv.vreturn].px, 4),
                                    marume(vsgt[venv.vreturn].py, 4), dClr.Sel_Color, 1);
                        }
                    }
                    break;
                case 56:        // S点入力
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st == 10)
                    {
                        kpnt_disp(g, marume(vsgt[venv.vreturn].px, 4), marume(vsgt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vsgt[venv.vreturn].pn, marume(vsgt[venv.vreturn].px, 4),
                                    marume(vsgt[venv.vreturn].py, 4), dClr.Sel_Color, 1);
                        }
                    }
                    break;
                case 60:        // 浮標点入力
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st >= 10)
                    {
                        kpnt_disp(g, marume(vukt[venv.vreturn].px, 4), marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vukt[venv.vreturn].pn, marume(vukt[venv.vreturn].px, 4),
                                    marume(vukt[venv.vreturn].py, 4), dClr.Sel_Color, 2);
                        }
                    }
                    break;
                case 50:        // 基準点座標ファイル出力
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st >= 10)
                    {
                        kpnt_disp(g, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 3);
                        }
                    }
                    break;
                case 51:        // 基準線/基準点色選択
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st == 10)
                    {
                        kpnt_disp(g, marume(vkkt[venv.vreturn].px, 4), marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vkkt[venv.vreturn].pn, marume(vkkt[venv.vreturn].px, 4),
                                    marume(vkkt[venv.vreturn].py, 4), dClr.Sel_Color, 3);
                        }
                    }
                    break;
                case 52:        // 基礎グリッド
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    // kkga_disp draws in every state; the selection is highlighted only when
                    // vhensyu is 2 and vreturn is non-negative, and vkkg coordinates go in without
                    // marume.
                    kkga_disp(g);
                    if (venv.vhensyu == 2 && venv.vreturn >= 0)
                    {
                        kkgc_disp(g, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                        pntno_disp(g, vkkg[venv.vreturn].pn, vkkg[venv.vreturn].px, vkkg[venv.vreturn].py, dClr.Sel_Color, 0);
                        disp_bsen(g, dClr.Sel_Color);
                    }
                    break;
                case 80:        // 計画点
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    keikak_disp(g);
                    if (img_st >= 10)
                    {
                        kpnt_disp(g, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4),
                                    marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 4);
                        }
                    }
                    break;
                case 81:        // 計画線
                    keikak_disp(g);
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st == 10)
                    {
                        kpnt_disp(g, marume(vpkt[venv.vreturn].px, 4), marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 0);
                        if (vdsp.pnsw == 1)
                        {
                            pntno_disp(g, vpkt[venv.vreturn].pn, marume(vpkt[venv.vreturn].px, 4),
                                    marume(vpkt[venv.vreturn].py, 4), dClr.Sel_Color, 4);
                        }
                    }
                    break;
                case 87:        // 計画点高さ決定
                case 88:        // 計画点高さ決定
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    keikak_disp(g);
                    // Modes 87/88 and 97/98 run the same loop: disp_bsen is called in fuchsia for
                    // each vkkg entry with a positive pn equal to vdsp.kno whose position get_blk
                    // finds in a block.
                    if (vkkg.Count > 0)
                    {
                        for (int i = 0; i < vkkg.Count; i++)
                        {
                            if (vkkg[i].pn > 0 && vdsp.kno == vkkg[i].pn
                                && get_blk(vkkg[i].px, vkkg[i].py) >= 0)
                            {
                                disp_bsen(g, Color.Fuchsia);
                            }
                        }
                    }
                    break;
                case 97:        // H3次メッシュ決定
                case 98:        // H3次元メッシュ決定
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    keikak_disp(g);
                    if (vkkg.Count > 0)
                    {
                        for (int i = 0; i < vkkg.Count; i++)
                        {
                            if (vkkg[i].pn > 0 && vdsp.kno == vkkg[i].pn
                                && get_blk(vkkg[i].px, vkkg[i].py) >= 0)
                            {
                                disp_bsen(g, Color.Fuchsia);
                            }
                        }
                    }
                    break;
                case 10:        // 航空写真計測
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st >= 10)
                    {
                        dfrm_disp(g, venv.vkouku_no, vdfrm[venv.vreturn].px, vdfrm[venv.vreturn].py, 1);
                    }
                    break;
                case 20:        // 高さ段彩図描画
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    // cnt_pltsw 0 or 1 indexes cnt_inf; any other value uses cont2_disp instead.
                    if (cnt_pltsw == 0 || cnt_pltsw == 1)
                    {
                        double ed;
                        string ecm;

                        // 末尾の単位文字を削除
                        ecm = ComboCont.SelectedItem.ToString();
                        // Requires every combo item to end in exactly two unit characters; an item
                        // shorter than two characters makes Substring throw.
                        ecm = ecm.Substring(0, ecm.Length - 2);

                        edt_hk = Convert.ToDouble(ecm);	            // 高さ段彩図		
                        // Rounds down to a multiple of Msh2: edt_hk 25 with Msh2 10 gives
                        // floor(2.5) × 10 = 20; the 1e-7 keeps a quotient such as 30/10 from
                        // falling just below 3.
                        ed = Math.Floor(edt_hk / cnt_inf[cnt_pltsw].Msh2 + 1.0E-7) * cnt_inf[cnt_pltsw].Msh2;
                        cont1_disp1(g, ed, 1);                      // １コマ当たり分割数列計算,高さ段彩枠描画
                    }
                    else
                    {
                        cont2_disp(g);
                    }
                    break;
                case 101:        // 浮標パターン(通常)'
                case 103:        // 浮標パターン(ハイライト)'
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st == 10)
                    {
                        // Every vat entry for vdsp.kno with ck and bk in 0..3 and matching cut
                        // (img_st 10) or cut and bank (img_st 20) is drawn; venv.vreturn is
                        // overwritten for each, so afterwards it holds the last match.
                        for (int i = 0; i < vat.Count; i++)
                        {
                            if (vat[i].k == vdsp.kno)
                            {
                                if (vat[i].ck >= 0 && vat[i].ck <= 3 && vat[i].bk >= 0 && vat[i].bk <= 3)
                                {
                                    if (vat[i].ck == n_cut_kbn && vat[i].cn == n_cut)
                                    {
                                        venv.vreturn = i;
                                        aat_disp(g, 0);
                                    }
                                }
                            }
                        }
                    }
                    else if (img_st == 20)
                    {
                        for (int i = 0; i < vat.Count; i++)
                        {
                            if (vat[i].k == vdsp.kno)
                            {
                                if (vat[i].ck >= 0 && vat[i].ck <= 3 && vat[i].bk >= 0 && vat[i].bk <= 3)
                                {
                                    if (vat[i].ck == n_cut_kbn && vat[i].cn == n_cut
                                        && vat[i].bk == n_bank_kbn && vat[i].bn == n_bank)
                                    {
                                        venv.vreturn = i;
                                        aat_disp(g, 0);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case 102:
                case 104:
                    if (zoom_sw <= 0)
                        pictureBox1.Cursor = Cursors.Default;             // カーソルを元に戻す
                    if (img_st == 10)
                    {
                        // Same selection over vst, further filtered by vdsp.stgrp, drawn with
                        // sst_disp; vreturn again ends on the last match.
                        for (int i = 0; i < vst.Count; i++)
                        {
                            if (vst[i].k == vdsp.kno && vst[i].g == vdsp.stgrp)
                            {
                                if (vst[i].ck >= 0 && vst[i].ck <= 3 && vst[i].bk >= 0 && vst[i].bk <= 3)
                                {
                                    if (vst[i].ck == n_cut_kbn && vst[i].cn == n_cut)
                                    {
                                        venv.vreturn = i;
                                        sst_disp(g, 0);
                                    }
                                }
                            }
                        }
                    }
                    else if (img_st == 20)
                    {
                        for (int i = 0; i < vst.Count; i++)
                        {
                            if (vst[i].k == vdsp.kno && vst[i].g == vdsp.stgrp)
                            {
                                if (vst[i].ck >= 0 && vst[i].ck <= 3 && vst[i].bk >= 0 && vst[i].bk <= 3)
                                {
                                    if (vst[i].ck == n_cut_kbn && vst[i].cn == n_cut
                                        && vst[i].bk == n_bank_kbn && vst[i].bn == n_bank)
                                    {
                                        venv.vreturn = i;
                                        sst_disp(g, 0);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            g.Dispose();                                        // ここまで各画面共通の最後処理
                                                                // 処理後の画面を再表示する
            pictureBox1.Image = (Image)bmp;
        }
    }
}
