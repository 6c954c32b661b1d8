/*
 * Writes one grid frame to the StreamWriter as line and text records. It centres a window of
 * vdenv.icnt by vdenv.jcnt meshes on frame vdfrm[no], draws its outline when hougan is 1, then
 * draws up to three grid kinds (plane grid 1, plane grid 2 and the basic grid) and, when hougan is
 * 1, mesh numbers along the edges. Points go from mesh coordinates through ms_to_xy and xy_to_vh,
 * are shifted by the origin offsets and scaled by ax, and are written by p_dline or vkanji. Each
 * grid pass joins touching unit segments into longer lines. The window bounds, offsets and scale
 * are returned in ij; with hougan 3 nothing is drawn and only ij is filled.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

namespace VOL4_Win
{
   /// <summary>
   /// MainForm の概要の説明です。
   /// </summary>
   public partial class MainForm : System.Windows.Forms.Form
   {
      /*
       *	---------------------------------------------------------
       *	格子を描く
       *	---------------------------------------------------------
       */
      public int WakuDrawing(StreamWriter sw, int no,
  int igsw1,			/* 平面格子描画スイッチ			*/
  int igsw2,			/* 平面格子描画スイッチ			*/
  int igsw3,			/* 平面格子描画スイッチ			*/
  ref double[] ij,			/* 外枠座標格納用配列[7]		*/
  int kn			/* 表示する地層番号             */
  )
      {
         double dic, djc;	/* 描画枠中心							*/
         double di1, di2, dj1, dj2, dm1, dm2, dn1, dn2;	/* 描画枠左,右,下,上					*/
         double sx, sy, dx, dy, wx, wy;		/* 枠座標用一時変数						*/
         double px, py, px0, py0, px1, py1, qx, qy;		/* 中間計算結果							*/
         double dSize;		/* 文字描画位置							*/
         int iLo;		/* 平面格子のレイヤ						*/
         int iLb;		/* 基本格子のレイヤ						*/
         int i;		/* 一時変数								*/
         int j0;		/* 文字数								*/
         int imin;		/* 描画判定フラグ						*/
         string sz;		/* 文字列								*/
         khdata vskp = new khdata();
         // Layer for plane grid 1. Plane grid 2 always uses LY_WK_Gjs, so when calsw is 1 and both
         // plane grids are on, grid 1 is moved to LY_WK_Gho and the two grids end up on different
         // layers.
         iLo = lNum.LY_WK_Gjs;
         if (vdc.calsw == 1)
         {
            if (igsw1 + igsw2 == 2)
            {
               iLo = lNum.LY_WK_Gho;
            }
         }
         else
         {
            // When calsw is not 1, both plane grids put their lines on the same integer
            // coordinates, so only one of them is kept: mnsw 1 keeps grid 2, and any other value
            // keeps grid 1.
            if (igsw1 + igsw2 == 2)
            {	/* 平面格子１と平面格子２指定なら	*/
               if (vdc.mnsw == 1)
               {
                  igsw1 = 0;
               }
               else
               {
                  igsw2 = 0;
               }
            }
         }
         // With a basic interval of 1 or less, the basic grid request becomes a plane grid 2
         // request. Because igsw3 is cleared here, the modulo by vdz.bi and vdz.bj further down is
         // never reached with a zero divisor. This step runs after the exclusion above, so igsw1
         // and igsw2 can both be 1 from here on.
         if (vdz.bi <= 1 || vdz.bj <= 1)
         {		/* 入力基本格子間隔が1以下なら	*/
            if (igsw3 == 1)
            {	/* 基本格子を描く設定なら		*/
               igsw2 = 1;	/* 平面格子２にして			*/
               igsw3 = 0;	/* 基本格子スイッチは反転させる	*/
            }
         }

         // Basic grid layer: LY_WK_Gfj when either plane grid is also being drawn, otherwise
         // LY_WK_Gjs, the layer plane grid 2 uses.
         if (igsw1 + igsw2 > 0)	/* 通常格子１格子２のいずれか指定なら	*/
            iLb = lNum.LY_WK_Gfj;
         else
            iLb = lNum.LY_WK_Gjs;

         // The frame centre is converted to mesh coordinates. px and py are reused later as loop
         // counters, so this value is needed only for the centre calculation below.
         xy_to_ms(vdfrm[no].px, vdfrm[no].py, out px, out py);
         // Ceiling(p - 0.5) picks the nearest integer (an exact .5 rounds down), while Ceiling(p)
         // - 0.5 picks a half-integer. With calsw 1 the choice makes the window edges fall on
         // half-integers. Example: icnt 3 and px 10.3 give dic 10 and edges 8.5 to 11.5; icnt 4
         // gives dic 10.5 and edges 8.5 to 12.5.
         if (vdc.calsw == 1)
         {
            if (vdenv.icnt % 2 != 0)
            {
               dic = (int)Math.Ceiling(px - 0.5);
            }
            else
            {
               dic = (int)Math.Ceiling(px) - 0.5;
            }
            if (vdenv.jcnt % 2 != 0)
            {
               djc = (int)Math.Ceiling(py - 0.5);
            }
            else
            {
               djc = (int)Math.Ceiling(py) - 0.5;
            }
         }
         else
         {
            // Here the parity test is reversed, so the window edges fall on integers. Example:
            // icnt 4 and px 10.3 give dic 10 and edges 8 to 12; icnt 3 gives dic 10.5 and edges 9
            // to 12.
            if (vdenv.icnt % 2 == 0)
            {	/* 外枠の横の分割数が2で割り切れるなら		*/
               dic = (int)Math.Ceiling(px - 0.5);
            }
            else
            {
               dic = (int)Math.Ceiling(px) - 0.5;
            }
            if (vdenv.jcnt % 2 == 0)
            {	/* 外枠の縦の分割数が2で割り切れるなら		*/
               djc = (int)Math.Ceiling(py - 0.5);
            }
            else
            {
               djc = (int)Math.Ceiling(py) - 0.5;
            }
         }

         /* 描画枠部分左下の算出（偶数，奇数判断） */

         di1 = dic - vdenv.icnt / 2.0;
         // Half the count is taken in floating point, so an odd count adds a .5 that the centre
         // choice above cancels or keeps. di1/dj1 is the lower-left window corner and di2/dj2 the
         // upper-right one, in mesh units.
         dj1 = djc - vdenv.jcnt / 2.0;
         di2 = dic + vdenv.icnt / 2.0;	/* 描画枠部分右上の算出		*/
         dj2 = djc + vdenv.jcnt / 2.0;

         /* 枠線を引く */
         double ax = 1000.0 / vdenv.scl;
         // The four window corners are converted in the order top-left, top-right, bottom-right,
         // bottom-left. xy_to_vh fills its third argument into the y-role variable and its fourth
         // into the x-role one. For the bottom-right corner dm2 is therefore the x value and dn2
         // the y value. ax, declared just above, turns view units into output units.
         ms_to_xy(di1, dj2, out sx, out sy);
         xy_to_vh(sx, sy, out wy, out wx);

         ms_to_xy(di2, dj2, out sx, out sy);
         xy_to_vh(sx, sy, out dy, out dx);

         ms_to_xy(di2, dj1, out sx, out sy);
         xy_to_vh(sx, sy, out dn2, out dm2);

         ms_to_xy(di1, dj1, out sx, out sy);
         xy_to_vh(sx, sy, out qy, out qx);

         // The offsets come only from the top-left and bottom-right corners. dn1 is the x offset
         // and dm1 the y offset, whatever their letters suggest. Every point written below has
         // them subtracted before scaling by ax.
         dn1 = Math.Min(wx, dm2);	/* 描画原点を(0,0)にあわせる	*/
         dm1 = Math.Min(wy, dn2);
         // hougan 1 draws the outline on LY_WK_Gai and limits the grid ranges px0..px1 and
         // py0..py1 to the window itself.
         if (vdenv.hougan == 1)
         {
            p_dline(sw, (qx - dn1) * ax, (qy - dm1) * ax, (wx - dn1) * ax, (wy - dm1) * ax, lNum.LY_WK_Gai);
            p_dline(sw, (wx - dn1) * ax, (wy - dm1) * ax, (dx - dn1) * ax, (dy - dm1) * ax, lNum.LY_WK_Gai);
            p_dline(sw, (dx - dn1) * ax, (dy - dm1) * ax, (dm2 - dn1) * ax, (dn2 - dm1) * ax, lNum.LY_WK_Gai);
            p_dline(sw, (dm2 - dn1) * ax, (dn2 - dm1) * ax, (qx - dn1) * ax, (qy - dm1) * ax, lNum.LY_WK_Gai);
            px0 = di1;
            py0 = dj1;
            px1 = di2;
            py1 = dj2;

         }
         else
         {
            // Without the outline the grid ranges are widened by one mesh on each side, so the
            // loops that use px0/px1 or py0/py1 also draw lines on the window edges.
            px0 = di1 - 1.0;
            py0 = dj1 - 1.0;
            px1 = di2 + 1.0;
            py1 = dj2 + 1.0;
         }
         // ij must hold at least 7 elements: the mesh bounds in 0 to 3, the x and y offsets in 4
         // and 5, and the scale in 6.
         ij[0] = di1;
         ij[1] = di2;
         ij[2] = dj1;
         ij[3] = dj2;
         ij[4] = dn1;
         ij[5] = dm1;
         ij[6] = ax;



         // 平面格子の描画 

         int m1, m2;
         // d3,d4 to d5,d6 is the pending line and mi tells whether one is pending. Each pass adds
         // unit segments in loop order. A segment whose start lies within 1e-7 (view units, before
         // scaling) of the pending end extends that line; any other segment first writes the
         // pending line. Example: cells at py 3, 4 and 5 in one column give a single line, but if
         // cell 4 is skipped, two lines are written.
         double d3 = 0.0, d4 = 0.0, d5 = 0.0, d6 = 0.0;
         int mi = 0;

         /* 縦の線を引く */
         if (igsw1 == 1 && vdenv.hougan != 3)	/* 平面格子１指定なら			*/
         {

            // With calsw 1, plane grid 1 lines lie on integer coordinates strictly inside the
            // window, each segment spanning half a mesh on either side of a cell. Example: window
            // 8.5 to 12.5 gives columns 9 to 12, each running 8.5 to 12.5 when every cell passes.
            if (vdc.calsw == 1)
            {	/* 公表単位と計量単位が異なるなら	*/
               mi = 0;
               // With a positive GOSA below 1, adding it before Ceiling and subtracting it from
               // the upper bound keeps values within GOSA of a bound from being counted twice
               // through rounding error.
               for (px = Math.Ceiling(di1 + GOSA); px < di2 - GOSA; px += 1.0)
               {
                  for (py = Math.Ceiling(dj1 + GOSA); py < dj2 - GOSA; py += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        // px is integral but may carry float error, so GOSA is pushed away from
                        // zero before truncation toward zero. For a small positive GOSA, 4.9999999
                        // becomes 5 and -2.9999999 becomes -3 rather than -2.
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        // Only when there is no outline (hougan not 1) is a segment dropped if
                        // get_kh returns a negative value for its cell; with hougan 1 every
                        // segment is drawn.
                        if (get_kh(m1, m2, out vskp) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px, py - 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px, py + 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     // The first segment of a pass only starts the pending line; nothing is
                     // written yet.
                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               // Writes the last pending line, which no following segment flushed.
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
               }
               // Resets the flag so the horizontal pass does not join onto the last vertical line.
               mi = 0;
               /* 横の線を引く */
               for (py = Math.Ceiling(dj1 + GOSA); py < dj2 - GOSA; py += 1.0)
               {
                  for (px = Math.Ceiling(di1 + GOSA); px < di2 - GOSA; px += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        if (get_kh(m1, m2, out vskp) < 0)
                        {
                           continue;
                        }
                     }
                     // Horizontal counterpart: a segment spans px - 0.5 to px + 0.5 at height py.
                     ms_to_xy(px - 0.5, py, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px + 0.5, py, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
               }

            }
            else
            {
               // Without calsw 1 the lines lie on cell boundaries, so a segment runs from py to py
               // + 1. Example: window 8 to 12 with an outline gives columns 9 to 11; without it
               // px0 is 7 and the columns are 8 to 12, edges included.
               mi = 0;
               for (px = Math.Ceiling(px0 + GOSA); px < px1 - GOSA; px += 1.0)
               {
                  // Starting from Ceiling(dj1 - GOSA) keeps dj1 itself when it is an integer, so
                  // the unit segments cover the full height from dj1 to dj2.
                  for (py = Math.Ceiling(dj1 - GOSA); py < dj2 - GOSA; py += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        // A boundary line is kept when the cell on either side of it, m1 - 1 or
                        // m1, is found by get_kh.
                        if (get_kh(m1, m2, out vskp) < 0 && get_kh(m1 - 1, m2, out vskp) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px, py, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px, py + 1.0, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
               }
               /* 横の線を引く */
               mi = 0;
               // Rows use the widened py0/py1 range while each row spans di1 to di2. A row is kept
               // when the cell above it (m2) or below it (m2 - 1) is found.
               for (py = Math.Ceiling(py0 + GOSA); py < py1 - GOSA; py += 1.0)
               {
                  for (px = Math.Ceiling(di1 - GOSA); px < di2 - GOSA; px += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        if (get_kh(m1, m2, out vskp) < 0 && get_kh(m1, m2 - 1, out vskp) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px, py, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px + 1.0, py, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLo);
               }
            }
         }




         if (igsw2 == 1 && vdenv.hougan != 3)
         {					/* 平面格子２指定なら			*/

            // With calsw 1, plane grid 2 lines lie halfway between integer cells, at px + 0.5. The
            // upper bound px1 - 1.0001 stops before the far edge. Example: window 8.5 to 12.5 with
            // an outline gives px 9 to 11, so lines at 9.5, 10.5 and 11.5; without the outline px
            // runs 8 to 12, so the lines include 8.5 and 12.5.
            if (vdc.calsw == 1)
            {	/* 公表単位と計量単位が異なるなら	*/
               mi = 0;
               for (px = Math.Ceiling(px0 + GOSA); px < px1 - 1.0001; px += 1.0)
               {
                  for (py = Math.Ceiling(dj1 + GOSA); py < dj2 - GOSA; py += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        // find_mv is checked for layer kn on both cells beside the line, m1 and m1
                        // + 1. The segment is dropped only when both return negative values.
                        if (find_mv(m1, m2, kn) < 0 && find_mv(m1 + 1, m2, kn) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px + 0.5, py - 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px + 0.5, py + 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if ((Math.Abs(d5 - wx) < 1.0e-7) && (Math.Abs(d6 - wy) < 1.0e-7))
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           // Plane grid 2 always writes to LY_WK_Gjs, whatever iLo holds.
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
               }

               mi = 0;
               // Horizontal counterpart: rows at py + 0.5 between cells m2 and m2 + 1, using the
               // same 1.0001 stop.
               for (py = Math.Ceiling(py0 + GOSA); py < py1 - 1.0001; py += 1.0)
               {
                  for (px = Math.Ceiling(di1 + GOSA); px < di2 - GOSA; px += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        if (find_mv(m1, m2, kn) < 0 && find_mv(m1, m2 + 1, kn) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px - 0.5, py + 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px + 0.5, py + 0.5, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if ((Math.Abs(d5 - wx) < 1.0e-7) && (Math.Abs(d6 - wy) < 1.0e-7))
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
               }
            }	/* end if; 公表単位と計量単位が異なるなら */
            else
            {
               // Same geometry as plane grid 1 without calsw 1, with the cell test done by find_mv
               // for layer kn instead of get_kh.
               mi = 0;
               for (px = Math.Ceiling(px0 + GOSA); px < px1 - GOSA; px += 1.0)
               {
                  for (py = Math.Ceiling(dj1 - GOSA); py < dj2 - GOSA; py += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        // Either neighbour across the boundary, m1 - 1 or m1, keeps the segment.
                        if (find_mv(m1, m2, kn) < 0 && find_mv(m1 - 1, m2, kn) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px, py, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px, py + 1.0, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);



                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if ((Math.Abs(d5 - wx) < 1.0e-7) && (Math.Abs(d6 - wy) < 1.0e-7))
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
               }

               mi = 0;
               for (py = Math.Ceiling(py0 + GOSA); py < py1 - GOSA; py += 1.0)
               {
                  for (px = Math.Ceiling(di1 - GOSA); px < di2 - GOSA; px += 1.0)
                  {
                     if (vdenv.hougan != 1)
                     {
                        if (px >= 0)
                           m1 = (int)(px + GOSA);
                        else
                           m1 = (int)(px - GOSA);
                        if (py >= 0)
                           m2 = (int)(py + GOSA);
                        else
                           m2 = (int)(py - GOSA);
                        // Either neighbour across the row, m2 - 1 or m2, keeps the segment.
                        if (find_mv(m1, m2, kn) < 0 && find_mv(m1, m2 - 1, kn) < 0)
                        {
                           continue;
                        }
                     }
                     ms_to_xy(px, py, out sx, out sy);
                     xy_to_vh(sx, sy, out wy, out wx);
                     ms_to_xy(px + 1.0, py, out sx, out sy);
                     xy_to_vh(sx, sy, out dy, out dx);


                     if (mi == 0)
                     {
                        d3 = wx;
                        d4 = wy;
                        d5 = dx;
                        d6 = dy;
                        mi = 1;
                     }
                     else
                     {
                        if ((Math.Abs(d5 - wx) < 1.0e-7) && (Math.Abs(d6 - wy) < 1.0e-7))
                        {
                           d5 = dx;
                           d6 = dy;
                        }
                        else
                        {
                           p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
                           d3 = wx;
                           d4 = wy;
                           d5 = dx;
                           d6 = dy;
                        }
                     }



                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, lNum.LY_WK_Gjs);
               }
            }
         }	/* end if; igsw2 == 1 */



         /* 縦の線を引く(基本格子) */
         if (igsw3 == 1 && vdenv.hougan != 3)	/* 基本格子を描画する指定なら	*/
         {
            // The basic grid uses the same positions as plane grid 2 with calsw 1, but only on
            // every vdz.bi-th column and vdz.bj-th row, and it tests the vbv ranges instead of
            // find_mv.
            if (vdc.calsw == 1)
            {	/* 公表単位と計量単位が異なるなら	*/
               mi = 0;
               for (px = Math.Ceiling(px0 + GOSA); px < px1 - 1.0001; px += 1.0)
               {
                  // Adding bi*NMAX keeps the dividend from going negative for negative px while
                  // NMAX is large enough, because C# % keeps the sign of the dividend. Example: bi
                  // 5 and bis 2 select px 6, 11, and so on, giving lines at 6.5 and 11.5, just
                  // before cells 7 and 12.
                  if (((int)(px + vdz.bi * NMAX + GOSA) - vdz.bis) % vdz.bi == vdz.bi - 1)
                  {
                     for (py = Math.Ceiling(dj1 + GOSA); py < dj2 - GOSA; py += 1.0)
                     {
                        // imin starts as 1, so with an outline every segment is drawn. Without one
                        // it is drawn only if some vbv entry matches. When vbv is empty nothing is
                        // drawn.
                        imin = 1;
                        if (vdenv.hougan != 1)
                        {
                           imin = -1;
                           for (i = 0; i < vbv.Count; i++)
                           {
                              // A negative kn accepts entries of every k; otherwise only entries
                              // whose k equals kn count.
                              if (kn < 0 || vbv[i].k == kn)
                              {
                                 if (px >= 0)
                                    m1 = (int)(px + GOSA);
                                 else
                                    m1 = (int)(px - GOSA);
                                 if (py >= 0)
                                    m2 = (int)(py + GOSA);
                                 else
                                    m2 = (int)(py - GOSA);
                                 // The iS..iE and jS..jE bounds are inclusive. The cell left of
                                 // the line (m1) or the one right of it (m1 + 1) must lie inside
                                 // an entry.
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                                 if (vbv[i].iS <= m1 + 1 && vbv[i].iE >= m1 + 1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                              }
                           }
                        }
                        if (imin == 1)
                        {


                           ms_to_xy(px + 0.5, py - 0.5, out sx, out sy);
                           xy_to_vh(sx, sy, out wy, out wx);
                           ms_to_xy(px + 0.5, py + 0.5, out sx, out sy);
                           xy_to_vh(sx, sy, out dy, out dx);



                           if (mi == 0)
                           {
                              d3 = wx;
                              d4 = wy;
                              d5 = dx;
                              d6 = dy;
                              mi = 1;
                           }
                           else
                           {
                              if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                              {
                                 d5 = dx;
                                 d6 = dy;
                              }
                              else
                              {
                                 // Basic grid lines go to iLb, chosen near the top from whether a
                                 // plane grid is also on.
                                 p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
                                 d3 = wx;
                                 d4 = wy;
                                 d5 = dx;
                                 d6 = dy;
                              }
                           }


                        }
                     }
                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
               }
               mi = 0;
               for (py = Math.Ceiling(py0 + GOSA); py < py1 - 1.0001; py += 1.0)
               {
                  // Rows are selected the same way by bj and bjs. A row at py + 0.5 is kept when
                  // cell m2 or m2 + 1 lies in a matching vbv entry.
                  if (((int)(py + vdz.bj * NMAX + GOSA) - vdz.bjs) % vdz.bj == vdz.bj - 1)
                  {
                     for (px = Math.Ceiling(di1 + GOSA); px < di2 - GOSA; px += 1.0)
                     {
                        imin = 1;
                        if (vdenv.hougan != 1)
                        {
                           imin = -1;
                           for (i = 0; i < vbv.Count; i++)
                           {
                              if (kn < 0 || vbv[i].k == kn)
                              {
                                 if (px >= 0)
                                    m1 = (int)(px + GOSA);
                                 else
                                    m1 = (int)(px - GOSA);
                                 if (py >= 0)
                                    m2 = (int)(py + GOSA);
                                 else
                                    m2 = (int)(py - GOSA);
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 + 1 && vbv[i].jE >= m2 + 1)
                                 {
                                    imin = 1;
                                    break;
                                 }
                              }
                           }
                        }
                        if (imin == 1)
                        {


                           ms_to_xy(px - 0.5, py + 0.5, out sx, out sy);
                           xy_to_vh(sx, sy, out wy, out wx);
                           ms_to_xy(px + 0.5, py + 0.5, out sx, out sy);
                           xy_to_vh(sx, sy, out dy, out dx);



                           if (mi == 0)
                           {
                              d3 = wx;
                              d4 = wy;
                              d5 = dx;
                              d6 = dy;
                              mi = 1;
                           }
                           else
                           {
                              if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                              {
                                 d5 = dx;
                                 d6 = dy;
                              }
                              else
                              {
                                 p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
                                 d3 = wx;
                                 d4 = wy;
                                 d5 = dx;
                                 d6 = dy;
                              }
                           }


                        }
                     }
                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
               }
            }
            else
            {
               /* 縦の線を引く(基本格子) */
               mi = 0;
               // Without calsw 1 a column is selected when the remainder is 0 and the line sits on
               // its left boundary at px. Example: bi 5 and bis 2 select px 2, 7, 12, the same
               // places as the 6.5 and 11.5 lines in the calsw 1 case.
               for (px = Math.Ceiling(px0 + GOSA); px < px1 - GOSA; px += 1.0)
               {
                  if (((int)(px + vdz.bi * NMAX + GOSA) - vdz.bis) % vdz.bi == 0)
                  {
                     for (py = Math.Ceiling(dj1 - GOSA); py < dj2 - GOSA; py += 1.0)
                     {
                        imin = 1;
                        if (vdenv.hougan != 1)
                        {
                           imin = -1;
                           for (i = 0; i < vbv.Count; i++)
                           {
                              if (kn < 0 || vbv[i].k == kn)
                              {
                                 if (px >= 0)
                                    m1 = (int)(px + GOSA);
                                 else
                                    m1 = (int)(px - GOSA);
                                 if (py >= 0)
                                    m2 = (int)(py + GOSA);
                                 else
                                    m2 = (int)(py - GOSA);
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                                 // Here the neighbours across the line are m1 - 1 and m1.
                                 if (vbv[i].iS <= m1 - 1 && vbv[i].iE >= m1 - 1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                              }
                           }
                        }
                        if (imin == 1)
                        {


                           ms_to_xy(px, py, out sx, out sy);
                           xy_to_vh(sx, sy, out wy, out wx);
                           ms_to_xy(px, py + 1.0, out sx, out sy);
                           xy_to_vh(sx, sy, out dy, out dx);



                           if (mi == 0)
                           {
                              d3 = wx;
                              d4 = wy;
                              d5 = dx;
                              d6 = dy;
                              mi = 1;
                           }
                           else
                           {
                              if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                              {
                                 d5 = dx;
                                 d6 = dy;
                              }
                              else
                              {
                                 p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
                                 d3 = wx;
                                 d4 = wy;
                                 d5 = dx;
                                 d6 = dy;
                              }
                           }


                        }
                     }
                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
               }

               /* 横の線を引く(基本格子) */
               mi = 0;
               for (py = Math.Ceiling(py0 + GOSA); py < py1 - GOSA; py += 1.0)
               {
                  // Rows on boundary py are selected by bj and bjs; the neighbours tested are m2 -
                  // 1 and m2.
                  if (((int)(py + vdz.bj * NMAX + GOSA) - vdz.bjs) % vdz.bj == 0)
                  {
                     for (px = Math.Ceiling(di1 - GOSA); px < di2 - GOSA; px += 1.0)
                     {
                        imin = 1;
                        if (vdenv.hougan != 1)
                        {
                           imin = -1;
                           for (i = 0; i < vbv.Count; i++)
                           {
                              if (kn < 0 || vbv[i].k == kn)
                              {
                                 if (px >= 0)
                                    m1 = (int)(px + GOSA);
                                 else
                                    m1 = (int)(px - GOSA);
                                 if (py >= 0)
                                    m2 = (int)(py + GOSA);
                                 else
                                    m2 = (int)(py - GOSA);
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 && vbv[i].jE >= m2)
                                 {
                                    imin = 1;
                                    break;
                                 }
                                 if (vbv[i].iS <= m1 && vbv[i].iE >= m1 && vbv[i].jS <= m2 - 1 && vbv[i].jE >= m2 - 1)
                                 {
                                    imin = 1;
                                    break;
                                 }
                              }
                           }
                        }
                        if (imin == 1)
                        {


                           ms_to_xy(px, py, out sx, out sy);
                           xy_to_vh(sx, sy, out wy, out wx);
                           ms_to_xy(px + 1.0, py, out sx, out sy);
                           xy_to_vh(sx, sy, out dy, out dx);



                           if (mi == 0)
                           {
                              d3 = wx;
                              d4 = wy;
                              d5 = dx;
                              d6 = dy;
                              mi = 1;
                           }
                           else
                           {
                              if (Math.Abs(d5 - wx) < 1.0e-7 && Math.Abs(d6 - wy) < 1.0e-7)
                              {
                                 d5 = dx;
                                 d6 = dy;
                              }
                              else
                              {
                                 p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
                                 d3 = wx;
                                 d4 = wy;
                                 d5 = dx;
                                 d6 = dy;
                              }
                           }


                        }
                     }
                  }
               }
               if (mi != 0)
               {
                  p_dline(sw, (d3 - dn1) * ax, (d4 - dm1) * ax, (d5 - dn1) * ax, (d6 - dm1) * ax, iLb);
               }


            }
         }

         // Mesh numbers are written only with the outline and a text size of at least 1, at every
         // integer strictly inside the window on both opposite edges. dSize holds the x position
         // and dx the y position of each label.
         if (vdenv.msize >= 1.0 && vdenv.hougan == 1)
         {
            for (px = Math.Ceiling(di1 + GOSA); px < di2 - GOSA; px += 1.0)
            {
               // F0 prints the integral coordinate with no decimals. j0, its character count
               // including any minus sign, sets the shift. Example: px -3 gives "-3" and j0 2.
               sz = px.ToString("F0");
               j0 = sz.Length;
               ms_to_xy(px, dj1, out sx, out sy);
               xy_to_vh(sx, sy, out wy, out wx);
               // With ksw 3, bottom-edge labels move left by a quarter of msize per character and
               // drop 1.5 msize below the edge. Example: msize 4 and j0 2 give a shift of -2 in x
               // and -6 in y.
               if (vdz.ksw == 3)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax - vdenv.msize * 1.5;
               }
               else
               {
                  // Otherwise a bottom-edge label moves left by half msize per character plus half
                  // msize and down by half msize. Example: msize 4 and j0 2 give -6 in x and -2 in
                  // y.
                  dSize = (wx - dn1) * ax - vdenv.msize / 2.0 * j0 - vdenv.msize / 2.0;
                  dx = (wy - dm1) * ax - vdenv.msize / 2.0;
               }
               vkanji(sw, dSize, dx, vdenv.msize, vdenv.msize, sz, 0.0, lNum.LY_WK_Pnt);

               // The matching top-edge label: with ksw 3 it sits half msize above the edge;
               // otherwise it starts half msize to the right of the point.
               ms_to_xy(px, dj2, out sx, out sy);
               xy_to_vh(sx, sy, out wy, out wx);
               if (vdz.ksw == 3)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax + vdenv.msize / 2.0;
               }
               else
               {
                  dSize = (wx - dn1) * ax + vdenv.msize / 2.0;
                  dx = (wy - dm1) * ax - vdenv.msize / 2.0;
               }
               vkanji(sw, dSize, dx, vdenv.msize, vdenv.msize, sz, 0.0, lNum.LY_WK_Pnt);
            }

            // Row numbers are written at the left (di1) and right (di2) edges for each integer py
            // inside the window.
            for (py = Math.Ceiling(dj1 + GOSA); py < dj2 - GOSA; py += 1.0)
            {
               sz = py.ToString("F0");
               j0 = sz.Length;
               ms_to_xy(di1, py, out sx, out sy);
               xy_to_vh(sx, sy, out wy, out wx);
               // ksw 1 puts the left-edge label half msize above the point, and ksw 2 puts it 1.5
               // msize below. Any other value places it to the left, with the same shift used for
               // bottom-edge labels.
               if (vdz.ksw == 1)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax + vdenv.msize / 2.0;
               }
               else if (vdz.ksw == 2)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax - vdenv.msize * 1.5;
               }
               else
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 2.0 * j0 - vdenv.msize / 2.0;
                  dx = (wy - dm1) * ax - vdenv.msize / 2.0;
               }
               vkanji(sw, dSize, dx, vdenv.msize, vdenv.msize, sz, 0.0, lNum.LY_WK_Pnt);

               // At the right edge the vertical offsets of ksw 1 and 2 are swapped. Any other
               // value starts the label half msize to the right of the point.
               ms_to_xy(di2, py, out sx, out sy);
               xy_to_vh(sx, sy, out wy, out wx);
               if (vdz.ksw == 1)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax - vdenv.msize * 1.5;
               }
               else if (vdz.ksw == 2)
               {
                  dSize = (wx - dn1) * ax - vdenv.msize / 4.0 * j0;
                  dx = (wy - dm1) * ax + vdenv.msize * 0.5;
               }
               else
               {
                  dSize = (wx - dn1) * ax + vdenv.msize / 2.0;
                  dx = (wy - dm1) * ax - vdenv.msize / 2.0;
               }
               vkanji(sw, dSize, dx, vdenv.msize, vdenv.msize, sz, 0.0, lNum.LY_WK_Pnt);
            }
         }
         // No other return path exists, so the result is always 0.
         return (0);
      }
   }
}
