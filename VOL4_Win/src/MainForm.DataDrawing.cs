/*
 * Writes labels, markers and arrows for grid cells and point pairs as drawing commands into a
 * StreamWriter, through the helpers vkanji, p_gcir, p_aploff and p_arohd. Each drawing method
 * works out an anchor in one of two ways. For a cell index it uses mesh_position or
 * meshk_position; for a point it uses xy_to_vh, subtracts gx or gy and multiplies by scl. Text
 * size and offsets scale with the two units returned by mesh_size. All methods share the dw slot
 * array (sw switch, xx/yy offsets) and dr_inf (cnt, sz, dl), and KH_Drawing1 rewrites dr_inf.cnt
 * and the first dw entries for its own layout. kh_check2 writes no output: it clamps and fills the
 * heights of a khdata in place according to the vds.usw switches and vdc flags.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Writes one number per enabled dw slot at a cell anchored by meshk_position. It first
        /// writes a p_gcir mark at that anchor unless vdenv.hougan is 3 or vdc.calsw is 1.
        /// </summary>
        public void KH_Drawing(StreamWriter sw, double gx, double gy, double scl, khdata vh)
        {
            int i = 0;
            double xx, yy, ht, wd, k, kk, wsw, hsw;
            double izu, sp;

            string s = "";

            // izu is the horizontal unit and sp the vertical unit. Both scale the dw offsets and
            // the text size below.
            mesh_size(scl, out izu, out sp);
            meshk_position(vh.i, vh.j, gx, gy, scl, izu, sp, out k, out kk);

            // The mark's start and third points sit half a text width (dr_inf.sz * izu / 2) to the
            // left of the anchor (k, kk).
            if (vdenv.hougan != 3 && vdc.calsw != 1)
                p_gcir(sw, k - dr_inf.sz * izu / 2, kk, k, kk,
                    k - dr_inf.sz * izu / 2, kk, 1, lNum.LY_WK_Gjs);

            for (i = 0; i < dr_inf.cnt; i++)
            {
                if (dw[i].sw != 0)
                {
                    // Slots from DSO-10 onward read two entries further along vh.h, so
                    // vh.h[DSO-10] and vh.h[DSO-9] are never shown here. For example, slot DSO-10
                    // shows vh.h[DSO-8].
                    if (i < DSO - 10) s = num_to_str(vh.h[i], 0);
                    else s = num_to_str(vh.h[i + 2], 0);

                    // ht is the text height and wd the text width. The slot position is the anchor
                    // plus dw offsets in mesh units, with y taken downward by subtracting from kk.
                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * izu;
                    xx = k + dw[i].xx * izu;
                    yy = kk - dw[i].yy * sp;
                    // wsw is half the field width of dl characters and hsw is half the string's
                    // width. If each character takes wd/2, the text ends at xx + wsw/2, so numbers
                    // of different lengths share a right edge. With dl=8, wd=2 and "123": wsw=8,
                    // hsw=3, the start is xx+1 and the end is xx+4.
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;
                    vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_KS_Moj); // 文字
                }
            }
        }

        /// <summary>
        /// Labels a cell with heights and a difference in one of four layouts (s2). Layouts 1 and 2
        /// are used when kh1 is 1 and kh2 is negative. Layout 3 is used when kh1 is above 11.
        /// Layout 4 covers every other case, including kh1 1 with kh2 zero or above. Layouts 3 and
        /// 4 return without drawing anything when the value to show is zero or the difference is
        /// not positive. The ssww flag switches the row 1 and row 2 content in layout 4.
        /// </summary>
        public void KH_Drawing1(StreamWriter sw, double gx, double gy, double scl, int kh1, int kh2, khdata vh, int ssww)
        {
            double xx, yy;
            int i = 0;
            double jS, jE, iz, sp, a, b, w = 0;
            double fhx, fhy;
            double hz, wz;
            int s2 = 0;

            // The cell origin takes the cell's xy point through xy_to_vh. x comes from b and gx, y
            // from a and gy. The origin is then moved 50 horizontal units left and 50 vertical
            // units up.
            mesh_size(scl, out iz, out sp);
            ms_to_xy(vh.i, vh.j, out xx, out yy);
            xy_to_vh(xx, yy, out a, out b);
            jS = (b - gx) * scl - iz * 50;
            jE = (a - gy) * scl + sp * 50;

            s2 = 0;
            // && binds tighter than ||, so this reads (kh1 == 1 && kh2 < 0) || kh1 > 11.
            if (kh1 == 1 && kh2 < 0 || kh1 > 11)
            {
                if (kh1 == 1)
                {
                    s2 = 1;
                    // This overwrites the shared dr_inf.cnt and dw[0..2] offsets. Rows sit at
                    // lyCount, 58, 74 and, in four-row layouts, 90 vertical units down.
                    dr_inf.cnt = 3;
                    dw[0].xx = 50; dw[0].yy = lyCount;
                    dw[1].xx = 50; dw[1].yy = 58;
                    dw[2].xx = 50; dw[2].yy = 74;
                    // Layout 2 adds a row when switch 12 is on and the rounded h[12] exceeds the
                    // rounded rise h[1]-h[0]. For example, with h[1]=105, h[0]=100 and h[12]=8,
                    // the rise 5 is below 8, so s2 becomes 2.
                    if (vds.usw[12] == 1 && marume(vh.h[12], 0) > 0 &&
                        marume(vh.h[1], 0) - marume(vh.h[0], 0) < marume(vh.h[12], 0))
                    {
                        s2 = 2;
                        dr_inf.cnt = 4;
                        dw[0].xx = 50; dw[0].yy = lyCount;
                        dw[1].xx = 50; dw[1].yy = 58;
                        dw[2].xx = 50; dw[2].yy = 74;
                        dw[3].xx = 50; dw[3].yy = 90;
                    }
                }
                else
                {
                    // A rounded h[kh1] within 1e-7 of zero draws nothing for layout 3.
                    if (marume(vh.h[kh1], 0) > -0.0000001 && marume(vh.h[kh1], 0) < 0.0000001) return;
                    s2 = 3;
                    dr_inf.cnt = 2;
                    dw[0].xx = 50; dw[0].yy = lyCount;
                    dw[1].xx = 50; dw[1].yy = 74;
                }
            }
            else
            {
                // With switch 12 on and kh1 1, h[12] is subtracted from h[1] in vh's own array
                // before the difference is taken.
                if (vds.usw[12] == 1 && kh1 == 1) vh.h[1] -= vh.h[12];
                // w is the rounded height kh1 minus h[0]. If kh2 is below DSO and h[kh2] is higher
                // than h[0], w is taken against h[kh2] instead. Example: h[kh1]=120, h[0]=100,
                // h[kh2]=110 gives w=10. A w below 1e-7, including any negative, draws nothing.
                w = marume(vh.h[kh1], 0) - marume(vh.h[0], 0);
                if (kh2 < DSO && vh.h[0] < vh.h[kh2]) w = marume(vh.h[kh1], 0) - marume(vh.h[kh2], 0);
                if (w < 0.0000001) return;
                s2 = 4;
                dr_inf.cnt = 4;
                dw[0].xx = 50; dw[0].yy = lyCount;
                dw[1].xx = 50; dw[1].yy = 58;
                dw[2].xx = 50; dw[2].yy = 74;
                dw[3].xx = 50; dw[3].yy = 90;
            }

            string s = "";
            for (i = 0; i < dr_inf.cnt; i++)
            {
                // s is not cleared between rows. Every row that reaches vkanji has been assigned
                // in its branch, and the rows that would not be are skipped by continue.
                if ((s2 == 1) || (s2 == 2)) //天端高
                {
                    if (i == 0) s = num_to_str(vh.h[1], 0);
                    else if (i == 1) s = num_to_str(vh.h[0], 0);
                    else if (i == 2)
                    {
                        // In layout 2, row 2 shows the rounded h[12] as C= and row 3 shows B =
                        // h[0] + h[12] - h[1].
                        if (s2 == 2)
                        {
                            s = num_to_str(marume(vh.h[12], 0), 0);
                            string t = "C=";
                            // The loop adds dl - len - 2 spaces, so "C=" plus padding plus the
                            // value fills dl characters. With dl=8 and "5" this gives "C=     5".
                            // A value too long for the field gets no padding.
                            for (int j = 1; j <= dr_inf.dl - s.Length - 2; j++) t += " ";
                            s = t + s;
                        }
                        else if (vh.h[0] < vh.h[1])
                        {
                            s = num_to_str(marume(vh.h[1], 0) - marume(vh.h[0], 0), 0);
                            string t = "C=";
                            for (int j = 1; j <= dr_inf.dl - s.Length - 2; j++) t += " ";
                            s = t + s;
                        }
                        else if (vh.h[0] > vh.h[1])
                        {
                            s = num_to_str(marume(vh.h[0], 0) - marume(vh.h[1], 0), 0);
                            string t = "B=";
                            for (int j = 1; j <= dr_inf.dl - s.Length - 2; j++) t += " ";
                            s = t + s;
                        }
                        else s = num_to_str(0.0, 0);
                    }
                    else if (s2 == 2)
                    {
                        s = num_to_str(marume(vh.h[0], 0) + marume(vh.h[12], 0) - marume(vh.h[1], 0), 0);
                        string t = "B=";
                        for (int j = 1; j <= dr_inf.dl - s.Length - 2; j++) t += " ";
                        s = t + s;
                    }
                }
                else if (s2 == 3) // 表示する実標高高
                {
                    if (i == 0) s = num_to_str(vh.h[kh1], 0);
                    else
                    {
                        string val = num_to_str(vh.h[kh1], 0);
                        // Slots below DSO-9 get the C= prefix and the rest B=. Padding is counted
                        // from the value's length and placed between the prefix and the value.
                        if (kh1 < DSO - 9) s = "C=";
                        else s = "B=";
                        string t = "";
                        for (int j = 1; j <= dr_inf.dl - val.Length - 2; j++) t += " ";
                        s = s + t + val;
                    }
                }
                else if (s2 == 4) //天端高
                {
                    if (i == 0) s = num_to_str(vh.h[kh1], 0);
                    else if (i == 1)
                    {
                        // When kh2 is DSO or higher there is no second height. Row 1 then shows
                        // h[0], or is skipped when ssww is set.
                        if (kh2 >= DSO)
                        {
                            if (ssww != 0) continue;
                            s = num_to_str(vh.h[0], 0);
                        }
                        else
                        {
                            s = num_to_str(vh.h[kh2], 0);
                            // With ssww zero, row 1 shows whichever of h[kh2] and h[0] is higher.
                            if (vh.h[0] > vh.h[kh2] && ssww == 0) s = num_to_str(vh.h[0], 0);
                        }
                    }
                    else if (i == 2)
                    {
                        // Row 2 exists only when ssww is set. It shows h[0] in parentheses, padded
                        // on the left so the text is dl + 2 characters long.
                        if (ssww == 0) continue;
                        s = num_to_str(vh.h[0], 0);
                        string t = "(";
                        for (int j = 1; j <= dr_inf.dl - s.Length; j++) t += " ";
                        s = t + s;
                        s += ")";
                    }
                    else
                    {
                        // Row 3 shows the difference w computed above, with the C= prefix.
                        s = num_to_str(w, 0);
                        string t = "C=";
                        for (int j = 1; j <= dr_inf.dl - s.Length - 2; j++) t += " ";
                        s = t + s;
                    }
                }

                hz = dr_inf.sz * sp;
                wz = dr_inf.sz * iz;
                xx = jS + dw[i].xx * iz;
                yy = jE - dw[i].yy * sp;

                // fhy shifts the text right according to vdc.kt1. The parenthesised row, when kh2
                // is zero or above, gets an extra half width. With wz=2 and kt1=1, a normal row
                // shifts 1.75 and that row 2.75. With kt1=0 they shift 0 and 1.
                if (s2 == 4 && i == 2 && kh2 >= 0)
                {
                    if (vdc.kt1 == 0)
                        fhy = wz * 0.5;
                    else
                        fhy = wz * (vdc.kt1 + 2) * 0.5 - wz * 0.125;
                }
                else
                {
                    if (vdc.kt1 == 0) fhy = 0;
                    else fhy = wz * (vdc.kt1 + 1) * 0.5 - wz * 0.125;
                }

                // The text starts half of s.Length * wz to the left of xx + fhy.
                fhx = s.Length * wz / 2;

                // This skips the parenthesised row whenever ssww is zero.
                if (s2 != 4 || i != 2 || ssww != 0)
                {
                    vkanji(sw, xx + fhy - fhx, yy - wz / 2, hz, wz, s, 0, lNum.LY_KD_Moj); // 文字
                }
            }
        }

        /// <summary>
        /// Like KH_Drawing, but shows zero for slots whose vds.usw switch is off. It also derives
        /// rise and drop values from h[0], h[1] and h[DSO-12], and writes a short prefix before
        /// some slots.
        /// </summary>
        public void KHV_Drawing(StreamWriter sw, double gx, double gy, double scl, khdata vh)
        {
            double wsw, hsw, wsw2;
            int i = 0;
            double xx, yy, ht, wd, k, kk, iz, sp, a, b;
            double v01 = 0;

            mesh_size(scl, out iz, out sp);
            meshk_position(vh.i, vh.j, gx, gy, scl, iz, sp, out k, out kk);

            if (vdenv.hougan != 3 && vdc.calsw != 1)
            {
                // When slot DSO+7 is switched on, no mark is drawn. Instead the anchor is replaced
                // by the same shifted cell origin KH_Drawing1 uses. This happens only inside the
                // hougan/calsw condition; otherwise the meshk_position anchor is kept.
                if (dw[DSO + 7].sw == 0) // ２断面の場合を除く
                {
                    p_gcir(sw, k - dr_inf.sz * iz / 2, kk, k, kk,
                        k - dr_inf.sz * iz / 2, kk, 1, lNum.LY_WK_Gjs);
                }
                else // ２断面の場合
                {
                    ms_to_xy(vh.i, vh.j, out xx, out yy);
                    xy_to_vh(xx, yy, out a, out b);
                    k = (b - gx) * scl - iz * 50;
                    kk = (a - gy) * scl + sp * 50;
                }
            }

            string s;

            for (i = 0; i < dr_inf.cnt; i++)
            {
                if (dw[i].sw != 0)
                {
                    // Slots below DSO-10 map to h[i]. The next two slots map to h[i+2], so
                    // vh.h[DSO-10] and vh.h[DSO-9] are skipped. Slot DSO-8 shows |h[1]-h[0]|.
                    if (i < DSO - 10)
                    {
                        if (vds.usw[i] == 1) s = num_to_str(vh.h[i], 0); else s = num_to_str(0, 0);
                    }
                    else if (i < DSO - 8)
                    {
                        if (vds.usw[i + 2] == 1) s = num_to_str(vh.h[i + 2], 0); else s = num_to_str(0, 0);
                    }
                    else if (i < DSO - 7)
                    {
                        v01 = vh.h[1] - vh.h[0]; // 天端勾配
                        s = num_to_str(Math.Abs(v01), 0);
                    }
                    else if (i < DSO - 6)
                    {
                        // Slot DSO-7 shows the rise h[1]-h[0], floored at zero. It is raised to
                        // h[DSO-12] when that switch and slot are on and the rise is smaller.
                        // Example: h[1]=103, h[0]=100, h[DSO-12]=5 shows 5.
                        v01 = vh.h[1] - vh.h[0]; // 天端勾配
                        if (vds.usw[DSO - 12] == 1 && dw[DSO - 12].sw != 0 && v01 < vh.h[DSO - 12]) v01 = vh.h[DSO - 12];
                        if (v01 < 0) v01 = 0;
                        s = num_to_str(v01, 0);
                    }
                    else
                    {
                        // Later slots show the drop h[0]-h[1], plus h[DSO-12] when that switch and
                        // slot are on, floored at zero.
                        v01 = vh.h[0] - vh.h[1]; // 天端勾配
                        if (vds.usw[DSO - 12] == 1 && dw[DSO - 12].sw != 0)
                            v01 = vh.h[0] - vh.h[1] + vh.h[DSO - 12];
                        if (v01 < 0) v01 = 0;
                        s = num_to_str(Math.Abs(v01), 0);
                    }

                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * iz;
                    xx = k + dw[i].xx * iz;
                    yy = kk - dw[i].yy * sp;
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;
                    // wsw2 equals wd, the room for a two-character prefix. Prefixes end where the
                    // right-aligned number field begins.
                    wsw2 = 2 * wd / 2;

                    if (i == 12)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "H=", 0, lNum.LY_DK_Moj); // 文字
                    else if (i == 13)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "K=", 0, lNum.LY_DK_Moj); // 文字
                    else if (i == 14)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "F=", 0, lNum.LY_DK_Moj); // 文字
                    else if (i == DSO - 9)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "A=", 0, lNum.LY_DK_Moj); // 文字
                    else if (i == DSO - 8)
                    {
                        // v01 here is h[1]-h[0] from slot DSO-8, so the label reads C= when h[1]
                        // is at or above h[0] and B= otherwise, while the number itself is
                        // unsigned.
                        if (v01 >= 0)
                            vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "C=", 0, lNum.LY_DK_Moj); // 文字
                        else
                            vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "B=", 0, lNum.LY_DK_Moj); // 文字
                    }
                    else if (i == DSO - 7)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "C=", 0, lNum.LY_DK_Moj); // 文字
                    else if (i == DSO - 6)
                        vkanji(sw, xx - wsw / 2 - wsw2, yy - wd / 2, ht, wd, "B=", 0, lNum.LY_DK_Moj); // 文字

                    vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_DK_Moj); // 数値
                }
            }
        }

        /// <summary>
        /// Normalises vh.h in place. Switched-off slopes take the next height up, and switched-off
        /// lengths become zero. Some lengths are also zeroed by vdc flags depending on whether h[0]
        /// is below or above h[1]. Heights from index 2 to DSO-13 are clamped in ascending order,
        /// so each is no higher than the one before it. Negative lengths become zero, and h[DSO-12]
        /// is capped at h[1]-h[2].
        /// </summary>
        public void kh_check2(ref khdata vh)
        {
            int i;

            // 法肩高さ２がＯＦＦの場合、法肩高さ１をコピー

            for (i = DSO - 13; i > 1; i--)
            {
                // The loop descends, so a run of switched-off entries all copy the nearest
                // switched-on entry above them. When there is none, they get the -9999 set at
                // DSO-13.
                if (vds.usw[i] != 1)
                {
                    if (i == DSO - 13) vh.h[DSO - 13] = -9999;
                    else vh.h[i] = vh.h[i + 1];
                }
            }

            if (vds.usw[DSO - 12] == 0) vh.h[DSO - 12] = 0;
            if (vds.usw[DSO - 11] == 0) vh.h[DSO - 11] = 0;
            if (vds.usw[DSO - 8] == 0) vh.h[DSO - 8] = 0;
            if (vds.usw[DSO - 7] == 0) vh.h[DSO - 7] = 0;

            if (vdc.atinka == 1 && vh.h[0] < vh.h[1]) vh.h[DSO - 7] = 0;
            if (vdc.ftinka == 1 && vh.h[0] < vh.h[1]) vh.h[DSO - 8] = 0;
            if (vdc.hyodo == 1 && vh.h[0] > vh.h[1]) vh.h[DSO - 12] = 0;

            // 法肩高さが天端高さを越える場合、天端高さを法肩高さにする
            for (i = 2; i < DSO - 12; i++) if (vh.h[i] > vh.h[i - 1]) vh.h[i] = vh.h[i - 1];

            // 法面長さがマイナスの場合、０にする
            if (vh.h[DSO - 12] < 0) vh.h[DSO - 12] = 0;
            // These run after the flag-based zeroing, so any negative value left by the input is
            // floored too.
            if (vh.h[DSO - 11] < 0) vh.h[DSO - 11] = 0;
            if (vh.h[DSO - 8] < 0) vh.h[DSO - 8] = 0;
            if (vh.h[DSO - 7] < 0) vh.h[DSO - 7] = 0;

            // H（天場幅員）が法長より大きい場合は法長の値とする
            if (vh.h[DSO - 12] > vh.h[1] - vh.h[2]) vh.h[DSO - 12] = vh.h[1] - vh.h[2];
        }

        /// <summary>
        /// Writes one number per enabled slot of an mvdata cell. Each slot has its own source
        /// index, decimal count and layer.
        /// </summary>
        public void MV_Drawing(StreamWriter sw, double gx, double gy, double scl, mvdata vh)
        {
            int i = 0;
            double xx, yy, ht, wd, k, kk, iz, sp;
            double wsw, hsw;
            string s = "";

            mesh_size(scl, out iz, out sp);
            mesh_position(vh.i, vh.j, gx, gy, scl, iz, sp, out k, out kk);
            // Outside mode 1 the anchor's y is moved by 100 vertical units.
            if (vdz.ksw != 1) kk += sp * 100;

            for (i = 0; i < dr_inf.cnt; i++)
            {
                if (dw[i].sw != 0)
                {
                    // Slot 18 shows v[15]-v[19] and slot 19 shows aa with one decimal. Slots below
                    // 13 show v[i+1], and the others show v[i+2], skipping v[14].
                    if (i == 18)
                        s = num_to_str(vh.v[15] - vh.v[19], 2);
                    else if (i == 19)
                        s = num_to_str(vh.aa, 1);
                    else if (i < 13)
                        s = num_to_str(vh.v[i + 1], 2);
                    else
                        s = num_to_str(vh.v[i + 2], 2);

                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * iz;
                    xx = k + dw[i].xx * iz;
                    yy = kk - dw[i].yy * sp;
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;

                    // The layer choice splits at 15, not at the 13 used for the index. Slot 14
                    // reads v[16] onto the CU layer, and slot 15 reads v[17] onto the BA layer.
                    if (i == 18)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CB_Moj); // 下部工小口
                    else if (i == 19)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_AR_Moj); // アーチ長さ
                    else if (i < 15)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CU_Moj); // 文字
                    else
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_BA_Moj); // 文字

                }
            }
        }

        /// <summary>
        /// Draws a type-22 marker at point c when vc exceeds GOSA, and a type-12 marker at point b
        /// when vb exceeds GOSA.
        /// </summary>
        public void MTP_Drawing(StreamWriter sw, double gx, double gy, double scl, mvdata vh)
        {
            double mx, my, xx, yy, ht, wd;

            // ht and wd hold mesh_size's first and second outputs. Only wd, the second, sizes the
            // markers.
            mesh_size(scl, out ht, out wd);

            if (vh.vc > GOSA)
            {
                // xy_to_vh outputs are crossed into drawing axes: x from my and gx, y from mx and
                // gy. All point conversions in this class do the same.
                xy_to_vh(vh.xc, vh.yc, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * wd, 22, lNum.LY_CU_Plt); // 天端マーカー ＊
            }

            if (vh.vb > GOSA)
            {
                xy_to_vh(vh.xb, vh.yb, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * wd, 12, lNum.LY_BA_Plt); // 天端マーカー ＊
            }
        }

        /// <summary>
        /// Draws an arrow from point c to point b. It can add an L= length label (three decimals)
        /// and a V= label (two decimals), each placed along the arrow by p_cntdrw and rotated by
        /// cntrot. It always returns 0.
        /// </summary>
        public int MTY_Drawing(StreamWriter sw, double gx, double gy, double scl, mtdata vh)
        {
            double dx, a, b, c, mx, my, es, es2;
            int i;
            string s = "";

            mesh_size(scl, out es, out es2);

            xy_to_vh(vh.xc, vh.yc, out mx, out my);
            a = (my - gx) * scl;
            b = (mx - gy) * scl;
            xy_to_vh(vh.xb, vh.yb, out mx, out my);
            c = (my - gx) * scl;
            dx = (mx - gy) * scl;

            // Arrow head size is sz * es2, with half that as the second size.
            p_arohd(sw, a, b, c, dx,  // 結線矢印
                dr_inf.sz * es2, dr_inf.sz * es2 * 0.5, 10, lNum.LY_MT_Arw);


            if (dw[0].sw == 1)
                //表示のみ 
                //表示文字列
            {
                s = "L=";
                s += num_to_str(vh.lt, 3);
                i = s.Length;

                double g, h, cntrot;
                // The endpoints are swapped when needed so p_cntdrw always gets the end with the
                // smaller x first, whatever the arrow's direction.
                if (a <= c)
                    p_cntdrw(a, b, c, dx, 0, 2, i, dr_inf.sz * es * 0.5, dr_inf.sz * es2 * 0.2, out g, out h, out cntrot);
                else
                    p_cntdrw(c, dx, a, b, 0, 2, i, dr_inf.sz * es * 0.5, dr_inf.sz * es2 * 0.2, out g, out h, out cntrot);

                vkanji(sw, g, h, dr_inf.sz * es2, dr_inf.sz * es, s, cntrot, lNum.LY_MY_Moj); // L
            }

            if (dw[1].sw == 1)
            {

                s = "V=";
                s += num_to_str(vh.vt, 2);
                i = s.Length;

                double g, h, cntrot;
                if (a <= c)
                    p_cntdrw(a, b, c, dx, 0, 2, i, dr_inf.sz * es * 0.5, -dr_inf.sz * es2 * 1.2, out g, out h, out cntrot);
                else
                    p_cntdrw(c, dx, a, b, 0, 2, i, dr_inf.sz * es * 0.5, -dr_inf.sz * es2 * 1.2, out g, out h, out cntrot);

                vkanji(sw, g, h, dr_inf.sz * es2, dr_inf.sz * es, s, cntrot, lNum.LY_MY_Moj); // V
            }

            return (0);
        }

        /// <summary>
        /// Combines three text slots with the MTP_Drawing markers. Slot 0 shows the cell index as
        /// "(i，j)", slot 1 vc and slot 2 vb.
        /// </summary>
        public void MTVP_Drawing(StreamWriter sw, double gx, double gy, double scl, mvdata vh)
        {
            int i = 0;
            double xx, yy, ht, wd, k, kk, iz, sp;
            double wsw, hsw, mx, my;
            string s = "";

            mesh_size(scl, out iz, out sp);
            mesh_position(vh.i, vh.j, gx, gy, scl, iz, sp, out k, out kk);
            if (vdz.ksw != 1) kk += sp * 100;

            for (i = 0; i < 3; i++)
            {
                if (dw[i].sw != 0)
                {
                    if (i == 0)
                        s = string.Format("({0}，{1})", vh.i, vh.j);
                    else if (i == 1)
                        s = num_to_str(vh.vc, 2);
                    else
                        s = num_to_str(vh.vb, 2);

                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * iz;
                    xx = k + dw[i].xx * iz;
                    yy = kk - dw[i].yy * sp;
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;

                    // The index text starts at xx - wsw/2, the left edge of the field. The two
                    // numbers are right-aligned as in the other methods.
                    if (i == 0)
                        vkanji(sw, xx - wsw / 2, yy - wd / 2, ht, wd, s, 0, lNum.LY_MV_Zah); // 座標　文字
                    else if (i == 1)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CU_Moj); // 文字
                    else
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_BA_Moj); // 文字
                }
            }
            if (vh.vc > GOSA)
            {
                xy_to_vh(vh.xc, vh.yc, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * sp, 22, lNum.LY_CU_Plt); // 天端マーカー ＊
            }

            if (vh.vb > GOSA)
            {
                xy_to_vh(vh.xb, vh.yb, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * sp, 12, lNum.LY_BA_Plt); // 天端マーカー ＊
            }
        }

        /// <summary>
        /// Like MV_Drawing for a bvdata item anchored at (iS, jS), with mesh units stretched by
        /// vdz.bi and vdz.bj.
        /// </summary>
        public void BV_Drawing(StreamWriter sw, double gx, double gy, double scl, bvdata vh)
        {
            int i = 0;
            double xx, yy, ht, wd, k, kk, iz, sp;
            double wsw, hsw;
            string s = "";

            mesh_size(scl, out iz, out sp);
            mesh_position(vh.iS, vh.jS, gx, gy, scl, iz, sp, out k, out kk);
            if (vdz.ksw == 3)
            {
                // In mode 3, iz is multiplied by bi and sp by bj. Otherwise the factors are
                // swapped: with bi=2 and bj=3, iz triples and sp doubles. The anchor was taken
                // before this scaling, but the 100-unit shift and the text use the scaled units.
                iz *= vdz.bi;
                sp *= vdz.bj;
            } //数量図ではメッシュサイズが違う
            else
            {
                iz *= vdz.bj;
                sp *= vdz.bi;
            }
            if (vdz.ksw != 1) kk += sp * 100;

            for (i = 0; i < dr_inf.cnt; i++)
            {
                if (dw[i].sw != 0)
                {
                    // Slot 0 shows the item number in parentheses, left-aligned. Slots 19 and 20
                    // show v[15]-v[19] and aa. Slots below 14 show v[i], and the rest v[i+1],
                    // skipping v[14].
                    if (i == 0)
                        s = string.Format("({0})", vh.no);
                    else if (i == 19)
                        s = num_to_str(vh.v[15] - vh.v[19], 2);
                    else if (i == 20)
                        s = num_to_str(vh.aa, 1);
                    else if (i < 14)
                        s = num_to_str(vh.v[i], 2);
                    else
                        s = num_to_str(vh.v[i + 1], 2);

                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * iz;
                    xx = k + dw[i].xx * iz;
                    yy = kk - dw[i].yy * sp;
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;

                    if (i == 0)
                        vkanji(sw, xx - wsw / 2, yy - wd / 2, ht, wd, s, 0, lNum.LY_BV_Moj); // 文字
                    else if (i == 19)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CB_Moj); // 下部工小口
                    else if (i == 20)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_AR_Moj); // アーチ長さ
                    else if (i < 15)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CU_Moj); // 文字
                    else
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_BA_Moj); // 文字
                }
            }
        }

        /// <summary>
        /// BV counterpart of MTVP_Drawing. It shows the number, vc and vb with the same stretched
        /// units, then the two markers sized by the stretched sp.
        /// </summary>
        public void BTP_Drawing(StreamWriter sw, double gx, double gy, double scl, bvdata vh)
        {
            int i = 0;
            double ht, wd, k, kk, iz, sp, mx, my;
            double xx, yy, wsw, hsw;

            string s = "";

            mesh_size(scl, out iz, out sp);
            mesh_position(vh.iS, vh.jS, gx, gy, scl, iz, sp, out k, out kk);
            if (vdz.ksw == 3) { iz *= vdz.bi; sp *= vdz.bj; } //数量図ではメッシュサイズが違う
            else { iz *= vdz.bj; sp *= vdz.bi; }

            if (vdz.ksw != 1) kk += sp * 100;

            for (i = 0; i < 3; i++)
            {
                if (dw[i].sw != 0)
                {
                    if (i == 0)
                        s = string.Format("({0})", vh.no);
                    else if (i == 1)
                        s = num_to_str(vh.vc, 2);
                    else
                        s = num_to_str(vh.vb, 2);

                    ht = dr_inf.sz * sp;
                    wd = dr_inf.sz * iz;
                    xx = k + dw[i].xx * iz;
                    yy = kk - dw[i].yy * sp;
                    wsw = dr_inf.dl * wd / 2;
                    hsw = s.Length * wd / 2;

                    if (i == 0)
                        vkanji(sw, xx - wsw / 2, yy - wd / 2, ht, wd, s, 0, lNum.LY_BV_Num); //座標
                    else if (i == 1)
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_CU_Moj);
                    else
                        vkanji(sw, xx + wsw / 2 - hsw, yy - wd / 2, ht, wd, s, 0, lNum.LY_BA_Moj);
                }
            }

            if (vh.vc > GOSA)
            {
                xy_to_vh(vh.xc, vh.yc, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * sp, 22, lNum.LY_CU_Plt); // 天端マーカー ＊
            }

            if (vh.vb > GOSA)
            {
                xy_to_vh(vh.xb, vh.yb, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;
                p_aploff(sw, xx, yy, dr_inf.sz * sp, 12, lNum.LY_BA_Plt); // 天端マーカー ＊
            }
        }

        /// <summary>
        /// BV counterpart of MTY_Drawing. It uses stretched units, the BT layers, and slots 3 and 4
        /// for the L and V labels, and returns nothing.
        /// </summary>
        public void BTY_Drawing(StreamWriter sw, double gx, double gy, double scl, btdata vh)
        {
            int dw02 = 0;
            double dx, a, b, c, mx, my, es, es2;
            string s = "";

            mesh_size(scl, out es, out es2);
            if (vdz.ksw == 3) { es *= vdz.bi; es2 *= vdz.bj; } //数量図ではメッシュサイズが違う
            else { es *= vdz.bj; es2 *= vdz.bi; }

            xy_to_vh(vh.xc, vh.yc, out mx, out my);
            a = (my - gx) * scl;
            b = (mx - gy) * scl;
            xy_to_vh(vh.xb, vh.yb, out mx, out my);
            c = (my - gx) * scl;
            dx = (mx - gy) * scl;

            p_arohd(sw, a, b, c, dx, dr_inf.sz * es2, dr_inf.sz * es2 * 0.5, 10, lNum.LY_BT_Arw); //結線矢印

            //表示のみ
            //表示文字列

            if (dw[3].sw == 1)
            {
                s = "L=";
                s += num_to_str(vh.lt, 3);
                dw02 = s.Length;
                double g, h, cntrot;
                if (a <= c)
                    p_cntdrw(a, b, c, dx, 0, 2, dw02, dr_inf.sz * es * 0.5, dr_inf.sz * es2 * 0.2, out g, out h, out cntrot);
                else
                    p_cntdrw(c, dx, a, b, 0, 2, dw02, dr_inf.sz * es * 0.5, dr_inf.sz * es2 * 0.2, out g, out h, out cntrot);

                vkanji(sw, g, h, dr_inf.sz * es2, dr_inf.sz * es, s, cntrot, lNum.LY_BT_Moj); // L
            }

            if (dw[4].sw == 1)
            {
                s = "V=";
                s += num_to_str(vh.vt, 2);
                dw02 = s.Length;
                double g, h, cntrot;
                if (a <= c)
                    p_cntdrw(a, b, c, dx, 0, 2, dw02, dr_inf.sz * es * 0.5, -dr_inf.sz * es2 * 1.2, out g, out h, out cntrot);
                else
                    p_cntdrw(c, dx, a, b, 0, 2, dw02, dr_inf.sz * es * 0.5, -dr_inf.sz * es2 * 1.2, out g, out h, out cntrot);

                vkanji(sw, g, h, dr_inf.sz * es2, dr_inf.sz * es, s, cntrot, lNum.LY_BT_Moj); // V
            }
        }

        /// <summary>
        /// Draws the c and b markers of a bvdata item only when they fall inside the frame spanned
        /// by cells (iS, jS) and (iE, jE), bounds included. It can add "C" or "B" plus the item
        /// number as labels.
        /// </summary>
        public void ATP_Drawing(StreamWriter sw, double gx, double gy, double scl, bvdata vh,
            double iS, double iE, double jS, double jE)
        {
            double mx, my, xx, yy, ht, wd, na, nax, nay, nbx, nis, nie, njs, nje, iz, ixx;
            string s = "";

            ms_to_xy(iS, jS, out iz, out ixx); //片方
            xy_to_vh(iz, ixx, out na, out nax);
            ms_to_xy(iE, jE, out iz, out ixx); //もう片方
            xy_to_vh(iz, ixx, out nay, out nbx);
            // Min and max make the frame independent of which corner comes first.
            nis = ((Math.Min(nax, nbx) - gx) * scl); //枠座標
            nie = ((Math.Max(nax, nbx) - gx) * scl); //枠座標
            njs = ((Math.Min(na, nay) - gy) * scl);
            nje = ((Math.Max(na, nay) - gy) * scl);

            double iz2, iz3;

            mesh_size(scl, out iz2, out iz3);
            if (vdz.ksw == 3) { iz2 *= vdz.bi; iz3 *= vdz.bj; }       //数量図ではメッシュサイズが違う
            else { iz2 *= vdz.bj; iz3 *= vdz.bi; }

            // ht comes from the first stretched unit and wd from the second. vkanji receives wd
            // then ht, the same order of units the other methods pass.
            ht = dr_inf.sz * iz2;
            wd = dr_inf.sz * iz3;

            if (vh.vc > GOSA)
            {
                xy_to_vh(vh.xc, vh.yc, out mx, out my);
                xx = (my - gx) * scl;
                yy = (mx - gy) * scl;

                if (xx <= nie && xx >= nis && yy <= nje && yy >= njs)
                {
                    // The c marker is drawn repeatedly at sizes 0.1, 0.3, 0.5 and so on up to sz *
                    // iz3. With a limit of 0.6 this gives three markers, and with a limit below
                    // 0.1 none. Both markers here use type 12.
                    for (double js = 0.1; js <= dr_inf.sz * iz3; js += 0.2) //数量図ではメッシュサイズが違う
                    {
                        p_aploff(sw, xx, yy, js, 12, lNum.LY_CU_Plt); // 天端マーカー ＊
                    }

                    if (dw[0].sw == 1)
                    {
                        s = string.Format("C{0}", vh.no);
                        // The label is shifted left by a quarter of its length times ht, and
                        // placed half of wd above or below the point.
                        vkanji(sw, xx - s.Length * ht / 4, yy + wd / 2, wd, ht, s, 0, lNum.LY_CU_Moj); // 天端　文字
                    }
                }
            }
            if (vh.vb > GOSA)
            {
                xy_to_vh(vh.xb, vh.yb, out mx, out my);
                xx = ((my - gx) * scl);
                yy = ((mx - gy) * scl);
                if (xx <= nie && xx >= nis && yy <= nje && yy >= njs)
                {
                    p_aploff(sw, xx, yy, dr_inf.sz * iz3, 12, lNum.LY_BA_Plt); // 基礎天端マーカー ＊

                    if (dw[1].sw == 1)
                    {
                        s = string.Format("B{0}", vh.no);
                        vkanji(sw, xx - s.Length * ht / 4, yy + wd / 2, wd, ht, s, 0, lNum.LY_BA_Moj); // 天端　文字
                    }
                }
            }
        }
    }
}
