/*
 * Writes a line-based plot file and the drawing records that go into it. p_plots opens a Shift_JIS
 * StreamWriter and writes the header: drawing name, scale, extent, paper size, line types and
 * layers. The drawing helpers then append one record per primitive, each with a two-letter tag,
 * coordinates multiplied by 100000 and written without decimals, and a pen or layer number. The
 * *_Hanrei methods draw legend blocks at a map corner chosen by hanrei_position. The TKI*_Drawing
 * methods draw a symbol at the centre of one mesh cell. The same writer must come from p_plots
 * first and be released with p_close at the end.
 */
namespace VOL4_Win {
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public partial class MainForm : Form {
        /// <summary>
        /// Draws the cut/fill legend in a block 100 by 100 mesh units wide, with mx and my from
        /// mesh_size. The block spans xs to xs+100·mx and ys down to ys−100·my. Returns false,
        /// writing nothing, when hanrei_position rejects the vdenv.hnrei setting. ssww picks the
        /// variant: values below 10 add an arrow from the 切土 marker to the 盛土 marker. 0 takes
        /// labels from dw[0] and dw[1], 1 takes them from dw[3] and dw[4], and any nonzero value
        /// also writes the dw[0..2] names at their own offsets.
        /// </summary>
        public bool MT_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, int ssww) {
            int byteCount = 0;
            double xk = 0.0;
            double yk = 0.0;
            double rd = 0.0;
            double xs = 0.0;
            double ys = 0.0;
            double mx = 0.0;
            double my = 0.0;
            double ax = 0.0;
            double ay = 0.0;
            double bx = 0.0;
            double by = 0.0;
            double textWidth = 0.0;
            double textSize = 0.0;
            double textPitch = 0.0;
            string moji = "";
            this.mesh_size(scl, out mx, out my);
            if (!this.hanrei_position(iS, iE, jS, jE, gx, gy, scl, mx, my, out xs, out ys)) {
                return false;
            }
            // The outline is skipped when vdenv.hougan is 3. The four DL records trace the block
            // edges clockwise from the top-left corner (xs, ys).
            if (this.vdenv.hougan != 3) {
                this.p_dline(sw, xs, ys, xs + (mx * 100.0), ys, lNum.LY_HN_Gai);
                this.p_dline(sw, xs + (mx * 100.0), ys, xs + (mx * 100.0), ys - (my * 100.0), lNum.LY_HN_Gai);
                this.p_dline(sw, xs + (mx * 100.0), ys - (my * 100.0), xs, ys - (my * 100.0), lNum.LY_HN_Gai);
                this.p_dline(sw, xs, ys - (mx * 100.0), xs, ys, lNum.LY_HN_Gai);
            }
            // The cut marker sits 10 units in and 50 down. Its label starts 5 units further left
            // and half a text height higher. For example, with mx = my = 0.1 the marker is at
            // (xs+1, ys−5) and the text at (xs+0.5, ys−5+0.05·sz).
            xk = xs + (10.0 * mx);
            yk = ys - (50.0 * my);
            this.p_aploff(sw, xk, yk, this.dr_inf.sz * my, 22, lNum.LY_HN_Zki);
            xk -= 5.0 * mx;
            yk += (this.dr_inf.sz * my) * 0.5;
            this.vkanji(sw, xk, yk, 5.0 * my, 5.0 * my, "切土", 0.0, lNum.LY_HN_Moj);
            // The arrow endpoints a and b are set only in this branch. They match the cut marker
            // at 10 units and the fill marker at 90 units on the same row, and the labels below
            // are centred along this segment.
            if (ssww < 10) {
                ax = xs + (10.0 * mx);
                ay = ys - (50.0 * my);
                bx = xs + (90.0 * mx);
                by = ys - (50.0 * my);
                this.p_arohd(sw, ax, ay, bx, by, this.dr_inf.sz * my, (this.dr_inf.sz * my) * 0.5, 10, lNum.LY_HN_Zki);
            }
            xk = xs + (90.0 * mx);
            yk = ys - (50.0 * my);
            this.p_aploff(sw, xk, yk, this.dr_inf.sz * my, 12, lNum.LY_HN_Zki);
            xk -= 5.0 * mx;
            yk += (this.dr_inf.sz * my) * 0.5;
            this.vkanji(sw, xk, yk, 5.0 * my, 5.0 * my, "盛土", 0.0, lNum.LY_HN_Moj);
            // This first label goes 0.2 text heights above the arrow line. p_cntdrw centres
            // byteCount half-width cells (0.5·sz·mx each) along a→b and returns the start point
            // and angle for vkanji.
            if (((ssww == 0) && (this.dw[0].sw == 1)) || ((ssww == 1) && (this.dw[3].sw == 1))) {
                if (ssww == 0) {
                    moji = this.dw[0].nm;
                }
                else {
                    moji = this.dw[3].nm;
                }
                // The Shift_JIS byte count serves as the character-cell count, so a full-width
                // character takes two half-width cells. For example, a two-kanji label gives 4
                // cells, which is 2·sz·mx of width.
                byteCount = Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
                this.p_cntdrw(ax, ay, bx, by, 0.0, 2, byteCount, (this.dr_inf.sz * mx) * 0.5, (this.dr_inf.sz * my) * 0.2, out xk, out yk, out rd);
                this.vkanji(sw, xk, yk, this.dr_inf.sz * my, this.dr_inf.sz * mx, moji, rd, lNum.LY_HN_Moj);
            }
            if (((ssww == 0) && (this.dw[1].sw == 1)) || ((ssww == 1) && (this.dw[4].sw == 1))) {
                if (ssww == 0) {
                    moji = this.dw[1].nm;
                }
                else {
                    moji = this.dw[4].nm;
                }
                byteCount = Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
                // The negative dl puts this second label 1.2 text heights below the arrow,
                // mirroring the 0.2 above used for the first label.
                this.p_cntdrw(ax, ay, bx, by, 0.0, 2, byteCount, (this.dr_inf.sz * mx) * 0.5, (-this.dr_inf.sz * my) * 1.2, out xk, out yk, out rd);
                this.vkanji(sw, xk, yk, this.dr_inf.sz * my, this.dr_inf.sz * mx, moji, rd, lNum.LY_HN_Moj);
            }
            // byteCount is reused here as a loop index over dw[0..2]. Each enabled entry is drawn
            // at its own xx/yy mesh offset, centred horizontally.
            if (ssww != 0) {
                textSize = this.dr_inf.sz * my;
                textPitch = this.dr_inf.sz * mx;
                byteCount = 0;
                while (byteCount < 3) {
                    if (this.dw[byteCount].sw != 0) {
                        moji = this.dw[byteCount].nm;
                        xk = xs + (this.dw[byteCount].xx * mx);
                        yk = ys - (this.dw[byteCount].yy * my);
                        // The text width is bytes·pitch/2, since each byte counts as half a pitch,
                        // and the start is shifted left by half that width. For example, 4 bytes
                        // with a pitch of 2 give a width of 4, so the text starts at xk−2.
                        textWidth = (Encoding.GetEncoding("Shift_JIS").GetByteCount(moji) * textPitch) / 2.0;
                        this.vkanji(sw, xk - (textWidth / 2.0), yk - (textPitch / 2.0), textSize, textPitch, moji, 0.0, lNum.LY_HN_Moj);
                    }
                    byteCount++;
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the road legend in the same 100×100 block as MT_Hanrei. Cut and fill markers are
        /// at 15 and 85 units on the row 30 down, with an arrow between them. A smaller detour
        /// marker sits at the centre, and sample lines for dw[3] and dw[4] are drawn on lower rows.
        /// Returns false when hanrei_position fails.
        /// </summary>
        public bool AT_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl) {
            int byteCount;
            double xk;
            double yk;
            double rd;
            double xs;
            double ys;
            double mx;
            double my;
            double bx;
            double by;
            double ax;
            double ay;
            string moji = "";
            this.mesh_size(scl, out mx, out my);
            if (!this.hanrei_position(iS, iE, jS, jE, gx, gy, scl, mx, my, out xs, out ys)) {
                return false;
            }
            if (this.vdenv.hougan != 3) {
                this.p_dline(sw, xs, ys, xs + (mx * 100.0), ys, lNum.LY_HN_Gai);
                this.p_dline(sw, xs + (mx * 100.0), ys, xs + (mx * 100.0), ys - (my * 100.0), lNum.LY_HN_Gai);
                this.p_dline(sw, xs + (mx * 100.0), ys - (my * 100.0), xs, ys - (my * 100.0), lNum.LY_HN_Gai);
                this.p_dline(sw, xs, ys - (mx * 100.0), xs, ys, lNum.LY_HN_Gai);
            }
            xk = xs + (15.0 * mx);
            yk = ys - (30.0 * my);
            this.p_aploff(sw, xk, yk, this.dr_inf.sz * my, 22, lNum.LY_HN_Zki);
            xk -= 5.0 * mx;
            yk += (this.dr_inf.sz * my) * 0.5;
            // The marker is always drawn, but its 切土 text appears only when dw[0].sw is 1. The 盛土
            // text at 137 is gated the same way by dw[1].
            if (this.dw[0].sw == 1) {
                this.vkanji(sw, xk, yk, 5.0 * my, 5.0 * my, "切土", 0.0, lNum.LY_HN_Moj);
            }
            // The arrow is inset half a text width at each end, so its tip stops short of the
            // marker circles instead of overlapping them.
            ax = (xs + (15.0 * mx)) + ((this.dr_inf.sz * mx) * 0.5);
            ay = ys - (30.0 * my);
            bx = (xs + (85.0 * mx)) - ((this.dr_inf.sz * mx) * 0.5);
            by = ys - (30.0 * my);
            this.p_arohd(sw, ax, ay, bx, by, this.dr_inf.sz * my, (this.dr_inf.sz * my) * 0.5, 10, lNum.LY_HN_Zki);
            xk = xs + (85.0 * mx);
            yk = ys - (30.0 * my);
            this.p_aploff(sw, xk, yk, this.dr_inf.sz * my, 12, lNum.LY_HN_Zki);
            xk -= 5.0 * mx;
            yk += (this.dr_inf.sz * my) * 0.5;
            if (this.dw[1].sw == 1) {
                this.vkanji(sw, xk, yk, 5.0 * my, 5.0 * my, "盛土", 0.0, lNum.LY_HN_Moj);
            }
            xk = xs + (50.0 * mx);
            yk = ys - (30.0 * my);
            // The detour marker uses half the usual radius and its own layer. Its 迂回点 text is
            // shifted 7.5 units left to roughly centre three full-width characters, and the text
            // is drawn only when dw[2].sw is 1.
            this.p_aploff(sw, xk, yk, (this.dr_inf.sz * my) * 0.5, 12, lNum.LY_ET_Uka);
            if (this.dw[2].sw == 1) {
                xk -= 7.5 * mx;
                yk += (this.dr_inf.sz * my) * 0.5;
                this.vkanji(sw, xk, yk, 5.0 * my, 5.0 * my, "迂回点", 0.0, lNum.LY_ET_Uka);
            }
            // The dw[3] sample line normally sits 60 units down. When dw[4] is off, it moves to
            // the 80 row so that a single sample always occupies the lowest row.
            if (this.dw[3].sw == 1) {
                ax = xs + (15.0 * mx);
                bx = xs + (85.0 * mx);
                ay = ys - (60.0 * my);
                by = ys - (60.0 * my);
                if (this.dw[4].sw != 1) {
                    ay = ys - (80.0 * my);
                    by = ys - (80.0 * my);
                }
                moji = this.dw[3].nm;
                byteCount = Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
                // The label is centred on a 20-unit segment around bx, in plain drawing units
                // rather than mesh units. The sample line then stops (byteCount+2)·sz·mx/4 before
                // bx to leave room for it. For example, with 4 bytes, sz 10 and mx 0.1, the line
                // stops 1.5 short.
                this.p_cntdrw(bx - 10.0, by, bx + 10.0, by, 0.0, 2, byteCount, (this.dr_inf.sz * mx) * 0.5, (-this.dr_inf.sz * my) * 0.5, out xk, out yk, out rd);
                this.vkanji(sw, xk, yk, this.dr_inf.sz * my, this.dr_inf.sz * mx, moji, rd, lNum.LY_ET_Kou);
                this.p_dline(sw, ax, ay, bx - (((byteCount + 2) * (double)this.dr_inf.sz) * mx) / 4.0, by, lNum.LY_ET_Kou);
            }
            if (this.dw[4].sw == 1) {
                ax = xs + (15.0 * mx);
                bx = xs + (85.0 * mx);
                ay = ys - (80.0 * my);
                by = ys - (80.0 * my);
                moji = this.dw[4].nm;
                byteCount = Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
                this.p_cntdrw(bx - 10.0, by, bx + 10.0, by, 0.0, 2, byteCount, (this.dr_inf.sz * mx) * 0.5, (-this.dr_inf.sz * my) * 0.5, out xk, out yk, out rd);
                this.vkanji(sw, xk, yk, this.dr_inf.sz * my, this.dr_inf.sz * mx, moji, rd, lNum.LY_ET_Syg);
                this.p_dline(sw, ax, ay, bx - (((byteCount + 2) * (double)this.dr_inf.sz) * mx) / 4.0, by, lNum.LY_ET_Syg);
            }
            return true;
        }

        /// <summary>
        /// Finds the top-left corner (xs, ys) of the 100×100-unit legend block. It takes one grid
        /// corner from iS/iE and jS/jE, chosen by vdenv.hnrei and vdz.ksw, and converts it through
        /// ms_to_xy then xy_to_vh. The result is made relative to (gx, gy) and scaled by scl, with
        /// hh giving x and vv giving y. Any hnrei outside 0–3 gives (0, 0) and false, which every
        /// legend method treats as "draw nothing".
        /// </summary>
        public bool hanrei_position(double iS, double iE, double jS, double jE, double gx, double gy, double scl, double dsizex, double dsizey, out double xs, out double ys) {
            double xk = 0.0;
            double yk = 0.0;
            double vv = 0.0;
            double hh = 0.0;
            if (this.vdenv.hnrei == 0) {
                if (this.vdz.ksw == 1) {
                    this.ms_to_xy(iS, jS, out xk, out yk);
                }
                else if (this.vdz.ksw == 2) {
                    this.ms_to_xy(iE, jS, out xk, out yk);
                }
                else {
                    this.ms_to_xy(iS, jE, out xk, out yk);
                }
                this.xy_to_vh(xk, yk, out vv, out hh);
                // For hnrei 0 and 1 the block sits left of the corner: its width 100·dsizex and
                // the gap vdenv.hanare are subtracted. For example, hh=50, gx=10, scl=2,
                // dsizex=0.5 and hanare=3 give xs = 80−50−3 = 27.
                xs = ((hh - gx) * scl) - (dsizex * 100.0) - this.vdenv.hanare;
                ys = (vv - gy) * scl;
            }
            else if (this.vdenv.hnrei == 1) {
                if (this.vdz.ksw == 1) {
                    this.ms_to_xy(iE, jS, out xk, out yk);
                }
                else if (this.vdz.ksw == 2) {
                    this.ms_to_xy(iS, jS, out xk, out yk);
                }
                else {
                    this.ms_to_xy(iS, jS, out xk, out yk);
                }
                this.xy_to_vh(xk, yk, out vv, out hh);
                xs = ((hh - gx) * scl) - (dsizex * 100.0) - this.vdenv.hanare;
                // For hnrei 1 and 3, ys is raised by the block height, so the block's bottom edge
                // rather than its top lines up with the chosen corner.
                ys = ((vv - gy) * scl) + (dsizey * 100.0);
            }
            else if (this.vdenv.hnrei == 2) {
                if (this.vdz.ksw == 1) {
                    this.ms_to_xy(iS, jE, out xk, out yk);
                }
                else if (this.vdz.ksw == 2) {
                    this.ms_to_xy(iE, jE, out xk, out yk);
                }
                else {
                    this.ms_to_xy(iE, jE, out xk, out yk);
                }
                this.xy_to_vh(xk, yk, out vv, out hh);
                // For hnrei 2 and 3 the block starts to the right of the corner, separated by the
                // gap hanare.
                xs = ((hh - gx) * scl) + this.vdenv.hanare;
                ys = (vv - gy) * scl;
            }
            else if (this.vdenv.hnrei == 3) {
                if (this.vdz.ksw == 1) {
                    this.ms_to_xy(iE, jE, out xk, out yk);
                }
                else if (this.vdz.ksw == 2) {
                    this.ms_to_xy(iS, jE, out xk, out yk);
                }
                else {
                    this.ms_to_xy(iE, jS, out xk, out yk);
                }
                this.xy_to_vh(xk, yk, out vv, out hh);
                xs = ((hh - gx) * scl) + this.vdenv.hanare;
                ys = ((vv - gy) * scl) + (dsizey * 100.0);
            }
            else {
                xs = 0.0;
                ys = 0.0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws one flow arrow centred in mesh cell (ii, jj). The arrow points along hhwk degrees,
        /// its length is llwk·YLn, and it is labelled with llwk to MKt decimals plus 度 or ％
        /// depending on vdc.ktsw. When the arrow would be shorter than half the text size MSz, only
        /// a small circle is drawn.
        /// </summary>
        public void TKI1_Drawing(StreamWriter sw, double gx, double gy, double scl, int ii, int jj, double hhwk, double llwk, double YLn, double MSz, int MKt) {
            int byteCount;
            double dx;
            double dy;
            double xk = 0.0;
            double yk = 0.0;
            double rd = 0.0;
            double ox = 0.0;
            double oy = 0.0;
            double mx = 0.0;
            double my = 0.0;
            string moji = "";
            string format = "";
            this.mesh_size(scl, out mx, out my);
            this.mesh_position(ii, jj, gx, gy, scl, mx, my, out ox, out oy);
            // For any ksw other than 1, the cell origin is moved up by one full cell (100·my)
            // before the 50-unit centre offset is applied.
            if (this.vdz.ksw != 1) {
                oy += my * 100.0;
            }
            xk = ox + (50.0 * mx);
            yk = oy - (50.0 * my);
            // This chooses between arrow and dot. For example, with llwk=2 and YLn=3 the length is
            // 6, so an arrow is drawn whenever MSz ≤ 12.
            if ((llwk * YLn) >= (MSz / 2.0)) {
                // Degrees are multiplied by PAI/180 before Math.Cos and Math.Sin. The half-vector
                // (dx, dy) is applied in both directions, so the arrow is centred on the cell
                // centre.
                double angle = (hhwk * PAI) / 180.0;
                dx = Math.Cos(angle) * llwk * YLn * 0.5;
                dy = Math.Sin(angle) * llwk * YLn * 0.5;
                this.p_arohd(sw, xk - dx, yk - dy, xk + dx, yk + dy, MSz / 2.0, MSz / 2.0, 10, lNum.LY_TK_Ryu);
                // A standard fixed-point format string is built here. For example, MKt 2 gives
                // "F2", so 1.5 becomes "1.50".
                format = "F" + MKt.ToString();
                if (this.vdc.ktsw == 1) {
                    moji = llwk.ToString(format) + "度";
                }
                else {
                    moji = llwk.ToString(format) + "％";
                }
                byteCount = Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
                // With negative dx the segment is passed reversed, so a→b always runs left to
                // right. That keeps the angle p_cntdrw returns within ±90° and the label upright.
                if (dx >= 0.0) {
                    this.p_cntdrw(xk - dx, yk - dy, xk + dx, yk + dy, 0.0, 2, byteCount, MSz / 2.0, MSz * 0.2, out ox, out oy, out rd);
                }
                else {
                    this.p_cntdrw(xk + dx, yk + dy, xk - dx, yk - dy, 0.0, 2, byteCount, MSz / 2.0, MSz * 0.2, out ox, out oy, out rd);
                }
                this.vkanji(sw, ox, oy, MSz, MSz, moji, rd, lNum.LY_TK_Ryu);
            }
            else {
                // The start and end points are both 0.5 left of the centre, which draws a full
                // circle of radius 0.5 around (xk, yk).
                this.p_gcir(sw, xk - 0.5, yk, xk, yk, xk - 0.5, yk, 1, lNum.LY_TK_Ryu);
            }
        }

        /// <summary>
        /// Draws an eight-direction arrow in cell (ii, jj). Bin index k stands for k·45°, and it
        /// matches when hhwk lies within From[k]±To[k], inclusive. Only the first matching bin is
        /// drawn, and nothing is drawn if no bin matches.
        /// </summary>
        public void TKI2_Drawing(StreamWriter sw, double gx, double gy, double scl, int ii, int jj, double hhwk, double[] From, double[] To) {
            int index;
            double xk;
            double yk;
            double dx;
            double dy;
            double ox;
            double oy;
            double len;
            double mx;
            double my;
            this.mesh_size(scl, out mx, out my);
            this.mesh_position(ii, jj, gx, gy, scl, mx, my, out ox, out oy);
            if (this.vdz.ksw != 1) {
                oy += my * 100.0;
            }
            len = 30.0 * my;
            xk = ox + (50.0 * mx);
            yk = oy - (50.0 * my);
            // This lets angles just under 360 fall into bin 0. For example, with From[0]=0,
            // To[0]=22.5 and hhwk=350, the sum 372.5 exceeds 360, so hhwk becomes −10, which lies
            // within −22.5…22.5.
            if ((hhwk + To[0]) > 360.0) {
                hhwk -= 360.0;
            }
            for (index = 0; index < 8; index++) {
                if (((From[index] - To[index]) <= hhwk) && ((From[index] + To[index]) >= hhwk)) {
                    double angle = (index * PAI) / 4.0;
                    dx = Math.Cos(angle) * len;
                    dy = Math.Sin(angle) * len;
                    // The arrow spans 2·len (60 units of my) centred on the cell, with a head
                    // 0.75·len long and wide.
                    this.p_arohd(sw, xk - dx, yk - dy, xk + dx, yk + dy, len * 0.75, len * 0.75, 10, lNum.LY_TK_Ryu);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the direction-bin legend table. It has a header row and one row per bin whose
        /// half-width To exceeds 1. Each row shows an arrow at the bin's 45° step and its From−To
        /// to From+To range in degrees. The position follows vdenv.hnrei. Returns false when
        /// hanrei_position fails.
        /// </summary>
        public bool TKI2_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, double[] From, double[] To) {
            int index;
            int count;
            double dx;
            double dy;
            double xs;
            double ys;
            double tx = 0.0;
            double ty = 0.0;
            double mx;
            double my;
            double size;
            double pitch;
            string moji;
            this.mesh_size(scl, out mx, out my);
            if (!this.hanrei_position(iS, iE, jS, jE, gx, gy, scl, mx, my, out xs, out ys)) {
                return false;
            }
            // Counts the rows first so that, for hnrei 1 and 3, the table can be raised by
            // count·size and end exactly at the block's bottom edge.
            count = 0;
            index = 0;
            while (index < 8) {
                if (To[index] > 1.0) {
                    count++;
                }
                index++;
            }
            size = 20.0 * my;
            pitch = 20.0 * mx;
            if (this.vdenv.hnrei == 0) {
                // For hnrei 0 and 1 the table is right-aligned: it starts 15 pitches left of the
                // block's right edge. For 2 and 3 it starts at xs.
                tx = (xs + (100.0 * mx)) - (pitch * 15.0);
                ty = ys;
            }
            else if (this.vdenv.hnrei == 1) {
                tx = (xs + (100.0 * mx)) - (pitch * 15.0);
                // The header sits at ty and row n at ty−n·size. For example, with count 3 and size
                // 2, ty is the bottom plus 6, and the rows land at +4, +2 and +0.
                ty = (ys - (100.0 * my)) + (count * size);
            }
            else if (this.vdenv.hnrei == 2) {
                tx = xs;
                ty = ys;
            }
            else if (this.vdenv.hnrei == 3) {
                tx = xs;
                ty = (ys - (100.0 * my)) + (count * size);
            }
            moji = "記号    from   ～     to";
            this.vkanji(sw, tx, ty, size, pitch, moji, 0.0, lNum.LY_HN_Moj);
            count = 0;
            index = 0;
            while (index < 8) {
                if (To[index] > 1.0) {
                    count++;
                    double angle = (index * PAI) / 4.0;
                    dx = Math.Cos(angle) * size;
                    dx *= 0.5;
                    dy = Math.Sin(angle) * size;
                    dy *= 0.5;
                    // The sample arrow is size long, centred one size in from the left. The row
                    // text starts at tx+3·size.
                    this.p_arohd(sw, (tx + size) - dx, (ty - (count * size)) - dy, (tx + size) + dx, (ty - (count * size)) + dy, size * 0.3, size * 0.3, 10, lNum.LY_HN_Zki);
                    // {0,6:F1} right-aligns each value in six characters with one decimal. For
                    // example, −22.5 is written as " -22.5", which keeps the columns lined up.
                    moji = string.Format("{0,6:F1} 度 ～ {1,6:F1} 度", From[index] - To[index], From[index] + To[index]);
                    this.vkanji(sw, tx + (size * 3.0), ty - (count * size), size, pitch, moji, 0.0, lNum.LY_HN_Moj);
                }
                index++;
            }
            return true;
        }

        /// <summary>
        /// Writes a class mark in cell (ii, jj) on the LY_TK_Hyo layer. It picks the first of nine
        /// classes whose From…To range contains hhwk, inclusive at both ends, and draws nothing if
        /// none matches.
        /// </summary>
        public void TKI3_Drawing(StreamWriter sw, double gx, double gy, double scl, int ii, int jj, double hhwk, string[] Mark, double[] From, double[] To) {
            int index;
            double xk;
            double yk;
            double pitch;
            double ox;
            double oy;
            double size;
            double mx;
            double my;
            this.mesh_size(scl, out mx, out my);
            this.mesh_position(ii, jj, gx, gy, scl, mx, my, out ox, out oy);
            if (this.vdz.ksw != 1) {
                oy += my * 100.0;
            }
            size = 40.0 * my;
            pitch = 40.0 * mx;
            xk = ox + (50.0 * mx);
            yk = oy - (50.0 * my);
            index = 0;
            while (index < 9) {
                if ((From[index] <= hhwk) && (To[index] >= hhwk)) {
                    // Marks under 3 Shift_JIS bytes (at most two half-width characters or one
                    // full-width character) are shifted 20 units left. Longer marks are shifted 40
                    // units left, so both look centred in the cell.
                    if (Encoding.GetEncoding("Shift_JIS").GetByteCount(Mark[index]) < 3) {
                        this.vkanji(sw, xk - (20.0 * mx), yk - (20.0 * my), size, pitch, Mark[index], 0.0, lNum.LY_TK_Hyo);
                        break;
                    }
                    this.vkanji(sw, xk - (40.0 * mx), yk - (20.0 * my), size, pitch, Mark[index], 0.0, lNum.LY_TK_Hyo);
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Writes the class legend table: a header, then one row per class with a non-empty range
        /// (To−From &gt; 1e−7), showing the mark and its From–To values in metres. Layout and
        /// vertical alignment work as in TKI2_Hanrei, but the hanrei_position result arrives in
        /// ox/oy and the table origin goes in xs/ys.
        /// </summary>
        public bool TKI3_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, string[] Mark, double[] From, double[] To) {
            int index;
            int count;
            double xs = 0.0;
            double ys = 0.0;
            double size;
            double pitch;
            double ox;
            double oy;
            double mx;
            double my;
            string moji;
            this.mesh_size(scl, out mx, out my);
            if (!this.hanrei_position(iS, iE, jS, jE, gx, gy, scl, mx, my, out ox, out oy)) {
                return false;
            }
            count = 0;
            index = 0;
            while (index < 9) {
                if ((To[index] - From[index]) > 1E-07) {
                    count++;
                }
                index++;
            }
            size = 20.0 * my;
            pitch = 20.0 * mx;
            if (this.vdenv.hnrei == 0) {
                xs = (ox + (100.0 * mx)) - (pitch * 15.0);
                ys = oy;
            }
            else if (this.vdenv.hnrei == 1) {
                xs = (ox + (100.0 * mx)) - (pitch * 15.0);
                ys = (oy - (100.0 * my)) + (count * size);
            }
            else if (this.vdenv.hnrei == 2) {
                xs = ox;
                ys = oy;
            }
            else if (this.vdenv.hnrei == 3) {
                xs = ox;
                ys = (oy - (100.0 * my)) + (count * size);
            }
            moji = "記号    from   ～    to";
            this.vkanji(sw, xs, ys, size, pitch, moji, 0.0, lNum.LY_HN_Moj);
            count = 0;
            index = 0;
            while (index < 9) {
                if ((To[index] - From[index]) > 1E-07) {
                    count++;
                    // The mark field width is 2 for short marks and 4 for longer ones, so the
                    // numeric columns start at the same place on every row.
                    if (Encoding.GetEncoding("Shift_JIS").GetByteCount(Mark[index]) < 3) {
                        moji = string.Format(" {0,2}   {1,6:F1} m ～ {2,6:F1} m", Mark[index], From[index], To[index]);
                        this.vkanji(sw, xs, ys - (count * size), size, pitch, moji, 0.0, lNum.LY_HN_Moj);
                    }
                    else {
                        moji = string.Format(" {0,4}   {1,6:F1} m ～ {2,6:F1} m", Mark[index], From[index], To[index]);
                        this.vkanji(sw, xs, ys - (count * size), size, pitch, moji, 0.0, lNum.LY_HN_Moj);
                    }
                }
                index++;
            }
            return true;
        }

        /// <summary>
        /// Same class lookup and mark placement as TKI3_Drawing, but the mark is written on the
        /// LY_TK_Kou layer.
        /// </summary>
        public void TKI4_Drawing(StreamWriter sw, double gx, double gy, double scl, int ii, int jj, double hhwk, string[] Mark, double[] From, double[] To) {
            int index;
            double xk;
            double yk;
            double pitch;
            double ox;
            double oy;
            double size;
            double mx;
            double my;
            this.mesh_size(scl, out mx, out my);
            this.mesh_position(ii, jj, gx, gy, scl, mx, my, out ox, out oy);
            if (this.vdz.ksw != 1) {
                oy += my * 100.0;
            }
            size = 40.0 * my;
            pitch = 40.0 * mx;
            xk = ox + (50.0 * mx);
            yk = oy - (50.0 * my);
            index = 0;
            while (index < 9) {
                if ((From[index] <= hhwk) && (To[index] >= hhwk)) {
                    if (Encoding.GetEncoding("Shift_JIS").GetByteCount(Mark[index]) < 3) {
                        this.vkanji(sw, xk - (20.0 * mx), yk - (20.0 * my), size, pitch, Mark[index], 0.0, lNum.LY_TK_Kou);
                        break;
                    }
                    this.vkanji(sw, xk - (40.0 * mx), yk - (20.0 * my), size, pitch, Mark[index], 0.0, lNum.LY_TK_Kou);
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Writes the class legend like TKI3_Hanrei. The range units follow vdc.ktsw: 1 gives 度,
        /// anything else gives ％.
        /// </summary>
        public bool TKI4_Hanrei(StreamWriter sw, double iS, double iE, double jS, double jE, double gx, double gy, double scl, string[] Mark, double[] From, double[] To) {
            int index;
            int count;
            double xs = 0.0;
            double ys = 0.0;
            double size;
            double pitch;
            double ox;
            double oy;
            double mx;
            double my;
            string moji;
            this.mesh_size(scl, out mx, out my);
            if (!this.hanrei_position(iS, iE, jS, jE, gx, gy, scl, mx, my, out ox, out oy)) {
                return false;
            }
            count = 0;
            index = 0;
            while (index < 9) {
                if ((To[index] - From[index]) > 1E-07) {
                    count++;
                }
                index++;
            }
            size = 20.0 * my;
            pitch = 20.0 * mx;
            if (this.vdenv.hnrei == 0) {
                xs = (ox + (100.0 * mx)) - (pitch * 15.0);
                ys = oy;
            }
            else if (this.vdenv.hnrei == 1) {
                xs = (ox + (100.0 * mx)) - (pitch * 15.0);
                ys = (oy - (100.0 * my)) + (count * size);
            }
            else if (this.vdenv.hnrei == 2) {
                xs = ox;
                ys = oy;
            }
            else if (this.vdenv.hnrei == 3) {
                xs = ox;
                ys = (oy - (100.0 * my)) + (count * size);
            }
            moji = "記号    from   ～     to";
            this.vkanji(sw, xs, ys, size, pitch, moji, 0.0, lNum.LY_HN_Moj);
            count = 0;
            index = 0;
            while (index < 9) {
                if ((To[index] - From[index]) > 1E-07) {
                    count++;
                    if (Encoding.GetEncoding("Shift_JIS").GetByteCount(Mark[index]) < 3) {
                        if (this.vdc.ktsw == 1) {
                            moji = string.Format(" {0,2}   {1,6:F1} 度 ～ {2,6:F1} 度", Mark[index], From[index], To[index]);
                        }
                        else {
                            // The lowercase f1 is the same fixed-point format as F1, so these rows
                            // line up with the 度 variant.
                            moji = string.Format(" {0,2}   {1,6:f1} ％ ～ {2,6:f1} ％", Mark[index], From[index], To[index]);
                        }
                        this.vkanji(sw, xs, ys - (count * size), size, pitch, moji, 0.0, lNum.LY_HN_Moj);
                    }
                    else {
                        if (this.vdc.ktsw == 1) {
                            moji = string.Format(" {0,4}   {1,6:F1} 度 ～ {2,6:F1} 度", Mark[index], From[index], To[index]);
                        }
                        else {
                            moji = string.Format(" {0,4}   {1,6:f1} ％ ～ {2,6:f1} ％", Mark[index], From[index], To[index]);
                        }
                        this.vkanji(sw, xs, ys - (count * size), size, pitch, moji, 0.0, lNum.LY_HN_Moj);
                    }
                }
                index++;
            }
            return true;
        }

        /// <summary>
        /// Creates or overwrites FileName in Shift_JIS and writes the header records the drawing
        /// calls rely on. Any exception is reported through MsgBox and turns into a false return.
        /// On success, sw stays open for the caller to pass to the drawing methods and then to
        /// p_close.
        /// </summary>
        public bool p_plots(out StreamWriter sw, string FileName, string ZumenName) {
            sw = null;
            try {
                Encoding encoding = Encoding.GetEncoding("Shift_JIS");
                sw = new StreamWriter(FileName, false, encoding);
                sw.WriteLine(ZumenName);
                double sizx, sizy;
                // When ksw is not 3, the width comes from jcnt+1 columns of mj and the height from
                // icnt rows of mi. ksw 3 swaps the axes. Multiplying by 1000 and dividing by scl
                // gives drawing units. For example, jcnt 9, mj 20 and scl 500 give 10·20·1000/500
                // = 400, plus hanare.
                if (this.vdz.ksw != 3) {
                    sizx = (((this.vdenv.jcnt + 1) * this.vdz.mj) * 1000.0) / this.vdenv.scl + this.vdenv.hanare;
                    sizy = ((this.vdenv.icnt * this.vdz.mi) * 1000.0) / this.vdenv.scl;
                }
                else {
                    sizx = (((this.vdenv.icnt + 1) * this.vdz.mi) * 1000.0) / this.vdenv.scl + this.vdenv.hanare;
                    sizy = ((this.vdenv.jcnt * this.vdz.mj) * 1000.0) / this.vdenv.scl;
                }
                this.p_scale(sw, 1, 0.0, 0.0, 0.0);
                // The extent pads 10 units on every side, and the paper size adds the matching 20
                // to each dimension.
                this.p_extent(sw, -10.0, -10.0, sizx + 10.0, sizy + 10.0);
                this.p_size(sw, sizx + 20.0, sizy + 20.0);
                this.p_ltype(sw, 1.0, 1.0, 1, 1, "DOT10-10");
                this.p_ltype(sw, 2.0, 1.0, 2, 2, "HIDDEN20-10");
                this.p_ltype(sw, 2.0, 1.0, 3, 3, "CENTER20-10");
                this.p_ltype(sw, 2.0, 1.0, 4, 4, "PHANTOM20-10");
                // Writes one LY record per entry in lydata up to lyCount. The name is the pen
                // number in two digits, so 7 becomes "07".
                for (int i = 0; i < lyCount; i++) {
                    this.p_layer(sw, this.lydata[i].lno, this.lydata[i].lwd, this.lydata[i].clno, this.lydata[i].pno, string.Format("{0:00}", this.lydata[i].pno));
                }
            }
            catch (Exception exception)
            {
                MsgBox(exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Close flushes the buffered records to disk, so the file may be incomplete until this is
        /// called.
        /// </summary>
        public void p_close(StreamWriter sw) {
            sw.Close();
            sw.Dispose();
        }

        public void p_scale(StreamWriter sw, int scale, double angle, double xa, double ya) {
            // Each record writer uses the same format: a two-letter tag, then values multiplied by
            // 100000 and rounded by F0 to integers. For example, 12.345 is written as 1234500.
            // Integer codes such as the pen number are written as they are.
            sw.WriteLine("SC{0},{1:F0},{2:F0},{3:F0}", scale, angle * 100000.0, xa * 100000.0, ya * 100000.0);
        }

        public void p_extent(StreamWriter sw, double extmin, double eytmin, double extmax, double eytmax) {
            sw.WriteLine("EM{0:F0},{1:F0},{2:F0},{3:F0}", extmin * 100000.0, eytmin * 100000.0, extmax * 100000.0, eytmax * 100000.0);
        }

        public void p_size(StreamWriter sw, double zx, double zy) {
            sw.WriteLine("SZ{0:F0},{1:F0}", zx * 100000.0, zy * 100000.0);
        }

        public void p_ltype(StreamWriter sw, double rl, double dl, int lt, int lno, string name) {
            sw.WriteLine("LT{0:F0},{1:F0},{2},{3},{4}", rl * 100000.0, dl * 100000.0, lt, lno, name);
        }

        public void p_layer(StreamWriter sw, int lno, int lw, int clno, int pno, string name) {
            sw.WriteLine("LY{0},{1},{2},{3},{4}", lno, lw, clno, pno, name);
        }

        public void p_dline(StreamWriter sw, double xa, double ya, double xb, double yb, int pno) {
            sw.WriteLine("DL{0:F0},{1:F0},{2:F0},{3:F0},{4}", xa * 100000.0, ya * 100000.0, xb * 100000.0, yb * 100000.0, pno);
        }

        public void p_plline(StreamWriter sw, double xa, double ya, int psw, int csw, int pno) {
            sw.WriteLine("LL{0:F0},{1:F0},{2},{3},{4}", xa * 100000.0, ya * 100000.0, psw, csw, pno);
        }

        public void p_aploff(StreamWriter sw, double xa, double ya, double r, int pk, int pno) {
            // Writes an AP marker record: the centre, radius r, a kind code pk and a pen number.
            // The legends use kinds 22 and 12 for the cut and fill markers.
            sw.WriteLine("AP{0:F0},{1:F0},{2:F0},{3},{4}", xa * 100000.0, ya * 100000.0, r * 100000.0, pk, pno);
        }

        public void p_delips(StreamWriter sw, double xa, double ya, double a, double b, double c, double d, double e, int pno) {
            sw.WriteLine("EL{0:F0},{1:F0},{2:F0},{3:F0},{4:F0},{5:F0},{6:F0},{7}", xa * 100000.0, ya * 100000.0, a * 100000.0, b * 100000.0, c * 100000.0, d * 100000.0, e * 100000.0, pno);
        }

        public void p_gcir(StreamWriter sw, double xs, double ys, double xc, double yc, double xe, double ye, int ic, int pno) {
            sw.WriteLine("GC{0:F0},{1:F0},{2:F0},{3:F0},{4:F0},{5:F0},{6},{7}", xs * 100000.0, ys * 100000.0, xc * 100000.0, yc * 100000.0, xe * 100000.0, ye * 100000.0, ic, pno);
        }

        public void p_arohd(StreamWriter sw, double xa, double ya, double xb, double yb, double al, double aw, int ic, int pno) {
            // Writes an AH arrow from a to b. al and aw are the head length and width, and ic is
            // an integer code passed through unchanged.
            sw.WriteLine("AH{0:F0},{1:F0},{2:F0},{3:F0},{4:F0},{5:F0},{6},{7}", xa * 100000.0, ya * 100000.0, xb * 100000.0, yb * 100000.0, al * 100000.0, aw * 100000.0, ic, pno);
        }

        /// <summary>
        /// Writes a VJ text record. The pitch argument is overwritten with 0 first, so the pitch
        /// field is always 0, and size fills both the height and width fields. The text goes last,
        /// after the pen number. The return value is the Shift_JIS byte count, the same cell count
        /// the layout code uses.
        /// </summary>
        public int vkanji(StreamWriter sw, double posx, double posy, double size, double pitch, string moji, double rad, int pno) {
            pitch = 0.0;
            sw.WriteLine("VJ{0:F0},{1:F0},{2:F0},{3:F0},{4:F0},{5:F0},{6},{7}", posx * 100000.0, posy * 100000.0, size * 100000.0, size * 100000.0, pitch * 100000.0, rad * 100000.0, pno, moji);
            return Encoding.GetEncoding("Shift_JIS").GetByteCount(moji);
        }

        /// <summary>
        /// Works out where text of count cells, each hight wide, should start so that it is centred
        /// along a→b and offset dl sideways (positive is to the left of a→b). It returns the start
        /// point and the line angle rd in degrees. For example, with a=(0,0), b=(10,0), count 4,
        /// hight 1 and dl 0.5: offset=3, giving (3, 0.5) and rd 0.
        /// </summary>
        public void p_cntdrw(double xa, double ya, double xb, double yb, double dat, int idt, int ndt, double hight, double dl, out double xk, out double yk, out double rd) {
            int count = 0;
            int sign = 0;
            double digits = 0.0;
            double textLen = 0.0;
            double offset = 0.0;
            double baseAngle = 0.0;
            double offAngle = 0.0;
            double dist = 0.0;
            // With idt 1, count is derived from the size of dat. For example, dat 123.4 with ndt 1
            // gives floor(log10(123.1)+2)=4 digits, plus 1 for ndt and 1 for the sign flag, so
            // count is 6.
            if (idt == 1) {
                count = ndt;
                double value = dat;
                sign = 0;
                if (value < 0.0) {
                    sign = 1;
                }
                if (ndt > 0) {
                    sign = 1;
                }
                digits = Math.Abs(value);
                if (digits < 1.0) {
                    digits = 1.0;
                }
                digits = Math.Log10(Math.Floor(digits + 0.5) + 0.1) + 2.0;
                if (count < 0) {
                    digits -= 1.0;
                }
                count = (((int)Math.Floor(digits)) + ndt) + sign;
            }
            else {
                count = ndt;
            }
            textLen = hight * count;
            offset = (Math.Sqrt(((xa - xb) * (xa - xb)) + ((ya - yb) * (ya - yb))) - textLen) / 2.0;
            baseAngle = 0.0;
            offAngle = 0.0;
            // For a degenerate segment (both deltas ≤ 0.001) the angle stays 0, so the text runs
            // horizontally from a.
            if ((Math.Abs(xa - xb) > 0.001) || (Math.Abs(ya - yb) > 0.001)) {
                baseAngle = Math.Atan2(yb - ya, xb - xa);
            }
            if ((Math.Abs(dl) > 0.001) || (Math.Abs(offset) > 0.001)) {
                offAngle = Math.Atan2(dl, offset);
            }
            // The local vector (offset, dl) is rotated by baseAngle through polar form. When both
            // parts are near zero, offAngle stays 0 and the start point is a itself.
            dist = Math.Sqrt((dl * dl) + (offset * offset));
            xk = xa + (dist * Math.Cos(offAngle + baseAngle));
            yk = ya + (dist * Math.Sin(offAngle + baseAngle));
            rd = (baseAngle * 180.0) / PAI;
        }

        /// <summary>
        /// Returns false and (0, 0) when a and b coincide within 1e−10. Otherwise it blends point b
        /// with the point (xb−yb+ya, yb−xa+xb) by ratio rl/|ab|, so rl 0 returns b unchanged.
        /// </summary>
        public bool p_vrt(double xa, double ya, double xb, double yb, double rl, out double xk, out double yk) {
            double len = 0.0;
            double ratio = 0.0;
            xk = 0.0;
            yk = 0.0;
            len = Math.Sqrt(((xa - xb) * (xa - xb)) + ((ya - yb) * (ya - yb)));
            if (Math.Abs(len) < 1E-10) {
                return false;
            }
            ratio = rl / len;
            xk = xb * (1.0 - ratio) + (ratio * (xb - yb + ya));
            yk = yb * (1.0 - ratio) + (ratio * (yb - xa + xb));
            return true;
        }

        /// <summary>
        /// Intersects line AB with line CD. It returns −1 when they are parallel (|AB×CD| &lt;
        /// 1e−10). Otherwise it returns a code: +1 if the point lies outside segment AB, +2 if
        /// outside CD, and 0 if it lies on both segments. The point itself is written to (xk, yk).
        /// </summary>
        public int p_ktn(double xa, double ya, double xb, double yb, double xc, double yc, double xd, double yd, out double xk, out double yk) {
            double cross1 = 0.0;
            double cross2 = 0.0;
            double cross3 = 0.0;
            double cross4 = 0.0;
            double t1 = 0.0;
            double t2 = 0.0;
            int result = 0;
            xk = 0.0;
            yk = 0.0;
            cross1 = this.p_vec2(xa, ya, xb, yb, xc, yc, xd, yd);
            cross2 = this.p_vec2(xc, yc, xd, yd, xa, ya, xb, yb);
            cross3 = this.p_vec2(xa, ya, xc, yc, xc, yc, xd, yd);
            cross4 = this.p_vec2(xc, yc, xa, ya, xa, ya, xb, yb);
            if (Math.Abs(cross1) < 1E-10) {
                return -1;
            }
            // t1 is the intersection's parameter along AB and t2 along CD. For example, A(0,0),
            // B(2,0), C(1,−1) and D(1,1) give cross products of 4 and 2, so t1=0.5, t2=0.5, the
            // point is (1,0) and the result is 0.
            t1 = cross3 / cross1;
            t2 = cross4 / cross2;
            // Both parameters give the same point in exact arithmetic. The one with the smaller
            // magnitude is used, which keeps the interpolation closer to its own segment's ends.
            if (Math.Abs(t1) <= Math.Abs(t2)) {
                xk = (xa * (1.0 - t1)) + (t1 * xb);
                yk = (ya * (1.0 - t1)) + (t1 * yb);
            }
            else {
                xk = (xc * (1.0 - t2)) + (t2 * xd);
                yk = (yc * (1.0 - t2)) + (t2 * yd);
            }
            result = 0;
            if ((t1 < 0.0) || (t1 > 1.0)) {
                result++;
            }
            if ((t2 < 0.0) || (t2 > 1.0)) {
                result += 2;
            }
            return result;
        }

        /// <summary>
        /// Returns the 2D cross product of vectors b−a and d−c. Its sign tells which way the second
        /// vector turns from the first, and zero means they are parallel.
        /// </summary>
        public double p_vec2(double xa, double ya, double xb, double yb, double xc, double yc, double xd, double yd) {
            return ((xb - xa) * (yd - yc) - (yb - ya) * (xd - xc));
        }
    }
}
