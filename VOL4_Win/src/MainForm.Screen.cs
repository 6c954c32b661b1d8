/*
 * Grid hit-testing, height interpolation, free-slot lookup, centre-point validation and repainting
 * of pictureBox1 for the main form. all_disp fits the view to the data and screen_zoom changes it
 * from a mouse rectangle or drag. Both write the shared view state (vcentx, vcenty, vdsp.scl,
 * screen_flag, snapshot_flag) and then call screen_disp or screen_disp2. Those rebuild vsizex,
 * vxmin and the other extents from that state and paint the layers in a fixed order. InitDisp has
 * to run first, because the other painters cast pictureBox1.Image to Bitmap and draw into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO.Compression;
using System.Drawing.Printing;
using System.Drawing.Imaging;


namespace VOL4_Win {
	public partial class MainForm : Form {
		#region メソッド
		/// <summary>
		/// Returns the index of the vdfrm entry with pn &gt; 0 whose rounded cell equals the cell
		/// of (gmx, gmy), or -1 if there is none. Rounding depends on parity: with an even icnt,
		/// ixx = 2.3 gives Ceiling(1.8) = 2, and with an odd icnt it gives Ceiling(2.3) = 3.
		/// </summary>
		private int chk_drw(double gmx, double gmy) {
			int chktno = -1;
			double ixx = 0;
			double jyy = 0;

			// 座標からフレーム番号を取得
			chktno = -1;
			xy_to_ms(gmx, gmy, out ixx, out jyy);
			// With calsw == 1 both the query point and each frame point are shifted by half a cell
			// before rounding, so the two are always compared on the same footing.
			if (vdc.calsw == 1) {
				ixx -=  0.5;
				jyy -= 0.5;
			}
			int tmpi;
			if (vdenv.icnt % 2 == 0) {
				tmpi = (int)Math.Ceiling(ixx - 0.5);
			}
			else {
				tmpi = (int)Math.Ceiling(ixx);
			}
			int tmpj;
			if (vdenv.jcnt % 2 == 0) {
				tmpj = (int)Math.Ceiling(jyy - 0.5);
			}
			else {
				tmpj = (int)Math.Ceiling(jyy);
			}
			// There is no break, so when several frames share the cell, the last matching index is
			// returned.
			for (int i = 0; i < vdfrm.Count; i++) {
				if (vdfrm[i].pn > 0) {
					xy_to_ms(vdfrm[i].px, vdfrm[i].py, out ixx, out jyy);
					if (vdc.calsw == 1) {
						ixx -=  0.5;
						jyy -= 0.5;
					}
					int tmpi2;
					if (vdenv.icnt % 2 == 0) {
						tmpi2 = (int)Math.Ceiling(ixx - 0.5);
					}
					else {
						tmpi2 = (int)Math.Ceiling(ixx);
					}
					int tmpj2;
					if (vdenv.jcnt % 2 == 0) {
						tmpj2 = (int)Math.Ceiling(jyy - 0.5);
					}
					else {
						tmpj2 = (int)Math.Ceiling(jyy);
					}
					if (tmpi == tmpi2 && tmpj == tmpj2) {
						chktno = i;
					}
				}
			}
			return chktno;
		}
		/// <summary>
		/// Returns the index of the vsgl segment nearest to (kx, ky) that lies strictly closer than
		/// gs, or -1 if there is none. The search radius shrinks to each new best distance, so
		/// later candidates must beat it.
		/// </summary>
		private int sels_sen(double kx, double ky, double gs) {
			int ln = -1;
			double chkdst = gs;
			// Squared distances are compared so that a square root is only taken when a new best
			// segment is found.
			double chkdst2 = chkdst * chkdst;
			for (int i = 0; i < vsgl.Count; i++) {
				// Entries with ln <= 0 and zero-length segments (same start and end index) are
				// skipped.
				if (vsgl[i].ln > 0 && vsgl[i].ls != vsgl[i].le) {
					// Endpoints are rounded with marume(..., 4) and translated so that the query
					// point becomes the origin, which lets jcal_asi be called with (0, 0).
					double dx1 = marume(vsgt[vsgl[i].ls].px, 4) - kx;
					double dy1 = marume(vsgt[vsgl[i].ls].py, 4) - ky;
					double dx2 = marume(vsgt[vsgl[i].le].px, 4) - kx;
					double dy2 = marume(vsgt[vsgl[i].le].py, 4) - ky;
					// Cheap rejection: if both endpoints lie beyond the current radius on the same
					// side in x or in y, no point of the segment can be within range.
					if (dx1 > chkdst && dx2 > chkdst ||
						dx1 < -chkdst && dx2 < -chkdst ||
						dy1 > chkdst && dy2 > chkdst ||
						dy1 < -chkdst && dy2 < -chkdst) {
						continue;
					}
					double dst2 = 0;
					double ycp = 0;
					double xcp = 0;
					// 線分と平面
					if (jcal_asi(dx1, dy1, dx2, dy2, 0, 0, out xcp, out ycp) == 0) { 
						dst2 = xcp * xcp + ycp * ycp;
						// The comparison is strict, so on equal distances the earlier segment is
						// kept.
						if (dst2 < chkdst2) {
							ln = i;
							chkdst = Math.Sqrt(dst2);
							chkdst2 = dst2;
						}
					}
				}
			}
			return ln;
		}
		/// <summary>
		/// Interpolates a height at (x, y) from the four nodes around the cell that contains it.
		/// Each node is weighted by the |dx·dy| area between the point and the diagonally opposite
		/// node, so nearer nodes count more. For example, an opposite corner 3 by 3 away gives
		/// weight 9, and one 1 by 1 away gives weight 1.
		/// </summary>
		private double get_height(double x, double y) {
			double ixx, jyy, isx, isy;
			int iixx, jjyy;
			double sai, wk, sumsai, sumsrnk;
			int summs;
			khdata dk = new khdata();

			//assert gx, gy in the screen
			xy_to_ms(x, y, out ixx, out jyy);
			// Floor picks the lower node (n, m) of the cell; the other three nodes are offsets of
			// +1.
			iixx = (int)Math.Floor(ixx);
			jjyy = (int)Math.Floor(jyy);

			sumsai = 0;
			sumsrnk = 0;
			summs = 0;
			//(n, m)
			if (get_kh(iixx, jjyy, out dk) >= 0) {
				summs++;
				ms_to_xy(iixx + 1, jjyy + 1, out isx, out isy);
				sai = Math.Abs((isx - x) * (isy - y));
				sumsai += sai;
				// kbsw selects the value: 1 uses h[1], 2 uses h[0], and any other value averages
				// the two. The same rule repeats for all four nodes.
				if (vdc.kbsw == 1) {
					sumsrnk += sai * dk.h[1];
				}
				else if (vdc.kbsw == 2) {
					sumsrnk += sai * dk.h[0];
				}
				else {
					sumsrnk += sai * (dk.h[0] + dk.h[1]) / 2;
				}
			}

			//(n+1, m)
			if (get_kh(iixx + 1, jjyy, out dk) >= 0) {
				summs++;
				ms_to_xy(iixx, jjyy + 1, out isx, out isy);
				sai = Math.Abs((isx - x) * (isy - y));
				sumsai += sai;
				if (vdc.kbsw == 1) {
					sumsrnk += sai * dk.h[1];
				}
				else if (vdc.kbsw == 2) {
					sumsrnk += sai * dk.h[0];
				}
				else {
					sumsrnk += sai * (dk.h[0] + dk.h[1]) / 2;
				}
			}

			//(n, m+1)
			if (get_kh(iixx, jjyy + 1, out dk) >= 0) {
				summs++;
				ms_to_xy(iixx + 1, jjyy, out isx, out isy);
				sai = Math.Abs((isx - x) * (isy - y));
				sumsai += sai;
				if (vdc.kbsw == 1) {
					sumsrnk += sai * dk.h[1];
				}
				else if (vdc.kbsw == 2) {
					sumsrnk += sai * dk.h[0];
				}
				else {
					sumsrnk += sai * (dk.h[0] + dk.h[1]) / 2;
				}
			}

			//(n+1, m+1)
			if (get_kh(iixx + 1, jjyy + 1, out dk) >= 0) {
				summs++;
				ms_to_xy(iixx, jjyy, out isx, out isy);
				sai = Math.Abs((isx - x) * (isy - y));
				sumsai += sai;
				if (vdc.kbsw == 1) {
					sumsrnk += sai * dk.h[1];
				}
				else if (vdc.kbsw == 2) {
					sumsrnk += sai * dk.h[0];
				}
				else {
					sumsrnk += sai * (dk.h[0] + dk.h[1]) / 2;
				}
			}

			//assert sumsai > 0
			if (summs > 0 && sumsai > GOSA) {
				return sumsrnk / sumsai;
			}
			return 0;
		}
		/// <summary>
		/// Returns the first vsgt index with pn &lt;= 0, a slot free for reuse, or -1 if the list
		/// is empty or fully used.
		/// </summary>
		public int syogaip_chk() {
			int ig = -1;
			for (int i = 0; i < vsgt.Count; i++) {
				if (vsgt[i].pn <= 0) {
					ig = i;
					break;
				}
			}
			return ig;
		}
		/// <summary>
		/// Same first-free-slot search as syogaip_chk, over vukt.
		/// </summary>
		public int ukaip_chk() {
			int ig = -1;
			for (int i = 0; i < vukt.Count; i++) {
				if (vukt[i].pn <= 0) {
					ig = i;
					break;
				}
			}
			return ig;
		}
		/// <summary>
		/// Same search over vkkt.
		/// </summary>
		public int kyokaip_chk() {
			int ig = -1;
			for (int i = 0; i < vkkt.Count; i++) {
				if (vkkt[i].pn <= 0) {
					ig = i;
					break;
				}
			}
			return ig;
		}
		/// <summary>
		/// Same search over vpkt.
		/// </summary>
		public int keikakp_chk() {
			int ig = -1;
			for (int i = 0; i < vpkt.Count; i++) {
				if (vpkt[i].pn <= 0) {
					ig = i;
					break;
				}
			}
			return ig;
		}
		/// <summary>
		/// Checks every vkkg centre point and offers to delete the bad ones. An entry is bad if
		/// get_blk is negative, if gai has fewer than 4 points, or if chk_naigai reports it outside
		/// the gai outline. Returns false only after a deletion; it returns true when all are valid
		/// or the user declines.
		/// </summary>
		public bool kouku_chk() {
			List<int> cno = new List<int>();
			string strs = "";
			if (vkkg.Count == 0) {
				return true;
			}
			for (int i = 0; i < vkkg.Count; i++) {
				// 工区中心点位置が境界線内部か
				if (get_blk(vkkg[i].px, vkkg[i].py) < 0) {
					cno.Add(i);
				}
				else {
					if (gai.Count < 4) {
						cno.Add(i);
					}
					else {
						// The arrays hold one slot more than gai.Count, and only the first
						// gai.Count slots are filled.
						double[] xxt = new double[gai.Count + 1];
						double[] yyt = new double[gai.Count + 1];
						for (int k = 0; k < gai.Count; k++) {
							double xt = 0;
							double yt = 0;
							xy_to_mt(gai[k].px, gai[k].py, out xt, out yt);
							xxt[k] = xt;
							yyt[k] = yt;
						}
						// The gai outline and each centre are passed through xy_to_mt, so both are
						// compared in the same coordinates. The lr result is handed to chk_naigai
						// together with the outline.
						int lr = chk_Left_Right(xxt, yyt, gai.Count);

						double xx = 0;
						double yy = 0;
						xy_to_mt(vkkg[i].px, vkkg[i].py, out xx, out yy);
						if (chk_naigai(xx, yy, xxt, yyt, gai.Count, lr) != 0) {
							cno.Add(i);
						}
					}
				}
			}
			if (cno.Count > 0) {
				for (int i = 0; i < cno.Count; i++) {
					// The prompt lists the pn of each flagged entry, comma-separated, and shows
					// repeated numbers as often as they occur.
					strs = strs + vkkg[cno[i]].pn.ToString();
					if (i < cno.Count - 1) {
						strs = strs + ",";
					}
				}
				if (MsgBoxYN("工区中心点が正しく配置されていないか、工区境界線が正しく結線されていません\n工区中心点を削除しますか？(対象工区：" + strs + ")")) {
					venv.vdtch = 1;
					for (int i = 0; i < cno.Count; i++) {
						// cno is ascending, so subtracting i accounts for earlier removals. For
						// example, cno {1, 3} removes 1 and then 3 - 1 = 2, which is the former
						// index 3.
						vkkg.RemoveAt(cno[i] - i);

						// 工区番号表示
						ComboKouku.Items.Clear();
						ComboKouku.Items.Add("全体");
						ComboKouku.SelectedIndex = 0;
						int kno2 = 1;
						for (int i2 = 0; i2 < vkkg.Count; i2++) {
							if (vkkg[i2].pn > 0) {
								int i3;
								for (i3 = 0; i3 < i2; i3++) {
									if (vkkg[i2].pn == vkkg[i3].pn) {
										break;
									}
								}
								// i3 reaching i2 means no earlier entry had this pn, so each
								// number is added only once.
								if (i3 == i2) {
									ComboKouku.Items.Add(vkkg[i2].pn.ToString());
									if (vdsp.kno == vkkg[i2].pn) {
										ComboKouku.SelectedIndex = kno2;
									}
									kno2++;
								}
							}
						}
						// If the selected number was removed, the selection falls back to index 0
						// and vdsp.kno is reset to 0.
						if (ComboKouku.SelectedIndex == 0) {
							vdsp.kno = 0;
						}
					}
					return false;
				}
				else {
					return true;
				}
			}
			return true;
		}
		/// <summary>
		/// Replaces the picture box image with a new black bitmap of the current box size.
		/// screen_disp, screen_disp2 and ClearDisp draw into this bitmap and never allocate their
		/// own.
		/// </summary>
		public bool InitDisp() {
			// 背景をクリア
			Bitmap img = new Bitmap(pictureBox1.Width, pictureBox1.Height);
			Graphics g = Graphics.FromImage(img);
			g.FillRectangle(Brushes.Black,
				0, 0, pictureBox1.Width, pictureBox1.Height);
			g.Dispose();
			pictureBox1.Image = img;

			return true;
		}
		/// <summary>
		/// Reuses the existing image rather than allocating one. The fill uses the box size, so the
		/// bitmap is not resized if the box has changed.
		/// </summary>
		public bool ClearDisp() {
			Bitmap img = (Bitmap)pictureBox1.Image;
			Graphics g = Graphics.FromImage(img);
			g.FillRectangle(Brushes.Black,
				0, 0, pictureBox1.Width, pictureBox1.Height);
			g.Dispose();
			pictureBox1.Image = img;

			return true;
		}
		/// <summary>
		/// Fits the view to the data, then sets venv.bscl, which screen_zoom later uses as the base
		/// for its zoom limits.
		/// </summary>
		public int all_disp() {
			dsizex = pictureBox1.Width;  //描画領域のサイズ
			dsizey = pictureBox1.Height;
			dcentx = dsizex / 2;          //描画領域の中心点
			dcenty = dsizey / 2;

			// 表示範囲取得
			int sw = 1;
			int imax, imin, jmax, jmin;
			double ixmax, iymax, ixmin, iymin;
			double isy1, isy2;
			double isx1, isx2;
			double xmax2, xmin2, ymax, ymin;
			double axmax2, axmin2, aymax, aymin;

			//格子点
			if (!area_kh(out imax, out imin, out jmax, out jmin)) {
				//対象点
				if (!area_xy(out xmax2, out xmin2, out ymax, out ymin)) {
					sw = -1;
				}
				else {
					xy_to_ms(xmax2, xmin2, out axmax2, out axmin2);
					xy_to_ms(ymax, ymin, out aymax, out aymin);
					// The bounds are padded by one index on each side so that edge data is not
					// drawn on the border.
					imax = (int)Math.Max(aymax, axmax2) + 1;
					imin = (int)Math.Min(aymax, axmax2) - 1;
					jmax = (int)Math.Max(aymin, axmin2) + 1;
					jmin = (int)Math.Min(aymin, axmin2) - 1;
				}
			}
			else {
				// When both ranges exist, the index range is widened to also cover the area_xy
				// extent, again with one index of margin.
				if (area_xy(out xmax2, out xmin2, out ymax, out ymin)) {
					xy_to_ms(xmax2, xmin2, out axmax2, out axmin2);
					xy_to_ms(ymax, ymin, out aymax, out aymin);
					if (imax < aymax) {
						imax = (int)aymax + 1;
					}
					if (imax < axmax2) {
						imax = (int)axmax2 + 1;
					}
					if (imin > aymax) {
						imin = (int)aymax - 1;
					}
					if (imin > axmax2) {
						imin = (int)axmax2 - 1;
					}
					if (jmax < aymin) {
						jmax = (int)aymin + 1;
					}
					if (jmax < axmin2) {
						jmax = (int)axmin2 + 1;
					}
					if (jmin > aymin) {
						jmin = (int)aymin - 1;
					}
					if (jmin > axmin2) {
						jmin = (int)axmin2 - 1;
					}
				}
			}
			// With nothing to show, the view is centred on 0, 0 with a scale of 1.
			if (sw < 0) {
				vcentx = 0;
				vcenty = 0;
				vdsp.scl = 1;
			}
			else {
				ms_to_xy(imax, jmax, out vxmax, out vymax);
				ms_to_xy(imin, jmin, out vxmin, out vymin);

				//仮想座標
				xy_to_vh(vxmax, vymax, out isx1, out isy1);
				xy_to_vh(vxmin, vymin, out isx2, out isy2);
				vsizex = Math.Abs(isy1 - isy2);
				vsizey = Math.Abs(isx1 - isx2);
				vcentx = (vxmax + vxmin) / 2.0;
				vcenty = (vymax + vymin) / 2.0;
				//仮想座標における仮想最大最小座標
				double tmpkg1 = vsizex / dsizex;
				double tmpkg2 = vsizey / dsizey;
				if (tmpkg1 > tmpkg2) {
					vdsp.scl = tmpkg1 * 1.1;
				}
				else {
					vdsp.scl = tmpkg2 * 1.1;
				}
				// The scale never goes below 0.01.
				if (vdsp.scl < 0.01) {
					vdsp.scl = 0.01;
				}
			}
			venv.bscl = vdsp.scl;
			// When zsw is 1 or 2, the box width maps to the x extent; otherwise width and height
			// are swapped.
			if (vdz.zsw == 1 || vdz.zsw == 2) {
				vsizex = dsizex * vdsp.scl;
				vsizey = dsizey * vdsp.scl;
			}
			else {
				vsizex = dsizey * vdsp.scl;
				vsizey = dsizex * vdsp.scl;
			}
			vxmax = vcentx + vsizex / 2.0;
			vxmin = vcentx - vsizex / 2.0;
			vymax = vcenty + vsizey / 2.0;
			vymin = vcenty - vsizey / 2.0;

			//図面範囲における縮小率
			if (venv.vpic_sw != -1) {
				snapshot_flag = 1;
			}
			screen_flag = 1;
			screen_disp();

			return 0;
		}
		public int screen_disp() {
			System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
			sw.Start();

			// Nothing is drawn once end_switch is 1.
			if (venv.end_switch == 1) {
				return 0;
			}
			// The cursor is saved so that it can be restored after wait cursors are shown during
			// drawing.
			pCursor = pictureBox1.Cursor;
			dsizex = pictureBox1.Width;   //画面領域のサイズ
			dsizey = pictureBox1.Height;
			dcentx = dsizex / 2;          //画面領域の中心点
			dcenty = dsizey / 2;

			//再描画
			//仮想最大最小座標の取得
			if (vdz.zsw == 1 || vdz.zsw == 2) {
				vsizex = dsizex * vdsp.scl;
				vsizey = dsizey * vdsp.scl;
			}
			else {
				vsizex = dsizey * vdsp.scl;
				vsizey = dsizex * vdsp.scl;
			}
			vxmax = vcentx + vsizex / 2.0;
			vxmin = vcentx - vsizex / 2.0;
			vymax = vcenty + vsizey / 2.0;
			vymin = vcenty - vsizey / 2.0;
			
			Bitmap mImg = (Bitmap)pictureBox1.Image;
			Graphics g = Graphics.FromImage(mImg);
			// A full background repaint happens when there is no buffer or when screen_flag is
			// set. Otherwise buffer_bitmap is copied in at the origin.
			if (buffer_graphics == null || screen_flag == 1) {
				pictureBox1.Cursor = Cursors.WaitCursor;
				grid_disp(g);					//背景表示
				if (vdsp2.kksw != 0) {
					genkyoDXF_disp(g, 1);
				}
				if (vdsp2.ggsw != 0) {
					genkyoDXF_disp(g, 0);
				}
				screen_flag = 0;
			}
			else {
				//修正No.24 スクリーンバッファから表示
				g.DrawImage(buffer_bitmap, 0, 0);
			}
			// snapshot_save runs after the background and DXF layers and before any overlay below
			// is drawn.
			if (snapshot_flag == 1) {
				pictureBox1.Image = mImg;
				snapshot_save();
				snapshot_flag = 0;
			}

			// The layers are painted in this order, so each later layer draws over the earlier
			// ones.
			memori_disp(g);					//メモリ表示
			if (vdsp.khsw == 1) {
				koshi_disp(g); //格子点
			}
			if (vdsp.mvsw != 0) {
				meshv_disp(g, 0);				//メッシュ v
			}
			if (vdsp.mvvsw != 0) {
				meshv_disp(g, 1);				//メッシュ vv
			}
			if (vdsp.mtsw != 0) {
				mesht_disp(g);					//メッシュ t
			}
			if (vdsp.bvsw != 0) {
				blockv_disp(g, 0);				//ブロック v
			}
			if (vdsp.bvvsw != 0) {
				blockvv_disp(g);				//ブロック vv
			}
			if (vdsp.btsw != 0) {
				blockt_disp(g);					//ブロック t
			}
			if (vdsp.atsw != 0) {
				at_disp(g);
			}
			if (vdsp.stsw != 0) {
				st_disp(g);
			}
			// cont2_disp is used when cnt_pltsw is 2, and cont1_disp otherwise. The form shows a
			// wait cursor only when contmsgsw is 0.
			if (vdsp.c != 0) {						//コンター
				if (cnt_pltsw != 2) {
					if (contmsgsw == 0) {
						this.Cursor = Cursors.WaitCursor;
					}
					cont1_disp(g);
				}
				else {
					if (contmsgsw == 0) {
						this.Cursor = Cursors.WaitCursor;
					}
					cont2_disp(g);
				}
				if (contmsgsw == 0) {
					this.Cursor = Cursors.Default;
				}
			}
			if (vdsp.kkline == 1) {
				kyokai_disp(g);				// 工区中心線表示
			}
			if (vdsp.pkline == 1) {
				keikak_disp(g);				// 舗装中心線表示
			}
			if (vdsp.sgline == 1) {
				syogai_disp(g);				//障害物表示
			}
			if (vdsp.ukpnt == 1) {
				ukai_disp(g);
			}
			if (vdsp.drwfrm == 1) {
				dfra_disp(g);
			}
			g.Dispose();
			pictureBox1.Image = mImg;

			pictureBox1.Cursor = pCursor;
			return 0;
		}
		/// <summary>
		/// Variant used for panning. Unlike screen_disp, it always calls grid_disp first, draws the
		/// buffer at the ssxmin, ssymin offset, keeps the pointer when zoom_sw is 3, and writes the
		/// drawing time to the console.
		/// </summary>
		public int screen_disp2() {
			System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
			sw.Start();

			if (venv.end_switch == 1) {
				return 0;
			}
			pCursor = pictureBox1.Cursor;
			dsizex = pictureBox1.Width;   //画面領域のサイズ
			dsizey = pictureBox1.Height;
			dcentx = dsizex / 2;          //画面領域の中心点
			dcenty = dsizey / 2;

			//再描画
			//仮想最大最小座標の取得
			if (vdz.zsw == 1 || vdz.zsw == 2) {
				vsizex = dsizex * vdsp.scl;
				vsizey = dsizey * vdsp.scl;
			}
			else {
				vsizex = dsizey * vdsp.scl;
				vsizey = dsizex * vdsp.scl;
			}
			vxmax = vcentx + vsizex / 2.0;
			vxmin = vcentx - vsizex / 2.0;
			vymax = vcenty + vsizey / 2.0;
			vymin = vcenty - vsizey / 2.0;

			Bitmap img = (Bitmap)pictureBox1.Image;
			Graphics g = Graphics.FromImage(img);
			// Erasing before drawing the shifted buffer leaves the uncovered strip in the erase
			// colour rather than showing stale pixels.
			grid_disp(g);					//背景表示
			if (buffer_graphics == null || screen_flag == 1) {
				if (zoom_sw == 3) {
					pictureBox1.Cursor = pCursor;
				}
				else {
					pictureBox1.Cursor = Cursors.WaitCursor;
				}
				if (vdsp2.kksw != 0) {
					genkyoDXF_disp(g, 1);
				}
				if (vdsp2.ggsw != 0) {
					genkyoDXF_disp(g, 0);
				}
				screen_flag = 0;
			}
			else {
				//修正No.24 スクリーンバッファから表示
				g.DrawImage(buffer_bitmap, ssxmin, ssymin);
			}
			if (snapshot_flag == 1) {
				pictureBox1.Image = img;
				snapshot_save();
				snapshot_flag = 0;
			}

			memori_disp(g);					//メモリ表示
			if (vdsp.khsw == 1) {
				koshi_disp(g); //格子点
			}
			if (vdsp.mvsw != 0) {
				meshv_disp(g, 0);				//メッシュ v
			}
			if (vdsp.mvvsw != 0) {
				meshv_disp(g, 1);				//メッシュ vv
			}
			if (vdsp.mtsw != 0) {
				mesht_disp(g);					//メッシュ t
			}
			if (vdsp.bvsw != 0) {
				blockv_disp(g, 0);				//ブロック v
			}
			if (vdsp.bvvsw != 0) {
				blockvv_disp(g);				//ブロック vv
			}
			if (vdsp.btsw != 0) {
				blockt_disp(g);					//ブロック t
			}
			if (vdsp.atsw != 0) {
				at_disp(g);
			}
			if (vdsp.stsw != 0) {
				st_disp(g);
			}
			if (vdsp.c != 0) {						//コンター
				if (cnt_pltsw != 2) {
					if (contmsgsw == 0) {
						this.Cursor = Cursors.WaitCursor;
					}
					cont1_disp(g);
				}
				else {
					if (contmsgsw == 0) {
						this.Cursor = Cursors.WaitCursor;
					}
					cont2_disp(g);
				}
				if (contmsgsw == 0) {
					this.Cursor = Cursors.Default;
				}
			}
			if (vdsp.kkline == 1) {
				kyokai_disp(g);						// 工区中心線表示
			}
			if (vdsp.pkline == 1) {
				keikak_disp(g);						// 交通規制表示
			}
			if (vdsp.sgline == 1) {
				syogai_disp(g);						//障害物表示
			}
			if (vdsp.ukpnt == 1) {
				ukai_disp(g);
			}
			if (vdsp.drwfrm == 1) {
				dfra_disp(g);
			}
			g.Dispose();
			pictureBox1.Image = img;

			sw.Stop();
			Console.WriteLine(sw.Elapsed);
			pictureBox1.Cursor = pCursor;
			return 0;
		}
		/// <summary>
		/// zoom_sw 1 zooms into the dragged rectangle, 2 zooms out so that the current view fits
		/// into it, and any other value pans. The coordinates passed in are screen coordinates.
		/// </summary>
		private int screen_zoom(int zoom_sw, int xx1, int yy1, int xx2, int yy2) {
			// 縮小拡大面積が大きく変わらないときはスルー
			if (zoom_sw < 3) {
				// For zoom modes, a drag smaller than 6 px in both directions is treated as a
				// click: the view is only repainted, and -1 is returned.
				if (Math.Max(xx1, xx2) - Math.Min(xx1, xx2) < 6 && Math.Max(yy1, yy2) - Math.Min(yy1, yy2) < 6) {
					if (venv.vpic_sw != -1) {
						snapshot_flag = 1;
					}
					screen_flag = 1;
					screen_disp();
					return -1;
				}
			}
			dsizex = pictureBox1.Width;
			dsizey = pictureBox1.Height;
			double vxmaxtmp, vxmintmp, vymaxtmp, vymintmp, x1, y1, x2, y2, xscl, yscl, xx, yy;
			Point p1 = pictureBox1.PointToClient(new Point(xx1, yy1));
			Point p2 = pictureBox1.PointToClient(new Point(xx2, yy2));
			if (zoom_sw == 1) {
				mouse_xy(p1.X, p1.Y, out x1, out y1, 0);
				mouse_xy(p2.X, p2.Y, out x2, out y2, 0);
				xy_to_vh(x1, y1, out vxmaxtmp, out vymaxtmp);
				xy_to_vh(x2, y2, out vxmintmp, out vymintmp);
				xscl = Math.Abs(vymaxtmp - vymintmp) / pictureBox1.Width;
				yscl = Math.Abs(vxmaxtmp - vxmintmp) / pictureBox1.Height;
				// Zoom-in is clamped at 1% of bscl, with a 1e-07 tolerance. For example, bscl =
				// 0.825 gives a minimum of 0.00825.
				if (Math.Max(xscl, yscl) <= venv.bscl * 0.01 + 1e-07) {
					vdsp.scl = venv.bscl * 0.01;
				}
				else {
					vdsp.scl = Math.Max(xscl, yscl);
				}
				vcentx = (x1 + x2) / 2.0;
				vcenty = (y1 + y2) / 2.0;
			}
			else if (zoom_sw == 2) {
				mouse_xy(p1.X, p1.Y, out x1, out y1, 0);
				mouse_xy(p2.X, p2.Y, out x2, out y2, 0);
				double mx, my, mxs, mys;
				mouse_xy(0, 0, out mx, out my, 0);
				mouse_xy(pictureBox1.Width, pictureBox1.Height, out mxs, out mys, 0);
				// vw is the rectangle's size relative to the visible area, taking the larger axis.
				// Dividing each edge distance by vw grows the view, so the old view shrinks into
				// the rectangle; a rectangle half the visible width doubles those distances.
				double xvw = Math.Abs((x1 - x2) / (mx - mxs));
				double yvw = Math.Abs((y1 - y2) / (my - mys));
				double vw = Math.Max(xvw, yvw);
				double xwmax = Math.Max(mx, mxs) - (x1 + x2) / 2.0;
				double xwmin = (x1 + x2) / 2.0 - Math.Min(mx, mxs);
				double ywmax = Math.Max(my, mys) - (y1 + y2) / 2.0;
				double ywmin = (y1 + y2) / 2.0 - Math.Min(my, mys);
				double gcx = (mx + mxs) / 2.0;
				double gcy = (my + mys) / 2.0;
				double xmaxgc = gcx + xwmax / vw;
				double xmingc = gcx - xwmin / vw;
				double ymaxgc = gcy + ywmax / vw;
				double ymingc = gcy - ywmin / vw;
				xy_to_vh(xmaxgc, ymaxgc, out vxmaxtmp, out vymaxtmp);
				xy_to_vh(xmingc, ymingc, out vxmintmp, out vymintmp);
				xscl = Math.Abs(vymaxtmp - vymintmp) / pictureBox1.Width;
				yscl = Math.Abs(vxmaxtmp - vxmintmp) / pictureBox1.Height;
				// Zoom-out is clamped at twice bscl.
				if (Math.Max(xscl, yscl) >= venv.bscl * 2.0 - 1e-07) {
					vdsp.scl = venv.bscl * 2.0;
				}
				else {
					vdsp.scl = Math.Max(xscl, yscl);
				}
				vcentx = (xmingc + xmaxgc) / 2.0;
				vcenty = (ymingc + ymaxgc) / 2.0;
			}
			else {
				mouse_xy(p1.X, p1.Y, out x1, out y1, 0);
				mouse_xy(p2.X, p2.Y, out x2, out y2, 0);
				// Dragging from p1 to p2 moves the centre by p1 - p2 in data units, so the content
				// follows the pointer.
				xx = x1 - x2;
				yy = y1 - y2;
				vcentx += xx;
				vcenty += yy;
				//修正No.27
				ssxmin += -xx1 + xx2;
				ssymin += -yy1 + yy2;
			}
			dcentx = dsizex / 2;          //描画領域の中心点
			dcenty = dsizey / 2;

			//仮想最大最小座標の取得
			if (vdz.zsw == 1 || vdz.zsw == 2) {
				vsizex = dsizex * vdsp.scl;
				vsizey = dsizey * vdsp.scl;
			}
			else {
				vsizex = dsizey * vdsp.scl;
				vsizey = dsizex * vdsp.scl;
			}
			vxmax = vcentx + vsizex / 2.0;
			vxmin = vcentx - vsizex / 2.0;
			vymax = vcenty + vsizey / 2.0;
			vymin = vcenty - vsizey / 2.0;

			// Zooms force a full repaint. Panning leaves screen_flag as it is, so screen_disp2
			// reuses the buffer when one exists.
			if (zoom_sw < 3) {
				if (venv.vpic_sw != -1) {
					snapshot_flag = 1;
				}
				screen_flag = 1;
				screen_disp();
			}
			else {
				screen_disp2();
			}
			// Once the clamp is hit, the user is told and Zoom_Clr is called.
			if (zoom_sw == 1) {
				if (vdsp.scl <= venv.bscl * 0.01 + 1e-07) {
					MsgBox("拡大率は最大になりました。これ以上の拡大はできません。");
					Zoom_Clr();
				}
			}
			else if (zoom_sw == 2) {
				if (vdsp.scl >= venv.bscl * 2.0 - 1e-07) {
					MsgBox("縮小率は最大になりました。これ以上の縮小はできません。");
					Zoom_Clr();
				}
			}
			return 0;
		}
		/// <summary>
		/// Erases the box, then draws up to three line sets: dotted lines at every index, solid
		/// mesh lines, and thick block lines.
		/// </summary>
		private bool grid_disp(Graphics g) {
			int i;
			double minxs, minys, maxxs, maxys;
			double gxmin, gxmax, gymin, gymax;
			double vxs, vys;
			int vx1, vx2, vy1, vy2;
			int x1, x2, y1, y2;
			SolidBrush erasebrush = new SolidBrush(dClr.Ers_Color);

			//画面消去   
			g.FillRectangle(erasebrush, 0, 0, pictureBox1.Width, pictureBox1.Height);
			// The visible corners are mapped to index space. The min and max are reordered because
			// the mapping can reverse direction, and one index is added on each side.
			xy_to_ms(vxmin, vymin, out minxs, out minys);             //座標中心
			xy_to_ms(vxmax, vymax, out maxxs, out maxys);
			if (minxs > maxxs) {
				gxmax = (int)minxs + 1;
				gxmin = (int)maxxs - 1;
			}
			else {
				gxmax = (int)maxxs + 1;
				gxmin = (int)minxs - 1;
			}
			if (minys > maxys) {
				gymax = (int)minys + 1;
				gymin = (int)maxys - 1;
			}
			else {
				gymax = (int)maxys + 1;
				gymin = (int)minys - 1;
			}
			x1 = 0;
			y1 = 0;
			x2 = dsizex;
			y2 = dsizey;

			//格子
			if (vdsp.ksline == 1) {
				Pen GridPen = new Pen(dClr.Grd_Color);
				GridPen.Width = 1.0F;
				GridPen.DashStyle = DashStyle.Dot;
				// When ksw is 1 or 2, x indices become horizontal lines; otherwise vertical. Lines
				// on or beyond the box edge are skipped.
				for (i = (int)gxmin; i < (int)gxmax + 1; i++) {		//マス目横
					ms_to_xy(i, 0, out vxs, out vys);
					disp_xy(vxs, vys, out vx1, out vy1, 1);
					if (vdz.ksw == 1 || vdz.ksw == 2) {
						if (vy1 > y1 && vy1 < y2) {
							g.DrawLine(GridPen, x1, vy1, x2, vy1);
						}
					}
					else {
						if (vx1 > x1 && vx1 < x2) {
							g.DrawLine(GridPen, vx1, y1, vx1, y2);
						}
					}
				}
				for (i = (int)gymin; i < (int)gymax + 1; i++) {
					ms_to_xy(0, i, out vxs, out vys);
					disp_xy(vxs, vys, out vx1, out vy1, 1);
					if (vdz.ksw == 1 || vdz.ksw == 2) {
						if (vx1 > x1 && vx1 < x2) {
							g.DrawLine(GridPen, vx1, y1, vx1, y2);
						}
					}
					else {
						if (vy1 > y1 && vy1 < y2) {
							g.DrawLine(GridPen, x1, vy1, x2, vy1);
						}
					}
				}
			}
			//メッシュ
			if (vdsp.mvline == 1) {
				Pen MeshPen = new Pen(dClr.Grd_Color);
				MeshPen.Width = 1.0F;
				for (i = (int)gxmin; i < (int)gxmax + 1; i++) {		//マス目横
					// 格子点
					if (vdc.calsw == 1) {
						ms_to_xy(i + 0.5, 0.5, out vxs, out vys);
					}
					else {
						ms_to_xy(i, 0, out vxs, out vys);
					}
					disp_xy(vxs, vys, out vx1, out vy1, 1);
					if (vdz.ksw == 1 || vdz.ksw == 2) {
						if (vy1 > y1 && vy1 < y2) {
							g.DrawLine(MeshPen, x1, vy1, x2, vy1);
						}
					}
					else {
						if (vx1 > x1 && vx1 < x2) {
							g.DrawLine(MeshPen, vx1, y1, vx1, dsizey);
						}
					}
				}
				for (i = (int)gymin; i < (int)gymax + 1; i++) {
					if (vdc.calsw == 1) {
						ms_to_xy(0.5, i + 0.5, out vxs, out vys);
					}
					else {
						ms_to_xy(0, i, out vxs, out vys);
					}
					disp_xy(vxs, vys, out vx1, out vy1, 1);
					if (vdz.ksw == 1 || vdz.ksw == 2) {
						if (vx1 > x1 && vx1 < x2) {
							g.DrawLine(MeshPen, vx1, y1, vx1, dsizey);
						}
					}
					else {
						if (vy1 > y1 && vy1 < y2) {
							g.DrawLine(MeshPen, x1, vy1, x2, vy1);
						}
					}
				}
			}
			//ブロック
			if (vdsp.bvline == 1) {
				Pen BlockPen = new Pen(dClr.Grd_Color);
				BlockPen.Width = 2.0F;
				for (i = (int)gxmin; i < (int)gxmax + 1; i++) {		//マス目横
					// Draws every bi-th index counted from bis; bis = 1 and bi = 5 give 1, 6, 11
					// and also -4. bi and bj must not be zero, because % by zero throws.
					if ((i - vdz.bis) % vdz.bi == 0) {
						// Block lines shift by -0.5 when calsw == 1, whereas mesh lines shift by
						// +0.5.
						if (vdc.calsw == 1) {
							ms_to_xy(i - 0.5, -0.5, out vxs, out vys);
						}
						else {
							ms_to_xy(i, 0, out vxs, out vys);
						}
						disp_xy(vxs, vys, out vx1, out vy1, 1);
						if (vdz.ksw == 1 || vdz.ksw == 2) {
							if (vy1 > y1 && vy1 < y2) {
								g.DrawLine(BlockPen, x1, vy1, x2, vy1);
							}
						}
						else {
							if (vx1 > x1 && vx1 < x2) {
								g.DrawLine(BlockPen, vx1, y1, vx1, dsizey);
							}
						}
					}
				}
				for (i = (int)gymin; i < (int)gymax + 1; i++) {
					if ((i - vdz.bjs) % vdz.bj == 0) {
						if (vdc.calsw == 1) {
							ms_to_xy(-0.5, i - 0.5, out vxs, out vys);
						}
						else {
							ms_to_xy(0, i, out vxs, out vys);
						}
						disp_xy(vxs, vys, out vx1, out vy1, 1);
						if (vdz.ksw == 1 || vdz.ksw == 2) {
							if (vx1 > x1 && vx1 < x2) {
								g.DrawLine(BlockPen, vx1, y1, vx1, dsizey);
							}
						}
						else {
							if (vy1 > y1 && vy1 < y2) {
								g.DrawLine(BlockPen, x1, vy1, x2, vy1);
							}
						}
					}
				}
			}
			return true;
		}
		#endregion
	}
}
