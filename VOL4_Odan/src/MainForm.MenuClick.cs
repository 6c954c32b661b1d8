/*
 * Finishes the picture box's drag-to-zoom and pan gestures on mouse release, zooms on the wheel,
 * and handles the main form's menu commands. View changes adjust the scale odsp.scl and the world
 * centre odsp.td/odsp.dl, then redraw. Section commands open modal dialogs that edit the list oDan
 * and the working section PoDan, and set env.vdtch when data changed. Mouse editing (edit_mode
 * 200) and drawing (edit_mode 300) save PoDan into PoDan_Bak on entry. Leaving mouse editing
 * either writes PoDan back into oDan or restores it from that backup. Most handlers end by
 * resetting env.edit_mode and env.mouse_mode to 0, choosing a menu set with MenuDsp and redrawing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace VOL4_Odan
{
	/// <summary>
	/// MainForm の概要の説明です。
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// マウスボタンアップ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// With no view operation pending, the release is ignored; mouse_mode values other than
			// 131, 141 and 151 also fall through every branch below and do nothing.
			if( env.mouse_mode == 0)
			{
				return;
			}
			else if( env.mouse_mode == 131)							// 範囲拡大
			{
				switch( e.Button)
				{
					case MouseButtons.Left:
						{
							Point rcp1, rcp2;
							// Cursor.Position is in screen coordinates and is stored that way in
							// mex/mey; the drag start msx/msy is used directly as a picture-box
							// client point, so the end point is converted to client coordinates
							// before both go through Pixel2X/Pixel2Y.
							rcp2 = Cursor.Position;
							env.mex = rcp2.X;
							env.mey = rcp2.Y;
							rcp1 = new Point( env.msx, env.msy);
							rcp2 = pictureBox1.PointToClient( new Point( env.mex, env.mey));
							double wx1 = Pixel2X(rcp1.X);
							double wy1 = Pixel2Y(rcp1.Y);
							double wx2 = Pixel2X(rcp2.X);
							double wy2 = Pixel2Y(rcp2.Y);
							// A drag thinner than GOSA in world units in either direction is
							// ignored and the mode stays 131, so the user can drag again.
							if( Math.Abs( wx1 - wx2) < GOSA || Math.Abs( wy1 - wy2) < GOSA)
							{
							}
							else
							{
								double wsc1 = odsp.gsx / Math.Abs( wx1 - wx2 + GOSA);
								double wsc2 = odsp.gsy / Math.Abs( wy1 - wy2 + GOSA);
								// The smaller of the two scales is kept so the whole dragged
								// rectangle fits in both directions; e.g. gsx 800, gsy 600 and a
								// 100 × 50 world rectangle give about 8 and 12, so 8 is used and
								// the width fills the view.
								if (wsc1 < wsc2)
									odsp.scl = wsc1;
								else
									odsp.scl = wsc2;
								// The dragged rectangle's world midpoint becomes the new view
								// centre.
								odsp.td = (wx1 + wx2) / 2.0;
								odsp.dl = (wy1 + wy2) / 2.0;
								ScreenDisp();
								// Mode 130 differs from 131, so this handler ignores further
								// releases until the mode becomes 131 again.
								env.mouse_mode = 130;
							}
							break;
						}
					case MouseButtons.Right:		// キャンセル
						{
							AreaInButton.Checked = false;
							this.Cursor = Cursors.Default;
							env.mouse_mode = 0;
							// edit_mode 0–199 restores the normal menus, 200–299 the mouse-edit
							// menus and 300 or more the drawing menus, matching the values 0, 200
							// and 300 set by the mode-entry commands.
							if( env.edit_mode < 200)
							{
								MenuDsp(0);
							}
							else if( env.edit_mode < 300)
							{
								MenuDsp(1);
							}
							else
							{
								MenuDsp(2);
							}
							break;
						}
				}
			}
			else if( env.mouse_mode == 141)							// 範囲縮小
			{
				switch( e.Button)
				{
					case MouseButtons.Left:
						{
							Point rcp1, rcp2;
							rcp2 = Cursor.Position;
							env.mex = rcp2.X;
							env.mey = rcp2.Y;
							rcp1 = new Point( env.msx, env.msy);
							rcp2 = pictureBox1.PointToClient( new Point( env.mex, env.mey));
							// World coordinates of the currently visible area's corners, pixel
							// (0,0) and (gsx,gsy).
							double wx1 = Pixel2X(0);
							double wy1 = Pixel2Y(0);
							double wx2 = Pixel2X(odsp.gsx);
							double wy2 = Pixel2Y(odsp.gsy);
							// Here the drag size is tested in pixels, unlike the zoom-in branch,
							// which tests world units.
							if( Math.Abs( rcp1.X - rcp2.X) < GOSA || Math.Abs( rcp1.Y - rcp2.Y) < GOSA)
							{
							}
							else
							{
								// Scale is the dragged pixel extent per world unit of the current
								// view, so the present view shrinks into the size of the dragged
								// rectangle; the smaller ratio is kept so both directions fit.
								double wsc1 = Math.Abs((rcp1.X - rcp2.X) / (wx1 - wx2 + GOSA));
								double wsc2 = Math.Abs((rcp1.Y - rcp2.Y) / (wy1 - wy2 + GOSA));
								if (wsc1 < wsc2)
									odsp.scl = wsc1;
								else
									odsp.scl = wsc2;
								wx1 = Pixel2X(rcp1.X);
								wy1 = Pixel2Y(rcp1.Y);
								wx2 = Pixel2X(rcp2.X);
								wy2 = Pixel2Y(rcp2.Y);
								// The new centre is the old centre reflected through the
								// rectangle's midpoint; e.g. centre 100 and midpoint 120 give 80,
								// so the view shifts away from where the rectangle was drawn.
								odsp.td = odsp.td * 2.0 - (wx1 + wx2) / 2.0;
								odsp.dl = odsp.dl * 2.0 - (wy1 + wy2) / 2.0;
								ScreenDisp();
								env.mouse_mode = 140;
							}
							break;
						}
					case MouseButtons.Right:		// キャンセル
						{
							AreaOutButton.Checked = false;
							this.Cursor = Cursors.Default;
							env.mouse_mode = 0;
							if( env.edit_mode < 200)
							{
								MenuDsp(0);
							}
							else if( env.edit_mode < 300)
							{
								MenuDsp(1);
							}
							else
							{
								MenuDsp(2);
							}
							break;
						}
				}
			}
			else if( env.mouse_mode == 151)					// 移動
			{
				switch( e.Button)
				{
					case MouseButtons.Left:
						{
							Point rcp1, rcp2;
							rcp2 = Cursor.Position;
							// The hand cursor is kept after the release, signalling that pan mode
							// is still active.
							this.Cursor = pHand;
							env.mex = rcp2.X;
							env.mey = rcp2.Y;
							rcp1 = new Point( env.msx, env.msy);
							rcp2 = pictureBox1.PointToClient( new Point( env.mex, env.mey));
							double wx1 = Pixel2X(rcp1.X);
							double wy1 = Pixel2Y(rcp1.Y);
							double wx2 = Pixel2X(rcp2.X);
							double wy2 = Pixel2Y(rcp2.Y);
							// Adding start minus end moves the world point grabbed at the start
							// under the release point; e.g. start at world x 50 and end at 60
							// lowers td by 10.
							odsp.td = odsp.td + wx1 - wx2;
							odsp.dl = odsp.dl + wy1 - wy2;
							ScreenDisp();
							env.mouse_mode = 150;
							break;
						}
					case MouseButtons.Right:		// キャンセル
						{
							AreaMoveButton.Checked = false;
							this.Cursor = Cursors.Default;
							env.mouse_mode = 0;
							if( env.edit_mode < 200)
							{
								MenuDsp(0);
							}
							else if( env.edit_mode < 300)
							{
								MenuDsp(1);
							}
							else
							{
								MenuDsp(2);
							}
							break;
						}
				}
			}
		}
		
		/// <summary>
		/// マウスホイール
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBox1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( DispMenuItem.Enabled == false)
				return;
			// The world point under the cursor is captured before the scale changes, so the centre
			// can be shifted to keep that point under the cursor.
			double wx1 = Pixel2X(e.X);
			double wy1 = Pixel2Y(e.Y);
			// A Delta of zero takes the enlarge branch.
			if( e.Delta < 0)			// 縮小
			{
				odsp.scl = odsp.scl / 1.1;
				// Distance from the cursor point to the centre grows by the same factor the scale
				// shrinks; e.g. cursor at 10 and centre at 0 give a new centre of 10 − 10 × 1.1 =
				// −1.
				odsp.td = wx1 - (wx1 - odsp.td) * 1.1;
				odsp.dl = wy1 - (wy1 - odsp.dl) * 1.1;
				ScreenDisp();
			}
			else						// 拡大
			{
				odsp.scl = odsp.scl * 1.1;
				odsp.td = wx1 - (wx1 - odsp.td) / 1.1;
				odsp.dl = wy1 - (wy1 - odsp.dl) / 1.1;
				ScreenDisp();
			}
		}

		/// <summary>
		/// 断面追加
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanAddMenuItem_Click(object sender, System.EventArgs e)
		{
			// The selected break line is cleared before the dialog opens.
			ocl.BLinePnt = -1;
			ScreenDisp();
			EditForm ef = new EditForm(this);
			ef.Owner = this;
			ef.EditMode = 1;
			ef.PoDan = new Odan_Dan();
			ef.ShowDialog();
			// A positive EditMode after the dialog closes is taken as acceptance; otherwise oDan
			// is left unchanged.
			if( ef.EditMode > 0)
			{
				oDan.Add( new Odan_Dan( ef.PoDan));
				env.vdtch = 1;
				if( oDan.Count > 0)
				{
					OdanSort( oDan);
					// Sorting can move the new section, so it is found again by name; if several
					// sections share that name, FindIndex returns the first of them.
					ComboBox_Name.SelectedIndex = oDan.FindIndex( delegate(Odan_Dan x) {return x.dname == ef.PoDan.dname;});
					ocl.DanPnt = ComboBox_Name.SelectedIndex;
					PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
					AllDisp();
				}
				else
				{
					ComboBox_Name.Items.Clear();
					ComboBox_Name.SelectedIndex = -1;
					ocl.DanPnt = -1;
				}
			}
			ef.Dispose();
			// Whatever the dialog result, the mouse-edit change flag and both modes are reset and
			// the normal menus restored.
			env.mstch = 0;
			MenuDsp(0);
			env.edit_mode = 0;
			env.mouse_mode = 0;
			ScreenDisp();
		}

		/// <summary>
		/// 断面修正
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanEditMenuItem_Click(object sender, System.EventArgs e)
		{
			if( ocl.DanPnt < 0)
			{
				MessageBox.Show("修正する断面が選択されていません");
				return;
			}
			ocl.BLinePnt = -1;
			ScreenDisp();
			// PoDan is saved so a cancelled dialog can restore it.
			PoDan_Bak = new Odan_Dan(PoDan);
			EditForm ef = new EditForm(this);
			ef.Owner = this;
			ef.EditMode = 2;
			ef.PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
			ef.ShowDialog();
			if( ef.EditMode > 0)
			{
				PoDan = new Odan_Dan(ef.PoDan);
				oDan[ocl.DanPnt] = new Odan_Dan( ef.PoDan);
				env.vdtch = 1;
				if( oDan.Count > 0)
				{
					PoDan = new Odan_Dan(ef.PoDan);
					OdanSort( oDan);
					// The edited section may have moved after sorting, or been renamed, so it is
					// located again by its name from the dialog.
					ComboBox_Name.SelectedIndex = oDan.FindIndex( delegate(Odan_Dan x) {return x.dname == ef.PoDan.dname;});
					ocl.DanPnt = ComboBox_Name.SelectedIndex;
					PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
					AllDisp();
				}
				else
				{
					ComboBox_Name.Items.Clear();
					ComboBox_Name.SelectedIndex = -1;
					ocl.DanPnt = -1;
				}
			}
			else
			{
				// On cancel, only PoDan is restored; oDan was never modified.
				PoDan = new Odan_Dan(PoDan_Bak);
			}
			ef.Dispose();
			env.mstch = 0;
			MenuDsp(0);
			env.edit_mode = 0;
			env.mouse_mode = 0;
			ScreenDisp();
		}

		/// <summary>
		/// 断面削除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanDeleteMenuItem_Click(object sender, System.EventArgs e)
		{
			if( ocl.DanPnt < 0)
			{
				MessageBox.Show("削除する断面が選択されていません");
				return;
			}
			if( MessageBox.Show("現在の断面を削除しますか？","確認",MessageBoxButtons.YesNo)== System.Windows.Forms.DialogResult.No) return;
			oDan.RemoveAt( ocl.DanPnt);
			env.vdtch = 1;
			if( oDan.Count > 0)
			{
				// Removing the last entry leaves the index past the end, so it is clamped; e.g.
				// deleting index 4 of 5 sections leaves 4 entries and the index becomes 3.
				// Otherwise the same index now selects the following section.
				if( ocl.DanPnt >= oDan.Count) 
					ocl.DanPnt = oDan.Count - 1;
				OdanSort( oDan);
				ComboBox_Name.SelectedIndex = ocl.DanPnt;
				PoDan = new Odan_Dan(oDan[ocl.DanPnt]);
				AllDisp();
			}
			else
			{
				ComboBox_Name.Items.Clear();
				ComboBox_Name.SelectedIndex = -1;
				ocl.DanPnt = -1;
			}
		}
		
		/// <summary>
		/// 断面チェック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanCheckMenuItem_Click(object sender, System.EventArgs e)
		{
			if( oDan.Count <= 0)
			{
				MessageBox.Show("修正する断面が存在しません");
				return;
			}
			ocl.BLinePnt = -1;
			ScreenDisp();
			CheckForm cf = new CheckForm();
			cf.Owner = this;
			cf.ReturnMode = 0;
			cf.ShowDialog();
			// A ReturnMode of 1 from the check dialog marks the data as changed.
			if( cf.ReturnMode == 1) env.vdtch = 1;
			cf.Dispose();
			env.mstch = 0;
			MenuDsp(0);
			env.edit_mode = 0;
			env.mouse_mode = 0;
			AllDisp();
		}
		
		/// <summary>
		/// マウスによる編集開始
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MouseModeMenuItem_Click(object sender, System.EventArgs e)
		{
			// Entering mouse-edit mode records the section being edited in CurDanmen; the result
			// is later written back to that index.
			env.edit_mode = 200;
			env.mouse_mode = 0;
			env.mstch = 0;
			env.CurDanmen = ComboBox_Name.SelectedIndex;
			// vds.usw is indexed one below the combo box, since entry 0 of the combo box has no
			// usw slot; a selected layer whose usw value is 0 falls back to entry 0.
			if( ComboBox_Dosou.SelectedIndex > 0)
			{
				if( vds.usw[ComboBox_Dosou.SelectedIndex-1] == 0)
				{
					ComboBox_Dosou.SelectedIndex = 0;
				}
			}
			env.CurLine = ComboBox_Dosou.SelectedIndex;
			// This backup is what the No answer in MouseModeEndMenuItem_Click restores.
			PoDan_Bak = new Odan_Dan(PoDan);
			MenuDsp(1);
			ScreenDisp();
		}

		/// <summary>
		/// 編集点追加
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PointAddMenuItem_Click(object sender, System.EventArgs e)
		{
			// The command is refused when the current line of PoDan has no points; otherwise it
			// only selects mouse_mode 211 and prompts, and the picked point is handled later by
			// the mouse handlers.
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 211;
			StatusLabel.Text = "追加する基準の折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 編集点移動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PointMoveMenuItem_Click(object sender, System.EventArgs e)
		{
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 201;
			StatusLabel.Text = "移動する折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 編集点削除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PointDeleteMenuItem_Click(object sender, System.EventArgs e)
		{
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 221;
			StatusLabel.Text = "削除する折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 垂直点割付
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void VerticalPointMenuItem_Click(object sender, System.EventArgs e)
		{
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 231;
			StatusLabel.Text = "他の断面に擦り付ける折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 交線割付
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CrossPointMenuItem_Click(object sender, System.EventArgs e)
		{
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 241;
			StatusLabel.Text = "他の断面に擦り付ける線分をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 断面範囲コピー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanCopyMenuItem_Click(object sender, System.EventArgs e)
		{
			if(PoDan.lh[env.CurLine].Count <= 0) return;
			env.mouse_mode = 251;
			StatusLabel.Text = "他の断面に擦り付ける範囲の始点をマウス(左)で指定してください。マウス(右)：取り消し";
		}

		/// <summary>
		/// 編集終了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MouseModeEndMenuItem_Click(object sender, System.EventArgs e)
		{
			// mstch is nonzero when mouse edits were made; with none, the mode ends without
			// asking.
			if(env.mstch > 0)
			{
				DialogResult result = MessageBox.Show("マウス編集が行われました。編集内容を有効にしますか？","", MessageBoxButtons.YesNoCancel);
				if (result == System.Windows.Forms.DialogResult.Cancel)
				{
					// Cancel leaves the mouse-edit mode and PoDan exactly as they were.
					return;
				}
				else if (result == System.Windows.Forms.DialogResult.Yes)
				{
					// The edited section is written to the index recorded on entry, not to the
					// current combo box selection.
					oDan[env.CurDanmen] = new Odan_Dan( PoDan);
					env.vdtch = 1;
				}
				else
				{
					PoDan = new Odan_Dan(PoDan_Bak);
				}
			}
			env.mstch = 0;
			MenuDsp(0);
			env.edit_mode = 0;
			env.mouse_mode = 0;
			ScreenDisp();
		}
		
		/// <summary>
		/// 作図機能開始
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DrawModeMenuItem_Click(object sender, System.EventArgs e)
		{
			env.edit_mode = 300;
			env.mouse_mode = 0;
			env.mstch = 0;
			env.CurDanmen = ComboBox_Name.SelectedIndex;
			// The drawing mode saves PoDan as well.
			PoDan_Bak = new Odan_Dan(PoDan);
			MenuDsp(2);
			ScreenDisp();
		}

		/// <summary>
		/// 作図条件設定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DrawJokenMenuItem_Click(object sender, System.EventArgs e)
		{
			DrawForm df = new DrawForm();
			df.ozm = ozm;							// 作図定義
			df.Owner = this;
			df.ShowDialog();
			// ozm is replaced from the dialog only when it reports a change.
			if( df.ValueChange != 0)
			{
				ozm = df.ozm;
				env.vdtch = 1;
			}
			df.Dispose();
			ScreenDisp();
		}

		/// <summary>
		/// 表示枠移動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DrawWakuMenuItem_Click(object sender, System.EventArgs e)
		{
			// Both cursor positions are read before the menu change and redraw; their difference
			// is the screen offset of the picture box's client origin.
			Point pf = pictureBox1.PointToClient(Cursor.Position);						// フォーム位置
			Point pw = Cursor.Position;													// 画面位置
			MenuDsp(3);
			env.mouse_mode = 301;
			ScreenDisp();
			StatusLabel.Text = "作図枠を移動しマウス(左)で確定してください。マウス(右):取り消し";
			this.Refresh();
			wf = new WakuForm();
			wf.PoDan = new Odan_Dan(PoDan);
			wf.ocal = ocal;
			wf.ozm = ozm;
			wf.odsp = odsp;
			wf.vds = vds;
			wf.Owner = this;
			wf.MouseMove += pictureBox1_MouseMove; wf.MouseDown += pictureBox1_MouseDown;	// WM_NCHITTEST の効かない Mono でも枠の窓のマウスを描画域へ
			wf.Show();
			int xx1 = X2Pixel(ozm.WakuX);	// 枠左上座標伏字
			int yy1 = Y2Pixel(ozm.WakuY);	// 枠左上座標伏字
			// Adding that offset turns the frame's client pixel into a screen position; e.g. pf
			// (100,50), pw (400,300) and xx1 200 give xx2 500.
			int xx2 = xx1 - pf.X + pw.X;	// 枠左上座標
			int yy2 = yy1 - pf.Y + pw.Y;	// 枠左上座標
			// The frame window is centred on the frame's top-left corner. wf is kept in a field
			// and shown modelessly, so mouse handling continues while it is open.
			wf.Location = new Point( xx2 - wf.Width/2, yy2 - wf.Height/2);
		}
		
		/// <summary>
		/// 印刷
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanDrawMenuItem_Click(object sender, System.EventArgs e)
		{
			// When check_key fails, the drawing menus are restored and nothing is produced.
			if( Protect.check_key(0) == false)
			{
				MenuDsp(2);
				return;
			}
			StatusLabel.Text = "横断図作図データを作成中です。";
			this.Refresh();

			string pltname = Path.Combine(env.vpath, "OdanZumen.PLT");
			if( ZumenDraw(pltname) == true)
			{
				// The path is quoted so a folder name containing spaces reaches ViewPLT.exe as a
				// single argument.
				PStart("ViewPLT.exe", "\"" + pltname + "\"");
			}
			// The plot file is deleted once PStart returns, and also when ZumenDraw fails.
			if( File.Exists( pltname) == true) File.Delete( pltname);
		}
		
		/// <summary>
		/// 作図終了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanDrawEndMenuItem_Click(object sender, System.EventArgs e)
		{
			// Ending drawing mode leaves PoDan as it is; PoDan_Bak is not used here.
			env.mstch = 0;
			MenuDsp(0);
			env.edit_mode = 0;
			env.mouse_mode = 0;
			ScreenDisp();
		}
		#region 設定
		
		/// <summary>
		/// 競合設定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetDosouMenuItem_Click(object sender, System.EventArgs e)
		{
			DosoForm df = new DosoForm();
			df.ValueChange = 0;	
			df.Owner = this;
			df.ShowDialog();
			// Only the change flag is read back; whatever the dialog edits is not copied into this
			// form here.
			if( df.ValueChange != 0)
			{
				env.vdtch = 1;
			}
			df.Dispose();
			ScreenDisp();
		}

		/// <summary>
		/// 表示色設定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetDispMenuItem_Click(object sender, System.EventArgs e)
		{
			ColorForm cf = new ColorForm();
			cf.ValueChange = 0;		// 値更新フラグ
			cf.Owner = this;
			cf.ShowDialog();
			if( cf.ValueChange != 0)
			{
				env.vdtch = 1;
			}
			cf.Dispose();
			ScreenDisp();
		}
		
		/// <summary>
		/// デ－タ変換
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataConvMenuItem_Click(object sender, System.EventArgs e)
		{
			if( Protect.check_key(0) == false)
			{
				MenuDsp(0);
				return;
			}
			DataConvForm df = new DataConvForm();
			df.ValueChange = 0;		// 値更新フラグ
			df.env = env;			// 環境設定
			df.ocal = ocal;		// 計算定義
			df.Owner = this;
			df.ShowDialog();
			// env is taken back from the dialog whether or not ValueChange is set, and vdtch is
			// then set on that returned env.
			env = df.env;
			if( df.ValueChange != 0)
			{
				env.vdtch = 1;
			}
			df.Dispose();
			ScreenDisp();
		}

		/// <summary>
		/// 印刷出力
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PrintSheetMenuItem_Click(object sender, System.EventArgs e)
		{
			if( Protect.check_key(0) == false)
			{
				MenuDsp(0);
				return;
			}
			DanPrintForm df = new DanPrintForm();
			df.ValueChange = 0;		// 値更新フラグ
			df.env = env;			// 環境設定
			df.ocal = ocal;		// 計算定義
			df.vds = vds;
			df.Owner = this;
			df.ShowDialog();
			// The print dialog is not disposed after it closes, unlike the other dialogs in this
			// file.
			if( df.ValueChange != 0)
			{
				env.vdtch = 1;
			}
			ScreenDisp();
		}

		/// <summary>
		/// 拡張出力
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExcelSheetMenuItem_Click(object sender, System.EventArgs e)
		{
			if( Protect.check_key(0) == false)
			{
				MenuDsp(0);
				return;
			}
			DanExcelForm df = new DanExcelForm();
			df.ValueChange = 0;		// 値更新フラグ
			df.env = env;			// 環境設定
			df.ocal = ocal;		// 計算定義
			df.vds = vds;
			df.Owner = this;
			df.ShowDialog();
			if( df.ValueChange != 0)
			{
				env.vdtch = 1;
			}
			df.Dispose();
			ScreenDisp();
		}

		#endregion

		/// <summary>
		/// 操作説明
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ManualMenuItem_Click(object sender, EventArgs e)
		{
			// Any pending view operation is cancelled before the manual opens.
			env.mouse_mode = 0;
            // The PDF is opened with the shell's Open verb from the data folder env.vpath.
            string strPath = Path.Combine(env.vpath, "操作説明－平均断面法.pdf");
            Process p = new Process();
            try
            {
                p.StartInfo.FileName = strPath;
                p.StartInfo.Verb = "Open";
                p.Start();
            }
            catch
            {
                MessageBox.Show("PDFファイルを開けません。","PDF");
            }
		}

		/// <summary>
		/// ヘルプバージョン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void VersionMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm AboutDlg = new AboutForm();
			AboutDlg.AppVersion = Protect.aecpro.AppVersion;
			AboutDlg.SerialNum = Protect.aecpro.SerialNum;
			AboutDlg.ShowDialog();
			AboutDlg.Dispose();

			// When the section list is empty, a full AllDisp redraw runs instead of ScreenDisp.
			if( ComboBox_Name.Items.Count > 0)
			{
				ScreenDisp();
			}
			else
			{
				AllDisp();
			}
		}
		/// <summary>
		/// Designer components are released only on an explicit dispose; the base form is disposed
		/// in either case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
