/*
 * Computes earthwork volumes for one mesh cell from the layered heights stored at grid points,
 * splitting the result into volume slots in vm.v with totals in slots 15 and 19 and a centroid for
 * each total. vcal2_2 gives each of the four quarter cells the heights of one point and sums
 * area-weighted volumes per quarter. vcal4 instead interpolates one set of heights at a centroid
 * and multiplies it by the total clipped area. vcal33 and vcal33_2 take four sample heights from a
 * 2x2 block and split their signed values into two volumes. All of them rely on get_kh, ms_to_xy,
 * cut_mesh, the rounding helpers and the switches in vdc, and vcal2_2 also appends vertex records
 * to vmvp.
 */
using System;
using System.Windows.Forms;
using System.Media;
using System.IO.Compression;


namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        // calculation of volume for joint in meash(2x2ms)
        // v6: marume_spec6 and vmvp (メッシュ土量計算); false: marume, no vmvp (vcal2).
        // pt: point-centred cell of (i1, j1), all four quarters use its heights (vcal1).
        private int vcal2_2(int i1, int j1, int i2, int j2, int kk,out mvdata vm, bool v6 = true, bool pt = false)
        {
            // Offset for every ms_to_xy coordinate below. With pt the four quarters span
            // i1-0.5..i1+0.5 (and the same in j), so the cell is centred on point (i1, j1);
            // without pt they span i1..i1+1.
            double o = pt ? 0.5 : 0;
            vm = new mvdata();
            vm.i = i1;
            vm.j = j1;

            vm.xc = 0; vm.yc = 0; vm.zc = 0;
            vm.xb = 0; vm.yb = 0; vm.zb = 0;
            int i, ncut = 0;
            for (i = 0; i < DSO; i++)
            {
                vm.v[i] = 0;
            }
            vm.aa = 0;

            int ii, jj;
            khdata kh;
            double xp_w, yp_w, ws;
            double xp, ip, hugo, migi, si, se;
            // mv collects each quarter's area and height difference for the vertex data. It is
            // added to vmvp only at the end, and only in v6 mode.
            mvpdata mv = new mvpdata();
            // ii1 counts the visited quarters 0..3 in the order (i1,j1), (i1,j1+1), (i1+1,j1),
            // (i1+1,j1+1), and it indexes mv.aa14 and mv.h14.
            int ii1 = -1;
            //virticesのためのデータ　このメッシュに入るすべての節点４４必要
            mv.i = i1;
            mv.j = j1;
            mv.k = kk;
            // A negative kk is stored as 0 in the vertex record, but the unchanged kk is still
            // passed to cut_mesh below.
            if (kk < 0) mv.k = 0;
            for (ii = i1; ii < i1 + 2; ii++)
            {
                for (jj = j1; jj < j1 + 2; jj++)
                {
                    ii1++;
                    // In pt mode all four quarters read the heights of (i1, j1); otherwise each
                    // quarter reads its own corner point. A point for which get_kh returns a
                    // negative value is skipped and adds nothing.
                    if (get_kh(pt ? i1 : ii, pt ? j1 : jj, out kh) >= 0)
                    {
                        for (i = 0; i < DSO; i++)
                        {
                            // Heights are rounded (marume6 mode 0) and passed through kh_check
                            // before use, so every volume below is built from these adjusted
                            // heights.
                            kh.h[i] = marume6(kh.h[i], 0, v6);

                        }
                        kh_check(ref kh);
                        // ncut counts quarters whose point has data, even when cut_mesh leaves no
                        // area; it drives the rejection tests at the end.
                        ncut++;
                        xp = 0;
                        ip = 0;
                        // The lower corner here and the upper corner on the next line are half a
                        // mesh apart. For example, ii = i1+1, jj = j1 with pt false gives (i1+0.5,
                        // j1) to (i1+1, j1+0.5).
                        ms_to_xy(i1 - o + (ii - i1) * 0.5, j1 - o + (jj - j1) * 0.5, out hugo, out migi);
                        ms_to_xy(i1 - o + (ii - i1) * 0.5 + 0.5, j1 - o + (jj - j1) * 0.5 + 0.5, out si, out se);
                        // cut_mesh returns the part of the quarter's area that remains for kk, and
                        // the centroid of that part in xp_w and yp_w; a quarter with no remaining
                        // area is ignored.
                        ws = cut_mesh(kk, hugo, migi, si, se, out xp_w, out yp_w);
                        if (ws > 0)
                        {
                            vm.aa += ws;
                            // Slots 12, 13, 16 and 17 are the height values times the area. Slots
                            // 12 and 13 also go into the weight xp, and slots 16 and 17 into ip,
                            // for the two centroids.
                            vm.v[12] += kh.h[12] * ws;
                            vm.v[13] += kh.h[13] * ws;
                            vm.v[16] += kh.h[16] * ws;
                            vm.v[17] += kh.h[17] * ws;

                            // h[1] is reduced by h[12] before it is compared with h[0], so the
                            // part already counted in slot 12 is not counted again in the layer
                            // volumes. The centroid height below also uses this reduced h[1].
                            kh.h[1] -= kh.h[12];
                            xp += kh.h[12] * ws;
                            xp += kh.h[13] * ws;
                            ip += kh.h[16] * ws;
                            ip += kh.h[17] * ws;
                            //vertices
                            mv.aa14[ii1 % 4] = ws;
                            // Signed difference of the reduced h[1] over h[0]; it is negative when
                            // h[0] lies above.
                            mv.h14[ii1 % 4] = kh.h[1] - kh.h[0];
                            // When h[0] lies above the reduced h[1], only slot 18 gets volume (the
                            // gap times area) and the layer slots are left untouched.
                            if (kh.h[0] > kh.h[1])
                            {
                                vm.v[18] += (kh.h[0] - kh.h[1]) * ws;
                                ip += (kh.h[0] - kh.h[1]) * ws;
                            }
                            else
                            {
                                if (kh.h[1] > kh.h[0])
                                {
                                    vm.v[1] += (kh.h[1] - kh.h[0]) * ws;
                                    xp += (kh.h[1] - kh.h[0]) * ws;
                                }
                                // Each level k from 2 to 11 above h[0] adds its height over h[0]
                                // to slot k and removes the same amount from slot k-1, so slot k-1
                                // keeps only the slab between levels k-1 and k. Example: h0=10,
                                // h1=15, h2=12, others not above 10 gives slot 1 = 5-2 = 3 and
                                // slot 2 = 2 per unit area. The added and removed terms cancel, so
                                // slots 1-11 still sum to (h1-h0)·ws, which matches the weight
                                // added to xp.
                                if (kh.h[2] > kh.h[0])
                                {
                                    vm.v[2] += (kh.h[2] - kh.h[0]) * ws;
                                    vm.v[1] -= (kh.h[2] - kh.h[0]) * ws;
                                }
                                if (kh.h[3] > kh.h[0])
                                {
                                    vm.v[3] += (kh.h[3] - kh.h[0]) * ws;
                                    vm.v[2] -= (kh.h[3] - kh.h[0]) * ws;
                                }
                                if (kh.h[4] > kh.h[0])
                                {
                                    vm.v[4] += (kh.h[4] - kh.h[0]) * ws;
                                    vm.v[3] -= (kh.h[4] - kh.h[0]) * ws;
                                }
                                if (kh.h[5] > kh.h[0])
                                {
                                    vm.v[5] += (kh.h[5] - kh.h[0]) * ws;
                                    vm.v[4] -= (kh.h[5] - kh.h[0]) * ws;
                                }
                                if (kh.h[6] > kh.h[0])
                                {
                                    vm.v[6] += (kh.h[6] - kh.h[0]) * ws;
                                    vm.v[5] -= (kh.h[6] - kh.h[0]) * ws;
                                }
                                if (kh.h[7] > kh.h[0])
                                {
                                    vm.v[7] += (kh.h[7] - kh.h[0]) * ws;
                                    vm.v[6] -= (kh.h[7] - kh.h[0]) * ws;
                                }
                                if (kh.h[8] > kh.h[0])
                                {
                                    vm.v[8] += (kh.h[8] - kh.h[0]) * ws;
                                    vm.v[7] -= (kh.h[8] - kh.h[0]) * ws;
                                }
                                if (kh.h[9] > kh.h[0])
                                {
                                    vm.v[9] += (kh.h[9] - kh.h[0]) * ws;
                                    vm.v[8] -= (kh.h[9] - kh.h[0]) * ws;
                                }
                                if (kh.h[10] > kh.h[0])
                                {
                                    vm.v[10] += (kh.h[10] - kh.h[0]) * ws;
                                    vm.v[9] -= (kh.h[10] - kh.h[0]) * ws;
                                }
                                if (kh.h[11] > kh.h[0])
                                {
                                    vm.v[11] += (kh.h[11] - kh.h[0]) * ws;
                                    vm.v[10] -= (kh.h[11] - kh.h[0]) * ws;
                                }
                            }
                            // The centroid sums are weighted by this quarter's volumes: xp for
                            // slots 1-13 and ip for slots 16-18. After the loop they are divided
                            // by the unrounded totals.
                            vm.xc += xp_w * xp;
                            vm.yc += yp_w * xp;
                            // vdc.kbsw picks the centroid height: 1 uses the reduced h[1], 2 uses
                            // h[0], and any other value uses their mean.
                            if (vdc.kbsw == 1)
                            {
                                vm.zc += kh.h[1] * xp;
                            }
                            else if (vdc.kbsw == 2)
                            {
                                vm.zc += kh.h[0] * xp;
                            }
                            else
                            {
                                vm.zc += (kh.h[0] + kh.h[1]) / 2 * xp;
                            }

                            vm.xb += xp_w * ip;
                            vm.yb += yp_w * ip;
                            if (vdc.kbsw == 1)
                            {
                                vm.zb += kh.h[1] * ip;
                            }
                            else if (vdc.kbsw == 2)
                            {
                                vm.zb += kh.h[0] * ip;
                            }
                            else
                            {
                                vm.zb += (kh.h[0] + kh.h[1]) / 2 * ip;
                            }
                        }//ws
                    }//readerr
                }//jj
            }//ii 4kaisyuu

            //vertices                 
            mv.aa = vm.aa;

            // The vertex record keeps the unrounded area. vm.aa is rounded (mode 1), and a cell
            // whose rounded area is zero or less is rejected before any volume is rounded.
            vm.aa = marume6(vm.aa, 1, v6);
            if (vm.aa <= 0) return -1;
            double aa1, aa2;
            aa1 = 0; aa2 = 0;
            // aa1 and aa2 are the unrounded totals of slots 1-14 and 16-18. The centroid sums were
            // built from unrounded values, so these totals divide them.
            for (i = 1; i < 15; i++)
            {
                aa1 += vm.v[i];
            }
            for (i = 16; i < 19; i++)
            {
                aa2 += vm.v[i];
            }
            // Every slot from 1 to 19 is rounded (mode 2). The totals in slots 15 and 19 are then
            // rebuilt from the rounded slots, so each total equals the sum of its rounded parts.
            for (i = 1; i < 20; i++)
            {
                vm.v[i] = marume6(vm.v[i], 2, v6);
            }
            vm.v[15] = 0; vm.v[19] = 0;
            for (i = 1; i < 15; i++)
            {
                vm.v[15] += vm.v[i];
            }
            for (i = 16; i < 19; i++)
            {
                vm.v[19] += vm.v[i];
            }
            // A zero rounded total zeroes the centroid instead of dividing by it. A nonzero
            // rounded total divides by the unrounded aa1, which can differ from it by the
            // rounding.
            if (vm.v[15] == 0)
            {
                vm.xc = 0; vm.yc = 0; vm.zc = 0;
            }
            else
            {
                vm.xc /= aa1;
                vm.yc /= aa1;
                vm.zc /= aa1;
            }

            if (vm.v[19] == 0)
            {
                vm.xb = 0; vm.yb = 0; vm.zb = 0;
            }
            else
            {
                vm.xb /= aa2;
                vm.yb /= aa2;
                vm.zb /= aa2;
            }

            // These data-count tests run after vm is fully filled, so a caller that gets -1 still
            // receives the computed values in vm. With vdc.mnsw == 2, all four quarters must have
            // data.
            if (ncut < 1) return -1;
            if (vdc.mnsw == 2 && ncut < 4) return -1;
            // In v6 mode the vertex record is kept only when either total is positive or kk is not
            // negative.
            if (v6 && (vm.v[15] > 0 || vm.v[19] > 0 || kk >= 0))
            {
                vmvp.Add(mv);
            }
            return 1;
        }
        // calculate volume for 3x3 joints mesh

        private int vcal33(khdata[,] vh, int k, int n, int ptn,
            double aa, out double vc, out double vb)

        {
            // Builds four sample heights for one quarter of the 2x2 block vh: the chosen corner,
            // the two edge midpoints next to it, and the block centre, each an average of layer-k
            // corner values.
            int i;
            double[] vv = new double[4];
            double sum = 0;
            double sumc = 0, sumb = 0;
            sum = 0;
            sumc = 0;
            sumb = 0;
            vc = 0;
            vb = 0;

            // ptn picks the corner: 0 for [0,0], 1 for [0,1], 2 for [1,0]; any other value is
            // treated as [1,1].
            if (ptn == 0)
            {
                vv[0] = vh[0, 0].h[k];                      //koutenn
                vv[1] = (vh[0, 0].h[k] + vh[0, 1].h[k]) / 2;//yukonn
                vv[2] = (vh[0, 0].h[k] + vh[1, 0].h[k]) / 2;//syakonn
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;   //naka
            }
            else if (ptn == 1)
            {
                vv[0] = vh[0, 1].h[k];
                vv[1] = (vh[0, 1].h[k] + vh[0, 0].h[k]) / 2;
                vv[2] = (vh[0, 1].h[k] + vh[1, 1].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }
            else if (ptn == 2)
            {
                vv[0] = vh[1, 0].h[k];
                vv[1] = (vh[1, 0].h[k] + vh[0, 0].h[k]) / 2;
                vv[2] = (vh[1, 0].h[k] + vh[1, 1].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }
            else
            {
                vv[0] = vh[1, 1].h[k];
                vv[1] = (vh[1, 1].h[k] + vh[0, 1].h[k]) / 2;
                vv[2] = (vh[1, 1].h[k] + vh[1, 0].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }

            //mo
            if (n > -1)
            {
                // When n is 0 or above, the same four samples of layer n are subtracted, so vv
                // holds layer k minus layer n; n = -1 leaves the raw layer-k heights.
                if (ptn == 0)
                {
                    vv[0] -= vh[0, 0].h[n];                      //koutenn
                    vv[1] -= (vh[0, 0].h[n] + vh[0, 1].h[n]) / 2;//yukonn
                    vv[2] -= (vh[0, 0].h[n] + vh[1, 0].h[n]) / 2;//syakonn
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;   //naka
                }
                else if (ptn == 1)
                {
                    vv[0] -= vh[0, 1].h[n];
                    vv[1] -= (vh[0, 1].h[n] + vh[0, 0].h[n]) / 2;
                    vv[2] -= (vh[0, 1].h[n] + vh[1, 1].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
                else if (ptn == 2)
                {
                    vv[0] -= vh[1, 0].h[n];
                    vv[1] -= (vh[1, 0].h[n] + vh[0, 0].h[n]) / 2;
                    vv[2] -= (vh[1, 0].h[n] + vh[1, 1].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
                else
                {
                    vv[0] -= vh[1, 1].h[n];
                    vv[1] -= (vh[1, 1].h[n] + vh[0, 1].h[n]) / 2;
                    vv[2] -= (vh[1, 1].h[n] + vh[1, 0].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
            }
            //mo                      
            for (i = 0; i < 4; i++)
            {
                // Positive samples add to sumc and the rest add their magnitude to sumb, so sum is
                // the total magnitude. Zero samples add nothing to either side.
                if (vv[i] > 0)
                {
                    sum += vv[i];
                    sumc += vv[i];
                }
                else
                {
                    sum -= vv[i];
                    sumb -= vv[i];
                }
            }
            // All four samples being zero gives sum 0, and the call returns -1 with both outputs
            // left at 0.
            if (sum <= 0) return -1;
            // vc = aa·sumc²/(4·sum), vb likewise with sumb, each rounded by marume mode 2.
            // Example: vv = 2, 1, 0, -1 gives sum 4, sumc 3, sumb 1, so vc = 9aa/16 and vb =
            // aa/16. For any input, vc minus vb equals aa times the mean of the signed samples,
            // here aa/2.
            vc = marume(sumc * aa * sumc / sum / 4, 2);
            vb = marume(sumb * aa * sumb / sum / 4, 2);
            return 1;
        }
        // calculate volume for 3x3 joints mesh

        private int vcal33_2(khdata[,] vh, int k, int n, int ptn,
            double aa, out double vc, out double vb)

        {
            // Uses the same sampling, corner choice and positive/negative split as vcal33.
            int i;
            double[] vv = new double[4];
            double sum = 0;
            double sumc = 0, sumb = 0;
            sum = 0;
            sumc = 0;
            sumb = 0;
            vc = 0;
            vb = 0;

            if (ptn == 0)
            {
                vv[0] = vh[0, 0].h[k];                      //koutenn
                vv[1] = (vh[0, 0].h[k] + vh[0, 1].h[k]) / 2;//yukonn
                vv[2] = (vh[0, 0].h[k] + vh[1, 0].h[k]) / 2;//syakonn
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;   //naka
            }
            else if (ptn == 1)
            {
                vv[0] = vh[0, 1].h[k];
                vv[1] = (vh[0, 1].h[k] + vh[0, 0].h[k]) / 2;
                vv[2] = (vh[0, 1].h[k] + vh[1, 1].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }
            else if (ptn == 2)
            {
                vv[0] = vh[1, 0].h[k];
                vv[1] = (vh[1, 0].h[k] + vh[0, 0].h[k]) / 2;
                vv[2] = (vh[1, 0].h[k] + vh[1, 1].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }
            else
            {
                vv[0] = vh[1, 1].h[k];
                vv[1] = (vh[1, 1].h[k] + vh[0, 1].h[k]) / 2;
                vv[2] = (vh[1, 1].h[k] + vh[1, 0].h[k]) / 2;
                vv[3] = (vh[0, 0].h[k] + vh[0, 1].h[k]
                    + vh[1, 0].h[k] + vh[1, 1].h[k]) / 4;
            }

            //mo
            if (n > -1)
            {
                if (ptn == 0)
                {
                    vv[0] -= vh[0, 0].h[n];                      //koutenn
                    vv[1] -= (vh[0, 0].h[n] + vh[0, 1].h[n]) / 2;//yukonn
                    vv[2] -= (vh[0, 0].h[n] + vh[1, 0].h[n]) / 2;//syakonn
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;   //naka
                }
                else if (ptn == 1)
                {
                    vv[0] -= vh[0, 1].h[n];
                    vv[1] -= (vh[0, 1].h[n] + vh[0, 0].h[n]) / 2;
                    vv[2] -= (vh[0, 1].h[n] + vh[1, 1].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
                else if (ptn == 2)
                {
                    vv[0] -= vh[1, 0].h[n];
                    vv[1] -= (vh[1, 0].h[n] + vh[0, 0].h[n]) / 2;
                    vv[2] -= (vh[1, 0].h[n] + vh[1, 1].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
                else
                {
                    vv[0] -= vh[1, 1].h[n];
                    vv[1] -= (vh[1, 1].h[n] + vh[0, 1].h[n]) / 2;
                    vv[2] -= (vh[1, 1].h[n] + vh[1, 0].h[n]) / 2;
                    vv[3] -= (vh[0, 0].h[n] + vh[0, 1].h[n]
                        + vh[1, 0].h[n] + vh[1, 1].h[n]) / 4;
                }
            }
            //mo                      
            for (i = 0; i < 4; i++)
            {
                if (vv[i] > 0)
                {
                    sum += vv[i];
                    sumc += vv[i];
                }
                else
                {
                    sum -= vv[i];
                    sumb -= vv[i];
                }
            }
            if (sum <= 0) return -1;
            // The only difference from vcal33: vc and vb are returned unrounded, so callers can
            // sum them before rounding.
            vc = sumc * aa * sumc / sum / 4;
            vb = sumb * aa * sumb / sum / 4;
            return 1;
        }

        // calculation of volume for joint in mesh(1, 2 or 3x3ms)
        /*  11 12 13 
            21 22 23
            31 32 33*/

        private int vcal4(int i1, int j1, int i2, int j2, int kk,
            out mvdata vm)
        {
            // Unlike vcal2_2, the volumes come from one set of heights interpolated at a centroid
            // and multiplied by the total clipped area.
            vm = new mvdata();
            vm.i = i1;
            vm.j = j1;

            vm.xc = 0; vm.yc = 0; vm.zc = 0;
            vm.xb = 0; vm.yb = 0; vm.zb = 0;
            int i, ncut = 0;
            for (i = 0; i < 20; i++)
            {
                vm.v[i] = 0;
            }
            double msc, ykou, yuwa,
                hkyo, htuk;

            //area
            ncut = 0;
            double aa, ac, ab;
            aa = 0; ac = 0; ab = 0;
            khdata kh;
            double xp_w, yp_w;
            //11
            if (get_kh(i1, j1, out kh) >= 0)
            {
                // Each point with data contributes the quarter of the rectangle (i1,j1)-(i2,j2) at
                // its own corner, half a mesh on each side; when i2 = i1+1 and j2 = j1+1 the four
                // quarters tile the whole cell. cut_mesh clips the quarter for kk, and its
                // centroid is weighted by the clipped area.
                ms_to_xy(i1, j1, out hkyo, out htuk);
                ms_to_xy(i1 + 0.5, j1 + 0.5, out ykou, out yuwa);
                msc = cut_mesh(kk, hkyo, htuk, ykou, yuwa,
                    out xp_w, out yp_w);
                aa += msc;
                ac += msc * xp_w;
                ab += msc * yp_w;
                ncut++;
            }

            //21
            khdata kh2;
            if (get_kh(i1, j2, out kh2) >= 0)
            {
                // Point (i1, j2) takes the quarter from (i1, j2-0.5) to (i1+0.5, j2).
                ms_to_xy(i1, j2 - 0.5, out hkyo, out htuk);
                ms_to_xy(i1 + 0.5, j2, out ykou, out yuwa);
                msc = cut_mesh(kk, hkyo, htuk, ykou, yuwa,
                        out xp_w, out yp_w);
                aa += msc;
                ac += msc * xp_w;
                ab += msc * yp_w;
                ncut++;
            }

            //12
            khdata kh3;
            if (get_kh(i2, j1, out kh3) >= 0)
            {
                // Point (i2, j1) takes the quarter from (i2-0.5, j1) to (i2, j1+0.5).
                ms_to_xy(i2 - 0.5, j1, out hkyo, out htuk);
                ms_to_xy(i2, j1 + 0.5, out ykou, out yuwa);
                msc = cut_mesh(kk, hkyo, htuk, ykou, yuwa,
                        out xp_w, out yp_w);
                aa += msc;
                ac += msc * xp_w;
                ab += msc * yp_w;
                ncut++;
            }
            //22
            khdata kh4;
            if (get_kh(i2, j2, out kh4) >= 0)
            {
                ms_to_xy(i2 - 0.5, j2 - 0.5, out hkyo, out htuk);
                ms_to_xy(i2, j2, out ykou, out yuwa);
                msc = cut_mesh(kk, hkyo, htuk, ykou, yuwa,
                        out xp_w, out yp_w);
                aa += msc;
                ac += msc * xp_w;
                ab += msc * yp_w;
                ncut++;
            }
            // The area is rounded (marume mode 1) for vm.aa and the tests, while the unrounded aa
            // is used for the centroid and as the volume multiplier.
            vm.aa = marume(aa, 1);
            if (vm.aa <= 0) return -1;
            if (ncut < 1) return -1;
            // With vdc.mnsw == 2 all four points must have data. These rejections return before
            // any heights are read, leaving only i, j and aa set in vm.
            if (vdc.mnsw == 2 && ncut < 4) return -1;

            ac /= aa;
            ab /= aa;
            vm.xc = ac;
            vm.yc = ab;
            // Both centroids share the same x and y here; only their z can differ.
            vm.xb = ac; vm.yb = ab;
            double gx, gy;
            // For negative kk, the interpolation point is the centroid that cut_mesh reports for
            // the whole rectangle, and its area result is discarded. Otherwise the area-weighted
            // centroid of the quarters is used.
            if (kk < 0)
            {
                ms_to_xy(i1, j1, out hkyo, out htuk);
                ms_to_xy(i2, j2, out ykou, out yuwa);
                msc = cut_mesh(kk, hkyo, htuk, ykou, yuwa,
                    out gx, out gy);
            }
            else
            {
                gx = ac;
                gy = ab;
            }

            ncut = 0;
            double aa_wari = 0, aa_wari_i;
            // khp accumulates the weighted heights of the four points and becomes the interpolated
            // point.
            khdata khp = new khdata();
            khp.i = i1;
            khp.j = j1;
            for (i = 0; i < 20; i++)
            {
                khp.h[i] = 0;
            }
            if (get_kh(i1, j1, out kh) >= 0)
            {

                for (i = 0; i < DSO; i++)
                {
                    kh.h[i] = marume(kh.h[i], 0);
                }
                kh_check(ref kh);
                ms_to_xy(i2, j2, out hkyo, out htuk);
                // Each point's weight is the product of the x and y distances from (gx, gy) to the
                // opposite corner, which is the bilinear interpolation weight. On an axis-aligned
                // grid with g at the rectangle centre, all four weights are equal and khp becomes
                // the plain mean.
                aa_wari_i = Math.Abs((gx - hkyo) * (gy - htuk));
                aa_wari += aa_wari_i;
                for (i = 0; i < 20; i++)
                {
                    khp.h[i] += kh.h[i] * aa_wari_i;
                }
                ncut++;
            }
            //12
            if (get_kh(i1, j2, out kh) >= 0)
            {
                for (i = 0; i < DSO; i++)
                {
                    kh.h[i] = marume(kh.h[i], 0);
                }
                kh_check(ref kh);
                ms_to_xy(i2, j1, out hkyo, out htuk);
                aa_wari_i = Math.Abs((gx - hkyo) * (gy - htuk));
                aa_wari += aa_wari_i;
                for (i = 0; i < 20; i++)
                {
                    khp.h[i] += kh.h[i] * aa_wari_i;
                }
                ncut++;
            }
            //21
            if (get_kh(i2, j1, out kh) >= 0)
            {

                for (i = 0; i < DSO; i++)
                {
                    kh.h[i] = marume(kh.h[i], 0);
                }
                kh_check(ref kh);
                ms_to_xy(i1, j2, out hkyo, out htuk);
                aa_wari_i = Math.Abs((gx - hkyo) * (gy - htuk));
                aa_wari += aa_wari_i;
                for (i = 0; i < 20; i++)
                {
                    khp.h[i] += kh.h[i] * aa_wari_i;
                }
                ncut++;
            }

            //22
            if (get_kh(i2, j2, out kh) >= 0)
            {

                for (i = 0; i < DSO; i++)
                {
                    kh.h[i] = marume(kh.h[i], 0);
                }
                kh_check(ref kh);
                ms_to_xy(i1, j1, out hkyo, out htuk);
                aa_wari_i = Math.Abs((gx - hkyo) * (gy - htuk));
                aa_wari += aa_wari_i;
                for (i = 0; i < 20; i++)
                {
                    khp.h[i] += kh.h[i] * aa_wari_i;
                }
                ncut++;
            }
            // Dividing by the total weight normalises the interpolation; points without data are
            // left out of both the weighted sums and the total.
            for (i = 0; i < 20; i++)
            {
                khp.h[i] /= aa_wari;
            }




            // The centroid z comes from the interpolated heights, chosen by vdc.kbsw as in vcal2_2
            // (1 for h[1], 2 for h[0], otherwise the mean), and uses h[1] before h[12] is removed.
            if (vdc.kbsw == 1)
            {
                vm.zc += khp.h[1];
            }
            else if (vdc.kbsw == 2)
            {
                vm.zc += khp.h[0];
            }
            else
            {
                vm.zc += (khp.h[0] + khp.h[1]) / 2;
            }

            if (vdc.kbsw == 1)
            {
                vm.zb += khp.h[1];
            }
            else if (vdc.kbsw == 2)
            {
                vm.zb += khp.h[0];
            }
            else
            {
                vm.zb += (khp.h[0] + khp.h[1]) / 2;
            }

            // hkyo is reused to hold the unrounded clipped area, which multiplies every slot.
            hkyo = aa;
            vm.v[12] = marume(khp.h[12] * hkyo, 2);
            vm.v[13] = marume(khp.h[13] * hkyo, 2);
            vm.v[16] = marume(khp.h[16] * hkyo, 2);
            vm.v[17] = marume(khp.h[17] * hkyo, 2);

            // Removing h[12] from h[1] keeps the slot-12 part out of the layer volumes; the z
            // values above were taken before this step.
            khp.h[1] -= khp.h[12];

            // Uses the same layering as vcal2_2, but each term is rounded (mode 2) on its own, so
            // slot k-1 becomes round(a) - round(b) rather than round(a - b).
            if (khp.h[0] > khp.h[1])
            {
                vm.v[18] = marume((khp.h[0] - khp.h[1]) * hkyo, 2);
            }
            else
            {

                if (khp.h[1] > khp.h[0])
                {
                    vm.v[1] = marume((khp.h[1] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[2] > khp.h[0])
                {
                    vm.v[2] = marume((khp.h[2] - khp.h[0])
                        * hkyo, 2);
                    vm.v[1] -= marume((khp.h[2] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[3] > khp.h[0])
                {
                    vm.v[3] = marume((khp.h[3] - khp.h[0])
                        * hkyo, 2);
                    vm.v[2] -= marume((khp.h[3] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[4] > khp.h[0])
                {
                    vm.v[4] = marume((khp.h[4] - khp.h[0])
                        * hkyo, 2);
                    vm.v[3] -= marume((khp.h[4] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[5] > khp.h[0])
                {
                    vm.v[5] = marume((khp.h[5] - khp.h[0])
                        * hkyo, 2);
                    vm.v[4] -= marume((khp.h[5] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[6] > khp.h[0])
                {
                    vm.v[6] = marume((khp.h[6] - khp.h[0])
                        * hkyo, 2);
                    vm.v[5] -= marume((khp.h[6] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[7] > khp.h[0])
                {
                    vm.v[7] = marume((khp.h[7] - khp.h[0])
                        * hkyo, 2);
                    vm.v[6] -= marume((khp.h[7] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[8] > khp.h[0])
                {
                    vm.v[8] = marume((khp.h[8] - khp.h[0])
                        * hkyo, 2);
                    vm.v[7] -= marume((khp.h[8] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[9] > khp.h[0])
                {
                    vm.v[9] = marume((khp.h[9] - khp.h[0])
                        * hkyo, 2);
                    vm.v[8] -= marume((khp.h[9] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[10] > khp.h[0])
                {
                    vm.v[10] = marume((khp.h[10] - khp.h[0])
                        * hkyo, 2);
                    vm.v[9] -= marume((khp.h[10] - khp.h[0])
                        * hkyo, 2);
                }
                if (khp.h[11] > khp.h[0])
                {
                    vm.v[11] = marume((khp.h[11] - khp.h[0])
                        * hkyo, 2);
                    vm.v[10] -= marume((khp.h[11] - khp.h[0])
                        * hkyo, 2);
                }
            }
            // The totals in slots 15 and 19 are summed from already rounded slots. A zero total
            // zeroes only the matching centroid, which otherwise stays at the area centroid with
            // the interpolated z.
            vm.v[15] = 0; vm.v[19] = 0;
            for (i = 1; i < 15; i++)
            {
                vm.v[15] += vm.v[i];
            }
            for (i = 16; i < 19; i++)
            {
                vm.v[19] += vm.v[i];
            }
            if (vm.v[15] == 0)
            {
                vm.xc = 0; vm.yc = 0; vm.zc = 0;
            }
            if (vm.v[19] == 0)
            {
                vm.xb = 0; vm.yb = 0; vm.zb = 0;
            }
            return 1;
        }


    }
}
