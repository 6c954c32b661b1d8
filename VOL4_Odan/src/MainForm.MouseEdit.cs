/*
 * Lets the user edit, with the mouse, the lists of points in PoDan.lh for the current line
 * env.CurLine: move, add and delete points, and fit a point, a segment end or a range of points to
 * another line. Each operation is a small state machine held in env.mouse_mode and
 * env.MouseSelect. A first click picks a point or segment on the current line through PointSearch
 * or LineSearch, and later clicks pick a target position or another line through DanSearch. Each
 * edit that is kept is confirmed in a Yes/No dialog, sets env.mstch to 1, is followed by DLH_Cal
 * for the edited line, and is shown again through ScreenDisp, while markers are drawn straight
 * into pictureBox1's bitmap. The display part at the end creates that bitmap and derives odsp's
 * centre and scale from the bounds of all twelve lines.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace VOL4_Odan {
	public partial class MainForm : System.Windows.Forms.Form {

		// 移動,追加

		int MouseMove1(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// First step of move (mode 201) and add (mode 211). It picks the point of the current
			// line nearest the click, marks it, and moves on to 202 or 212 with MouseSelect 1.
			// When PointSearch finds no usable point, MouseMove5 cancels the whole operation and
			// -1 is returned.
			double ll,hh; int sx,sy;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			env.CurPoint = PointSearch(ll, hh);// ポイントの選択
			if(env.CurPoint<0) {
				MouseMove5(); return -1;
			}
			ll = PoDan.lh[env.CurLine][env.CurPoint].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint].hh;
			// The marker goes on the stored point rather than on the click, by converting the
			// point's ll and hh back to pixels.
			sx = X2Pixel(ll); sy = Y2Pixel(hh);
			MouseMove3(sx, sy, Color.Lime);
			if(env.mouse_mode ==201) {
				StatusLabel.Text="移動先の位置をマウス(左)で指定してください。マウス(右)：１点目の指定に戻る";
				env.mouse_mode = 202;
			} else {
				StatusLabel.Text="追加する折れ点をマウス(左)で指定してください。マウス(右)：１点目の指定に戻る";
				env.mouse_mode = 212;
			}
			env.MouseSelect = 1;
			// Keeps PoDan as it was before the edit; MouseMove2 and MouseMove4 rebuild PoDan from
			// PoDan_Mou, so one preview is not built on top of another.
			PoDan_Mou =new Odan_Dan(PoDan);
			return 0;
		}

		/// <summary>
		/// Second step, for mode 202 or 212. It previews the edit on a PoDan rebuilt from
		/// PoDan_Mou, redraws, and marks the mouse position. It can be called again and again,
		/// because each call starts from the kept copy. MouseSelect 2 tells MouseMove4 that a
		/// preview exists.
		/// </summary>
		int MouseMove2(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			int sp; double ll,hh;
			if(env.MouseSelect ==2) {MouseMove3 ( env.msx, env.msy, Color.Black );}
            PoDan =new Odan_Dan(PoDan_Mou);
			if(env.mouse_mode ==202) {
				ll = Pixel2X ( X ); hh = Pixel2Y( Y );
				// Moving rewrites the selected entry in place, and no is reset to its index plus
				// one.
				PoDan.lh[env.CurLine][env.CurPoint].no=env.CurPoint+1;
				PoDan.lh[env.CurLine][env.CurPoint].ll=ll;
				PoDan.lh[env.CurLine][env.CurPoint].hh=hh;
                DLH_Cal(PoDan, env.CurLine);

				env.mouse_mode=202;
				StatusLabel.Text="移動先の位置をマウス(左)で指定してください。マウス(右)：移動元指定";
			} else {
				// sp keeps the base point's index, so every preview inserts relative to the same
				// point.
				sp=env.CurPoint;
				ll = Pixel2X( X ); hh = Pixel2Y( Y );
				// The new point goes after the base point when it lies at a larger ll, and before
				// it otherwise. Example: ll values 0, 10, 20 with base index 1; a click at ll 15
				// inserts at index 2 and gives 0, 10, 15, 20, while a click at ll 5 inserts at
				// index 1 and gives 0, 5, 10, 20.
				if(PoDan.lh[env.CurLine][env.CurPoint].ll<ll) {
					env.CurPoint++;
				}
				PoDan.lh[env.CurLine].Insert (env.CurPoint,new OdanLH(env.CurPoint+1,ll,0,hh,0,0,0));
				env.CurPoint=sp;
                DLH_Cal(PoDan, env.CurLine);

				env.mouse_mode=212;
				StatusLabel.Text="追加する折れ点をマウス(左)で指定してください。マウス(右)：追加元指定";
				env.msx = X; env.msy = Y;
			}
			env.MouseSelect =2;
			// ScreenDisp runs first so the marker lands on top of the refreshed picture;
			// MouseMove3 then records its position in env.msx and env.msy.
			ScreenDisp(); MouseMove3(X, Y, Color.Yellow );
			return 0;
		}

		/// <summary>
		/// Draws a circle in a 4 by 4 pixel box centred on (xx, yy) straight into the current
		/// bitmap. It stores the centre in env.msx and env.msy, which MouseMove4 later reads as the
		/// chosen position. pictureBox1.Image must already hold a Bitmap.
		/// </summary>
		int MouseMove3(int xx,int yy,System.Drawing.Color icolor)
		{
			Bitmap bmp = (Bitmap)pictureBox1.Image;
			Graphics g=Graphics.FromImage(bmp);
			Pen p =new Pen ( Color.Yellow, 1 );
			p.Color = Color.Yellow;
			g.DrawEllipse ( p, xx-2, yy-2, 4, 4 );
			g.Dispose (); p.Dispose ();
			pictureBox1.Image=bmp;
			env.msx = xx; env.msy = yy;
			return 0;
		}

		/// <summary>
		/// Final step of move or add. It drops any preview by rebuilding PoDan from PoDan_Mou. Only
		/// when a preview exists (MouseSelect 2) and the user answers Yes does it apply the edit at
		/// the last marker position env.msx, env.msy. Whatever the answer, the mode returns to 201
		/// or 211 so that another point can be picked.
		/// </summary>
		int MouseMove4(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
            PoDan =new Odan_Dan(PoDan_Mou);
			if(env.MouseSelect ==2) {
				if(env.mouse_mode == 202) {
					if (System.Windows.Forms.MessageBox.Show("点を移動してよろしいですか？",""
						,System.Windows.Forms.MessageBoxButtons.YesNo)
					== System.Windows.Forms.DialogResult.Yes) {
						env.mstch = 1;
                        // The position is converted back from the marker's pixel coordinates, so
                        // it has pixel resolution only.
                        double ll = Pixel2X(env.msx);
                        double hh = Pixel2Y(env.msy);
						PoDan.lh[env.CurLine][env.CurPoint].no = env.CurPoint + 1;
						PoDan.lh[env.CurLine][env.CurPoint].ll = ll;
						PoDan.lh[env.CurLine][env.CurPoint].hh = hh;
                        DLH_Cal(PoDan, env.CurLine);
					}
				} else {
					if (System.Windows.Forms.MessageBox.Show("点を追加してよろしいですか？",""
						,System.Windows.Forms.MessageBoxButtons.YesNo)
					== System.Windows.Forms.DialogResult.Yes) {
						env.mstch = 1;

                        double ll = Pixel2X(env.msx);
                        double hh = Pixel2Y(env.msy);
						// Uses the same before-or-after rule as the preview in MouseMove2.
						if(PoDan.lh[env.CurLine][env.CurPoint].ll<ll) {
							env.CurPoint++;
						}
						PoDan.lh[env.CurLine].Insert (env.CurPoint,new OdanLH(env.CurPoint+1,ll,0,hh,0,0,0));
                        DLH_Cal(PoDan, env.CurLine);
					}
				}
			}
			ScreenDisp();
			if(env.mouse_mode ==202) {
				env.mouse_mode =201;
				StatusLabel.Text="移動する折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
			} else {
				env.mouse_mode =211;
				StatusLabel.Text="追加する基準の折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
			}
			env.MouseSelect = 0;
			return 0;
		}

		/// <summary>
		/// Cancels whatever mouse operation is in progress: it redraws the screen and clears
		/// mouse_mode and MouseSelect to 0.
		/// </summary>
		int MouseMove5()
		{
			ScreenDisp();
			env.mouse_mode = 0;
            StatusLabel.Text = "マウス(右)でポップアップメニューが表示されます。";
			env.MouseSelect = 0;
			return 0;
		}

		// 削除

		int MouseDelete(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// Deletes the point of the current line nearest the click after a Yes answer. When no
			// usable point is found the operation is cancelled. The screen is redrawn whether or
			// not the point was removed.
			double ll,hh; int sx,sy;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			env.CurPoint = PointSearch(ll, hh);// ポイントの選択
			if(env.CurPoint<0) {
				MouseMove5(); return -1;
			}
			ll = PoDan.lh[env.CurLine][env.CurPoint].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint].hh;
			sx = X2Pixel(ll); sy = Y2Pixel(hh);
			MouseMove3(sx, sy, Color.Yellow);
			if (System.Windows.Forms.MessageBox.Show("点を削除してよろしいですか？",""
				,System.Windows.Forms.MessageBoxButtons.YesNo)
			== System.Windows.Forms.DialogResult.Yes) {
				env.mstch = 1;
				PoDan.lh[env.CurLine].RemoveAt(env.CurPoint);
                DLH_Cal(PoDan, env.CurLine);
			}
			ScreenDisp();
			return 0;
		}

		// PointFit

		int MousePFit1(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// First step of point fitting (mode 231). It picks and marks a point of the current
			// line and moves to mode 232, where the next click chooses the other line to fit the
			// point to.
			double ll,hh; int sx,sy;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			env.CurPoint = PointSearch(ll, hh);// ポイントの選択
			if(env.CurPoint<0) {
				MouseMove5(); return -1;
			}
			ll = PoDan.lh[env.CurLine][env.CurPoint].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint].hh;
			sx = X2Pixel(ll); sy = Y2Pixel(hh);
			MouseMove3(sx, sy, Color.Yellow);
			StatusLabel.Text="擦り付ける土層線をマウス(左)で指定してください。マウス(右)：１点目の指定に戻る";
			env.mouse_mode = 232;
			env.MouseSelect = 1;
			return 0;
		}

		/// <summary>
		/// Second step of point fitting. DanSearch picks the line nearest the click, and MousePFit4
		/// finds that line's height at the selected point's ll. After a Yes, a new point with that
		/// ll and height is inserted beside the selected one. If no line is found the operation is
		/// cancelled; if no height is found it goes back to mode 231.
		/// </summary>
		int MousePFit2(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			double ll,hh,hh2,ll1;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			int sel = DanSearch(ll, hh);
			if(sel< 0) {
				MouseMove5(); return -1;
			}
			hh2 = 0.0;
			if(MousePFit4(sel,PoDan.lh[env.CurLine][env.CurPoint].ll
			,PoDan.lh[env.CurLine][env.CurPoint].hh
			,ref hh2)<0) {
				System.Windows.Forms.MessageBox.Show("点を擦り付けることができません。",""
					,System.Windows.Forms.MessageBoxButtons.OK);
				MousePFit3(X,Y,Button);
				return -1;
			}
			if (System.Windows.Forms.MessageBox.Show("擦り付け点を挿入してよろしいですか？",""
				,System.Windows.Forms.MessageBoxButtons.YesNo)
			== System.Windows.Forms.DialogResult.Yes) {
				env.mstch = 1;
				// The inserted point keeps the selected point's ll, so the current line gains a
				// point at that ll with the other line's height.
				ll1 =PoDan.lh[env.CurLine][env.CurPoint].ll;
				// The position is chosen by comparing with the clicked ll. Clicking to the right
				// of the selected point inserts after it, and clicking to the left inserts before
				// it.
				if(PoDan.lh[env.CurLine][env.CurPoint].ll<ll) {
					env.CurPoint ++;
				}
				PoDan.lh[env.CurLine].Insert (env.CurPoint,new OdanLH(env.CurPoint+1,ll1,0,hh2,0,0,0));
                DLH_Cal(PoDan, env.CurLine);
			}
			MousePFit3(X,Y,Button);
			return 0;
		}

		/// <summary>
		/// Returns point fitting to its first step (mode 231) after a redraw.
		/// </summary>
		int MousePFit3(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			ScreenDisp();
			env.mouse_mode = 231;
			StatusLabel.Text="他の断面に擦り付ける折れ点をマウス(左)で指定してください。マウス(右)：取り消し";
			env.MouseSelect = 0;
			return 0;
		}

		/// <summary>
		/// Walks each valid segment of line CurLine and draws it into the bitmap. Among the
		/// segments whose ll span contains ll, it takes the interpolated height nearest to hh. It
		/// returns 1 with that height in hh2, or -1 when no segment spans ll, in which case hh2 is
		/// left as it was.
		/// </summary>
		int MousePFit4(int CurLine,double ll,double hh,ref double hh2)
		{
			double ll0,hh0,ll1,hh1,mn,ed2;
			int i,st2,sx,sy,sx2,sy2=0;
			Bitmap bmp = (Bitmap)pictureBox1.Image;
			Graphics g=Graphics.FromImage(bmp);
			Pen p = new Pen(Color.Yellow, 1);
			p.Color = Color.Yellow;
			st2 =-1;mn=9.99999999999e+11;
			ll0 = 0.0; hh0 = 0.0;
			for(i=0;i <PoDan.lh[CurLine].Count-1;i++) {
				// A segment is skipped if either end has a negative no or an |ll| above 9000.
				if(PoDan.lh[CurLine][i].no <0) {continue;}
				if(PoDan.lh[CurLine][i+1].no <0) {continue;}
				if(Math.Abs(PoDan.lh[CurLine][i].ll)>9000){continue;}
				if(Math.Abs(PoDan.lh[CurLine][i+1].ll)>9000){continue;}
				ll0 = PoDan.lh[CurLine][i].ll;
				hh0 = PoDan.lh[CurLine][i].hh;
				ll1 = PoDan.lh[CurLine][i+1].ll;
				hh1 = PoDan.lh[CurLine][i+1].hh;
				sx = X2Pixel ( ll0 ); sy = Y2Pixel ( hh0 );
				sx2 = X2Pixel ( ll1 ); sy2 = Y2Pixel ( hh1 );
				g.DrawLine ( p, sx, sy, sx2, sy2 );
				if ((ll1<=ll && ll0>=ll) || (ll1>=ll && ll0<=ll)) {
					// Linear interpolation along the segment. A segment whose ends share ll within
					// 1e-7 gives its first end's height, which avoids dividing by zero. Example:
					// ends (0, 5) and (10, 15) with ll 4 give 5 + 10 × 4 / 10 = 9.
					if( Math.Abs(ll1-ll0)<0.0000001) {ed2 =hh0;}
					else{ed2 =hh0+(hh1-hh0)*(ll-ll0)/(ll1-ll0);}
					// When several segments span ll, mn holds the smallest gap to hh so far, so
					// the nearest height wins.
					if(mn>Math.Abs(ed2-hh)) {
						mn=Math.Abs(ed2-hh);
						hh2 = ed2;
						st2=1;
					}
				}
			}
			
			g.Dispose (); p.Dispose ();
			pictureBox1.Image=bmp;
			return st2;
		}

		// LineFit

		int MouseLFit1(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			int lsx,lsy,lex,ley;
            double pos_ll1, pos_hh1,pos_ll2,pos_hh2;
			double ll,hh;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);

			// First step of segment fitting (mode 241). LineSearch picks the segment of the
			// current line nearest the click, and CurPoint is set to the segment's start index.
			// The operation is cancelled when no segment is found.
			env.CurPoint = LineSearch(ll, hh);// 線分の選択
			if(env.CurPoint<0) {
				MouseMove5(); return -1;
			}
			pos_ll1 = PoDan.lh[env.CurLine][env.CurPoint].ll;
			pos_hh1 = PoDan.lh[env.CurLine][env.CurPoint].hh;
			lsx = X2Pixel(pos_ll1); lsy = Y2Pixel(pos_hh1);
			pos_ll2 = PoDan.lh[env.CurLine][env.CurPoint + 1].ll;
			pos_hh2 = PoDan.lh[env.CurLine][env.CurPoint + 1].hh;
			lex = X2Pixel(pos_ll2); ley = Y2Pixel(pos_hh2);

			StatusLabel.Text="擦り付ける土層線をマウス(左)で指定してください。マウス(右)：１点目の指定に戻る";
			env.mouse_mode = 242;
			env.MouseSelect = 1;

			// Squared distances from the click to both ends decide which end is fitted later. The
			// nearer end goes into CurPoint1 and is marked first, and the other end is marked
			// after it.
			if ( ((ll - pos_ll1) * (ll - pos_ll1) + (hh - pos_hh1) * (hh - pos_hh1)) <
				 ( (ll- pos_ll2) * (ll - pos_ll2) + (hh - pos_hh2) * (hh - pos_hh2)) )
			{
				env.CurPoint1 = env.CurPoint;
				MouseMove3(lsx, lsy, Color.Yellow);
				MouseMove3(lex, ley, Color.Lime);
			}
			else
			{
				env.CurPoint1 = env.CurPoint +1;
				MouseMove3(lex, ley, Color.Yellow);
				MouseMove3(lsx, lsy, Color.Lime);
			}
			return 0;
		}
		/// <summary>
		/// Second step of segment fitting. It finds the line nearest the click and asks MouseLFit4
		/// for a point on it. After a Yes, it moves the chosen end CurPoint1 to that point; the
		/// segment's other end stays where it was.
		/// </summary>
		int MouseLFit2(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			double ll,hh,ll2,hh2;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			int sel = DanSearch(ll, hh);
			if(sel< 0) {
				MouseMove5(); return -1;
			}
			ll2 = 0.0; hh2 = 0.0;
			if(MouseLFit4(sel, env.CurLine, env.CurPoint,ref ll2,ref hh2) < 0) {
				System.Windows.Forms.MessageBox.Show("線を擦り付けることができません。",""
					,System.Windows.Forms.MessageBoxButtons.OK);
				MousePFit3(X,Y,Button);
				return -1;
			}
			if (System.Windows.Forms.MessageBox.Show("指定線の端点を擦り付けます。よろしいですか？",""
				,System.Windows.Forms.MessageBoxButtons.YesNo)
			== System.Windows.Forms.DialogResult.Yes) {
				env.mstch = 1;
				PoDan.lh[env.CurLine][env.CurPoint1].no = env.CurPoint1 + 1;
				PoDan.lh[env.CurLine][env.CurPoint1].ll = ll2;
				PoDan.lh[env.CurLine][env.CurPoint1].hh = hh2;
                DLH_Cal(PoDan, env.CurLine);
			}
			MouseLFit3(X,Y,Button);
			return 0;
		}

		/// <summary>
		/// Returns segment fitting to its first step (mode 241) after a redraw.
		/// </summary>
		int MouseLFit3(int X, int Y, System.Windows.Forms.MouseButtons Button)
		{
			ScreenDisp();
			env.mouse_mode = 241;
			StatusLabel.Text="他の断面に擦り付ける線分をマウス(左)で指定してください。マウス(右)：取り消し";
			env.MouseSelect = 0;
			return 0;
		}

		/// <summary>
		/// MouseLFit2 passes the line found by DanSearch as CurLine and the current line as Dan.
		/// The segment Point to Point+1 and the end CurPoint1 are therefore read from Dan, while
		/// candidate segments are walked on CurLine. For each valid segment jcal_ktn is called;
		/// results of 0 or 1 are candidates, and the one at the smallest squared distance from the
		/// chosen end is returned in ll2 and hh2 with 1, or -1 if there is none.
		/// </summary>
		int MouseLFit4( int CurLine, int Dan, int Point, ref double ll2, ref double hh2)
		{
            double lod_ll1, lod_hh1,lod_ll2,lod_hh2,cp_ll,cp_hh,mn,sp_ll,sp_ll1,sp_hh,sp_hh1;
			int i,st2;
            int ln, sn;
			Bitmap bmp = (Bitmap)pictureBox1.Image;
			Graphics g=Graphics.FromImage(bmp);
			Pen p = new Pen(Color.Yellow, 1);
			p.Color = Color.Yellow;

			// Reads env.CurPoint1 directly, so MouseLFit1 must have set it first.
			cp_ll = PoDan.lh[ Dan ][ env.CurPoint1].ll;
			cp_hh = PoDan.lh[ Dan ][ env.CurPoint1].hh;

			lod_ll1 = PoDan.lh[ Dan ][ Point ].ll;
			lod_hh1 = PoDan.lh[ Dan ][ Point ].hh;
			lod_ll2 = PoDan.lh[ Dan ][ Point + 1].ll;
			lod_hh2 = PoDan.lh[ Dan ][Point + 1].hh;
			
			st2 =-1;mn=9.99999999999e+11;
			sp_ll = 0.0; sp_hh = 0.0;
			for(i=0;i <PoDan.lh[CurLine].Count-1;i++) {
				if(PoDan.lh[CurLine][i].no <0) {continue;}
				if(PoDan.lh[CurLine][i+1].no <0) {continue;}
				if(Math.Abs(PoDan.lh[CurLine][i].ll)>9000){continue;}
				if(Math.Abs(PoDan.lh[CurLine][i+1].ll)>9000){continue;}

				sp_ll = PoDan.lh[CurLine][i].ll;
				sp_hh = PoDan.lh[CurLine][i].hh;
				sp_ll1 = PoDan.lh[CurLine][i+1].ll;
				sp_hh1 = PoDan.lh[CurLine][i+1].hh;

                ln = X2Pixel(sp_ll); sn = Y2Pixel(sp_hh);
                int sx2 = X2Pixel(sp_ll1), sy2 = Y2Pixel(sp_hh1);
				g.DrawLine ( p, ln, sn, sx2, sy2 );

                double ll2t = 0.0, hh2t = 0.0;
                int iret = jcal_ktn(lod_ll1, lod_hh1, lod_ll2, lod_hh2, sp_ll, sp_hh,sp_ll1, sp_hh1,  out ll2t, out hh2t);
                if( iret == 0 || iret == 1)
                {
                    double dis = (cp_ll - ll2t) * (cp_ll - ll2t) + (cp_hh - hh2t) * (cp_hh - hh2t);
                    if (mn > dis)
                    {
                        mn = dis;
                        st2 = 1;
                        ll2 = ll2t;
                        hh2 = hh2t;
                    }
                }
			}
			
			g.Dispose (); p.Dispose ();
			pictureBox1.Image=bmp;
			return st2;
		}

		// DanFit

		int MouseDFit1(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// First step of range fitting (mode 251). It picks the start point CurPoint on the
			// current line and moves to mode 252, which waits for the end point.
			int sx,sy;
            double ll, hh;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			env.CurPoint = PointSearch(ll, hh);// ポイントの選択
			if(env.CurPoint<0) {
				MouseMove5(); return -1;
			}
			ll = PoDan.lh[env.CurLine][env.CurPoint].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint].hh;
			sx = X2Pixel(ll); sy = Y2Pixel(hh);

			StatusLabel.Text="他の断面に擦り付ける範囲の終点をマウス(左)で指定してください。マウス(右)：始点指定に戻る";
			env.mouse_mode = 252;
			env.MouseSelect = 1;
			MouseMove3(sx, sy, Color.Yellow);
			return 0;
		}

		int MouseDFit2(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// Second step. It picks the end point into CurPoint1 and moves to mode 253 with
			// MouseSelect 2. A miss returns to the start step through MouseDFit3 instead of
			// cancelling.
			int sx,sy;
            double ll, hh;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			env.CurPoint1 = PointSearch(ll, hh);// ポイントの選択
			if(env.CurPoint1<0) {
				MouseDFit3(X, Y, Button); return -1;
			}
			ll = PoDan.lh[env.CurLine][env.CurPoint1].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint1].hh;
			sx = X2Pixel(ll); sy = Y2Pixel(hh);

			StatusLabel.Text="擦り付ける土層線をマウス(左)で指定してください。マウス(右)：終点の指定に戻る";
			env.mouse_mode = 253;
			env.MouseSelect = 2;
			MouseMove3(sx, sy, Color.Lime);
			return 0;
		}

		int MouseDFit3(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// Returns range fitting to its start-point step (mode 251) after a redraw.
			ScreenDisp();
			env.mouse_mode = 251;
			StatusLabel.Text="他の断面に擦り付ける範囲の始点をマウス(左)で指定してください。マウス(右)：取り消し";
			env.MouseSelect = 0;
			return 0;
		}

		/// <summary>
		/// Final step. It finds the other line nearest the click, asks MouseDFit6 for the run of
		/// that line's points between the start and end points' ll, and after a Yes replaces the
		/// points strictly between CurPoint and CurPoint1 with copies of that run. The start and
		/// end points themselves stay.
		/// </summary>
		int MouseDFit4(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			int i,ct1,ct2;
            double ll, hh;
            ll = Pixel2X(X);
            hh = Pixel2Y(Y);
			int sel = DanSearch(ll, hh);
			if(sel< 0) {
				MouseDFit5(X, Y, Button); return -1;
			}
			ct1 = -1; ct2 = -1;
			if(MouseDFit6(sel, PoDan.lh[env.CurLine][env.CurPoint].ll,
				PoDan.lh[env.CurLine][env.CurPoint1].ll,
				ref ct1,ref ct2) < 0) {
				System.Windows.Forms.MessageBox.Show("断面を擦り付けることができません。",""
					,System.Windows.Forms.MessageBoxButtons.OK);
				MouseDFit5(X,Y,Button);
				return -1;
			}
			if (System.Windows.Forms.MessageBox.Show("指定領域の断面線を擦り付けます。よろしいですか？",""
				,System.Windows.Forms.MessageBoxButtons.YesNo)
			== System.Windows.Forms.DialogResult.Yes) {
				env.mstch = 1;

				// Number of points strictly between start and end; zero or a negative count
				// removes nothing. Example: CurPoint 2 and CurPoint1 5 remove twice at index 3,
				// which drops the old entries 3 and 4.
				i = env.CurPoint1 - env.CurPoint -1;
				if(i>0) {
					for(i=0;i<env.CurPoint1 - env.CurPoint - 1;i++) {
						// Stops early if the line runs out before that count is reached.
						if(env.CurPoint + 1 >=PoDan.lh[env.CurLine].Count){
							break;
						}
						PoDan.lh[ env.CurLine ].RemoveAt(env.CurPoint + 1);
					}
				}
				i=ct2-ct1+1;
				if(i>0) {
					// Copies of entries ct1 to ct2 of line sel are inserted one after another from
					// index CurPoint + 1, in their order on sel. With ct1 3, ct2 5 and CurPoint 2,
					// they become entries 3, 4 and 5.
					for(i=ct1;i<=ct2;i++){
						PoDan.lh[ env.CurLine ].Insert(i-ct1+env.CurPoint+1, new OdanLH ( PoDan.lh [sel] [ i] ) );	
					}
				}
                DLH_Cal(PoDan, env.CurLine);
			}
			MouseDFit3(X,Y,Button);
			return 0;
		}

		int MouseDFit5(int X,int Y,System.Windows.Forms.MouseButtons Button)
		{
			// Recovers from a failed target pick: it redraws, marks the start point again and
			// returns to mode 252 to wait for the end point.
			double ll,hh; int sx,sy;
			ScreenDisp();
			ll = PoDan.lh[env.CurLine][env.CurPoint].ll;
			hh = PoDan.lh[env.CurLine][env.CurPoint].hh;
			sx = X2Pixel(ll); sy = Y2Pixel(hh);

			StatusLabel.Text="他の断面に擦り付ける範囲の終点をマウス(左)で指定してください。マウス(右)：始点指定に戻る";
			env.mouse_mode = 252;
			env.MouseSelect = 1;
			MouseMove3(sx, sy, Color.Yellow);
			return 0;
		}

		/// <summary>
		/// Walks the valid segments of line CurLine and draws each one. It records in ist the first
		/// segment start whose ll is strictly above the smaller bound, and in ied the last one
		/// strictly below the larger bound; the order of ll1 and ll2 does not matter. It returns -1
		/// when either is missing or ist exceeds ied, and 0 otherwise.
		/// </summary>
		int MouseDFit6( int CurLine, double ll1, double ll2, ref int ist, ref int ied)
		{
			double ll0,hh0,ll,hh;
			int i,sx,sy,sx2,sy2;
			double ll_min = Math.Min(ll1, ll2);
			double ll_max = Math.Max(ll1, ll2);
			ist =-1; ied=-1;
			Bitmap bmp = (Bitmap)pictureBox1.Image;
			Graphics g=Graphics.FromImage(bmp);
			Pen p = new Pen(Color.Yellow, 1);
			p.Color = Color.Yellow;

			for(i=0;i <PoDan.lh[ CurLine].Count-1;i++) {
				if(PoDan.lh[ CurLine ][i].no <0) {continue;}
				if(PoDan.lh[ CurLine ][i+1].no <0) {continue;}
				if(Math.Abs(PoDan.lh[ CurLine ][i].ll)>9000){continue;}
				if(Math.Abs(PoDan.lh[ CurLine ][i+1].ll)>9000){continue;}
				ll0 = PoDan.lh[ CurLine ][i].ll;
				hh0 = PoDan.lh[ CurLine ][i].hh;
				ll = PoDan.lh[ CurLine ][i+1].ll;
				hh = PoDan.lh[ CurLine ][i+1].hh;
				sx = X2Pixel ( ll0 ); sy = Y2Pixel ( hh0 );
				sx2 = X2Pixel ( ll ); sy2 = Y2Pixel ( hh );
				g.DrawLine ( p, sx, sy, sx2, sy2 );
				// Only segment starts are tested, so the line's last entry never joins the range,
				// and points exactly at a bound are left out. Example: ll values 0, 5, 10, 15, 20
				// with bounds 4 and 16 give ist 1 and ied 3, that is ll 5, 10 and 15.
				if((ll0 > ll_min) && (ist < 0)) { ist = i;}
				if((ll0 < ll_max) ) { ied = i;}
			}
			g.Dispose (); p.Dispose ();
			pictureBox1.Image=bmp;
			if( ist < 0) {return -1;}
			if( ied < 0) {return -1;}
			if( ist > ied) {return -1;}
			return 0;
		}

		// サーチ

        int PointSearch(double ll, double hh)
        {
			// Returns the index of the entry of the current line nearest to (ll, hh) by squared
			// distance, skipping entries with a negative no or an |ll| above 9000. It returns -1
			// when no entry qualifies. On a tie the earlier index is kept, because the test is
			// strict.
			int sp =-1,i;
            double mu = 999999999999.0;
            for (i = 0; i < PoDan.lh [ env.CurLine].Count; i++)
            {
				if(PoDan.lh [ env.CurLine] [ i].no <0){continue;}
				if(Math.Abs(PoDan.lh [ env.CurLine] [ i].ll)>9000.0){continue;}
                double dsx = ll - PoDan.lh [ env.CurLine] [ i].ll;
                double dsy = hh - PoDan.lh [ env.CurLine] [ i].hh;
                double mi = dsx * dsx + dsy * dsy;
                if (mi < mu)
                {
                    mu = mi; sp = i;
                }
            }
            return sp;
        }

        int LineSearch(double ll, double hh)
        {
            // Returns the start index i of the segment from i to i+1 of the current line that lies
            // nearest to (ll, hh). PointSearch's skip rules are applied to both ends, and -1 is
            // returned when no segment qualifies.
            int sp = -1, i;
            double mu = 999999999999.0;
            for (i = 0; i < PoDan.lh[env.CurLine].Count-1; i++)
            {
                if (PoDan.lh[env.CurLine][i].no < 0) { continue; }
                if (PoDan.lh[env.CurLine][i+1].no < 0) { continue; }
                if (Math.Abs(PoDan.lh [ env.CurLine] [ i].ll)>9000.0){continue;}
                if (Math.Abs(PoDan.lh[env.CurLine][i + 1].ll) > 9000.0) { continue; }

                double dsx0 = PoDan.lh [ env.CurLine][i].ll;
                double dsy0 = PoDan.lh[env.CurLine][i].hh;
                double dsx1 = PoDan.lh[env.CurLine][i + 1].ll;
                double dsy1 = PoDan.lh[env.CurLine][i + 1].hh;
                double ll2 = 0.0, hh2 = 0.0;
                double dsr;
                // When jcal_asi returns 0, the distance is measured to the point it writes into
                // ll2 and hh2; otherwise the nearer end of the segment is used.
                int iret = jcal_asi(dsx0, dsy0, dsx1, dsy1, ll, hh, out ll2, out hh2);
                if( iret == 0 )
                {
                    dsr = (ll2 - ll) * (ll2 - ll) + (hh2 - hh) * (hh2 - hh);
                }
                else
                {
                    dsr = Math.Min(
                        (dsx0 - ll) * (dsx0 - ll) + (dsy0 - hh) * (dsy0 - hh),
                        (dsx1 - ll) * (dsx1 - ll) + (dsy1 - hh) * (dsy1 - hh));
                }
                if (dsr < mu)
                {
                    mu = dsr; sp = i;
                }
            }
            return sp;
        }

        int DanSearch(double ll, double hh)
        {
			int sp =-1,i,st;
            double mu = 999999999999.0;
            for (st = 0; st < 12; st++)
            {
                if (st == env.CurLine) { continue; }
				for(i=0;i <PoDan.lh[ st ].Count-1;i++) {
					if(PoDan.lh[ st ][ i ].no <0){continue;}
					if(PoDan.lh[ st ][i+1].no <0){continue;}
					if(Math.Abs(PoDan.lh[ st ][ i].ll)>9000.0){continue;}
					if(Math.Abs(PoDan.lh[ st ][i+1].ll)>9000.0){continue;}
                    //線分から最近傍点を求める
                    double dsx0 = PoDan.lh [ st ] [ i].ll;
                    double dsy0 = PoDan.lh [ st ] [ i].hh;
                    double dsx1 = PoDan.lh[st][i + 1].ll;
                    double dsy1 = PoDan.lh[st][i + 1].hh;
                    double ll2 = 0.0, hh2 = 0.0;
                    double dsr;
                    int iret = jcal_asi(dsx0, dsy0, dsx1, dsy1, ll, hh, out ll2, out hh2);
                    if( iret == 0 )
                    {
                       dsr = (ll2 - ll) * (ll2 - ll) + (hh2 - hh) * (hh2 - hh);
                    }
                    else 
                    {
                        dsr = Math.Min(
                            (dsx0 - ll) * (dsx0 - ll) + (dsy0 - hh) * (dsy0 - hh),
                            (dsx1 - ll) * (dsx1 - ll) + (dsy1 - hh) * (dsy1 - hh));
                    }
                    if (dsr < mu)
                    {
                        mu = dsr; sp = st;
                    }
                }
            }
            return sp;
        }

// ディスプレー
		public bool InitDisp () {
			// Creates a bitmap the size of pictureBox1, fills it black and installs it. The other
			// drawing code casts pictureBox1.Image to Bitmap, so this must run before it. It also
			// sets env.InitSwitch to 1.
			Bitmap bmp=new Bitmap(pictureBox1.Width ,pictureBox1.Height );
			Graphics g=Graphics.FromImage(bmp);
			g.FillRectangle(Brushes.Black,0,0,pictureBox1.Width,pictureBox1.Height);
			g.Dispose();
			pictureBox1.Image=bmp;
			env.InitSwitch = 1;
			return true;
		}

		public bool ClearDisp () {
			// Blacks out the existing bitmap rather than making a new one, so the bitmap keeps the
			// size it had when InitDisp ran.
			Bitmap bmp = (Bitmap)pictureBox1.Image ;
			Graphics g=Graphics.FromImage(bmp);
			g.FillRectangle(Brushes.Black,0,0,pictureBox1.Width,pictureBox1.Height);
			g.Dispose();
			pictureBox1.Image=bmp;
			return true;
		}

		public bool AllDisp () {
			int i,j;
			double aa,bb;
			// Makes PoDan from the selected oDan entry, or an empty Odan_Dan with bounds of ±100
			// when nothing is selected. It then sets odsp from those bounds and redraws.
			if ( ComboBox_Name.SelectedIndex < 0)
			{
				PoDan = new Odan_Dan();
				PoDan.lmax = 100;
				PoDan.lmin = -100;
				PoDan.hmax = 100;
				PoDan.hmin = -100;								
			}else{
				PoDan =new Odan_Dan(oDan[ComboBox_Name.SelectedIndex]);
				PoDan.lmax=-999999;
				PoDan.lmin=999999;
				PoDan.hmax=-999999;
				PoDan.hmin=999999;
				// The bounds cover all twelve lines. The ll bounds take every entry, while the hh
				// bounds skip entries with an |hh| above 9000; the continue comes after the ll
				// updates.
				for( i = 0 ; i < 12; i ++)
				{
					for( j = 0 ; j < PoDan.lh[i].Count; j ++)
					{
						if( PoDan.lmax < PoDan.lh[i][j].ll){ PoDan.lmax = PoDan.lh[i][j].ll ;}
						if( PoDan.lmin > PoDan.lh[i][j].ll){ PoDan.lmin = PoDan.lh[i][j].ll ;}
						if( Math.Abs(PoDan.lh[i][j].hh) > 9000){continue;}
						if( PoDan.hmax < PoDan.lh[i][j].hh){ PoDan.hmax = PoDan.lh[i][j].hh ;}
						if( PoDan.hmin > PoDan.lh[i][j].hh){ PoDan.hmin = PoDan.lh[i][j].hh ;}
					}
				}
				// With no entries at all, the start values leave max below min, so ±100 is used
				// instead.
				if(PoDan.lmax < PoDan.lmin) {PoDan.lmax = 100;PoDan.lmin=-100;}
				if(PoDan.hmax < PoDan.hmin) {PoDan.hmax = 100;PoDan.hmin=-100;}				
			}
			
			odsp.gsx = pictureBox1.Width;
			odsp.gsy = pictureBox1.Height;
			// td and dl are the midpoints of the ll and hh bounds.
			odsp.td = (PoDan.lmax + PoDan.lmin  ) / 2.0;
			odsp.dl = (PoDan.hmax + PoDan.hmin  ) / 2.0;
			// Both ranges get 10 added. Example: width 800 over ll 0 to 190 gives aa = 800 / 200 =
			// 4, and height 400 over hh 0 to 90 gives bb = 4. With zoom 2, aa is not above bb ×
			// zoom = 8, so scl = 4. zoom scales only the height-based candidate.
			aa = odsp.gsx /( PoDan.lmax - PoDan.lmin +10.0) ;
			bb = odsp.gsy / (PoDan.hmax - PoDan.hmin + 10.0) ;
			if ( aa > bb * odsp.zoom ) {
				odsp.scl = bb*odsp.zoom;
			} else {
				odsp.scl =aa ; 
			}
				
			ScreenDisp();
			return true;
		}
	}
}
