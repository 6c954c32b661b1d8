/*
 * Produces plan-view drawing output through helper calls that each take the StreamWriter: arrowed
 * polylines with optional labels, structure and obstacle outlines, point markers with names, and
 * legend boxes. The segment and marker methods first turn the cells (iS, jS) and (iE, jE) into a
 * clip rectangle in output units by passing them through ms_to_xy and xy_to_vh, subtracting (gx,
 * gy) and multiplying by scl. Every point they draw goes through the same shift and scale.
 * Segments then go through Line_Drawing, which trims them to that rectangle before handing them to
 * p_dline or p_arohd, while markers outside the rectangle are skipped. The legend methods place
 * themselves with hanrei_position and read dr_inf and dw, which KH_Hanrei1 rewrites before
 * drawing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Drawing.Imaging;

namespace VOL4_Win
{
	public partial class MainForm : Form
	{
		// 法線 -------------------------------------------------------------
		public void ATY_Drawing(StreamWriter sw, double gx, double gy, double scl, atdata vh, ar_drw vl, double iS, double iE, double jS, double jE)
		{
			// Draws one polyline from (vh.xc, vh.yc) through the vukt points listed in vh.ku to
			// (vh.xb, vh.yb), ending in an arrow, then, unless vl.sw is 0, a text label set along
			// a short baseline around (vl.x, vl.y); every segment is trimmed to the rectangle of
			// the two cells.
			int i;
			double vy = 0; double vx = 0; double x1 = 0; double y1 = 0;
			double sv = 0; double sh = 0; double sx = 0; double sy = 0;
			double mw;

			ms_to_xy(iS, jS, out sx, out sy);
			xy_to_vh(sx, sy, out sv, out sh);
			double ex;
			double ey;
			ms_to_xy(iE, jE, out ex, out ey);
			xy_to_vh(ex, ey, out vy, out vx);
			// xy_to_vh gives the vertical value first and the horizontal second, so the x bounds
			// use sh and vx and the y bounds sv and vy; Min and Max make the rectangle independent
			// of which corner is passed first.
			double xmin = (Math.Min(sh, vx) - gx) * scl;
			double ymin = (Math.Min(sv, vy) - gy) * scl;
			double xmax = (Math.Max(sh, vx) - gx) * scl;
			double ymax = (Math.Max(sv, vy) - gy) * scl;

			// The mesh size is scaled by vdz.bi and vdz.bj, with the two factors swapped between
			// width and height when vdz.ksw is not 3; gap and text sizes below are dr_inf.sz times
			// the scaled height.
			mesh_size(scl, out mw, out double mh);
			if (vdz.ksw == 3) { mw *= vdz.bi; mh *= vdz.bj; }
			else { mw *= vdz.bj; mh *= vdz.bi; }
			double size1 = dr_inf.sz * mh;

			xy_to_vh(vh.xc, vh.yc, out vy, out vx);
			x1 = (vx - gx) * scl;
			y1 = (vy - gy) * scl;
			double x2, y2;
			// Index entries outside vukt, and points whose pn is not positive, add no vertex, so
			// for ku = [2, -1, 5] with vukt[5].pn = 0 only point 2 is used.
			for (i = 0; i < vh.ku.Count; i++)
			{
				if (vh.ku[i] >= 0 && vh.ku[i] < vukt.Count)
				{
					if (vukt[vh.ku[i]].pn > 0)
					{
						xy_to_vh(marume(vukt[vh.ku[i]].px, 4), marume(vukt[vh.ku[i]].py, 4), out vy, out vx);
						x2 = (vx - gx) * scl;
						y2 = (vy - gy) * scl;
						Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 3, size1, 0, VOL4_Win.MainForm.lNum.LY_AT_Arw);
						x1 = x2; y1 = y2;
						// Only the first drawn segment keeps the start gap size1; clearing it here
						// stops every later vertex from being pulled back along its segment.
						size1 = 0;
					}
				}
			}
			// The last segment uses type 4, which trims size2 / 2 from its end and puts an
			// arrowhead there; if no intermediate vertex was drawn, this single segment also
			// carries the start gap.
			double size2 = dr_inf.sz * mh;
			xy_to_vh(vh.xb, vh.yb, out vy, out vx);
			x2 = (vx - gx) * scl;
			y2 = (vy - gy) * scl;
			Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 4, size1, size2, VOL4_Win.MainForm.lNum.LY_AT_Arw);

			if (vl.sw == 0)
				return;
			// The 20-unit baseline is centred on (vl.x, vl.y) and its ends are swapped when the
			// cosine is not positive, so the start x is never greater than the end x; for r = π
			// the cosine is -1 and the start becomes (vl.x - 10, vl.y).
			if (Math.Cos(vl.r) > 0)
			{
				sx = vl.x - 10 * Math.Cos(vl.r); sy = vl.y - 10 * Math.Sin(vl.r);
				ex = vl.x + 10 * Math.Cos(vl.r); ey = vl.y + 10 * Math.Sin(vl.r);
			}
			else
			{
				sx = vl.x + 10 * Math.Cos(vl.r); sy = vl.y + 10 * Math.Sin(vl.r);
				ex = vl.x - 10 * Math.Cos(vl.r); ey = vl.y - 10 * Math.Sin(vl.r);
			}
			xy_to_vh(sx, sy, out vy, out vx); x1 = (vx - gx) * scl; y1 = (vy - gy) * scl;
			xy_to_vh(ex, ey, out vy, out vx); x2 = (vx - gx) * scl; y2 = (vy - gy) * scl;
			string text = "";
			string startName = ""; string endName = "";
			// With vl.sw equal to 1 only the V and L values are shown; any other non-zero value
			// adds the start name from vbv or vhio chosen by vh.ck, and the end name from vbv,
			// vhout or vhio chosen by vh.bk being 0, 2 or anything else.
			if (vl.sw == 1)
			{
				text = "V=" + num_to_str(vl.vt, 2) + " L=" + num_to_str(vh.lt, 3);
			}
			else
			{
				if (vh.ck == 0)
				{
					startName = "C" + vbv[vh.cn].no.ToString();
				}
				else
				{
					startName = "H" + vhio[vh.cn].no.ToString();
				}
				if (vh.bk == 0)
				{
					endName = "B" + vbv[vh.bn].no.ToString();
				}
				else if (vh.bk == 2)
				{
					endName = "H" + vhout[vh.bn].no.ToString();
				}
				else
				{
					endName = "H" + vhio[vh.bn].no.ToString();
				}
				text = startName + "→" + endName + " V=" + num_to_str(vl.vt, 2) + " L=" + num_to_str(vh.lt, 3);
			}
			double tx; double ty; double angle;
			// The Shift_JIS byte count measures the text in half-width units: ASCII characters
			// count 1 and full-width ones count 2, so "C1→B2" counts 6.
			int len = Encoding.GetEncoding("Shift_JIS").GetByteCount(text);

			size2 = dr_inf.sz * mh;
			// p_cntdrw gets the converted baseline ends, that byte length and plus and minus half
			// the text size; its tx, ty and angle outputs are passed straight to vkanji.
			p_cntdrw(x1, y1, x2, y2, 0, 2, len, size2 / 2, -size2 / 2, out tx, out ty, out angle);
			vkanji(sw, tx, ty, size2, size2, text, angle, VOL4_Win.MainForm.lNum.LY_AT_Moj);
		}

		// 予測線 -----------------------------------------------------------
		public void STY_Drawing(StreamWriter sw, double gx, double gy, double scl, stdata vh, ar_drw vl, double iS, double iE, double jS, double jE)
		{
			// Follows the same steps as ATY_Drawing for an stdata record: the polyline from (xc,
			// yc) through the valid vukt points in ku to (xb, yb) on the same arrow layer, then
			// the optional label.
			int i; double vy, vx, x1, y1, x2, y2, mw, mh, sv, sh;
			double sx;
			double sy;
			ms_to_xy(iS, jS, out sx, out sy);
			xy_to_vh(sx, sy, out sv, out sh);
			double ex;
			double ey;
			ms_to_xy(iE, jE, out ex, out ey);
			xy_to_vh(ex, ey, out vy, out vx);
			double xmin = (Math.Min(sh, vx) - gx) * scl;
			double ymin = (Math.Min(sv, vy) - gy) * scl;
			double xmax = (Math.Max(sh, vx) - gx) * scl;
			double ymax = (Math.Max(sv, vy) - gy) * scl;

			mesh_size(scl, out mw, out mh);
			if (vdz.ksw == 3) { mw *= vdz.bi; mh *= vdz.bj; }
			else { mw *= vdz.bj; mh *= vdz.bi; }
			double size1 = dr_inf.sz * mh;

			xy_to_vh(vh.xc, vh.yc, out vy, out vx);
			x1 = (vx - gx) * scl;
			y1 = (vy - gy) * scl;
			// As above, an index outside vukt or a point with non-positive pn adds no vertex.
			for (i = 0; i < vh.ku.Count; i++)
			{
				if (vh.ku[i] >= 0 && vh.ku[i] < vukt.Count)
				{
					if (vukt[vh.ku[i]].pn > 0)
					{
						xy_to_vh(marume(vukt[vh.ku[i]].px, 4), marume(vukt[vh.ku[i]].py, 4), out vy, out vx);
						x2 = (vx - gx) * scl;
						y2 = (vy - gy) * scl;
						Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 3, size1, 0, VOL4_Win.MainForm.lNum.LY_AT_Arw);
						x1 = x2; y1 = y2;
						size1 = 0;
					}
				}
			}
			double size2 = dr_inf.sz * mh;

			xy_to_vh(vh.xb, vh.yb, out vy, out vx);
			x2 = (vx - gx) * scl;
			y2 = (vy - gy) * scl;
			Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 4, size1, size2, VOL4_Win.MainForm.lNum.LY_AT_Arw);

			if (vl.sw == 0)
				return;
			// The baseline ends are ordered the same way as in ATY_Drawing, so the start x is
			// never greater than the end x.
			if (Math.Cos(vl.r) > 0)
			{
				sx = vl.x - 10 * Math.Cos(vl.r); sy = vl.y - 10 * Math.Sin(vl.r);
				ex = vl.x + 10 * Math.Cos(vl.r); ey = vl.y + 10 * Math.Sin(vl.r);
			}
			else
			{
				sx = vl.x + 10 * Math.Cos(vl.r); sy = vl.y + 10 * Math.Sin(vl.r);
				ex = vl.x - 10 * Math.Cos(vl.r); ey = vl.y - 10 * Math.Sin(vl.r);
			}
			xy_to_vh(sx, sy, out vy, out vx); x1 = (vx - gx) * scl; y1 = (vy - gy) * scl;
			xy_to_vh(ex, ey, out vy, out vx); x2 = (vx - gx) * scl; y2 = (vy - gy) * scl;
			string text = "";
			string startName = ""; string endName = "";
			if (vl.sw == 1) text = "V=" + num_to_str(vl.vt, 2) + " L=" + num_to_str(vh.lt, 3);
			else
			{
				if (vh.ck == 0)
				{
					startName = "C" + vbv[vh.cn].no.ToString();
				}
				else
				{
					startName = "H" + vhio[vh.cn].no.ToString();
				}
				if (vh.bk == 0)
				{
					endName = "B" + vbv[vh.bn].no.ToString();
				}
				else if (vh.bk == 2)
				{
					endName = "H" + vhout[vh.bn].no.ToString();
				}
				else
				{
					endName = "H" + vhio[vh.bn].no.ToString();
				}
				text = startName + "→" + endName + " V=" + num_to_str(vl.vt, 2) + " L=" + num_to_str(vh.lt, 3);
			}
			double tx;
			double ty;
			double angle;
			int len = Encoding.GetEncoding("Shift_JIS").GetByteCount(text);
			// size1 was cleared after the first segment, so it is recomputed here before serving
			// as the label height and width.
			size1 = dr_inf.sz * mh;
			p_cntdrw(x1, y1, x2, y2, 0, 2, len, size1 / 2, -size1 / 2, out tx, out ty, out angle);
			vkanji(sw, tx, ty, size1, size1, text, angle, VOL4_Win.MainForm.lNum.LY_AT_Moj);
		}

		// 構造物描画 -------------------------------------------------------
		public void Kouku_Drawing(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl)
		{
			// Draws structure lines on layer LY_ET_Kou: every vkkl segment when vdsp.kno is 0,
			// otherwise the outline of each vkkg entry whose pn equals vdsp.kno.
			int i; int j; int k;
			double sv; double sh; double ev; double eh;
			double x1, y1;
			ms_to_xy(iS, jS, out x1, out y1);
			double x2;
			double y2;
			xy_to_vh(x1, y1, out sv, out sh);
			ms_to_xy(iE, jE, out x2, out y2);
			xy_to_vh(x2, y2, out ev, out eh);
			double xmin = (Math.Min(sh, eh) - gx) * scl;
			double ymin = (Math.Min(sv, ev) - gy) * scl;
			double xmax = (Math.Max(sh, eh) - gx) * scl;
			double ymax = (Math.Max(sv, ev) - gy) * scl;
			if (vdsp.kno == 0)
			{
				for (i = 0; i < vkkl.Count; i++)
				{
					// Only entries with positive ln are drawn; ls and le index the start and end
					// points in vkkt, and each coordinate passes through marume with 4 before
					// conversion.
					if (vkkl[i].ln > 0)
					{
						xy_to_vh(marume(vkkt[vkkl[i].ls].px, 4), marume(vkkt[vkkl[i].ls].py, 4), out sv, out sh);
						xy_to_vh(marume(vkkt[vkkl[i].le].px, 4), marume(vkkt[vkkl[i].le].py, 4), out ev, out eh);
						x1 = (sh - gx) * scl;
						y1 = (sv - gy) * scl;
						x2 = (eh - gx) * scl;
						y2 = (ev - gy) * scl;
						Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 1, 0, 0, VOL4_Win.MainForm.lNum.LY_ET_Kou);
					}
				}
			}
			else
			{
				for (k = 0; k < vkkg.Count; k++)
				{
					if (vkkg[k].pn == vdsp.kno)
					{
						// gai is read right after get_blk for this entry, and consecutive points
						// are joined, giving gai.Count - 1 segments and none when it holds fewer
						// than two points.
						get_blk(vkkg[k].px, vkkg[k].py);
						for (j = 0; j < gai.Count - 1; j++)
						{
							xy_to_vh(marume(gai[j].px, 4), marume(gai[j].py, 4), out sv, out sh);
							xy_to_vh(marume(gai[j + 1].px, 4), marume(gai[j + 1].py, 4), out ev, out eh);
							x1 = (sh - gx) * scl;
							y1 = (sv - gy) * scl;
							x2 = (eh - gx) * scl;
							y2 = (ev - gy) * scl;
							Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 1, 0, 0, VOL4_Win.MainForm.lNum.LY_ET_Kou);
						}
					}
				}
			}
		}

		// 障害物描画 -------------------------------------------------------
		public void Syougai_Drawing(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl)
		{
			// Draws every vsgl segment with positive ln, from vsgt[ls] to vsgt[le], as type 2 on
			// layer LY_ET_Syg, trimmed to the same rectangle as the other methods.
			int i; double sv; double sh; double ev; double eh;
			double x1, y1;
			ms_to_xy(iS, jS, out x1, out y1);
			xy_to_vh(x1, y1, out sv, out sh);
			double x2;
			double y2;
			ms_to_xy(iE, jE, out x2, out y2);
			xy_to_vh(x2, y2, out ev, out eh);
			double xmin = (Math.Min(sh, eh) - gx) * scl;
			double ymin = (Math.Min(sv, ev) - gy) * scl;
			double xmax = (Math.Max(sh, eh) - gx) * scl;
			double ymax = (Math.Max(sv, ev) - gy) * scl;

			for (i = 0; i < vsgl.Count; i++)
			{
				if (vsgl[i].ln > 0)
				{
					xy_to_vh(marume(vsgt[vsgl[i].ls].px, 4), marume(vsgt[vsgl[i].ls].py, 4), out sv, out sh);
					xy_to_vh(marume(vsgt[vsgl[i].le].px, 4), marume(vsgt[vsgl[i].le].py, 4), out ev, out eh);
					x1 = (sh - gx) * scl;
					y1 = (sv - gy) * scl;
					x2 = (eh - gx) * scl;
					y2 = (ev - gy) * scl;
					Line_Drawing(sw, x1, y1, x2, y2, xmax, xmin, ymax, ymin, 2, 0, 0, VOL4_Win.MainForm.lNum.LY_ET_Syg);
				}
			}
		}

		// 受入土砂描画 -----------------------------------------------------
		public void Ukai_Drawing(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl)
		{
			// Puts a marker at every vukt point with positive pn that lies strictly inside the
			// clip rectangle and, when dw[2].sw is 1, a label "U" followed by pn beside it.
			int i;
			double vy;
			double vx;
			string text = "";

			double mw, mh;
			mesh_size(scl, out mw, out mh);
			if (vdz.ksw == 3) { mw *= vdz.bi; mh *= vdz.bj; }
			else { mw *= vdz.bj; mh *= vdz.bi; }
			double sv = 0; double sh = 0; double px = 0; double py = 0;
			ms_to_xy(iS, jS, out px, out py);
			xy_to_vh(px, py, out sv, out sh);
			double ex;
			double ey;
			ms_to_xy(iE, jE, out ex, out ey);
			xy_to_vh(ex, ey, out vy, out vx);
			double xmin = (Math.Min(sh, vx) - gx) * scl;
			double ymin = (Math.Min(sv, vy) - gy) * scl;
			double xmax = (Math.Max(sh, vx) - gx) * scl;
			double ymax = (Math.Max(sv, vy) - gy) * scl;

			// Text width and height are dr_inf.sz times the scaled mesh width and height.
			double tw = dr_inf.sz * mw;
			double th = dr_inf.sz * mh;
			for (i = 0; i < vukt.Count; i++)
			{
				if (vukt[i].pn > 0)
				{
					xy_to_vh(marume(vukt[i].px, 4), marume(vukt[i].py, 4), out vy, out vx);
					px = (vx - gx) * scl;
					py = (vy - gy) * scl;
					// The tests use >= and <=, so a point lying exactly on an edge is skipped as
					// well; markers are not trimmed like segments.
					if (!(px >= xmax || px <= xmin || py >= ymax || py <= ymin))
					{
						p_aploff(sw, px, py, th / 2, 12, VOL4_Win.MainForm.lNum.LY_ET_Uka);
						if (dw[2].sw == 1)
						{
							text = "U" + vukt[i].pn;
							// The label is shifted left by text.Length * tw / 4 and moved th / 4
							// in y; for "U12" and tw = 4 the left shift is 3.
							vkanji(sw, px - text.Length * tw / 4, py + th / 4, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_ET_Uka);
						}
					}
				}
			}
		}

		// 搬入土砂描画 -----------------------------------------------------
		public void Han_Drawing(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, int kn)
		{
			// Marks the vhout points and then the vhio points whose no is positive, each pass on
			// its own layer and with 12 or 22 passed to p_aploff; a kn below 0 draws all of them,
			// otherwise only records with the same kn.
			int i;
			double vy;
			double vx;
			string text = "";

			double mw, mh;
			mesh_size(scl, out mw, out mh);
			if (vdz.ksw == 3) { mw *= vdz.bi; mh *= vdz.bj; }
			else { mw *= vdz.bj; mh *= vdz.bi; }
			double sv = 0; double sh = 0; double px = 0; double py = 0;
			ms_to_xy(iS, jS, out px, out py);
			xy_to_vh(px, py, out sv, out sh);
			double ex;
			double ey;
			ms_to_xy(iE, jE, out ex, out ey);
			xy_to_vh(ex, ey, out vy, out vx);
			double xmin = (Math.Min(sh, vx) - gx) * scl;
			double ymin = (Math.Min(sv, vy) - gy) * scl;
			double xmax = (Math.Max(sh, vx) - gx) * scl;
			double ymax = (Math.Max(sv, vy) - gy) * scl;

			double tw = dr_inf.sz * mw;
			double th = dr_inf.sz * mh;
			for (i = 0; i < vhout.Count; i++)
			{
				if (vhout[i].no > 0)
				{
					if (kn < 0 || vhout[i].kn == kn)
					{
						xy_to_vh(marume(vhout[i].xh, 4), marume(vhout[i].yh, 4), out vy, out vx);
						px = (vx - gx) * scl;
						py = (vy - gy) * scl;
						if (!(px >= xmax || px <= xmin || py >= ymax || py <= ymin))
						{
							p_aploff(sw, px, py, th, 12, VOL4_Win.MainForm.lNum.LY_ET_Hou);
							if (dw[1].sw == 1)
							{
								// An empty name falls back to "H" plus the number, the same form
								// used for these points in the arrow labels.
								if (vhout[i].name == "") text = "H" + vhout[i].no;
								else text = vhout[i].name;
								// The label is centred with the Shift_JIS byte count times tw / 4;
								// "H12" has 3 bytes, so with tw = 4 it moves 3 units left, and a
								// full-width name counts double.
								vkanji(sw, px - Encoding.GetEncoding("Shift_JIS").GetByteCount(text) * tw / 4, py + th / 2, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_ET_Hou);
							}
						}
					}
				}
			}
			// The vhio pass mirrors the vhout pass but is labelled only when dw[0].sw is 1 instead
			// of dw[1].sw.
			for (i = 0; i < vhio.Count; i++)
			{
				if (vhio[i].no > 0)
				{
					if (kn < 0 || vhio[i].kn == kn)
					{
						xy_to_vh(marume(vhio[i].xh, 4), marume(vhio[i].yh, 4), out vy, out vx);
						px = (vx - gx) * scl;
						py = (vy - gy) * scl;
						if (!(px >= xmax || px <= xmin || py >= ymax || py <= ymin))
						{
							p_aploff(sw, px, py, th, 22, VOL4_Win.MainForm.lNum.LY_ET_Hin);
							if (dw[0].sw == 1)
							{
								if (vhio[i].name == "") text = "H" + vhio[i].no;
								else text = vhio[i].name;
								vkanji(sw, px - Encoding.GetEncoding("Shift_JIS").GetByteCount(text) * tw / 4, py + th / 2, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_ET_Hin);
							}
						}
					}
				}
			}
		}

		// ラインデータのトリミング
		private int Line_Drawing(StreamWriter sw, double xs, double ys, double xe, double ye, double xmax, double xmin, double ymax, double ymin, int type, double size1, double size2, int Layer)
		{
			// Trims a segment given in output units to the rectangle xmin..xmax, ymin..ymax and
			// passes it on, returning 1 when the segment is dropped and 0 otherwise; types 1, 2, 3
			// and 5 give a plain line, type 4 an arrowhead at the end, and any other type draws
			// nothing but still returns 0.
			int n = 0; int m = 0; int i = 0;
			double a = 0; double b = 0;
			double[] xt = new double[5];
			double[] yt = new double[5];
			double w = xe - xs;
			double h = ye - ys;
			double l, xsx, ysx, xex, yex;
			l = Math.Sqrt(w * w + h * h);
			xsx = xs; ysx = ys;
			xex = xe; yex = ye;
			// Gaps are applied before clipping: each end moves inward along the segment by half
			// its size, only when that size exceeds GOSA and the length is over 0.01; for (0,0) to
			// (30,40), l is 50 and size1 = 10 moves the start to (3,4).
			if (size1 > VOL4_Win.MainForm.GOSA && l > 0.01)
			{
				xs = xsx + size1 * 0.5 * w / l;
				ys = ysx + size1 * 0.5 * h / l;
			}
			else
			{
				xs = xsx; ys = ysx;
			}
			if (size2 > VOL4_Win.MainForm.GOSA && l > 0.01)
			{
				xe = xex - size2 * 0.5 * w / l;
				ye = yex - size2 * 0.5 * h / l;
			}
			else
			{
				xe = xex;
				ye = yex;
			}

			// Both ends beyond the same edge means the segment cannot cross the rectangle, so it
			// is dropped without any intersection test.
			if (xs >= xmax && xe >= xmax) return (1);
			if (xs <= xmin && xe <= xmin) return (1);
			if (ys >= ymax && ye >= ymax) return (1);
			if (ys <= ymin && ye <= ymin) return (1);

			// n and m flag a start or end strictly outside; a point exactly on an edge counts as
			// inside.
			n = 0; m = 0;
			// 始点がエリア外
			if (xs > xmax) n = 1;
			if (xs < xmin) n = 1;
			if (ys > ymax) n = 1;
			if (ys < ymin) n = 1;
			// 終点がエリア外
			if (xe > xmax) m = 1;
			if (xe < xmin) m = 1;
			if (ye > ymax) m = 1;
			if (ye < ymin) m = 1;

			if (n != 0 || m != 0)
			{
				// ライン座標がエリアの外
				// エリアとの交点を求める
				i = 0;
				// Edges are tested in the order xmin, ymax, xmax, ymin, and each hit where p_ktn
				// returns 0 is appended; with both ends outside the first two hits become the new
				// ends, with one end outside the first hit replaces that end.
				if (p_ktn(xs, ys, xe, ye, xmin, ymin, xmin, ymax, out a, out b) == 0)
				{
					xt[i] = a; yt[i] = b; i++;
				}
				if (p_ktn(xs, ys, xe, ye, xmin, ymax, xmax, ymax, out a, out b) == 0)
				{
					xt[i] = a; yt[i] = b; i++;
				}
				if (p_ktn(xs, ys, xe, ye, xmax, ymax, xmax, ymin, out a, out b) == 0)
				{
					xt[i] = a; yt[i] = b; i++;
				}
				if (p_ktn(xs, ys, xe, ye, xmax, ymin, xmin, ymin, out a, out b) == 0)
				{
					xt[i] = a; yt[i] = b; i++;
				}
				if (i == 0) return 1; // 交点なしの場合（ここへは来ないはず）
				if (n == 1 && m == 1)
				{
					xs = xt[0]; xe = xt[1];
					ys = yt[0]; ye = yt[1];
				}
				else if (n == 1)
				{
					xs = xt[0]; ys = yt[0];
				}
				else if (m == 1)
				{
					xe = xt[0]; ye = yt[0];
				}
			}
			if (type == 1)
			{
				p_dline(sw, xs, ys, xe, ye, Layer);
			}
			else if (type == 2)
			{
				p_dline(sw, xs, ys, xe, ye, Layer);
			}
			else if (type == 3)
			{
				p_dline(sw, xs, ys, xe, ye, Layer);
			}
			else if (type == 4)
			{
				// 矢線を作図
				if (m == 1)
				{
					p_dline(sw, xs, ys, xe, ye, Layer);
				}
				else
				{
					// Reached only when the end was not clipped; a clipped end gets a plain line,
					// so no arrowhead is drawn at the rectangle edge.
					p_arohd(sw, xs, ys, xe, ye, size2, (size2 * 0.5), 10, Layer);
				}
			}
			else if (type == 5)
			{
				p_dline(sw, xs, ys, xe, ye, Layer);
			}
			return (0);
		}

		// 高さ凡例 ---------------------------------------------------------
		public bool KH_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, int kh_sw)
		{
			// Returns false without drawing when hanrei_position fails; otherwise draws a
			// 100-by-100 mesh-unit frame unless vdenv.hougan is 3, and each dw entry below
			// dr_inf.cnt with non-zero sw at (xx, yy) mesh units from the corner.
			int i; double tx; double ty;
			string text;
			double mw, mh;
			mesh_size(scl, out mw, out mh);
			if (!hanrei_position(iS, iE, jS, jE, gx, gy, scl, mw, mh, out double w, out double h)) return false;
			if (vdenv.hougan != 3)
			{
				if (vdc.calsw != 1 && kh_sw == 1)
				{
					// A small circle is added left of the corner only when vdc.calsw is not 1 and
					// kh_sw is 1.
					p_gcir(sw, w - dr_inf.sz * mw / 2, h, w, h, w - dr_inf.sz * mw / 2, h, 1, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				}
				p_dline(sw, w, h, w + mw * 100, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h, w + mw * 100, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h - mh * 100, w, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w, h - mh * 100, w, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
			}
			double th = dr_inf.sz * mh;
			double tw = dr_inf.sz * mw;
			for (i = 0; i < dr_inf.cnt; i++)
			{
				if (dw[i].sw != 0)
				{
					text = dw[i].nm;
					tx = w + dw[i].xx * mw;
					ty = h - dw[i].yy * mh;
					// tl is the text width, byte count times tw / 2, and the text starts tl / 2
					// left of its x; an 8-byte label with tw = 2 gives tl = 8 and a start 4 units
					// left.
					double tl = Encoding.GetEncoding("Shift_JIS").GetByteCount(text) * tw / 2;
					vkanji(sw, tx - tl / 2, ty - tw / 2, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
				}
			}
			return true;
		}

		// 高さ２種凡例 -----------------------------------------------------
		public bool KH_Hanrei1(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, int kh1, int kh2, int ssww)
		{
			// Unlike the other legend methods, this one rewrites dr_inf.cnt and the first dw
			// entries before drawing, so they keep these values after it returns, and it draws
			// entries without checking their sw.
			int i, j;
			double tx;
			double ty;
			string text;
			double mw, mh;
			mesh_size(scl, out mw, out mh);
			if (!hanrei_position(iS, iE, jS, jE, gx, gy, scl, mw, mh, out double w, out double h))
				return false;
			if (vdenv.hougan != 3)
			{
				// This frame is split into four cells by a horizontal and a vertical line at 50
				// mesh units.
				p_dline(sw, w, h - mh * 50, w + mw * 100, h - mh * 50, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 50, h, w + mw * 50, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w, h, w + mw * 100, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h, w + mw * 100, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h - mh * 100, w, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w, h - mh * 100, w, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
			}
			double th = dr_inf.sz * mh;
			double tw = dr_inf.sz * mw;
			// kh1 = 1 with a negative kh2 gives three fixed rows; any kh1 above 11 gives two rows,
			// vds.name[kh1] and a second label chosen by kh1 < 15; every other case uses the
			// four-row layout.
			if ((kh1 == 1 && kh2 < 0) || kh1 > 11)
			{
				if (kh1 == 1)
				{
					dr_inf.cnt = 3;
					dw[0].xx = 50; dw[0].yy = VOL4_Win.MainForm.lyCount; dw[0].nm = "現 況 高";
					dw[1].xx = 50; dw[1].yy = 58; dw[1].nm = "計 画 高";
					dw[2].xx = 50; dw[2].yy = 74; dw[2].nm = "切 盛 高";
				}
				else
				{
					dr_inf.cnt = 2;
					dw[0].xx = 50; dw[0].yy = VOL4_Win.MainForm.lyCount; dw[0].nm = vds.name[kh1];
					dw[1].xx = 50; dw[1].yy = 74;
					if (kh1 < 15)
						dw[1].nm = "切    高";
					else
						dw[1].nm = "盛    高";
				}
			}
			else
			{
				// Rows sit at y = lyCount, 58, 74 and 90 mesh units; row 1 shows vds.name[kh2]
				// when kh2 is below DSO, otherwise a fixed label if ssww is 0 and an empty one if
				// not, and row 2 is empty when ssww is 0.
				dr_inf.cnt = 4;
				j = 0;
				for (i = 0; i < 4; i++)
				{
					if (!(i == 1 && dr_inf.cnt == 3 && ssww != 0))
					{
						dw[j].xx = 50;
						if (i == 0)
							dw[i].yy = VOL4_Win.MainForm.lyCount;
						else if (i == 1)
							dw[i].yy = 58;
						else if (i == 2)
							dw[i].yy = 74;
						else
							dw[i].yy = 90;
						if (i == 0)
							dw[i].nm = vds.name[kh1];
						else if (i == 1)
						{
							if (kh2 >= VOL4_Win.MainForm.DSO)
							{
								if (ssww == 0)
									dw[i].nm = "計 画 高";
								else
									dw[i].nm = "";
							}
							else
								dw[i].nm = vds.name[kh2];
						}
						else if (i == 2)
						{
							if (ssww != 0)
								dw[i].nm = "(計 画 高)";
							else
								dw[i].nm = "";
						}
						else
							dw[i].nm = "切    高";
						j++;
					}
				}
			}
			for (i = 0; i < dr_inf.cnt; i++)
			{
				text = dw[i].nm;
				tx = w + dw[i].xx * mw;
				ty = h - dw[i].yy * mh;
				double tl = Encoding.GetEncoding("Shift_JIS").GetByteCount(text) * tw / 2;
				// In the four-row layout row 2 is skipped when ssww is 0, matching the empty name
				// it was given above.
				if (!(dr_inf.cnt == 4 && i == 2 && ssww == 0))
				{
					vkanji(sw, tx - tl / 2, ty - tw / 2, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
				}
			}
			return true;
		}

		// 体積凡例 ---------------------------------------------------------
		public bool KHV_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, int kh_sw)
		{
			// Placed like KH_Hanrei, but the circle appears only when dw[31].sw is also 0; in
			// every other case the frame gets the two dividing lines at 50 mesh units instead.
			int i;
			double tx;
			double ty;
			string text;
			double mw, mh;
			mesh_size(scl, out mw, out mh);
			if (!hanrei_position(iS, iE, jS, jE, gx, gy, scl, mw, mh, out double w, out double h))
				return false;
			if (vdenv.hougan != 3)
			{
				if (vdc.calsw != 1 && kh_sw == 1 && dw[31].sw == 0)
				{
					p_gcir(sw, w - dr_inf.sz * mw / 2, h, w, h, w - dr_inf.sz * mw / 2, h, 1, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				}
				else
				{
					p_dline(sw, w, h - mh * 50, w + mw * 100, h - mh * 50, VOL4_Win.MainForm.lNum.LY_HN_Gai);
					p_dline(sw, w + mw * 50, h, w + mw * 50, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				}
				p_dline(sw, w, h, w + mw * 100, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h, w + mw * 100, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w + mw * 100, h - mh * 100, w, h - mh * 100, VOL4_Win.MainForm.lNum.LY_HN_Gai);
				p_dline(sw, w, h - mh * 100, w, h, VOL4_Win.MainForm.lNum.LY_HN_Gai);
			}
			double th = dr_inf.sz * mh;
			double tw = dr_inf.sz * mw;
			for (i = 0; i < dr_inf.cnt; i++)
			{
				if (dw[i].sw != 0)
				{
					text = dw[i].nm;
					tx = w + dw[i].xx * mw;
					ty = h - dw[i].yy * mh;
					double tl = Encoding.GetEncoding("Shift_JIS").GetByteCount(text) * tw / 2;
					// pl equals tw, the width of a two-byte prefix at tw / 2 per byte, so for
					// entries 12 to 16 the prefix ends exactly where the text begins.
					double pl = 2 * tw / 2;
					if (i == 12)
						vkanji(sw, tx - tl / 2 - pl, ty - tw / 2, th, tw, "H=", 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
					else if (i == 13)
						vkanji(sw, tx - tl / 2 - pl, ty - tw / 2, th, tw, "K=", 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
					else if (i == 14)
						vkanji(sw, tx - tl / 2 - pl, ty - tw / 2, th, tw, "F=", 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
					else if (i == 15)
						vkanji(sw, tx - tl / 2 - pl, ty - tw / 2, th, tw, "A=", 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
					else if (i == 16)
						vkanji(sw, tx - tl / 2 - pl, ty - tw / 2, th, tw, "C=", 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
					vkanji(sw, tx - tl / 2, ty - tw / 2, th, tw, text, 0, VOL4_Win.MainForm.lNum.LY_HN_Moj);
				}
			}
			return true;
		}
	}
}
