/*
 * Maps between mouse pixels, drawing-plane coordinates and DXF coordinates. Rounds numbers to
 * digit counts set in vdc, converts rigid-zone and opening records to and from their projected
 * form, and finds the item nearest a clicked point. The pixel conversions share view state:
 * vdz.zsw picks one of three axis layouts, dcentx/dcenty and vcentx/vcenty tie the canvas centre
 * to a plane point, and vdsp.scl gives plane units per pixel. The hit tests compare against
 * coordinates rounded by marume, filter by the current group number vdsp.kno, and read the vmv2,
 * vbv2 and vbv3 copies that the last projection conversion left behind.
 */
using System;
using System.Collections.Generic;

namespace VOL4_Win {
    public partial class MainForm : System.Windows.Forms.Form {
        /// <summary>
        /// Re-expresses a plane point under the axis layout in vdz.zsw. Layout 2 passes it through,
        /// and layout 1 mirrors y about vdz.zy. Any other value swaps the axes around the point
        /// (vdz.zx, vdz.zy), which maps to itself. Example for the swap: vdz.zx 1, vdz.zy 2 and
        /// input (3, 5) give mx = 1 - 2 + 5 = 4 and my = -1 + 2 + 3 = 4.
        /// </summary>
        private void xy_to_mt(double zx, double zy, out double mx, out double my)
        {
            if (vdz.zsw == 1) {
                mx = zx;
                my = -zy + 2 * vdz.zy;
            } else if (vdz.zsw == 2) {
                mx = zx;
                my = zy;
            } else {
                mx = vdz.zx - vdz.zy + zy;
                my = -vdz.zx + vdz.zy + zx;
            }
        }
        /// <summary>
        /// マウス位置から図面の平面座標［m:フリー単位］を取得する
        /// sw=0:入力値、sw=1:アクティブな単位
        /// </summary>
        private void mouse_xy(int mx, int my, out double zx, out double zy, int sw)
        {
            // Pixel offsets from the canvas centre (dcentx, dcenty) become plane lengths through
            // vdsp.scl. mh is negated because screen y grows downward. Example: scl 0.01 and a
            // click 50 pixels right of and 20 pixels above the centre give mw 0.5 and mh 0.2.
            double mw = (mx - dcentx) * vdsp.scl;
            double mh = -(my - dcenty) * vdsp.scl;
            double zw;
            double zh;

            // Layout 1 subtracts mh, so plane y grows down the screen, and layout 2 adds it, so y
            // grows upward. Any other layout swaps the axes, feeding the vertical offset into zw
            // and the horizontal one into zh. disp_xy undoes each of these branches.
            if (vdz.zsw == 1) {
                zw = vcentx + mw;
                zh = vcenty - mh;
            } else if (vdz.zsw == 2) {
                zw = vcentx + mw;
                zh = vcenty + mh;
            } else {
                zw = vcentx + mh;
                zh = vcenty + mw;
            }
            if (sw == 0) {
                zx = zw;
                zy = zh;
            } else {
                // Otherwise the plane point goes through xy_to_ms; mw and mh are reused here only
                // as its outputs.
                xy_to_ms(zw, zh, out mw, out mh);
                zx = mw;
                zy = mh;
            }
        }
        /// <summary>
        /// 物理座標をマウス位置（＝ピクセル→整数値）に変換する。
        /// sw=0:アクティブな座標単位から、
        /// sw=1:入力値から
        /// </summary>
        private int disp_xy(double zx, double zy, out int gx, out int gy, int sw)
        {
            double zw, zh;
            double mw, mh;

            // With sw 0 the input first passes through ms_to_xy. With sw 1 it is taken as a plane
            // coordinate as it is, matching what mouse_xy returns with sw 0.
            if (sw == 0) {
                ms_to_xy(zx, zy, out zw, out zh);
            } else {
                zw = zx;
                zh = zy;
            }
            // Each branch inverts the matching branch of mouse_xy. So a pixel sent through
            // mouse_xy with sw 0 and back through this method with sw 1 lands on the same pixel,
            // in every layout.
            if (vdz.zsw == 1) {
                mw = (zw - vcentx) / vdsp.scl;
                mh = -(zh - vcenty) / vdsp.scl;
            } else if (vdz.zsw == 2) {
                mw = (zw - vcentx) / vdsp.scl;
                mh = (zh - vcenty) / vdsp.scl;
            } else {
                mw = (zh - vcenty) / vdsp.scl;
                mh = (zw - vcentx) / vdsp.scl;
            }
            zw = dcentx + mw;
            zh = dcenty - mh;
            // Ceiling(v - 0.5) rounds to the nearest pixel with exact halves going down: 12.5
            // gives 12 and 12.6 gives 13. The method always returns 0.
            gx = (int)System.Math.Ceiling(zw - 0.5);
            gy = (int)System.Math.Ceiling(zh - 0.5);

            return 0;
        }
        /// <summary>
        /// 数値の丸め
        /// sw=0:変位
        /// 1:モーメント
        /// 2:内力
        /// 3:応力度
        /// 4:座標値
        /// 5:変形角
        /// 6:接線長
        /// 7:反力
        /// </summary>
        public double marume(double aa, int sw)
        {
            double sg;
            double zs;
            double bb;
            double cc;
            double dd;

            // The magnitude is rounded and the sign restored afterwards, so negative values round
            // symmetrically with positive ones and 0 comes back as 0.
            zs = 1.0;
            if (aa < 0)
                sg = -1.0;
            else
                sg = 1.0;

            // sw picks which digit count, kt1 to kt7, applies. An sw of 7, -1 or any other value
            // leaves zs at 1, so the result is a whole number. A negative kt rounds to tens,
            // hundreds and so on.
            if (sw == 0) {
                zs = System.Math.Pow(10, vdc.kt1);
            } else if (sw == 1) {
                zs = System.Math.Pow(10, vdc.kt2);
            } else if (sw == 2) {
                zs = System.Math.Pow(10, vdc.kt3);
            } else if (sw == 3) {
                zs = System.Math.Pow(10, vdc.kt4);
            } else if (sw == 4) {
                zs = System.Math.Pow(10, vdc.kt5);
            } else if (sw == 5) {
                zs = System.Math.Pow(10, vdc.kt6);
            } else if (sw == 6) {
                zs = System.Math.Pow(10, vdc.kt7);
            }
            bb = System.Math.Abs(aa) * zs;
            // Adding 0.001 before Floor carries a fraction above 0.999 into the next integer,
            // which is why the dd > 0.999 branch returns cc as it is.
            cc = System.Math.Floor(bb + 0.001);
            dd = bb % 1;
            // Fractions below 0.499 truncate and those above 0.501 round up. The band from 0.499
            // to 0.501 is treated as an exact half, so a product that should be a half but lands
            // slightly off it still takes the half rule.
            if (dd < 0.499) {
                return cc * sg / zs;
            } else if (dd > 0.999) {
                return cc * sg / zs;
            } else if (dd > 0.501) {
                cc++;
            } else { // VB6にあわせた計算方法しています。
                // For a half, Marume_SW 0 rounds to the even neighbour and any other value rounds
                // away from zero. Example with kt 2: aa = -2.345 gives bb near 234.5 and cc 234,
                // which is even. The result is -2.34 under Marume_SW 0 and -2.35 otherwise.
                if (vdc.Marume_SW == 0) {
                    if (cc % 2 != 0) {
                        cc++;
                    }
                } else {
                    cc++;
                }
            }
            return cc * sg / zs;
        }
        /// <summary>
        /// 数値の丸め（Specification6）
        /// sw=0:変位
        /// 1:モーメント
        /// 2:内力
        /// 3:応力度
        /// 4:座標値
        /// 5:変形角
        /// 6:接線長
        /// 7:反力
        /// </summary>
        public double marume_spec6(double aa, int sw, int yketa)
        {
            double sg;
            double zs;
            double bb;
            double cc;
            double dd;
            double gg;
            double hh;
            double ii;
            double jj;
            int zketa;
            string zaa;
            string zbb;
            string zcc;
            string zdd;

            zs = 1.0;
            if (aa < 0)
                sg = -1.0;
            else
                sg = 1.0;

            if (sw == 0) {
                zs = System.Math.Pow(10, vdc.kt1);
            } else if (sw == 1) {
                zs = System.Math.Pow(10, vdc.kt2);
            } else if (sw == 2) {
                zs = System.Math.Pow(10, vdc.kt3);
            } else if (sw == 3) {
                zs = System.Math.Pow(10, vdc.kt4);
            } else if (sw == 4) {
                zs = System.Math.Pow(10, vdc.kt5);
            } else if (sw == 5) {
                zs = System.Math.Pow(10, vdc.kt6);
            } else if (sw == 6) {
                zs = System.Math.Pow(10, vdc.kt7);
            }
            bb = System.Math.Abs(aa) * zs;
            // Unlike marume, the tolerance bands depend on how many digits remain after the
            // integer part of the scaled value bb: zketa is yketa minus those integer digits.
            // Example: yketa 7 and bb 123.4 give zketa 7 - 3 = 4.
            zketa = yketa - GetIntegerPartDigitCount(bb);
            // With fewer than 4 spare digits the thresholds are the same as in marume.
            if (zketa < 4) {
                gg = 0.001;
                hh = 0.499;
                ii = 0.999;
                jj = 0.501;
            } else {
                // Each step from 4 to zketa appends 0 to zaa and zdd and 9 to zbb and zcc; the
                // last step first appends 1, 9, 9 and 1. Traced for zketa 4 this gives gg 0.0001,
                // hh 0.49999, ii 0.99999 and jj 0.5001. For zketa 5 it gives 0.00001, 0.499999,
                // 0.999999 and 0.50001, so a larger zketa narrows the half band and the carry
                // margin.
                zaa = "0.000";
                zbb = "0.499";
                zcc = "0.999";
                zdd = "0.500";
                for (int i = 4; i <= zketa; i++) {
                    if (i == zketa) {
                        zaa = zaa + "1";
                        zbb = zbb + "9";
                        zcc = zcc + "9";
                        zdd = zdd + "1";
                    }
                    zaa = zaa + "0";
                    zbb = zbb + "9";
                    zcc = zcc + "9";
                    zdd = zdd + "0";
                }
                gg = Double.Parse(zaa);
                hh = Double.Parse(zbb);
                ii = Double.Parse(zcc);
                jj = Double.Parse(zdd);
            }
            // From here the logic matches marume, with gg, hh, ii and jj in place of 0.001, 0.499,
            // 0.999 and 0.501, including the Marume_SW half rule.
            cc = System.Math.Floor(bb + gg);
            dd = bb % 1;
            if (dd < hh) {
                return cc * sg / zs;
            } else if (dd > ii) {
                return cc * sg / zs;
            } else if (dd > jj) {
                cc++;
            } else {
                if (vdc.Marume_SW == 0) {
                    if (cc % 2 != 0) {
                        cc++;
                    }
                } else {
                    cc++;
                }
            }
            return cc * sg / zs;

        }
        /// <summary>
        /// 数値の丸め
        /// </summary>
        public double Parameter_marume(double aa, int yketa)
        {
            double sg;
            double zs;
            double bb;
            double cc;
            double dd;
            int zketa;
            // The scale comes from the value itself rather than from vdc. zketa is the number of
            // digits left after aa's integer part, so the result keeps about yketa digits in all.
            // Example: aa 123.4567 and yketa 5 give zketa 2, bb 12345.67, cc 12346 and a result of
            // 123.46.
            zketa= yketa - GetIntegerPartDigitCount(aa);
            zs = 1.0;
            if (aa < 0)
                sg = -1.0;
            else
                sg = 1.0;
            // When the integer part has more digits than yketa, zketa is negative and the value
            // rounds to tens or coarser. Example: 123456 with yketa 4 gives zs 0.01, bb 1234.56,
            // cc 1235 and a result near 123500. A value below 1 counts as one integer digit.
            zs = System.Math.Pow(10, zketa);
            bb = System.Math.Abs(aa) * zs;
            cc = System.Math.Floor(bb + 0.001);
            dd = bb % 1;
            if (dd < 0.499) {
                return cc * sg / zs;
            } else if (dd > 0.999) {
                return cc * sg / zs;
            } else if (dd > 0.501) {
                cc++;
            } else { // VB6にあわせた計算方法しています。
                if (vdc.Marume_SW == 0) {
                    if (cc % 2 != 0) {
                        cc++;
                    }
                } else {
                    cc++;
                }
            }
            return cc * sg / zs;
        }

        /// <summary>
        /// Counts the digits of the truncated magnitude. Anything below 1, including 0, counts as 1
        /// digit, and -45.9 counts as 2.
        /// </summary>
        public int GetIntegerPartDigitCount(double number)
        {
            // 絶対値にして符号をなくす
            number = System.Math.Abs(number);

            // 整数部分を取り出して、文字列に変換して長さを返す
            return ((long)number).ToString().Length;
        }

        /// <summary>
        /// double型の値を、文字列に変換する:設定している通りの小数点以下を丸める
        /// sw=0:変位
        ///    1:モーメント
        ///    2:内力
        ///    3:軸応力度
        ///    4:曲げ応力度
        ///    5:長期許容応力度
        ///    6:短期許容応力度
        ///    7:反力
        /// </summary>
        public string num_to_str(double aa, int sw)
        {
            double zaa = 0;
            int ketasuu = 0;

            // Each sw from 0 to 6 uses kt1 to kt7 both for marume and for the number of decimals
            // in the format, but only when that count is positive.
            if (sw == 0) {
                if (vdc.kt1 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt1;
                }
            } else if (sw == 1) {
                if (vdc.kt2 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt2;
                }
            } else if (sw == 2) {
                if (vdc.kt3 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt3;
                }
            } else if (sw == 3) {
                if (vdc.kt4 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt4;
                }
            } else if (sw == 4) {
                if (vdc.kt5 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt5;
                }
            } else if (sw == 5) {
                if (vdc.kt6 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt6;
                }
            } else if (sw == 6) {
                if (vdc.kt7 > 0) {
                    zaa = marume(aa, sw);
                    ketasuu = vdc.kt7;
                }
            }
            // A non-positive kt, or an sw outside 0 to 6, leaves ketasuu 0. The value is then
            // rounded to a whole number by marume with sw -1 and printed without decimals, so a
            // negative kt never reaches Pow on this path.
            if (ketasuu == 0) {
                zaa = marume(aa, -1);
            }

            // Example: kt3 = 2 and aa = -3.14159 give -3.14 from marume and the format F2,
            // printing -3.14 with the current culture's decimal separator.
            return string.Format("{0:F" + ketasuu + "}", zaa);
        }

        /// <summary>
        /// メッシュサイズ計算
        /// </summary>
        public void mesh_size(double scl, out double dsizex, out double dsizey)
        {

            // vdz.mi and vdz.mj are scaled by scl/100. mi goes to x and mj to y only when vdz.ksw
            // is 3; otherwise they are crossed. Example: mi 50, mj 30, scl 2 and ksw 3 give dsizex
            // 1.0 and dsizey 0.6.
            if (vdz.ksw == 3) {
                dsizex = vdz.mi * scl / 100;
                dsizey = vdz.mj * scl / 100;
            } else {
                dsizex = vdz.mj * scl / 100;
                dsizey = vdz.mi * scl / 100;
            }
            return;
        }

        /// <summary>
        /// 座標物理位置計算（メッシュ）（ずれなし補正）
        /// </summary>
        private void meshk_position(double ii, double jj, double gx, double gy, double scl, double dsizex, double dsizey, out double xs, out double ys)
        {
            // The mesh point goes through ms_to_xy and then xy_to_vh. The second result
            // coordinate, measured from gx, becomes xs, and the first, measured from gy, becomes
            // ys; both are multiplied by scl.
            double a1, b1;
            ms_to_xy(ii, jj, out a1, out b1);
            double zx, zy;
            xy_to_vh(a1, b1, out zx, out zy);
            // ずれなしにする  (0→1)
            if (vdc.calsw == 1) {
                xs = (zy - gx) * scl - dsizex * 50;
                ys = (zx - gy) * scl + dsizey * 50;
            } else {
                xs = (zy - gx) * scl;
                ys = (zx - gy) * scl;
            }
            return;
        }

        /// <summary>
        /// 座標物理位置計算（メッシュ）
        /// </summary>
        private void mesh_position(double ii, double jj, double gx, double gy, double scl, double dsizex, double dsizey, out double xs, out double ys)
        {
            double a1, b1;
            ms_to_xy(ii, jj, out a1, out b1);
            double zx, zy;
            xy_to_vh(a1, b1, out zx, out zy);
            // ずれなしにする  (0→1)
            if (vdc.calsw == 1) {
                // Same as meshk_position, except that with calsw 1 the y shift is +dsizey*50 only
                // when vdz.ksw is 1 and -dsizey*50 for every other ksw.
                if (vdz.ksw == 1) {
                    xs = (zy - gx) * scl - dsizex * 50;
                    ys = (zx - gy) * scl + dsizey * 50;
                } else {
                    xs = (zy - gx) * scl - dsizex * 50;
                    ys = (zx - gy) * scl - dsizey * 50;
                }
            } else {
                xs = (zy - gx) * scl;
                ys = (zx - gy) * scl;
            }
            return;
        }

        /// <summary>
        ///  節点・要素データサービス：剛域データを投影用に変換
        /// </summary>
        public int mv_jtok()
        {
            int i;
            int j;
            mvdata md = new mvdata();

            // vmv is only read here. vmv1 and vmv2 are rebuilt from it, so whatever they held
            // before is discarded.
            vmv1.Clear();
            vmv2.Clear();
            for (j = 0; j < vmv.Count; j++) {
                md = new mvdata( vmv[j]);
                for (i = 0; i < 20; i++) {
                    // Each of the 20 values is multiplied by its ratio in vds.rit1 and rounded
                    // with marume sw 2, that is to kt3 decimals. Example: v[3] = 2.4 and rit1[3] =
                    // 0.5 give 1.2.
                    md.v[i] = marume(vmv[j].v[i] * vds.rit1[i], 2);
                }
                // Slots 15 and 19 are then overwritten as totals: v[15] sums slots 1 to 13,
                // leaving out 0 and 14, and v[19] sums slots 16 to 18. vc and vb copy these
                // totals, and the hit tests treat a total of 1e-7 or less as nothing to pick.
                md.v[15] = 0;
                md.v[19] = 0;
                for (i = 1; i < 14; i++) {
                    md.v[15] = md.v[15] + md.v[i];
                }
                for (i = 16; i < 19; i++) {
                    md.v[19] = md.v[19] + md.v[i];
                }
                md.vc = md.v[15];
                md.vb = md.v[19];
                // vmv1 and vmv2 each receive their own mvdata built from md.
                vmv1.Add(new mvdata(md));
                vmv2.Add(new mvdata(md));
            }
            return 0;
        }

        /// <summary>
        ///  節点・要素データサービス：剛域データを投影から変換
        /// </summary>
        public int mv_ktoj()
        {
            int i, j;
            mvdata md = new mvdata();

            // vmv1 and vmv2 receive each record before it is converted, so they keep the projected
            // values while vmv ends up holding the converted ones.
            vmv1.Clear();
            vmv2.Clear();
            for (j = 0; j < vmv.Count; j++) {
                md = new mvdata(vmv[j]);
                vmv1.Add(new mvdata(md));
                vmv2.Add(new mvdata(md));
                for (i = 0; i < 20; i++) {
                    // vmv1[j] is the copy added just above; its index equals j because vmv1 was
                    // cleared and grows in step with the loop. A ratio of 1e-9 or less yields 0
                    // instead of dividing. Example: v[3] = 1.2 and rit1[3] = 0.5 give 2.4.
                    if (vds.rit1[i] > 0.000000001) {
                        md.v[i] = marume(vmv1[j].v[i] / vds.rit1[i], 2);
                    } else {
                        md.v[i] = 0;
                    }
                }
                // Totals are recomputed from the converted values with the same slot ranges as in
                // mv_jtok.
                md.v[15] = 0;
                md.v[19] = 0;
                for (i = 1; i < 14; i++) {
                    md.v[15] = md.v[15] + md.v[i];
                }
                for (i = 16; i < 19; i++) {
                    md.v[19] = md.v[19] + md.v[i];
                }
                md.vc = md.v[15];
                md.vb = md.v[19];
                // Replacing vmv[j] is the step that changes the source list, so a second call
                // would divide the already converted values again.
                vmv[j] = new mvdata(md);
            }
            return 0;
        }

        /// <summary>
        ///  節点・要素データサービス：開口データを投影から変換
        /// </summary>
        public int bv_ktoj()
        {
            int i, j;
            bvdata bd = new bvdata();

            // Works like mv_ktoj for the opening list vbv. Three snapshots, vbv1 to vbv3, keep the
            // projected values, and each vbv record is replaced by its divided form.
            vbv1.Clear();
            vbv2.Clear();
            vbv3.Clear();
            for (i = 0; i < vbv.Count; i++) {
                bd = new bvdata(vbv[i]);
                vbv1.Add(new bvdata(bd));
                vbv2.Add(new bvdata(bd));
                vbv3.Add(new bvdata(bd));
                for (j = 0; j < 20; j++) {
                    if (vds.rit1[j] > 0.000000001) {
                        bd.v[j] = marume(vbv1[i].v[j] / vds.rit1[j], 2);
                    } else {
                        bd.v[j] = 0;
                    }
                }
                bd.v[15] = 0;
                bd.v[19] = 0;
                for (j = 1; j < 14; j++) {
                    bd.v[15] = bd.v[15] + bd.v[j];
                }
                for (j = 16; j < 19; j++) {
                    bd.v[19] = bd.v[19] + bd.v[j];
                }
                bd.vc = bd.v[15];
                bd.vb = bd.v[19];
                vbv[i] = new bvdata(bd);
            }
            return 0;
        }

        /// <summary>
        ///  節点・要素データサービス：開口データを投影用に変換
        /// </summary>
        public int bv_jtok()
        {
            int i, j;
            bvdata bd = new bvdata();

            // Works like mv_jtok for vbv: vbv stays unchanged, and vbv1 to vbv3 get three separate
            // copies of each multiplied, rounded record with totals in slots 15 and 19.
            vbv1.Clear();
            vbv2.Clear();
            vbv3.Clear();
            for (i = 0; i < vbv.Count; i++) {
                bd = new bvdata(vbv[i]);
                for (j = 0; j < 20; j++) {
                    bd.v[j] = marume(vbv[i].v[j] * vds.rit1[j], 2);
                }
                bd.v[15] = 0;
                bd.v[19] = 0;
                for (j = 1; j < 14; j++) {
                    bd.v[15] = bd.v[15] + bd.v[j];
                }
                for (j = 16; j < 19; j++) {
                    bd.v[19] = bd.v[19] + bd.v[j];
                }
                bd.vc = bd.v[15];
                bd.vb = bd.v[19];
                vbv1.Add(new bvdata(bd));
                vbv2.Add(new bvdata(bd));
                vbv3.Add(new bvdata(bd));
            }
            return 0;
        }

        /// <summary>
        /// DXF座標系から座標系2に変換
        /// </summary>
        public int DXF_to_XY2(double x1, double y1, out double xx, out double yy)
        {
            double sinrdz, cosrdz;

            // Shifts the point so that (vdz.kx, vdz.ky) becomes the origin. It then applies the
            // standard rotation by the angle vdz.rd*PAI/180, which Math.Sin and Math.Cos take in
            // radians. With rd 0 the result is just (x1 - kx, y1 - ky). The return value is always
            // 0.
            sinrdz = System.Math.Sin(vdz.rd * PAI / 180);
            cosrdz = System.Math.Cos(vdz.rd * PAI / 180);
            xx = (x1 - vdz.kx) * cosrdz - (y1 - vdz.ky) * sinrdz;
            yy = (x1 - vdz.kx) * sinrdz + (y1 - vdz.ky) * cosrdz;

            return 0;
        }

        /// <summary>
        /// DXF座標系から画面表示座標系に変換
        /// sw==0:DXF座標系から座標系2へ
        /// sw==1:座標系2から画面表示座標系へ
        /// </summary>
        public int DXF_to_XY3(ref double xx, ref double yy, int sw)
        {
            // The inputs are copied first because xx and yy are written in place, and the
            // axis-swapping branch needs both originals after one has been overwritten.
            double x1 = xx;
            double y1 = yy;

            // sw 1 applies the axis layout of vdz.zsw and then adds the offset (vdz.vx, vdz.vy);
            // in the swapped layout the offsets swap along with the axes. Any other sw applies the
            // layout only. Example: layout 1, sw 1, input (2, 3) and offset (10, 20) give (12,
            // 17).
            if (sw == 1) {
                if (vdz.zsw == 1) {
                    xx = x1 + vdz.vx;
                    yy = -y1 + vdz.vy;
                } else if (vdz.zsw == 2) {
                    xx = x1 + vdz.vx;
                    yy = y1 + vdz.vy;
                } else {
                    xx = y1 + vdz.vy;
                    yy = x1 + vdz.vx;
                }
            } else {
                if (vdz.zsw == 1) {
                    xx = x1;
                    yy = -y1;
                } else if (vdz.zsw == 2) {
                    xx = x1;
                    yy = y1;
                } else {
                    xx = y1;
                    yy = x1;
                }
            }

            return 0;
        }

        /// <summary>
        /// 工区番号の正常チェック
        /// </summary>
        private int K_Check()
        {
            int i, j;
            int sw;

            // With no group records the check passes. Otherwise vdsp.kno must equal the pn of a
            // record with positive pn that is the first with that number; a kno of 0 therefore
            // always fails here.
            if (vkkg.Count > 0) {
                sw = -1;
                for (j = 0; j < vkkg.Count; j++) {
                    if (vkkg[j].pn > 0) {
                        for (i = 0; i < j; i++)       // 重複していないか？
                        {
                            if (vkkg[j].pn == vkkg[i].pn)
                                break;
                        }
                        // i reaches j only when no earlier record shares the number. On failure
                        // the message is shown and -1 is returned; success returns 0.
                        if (i == j && vdsp.kno == vkkg[j].pn) {
                            sw = 1;
                            break;
                        }
                    }
                }
                if (sw < 0) {
                    MsgBox("工区番号を指定して下さい。");
                    return -1;
                }

            }
            return 0;
        }


        /// <summary>
        /// 節点探索（座標位置より検出）
        /// </summary>
        public int sels_pnt(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Nearest-point search over vsgt. A candidate must lie within zt on each axis, a cheap
            // box test, and then within the squared radius zr. Each hit shrinks both to its own
            // distance, so the result is the closest record with positive pn, or -1 if none lies
            // within gosa.
            zr = gosa * gosa;

            for (i = 0; i < vsgt.Count; i++) {
                if (vsgt[i].pn > 0) {
                    // Stored coordinates are rounded with marume sw 4, to kt5 decimals, before
                    // comparing, so records that differ only beyond those decimals are equally
                    // near.
                    xosa = System.Math.Abs(marume(vsgt[i].px, 4) - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vsgt[i].py, 4) - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    // bb > zr rejects only strictly farther points, so on an exact tie the later
                    // index wins. Example: gosa 0.5 and two records each 0.3 away return the
                    // second.
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }

        /// <summary>
        /// 節点探索（座標位置より検出：剛域部）
        /// </summary>
        public int selu_pnt(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Same search as sels_pnt, run over vukt.
            zr = gosa * gosa;

            for (i = 0; i < vukt.Count; i++) {
                if (vukt[i].pn > 0) {
                    xosa = System.Math.Abs(marume(vukt[i].px, 4) - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vukt[i].py, 4) - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }

        /// <summary>
        /// 接点探索（座標位置より検出）
        /// </summary>
        public int selk_pnt(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Same search as sels_pnt, run over vkkt.
            zr = gosa * gosa;

            for (i = 0; i < vkkt.Count; i++) {
                if (vkkt[i].pn > 0) {
                    xosa = System.Math.Abs(marume(vkkt[i].px, 4) - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vkkt[i].py, 4) - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }

        /// <summary>
        /// 極小角探索（座標位置より検出）
        /// </summary>
        public int selp_pnt(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Same search as sels_pnt, run over vpkt.
            zr = gosa * gosa;

            for (i = 0; i < vpkt.Count; i++) {
                if (vpkt[i].pn > 0) {
                    xosa = System.Math.Abs(marume(vpkt[i].px, 4) - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vpkt[i].py, 4) - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }

        /// <summary>
        /// 工区探索（座標位置より検出）
        /// </summary>
        private int sel_cnt(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Same search as sels_pnt, run over vkkg, so it returns a vkkg index rather than a
            // group number.
            zr = gosa * gosa;

            for (i = 0; i < vkkg.Count; i++) {
                if (vkkg[i].pn > 0) {
                    xosa = System.Math.Abs(marume(vkkg[i].px, 4) - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vkkg[i].py, 4) - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }

        /// <summary>
        /// 節点部材探索（座標位置より検出）
        /// </summary>
        private int selm_pnt(double gmx, double gmy, double gosa)
        {
            if (vmv.Count == 0)
                return -1;

            mvdata mvv;
            int j;
            int i0;
            int j0;
            int sn;
            int gn;
            int ii;
            int k, k1;
            int k2;
            int k3;
            int k4;
            int j1;
            int gx;
            int gy;
            double pl_x = 0;            // 描画領域X－
            double pl_y = 0;            // 描画領域Y－
            double pr_x = pictureBox1.Width;            // 描画領域X＋
            double pr_y = pictureBox1.Height;            // 描画領域Y＋
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;

            // Without group records the outer loop runs once, with i0 = -1 and group number 0.
            // Otherwise it walks every vkkg entry.
            if (vkkg.Count == 0) {
                sn = -1;
                gn = 0;
            } else {
                sn = 0;
                gn = vkkg.Count;
            }

            int zsw = -1;
            zr = gosa * gosa;
            for (i0 = sn; i0 < gn; i0++) {
                if (i0 >= 0) {      // 多重は対応しない
                    if (vkkg[i0].pn <= 0)
                        continue;
                    k = vkkg[i0].pn;
                    // Only the first record of each positive group number is processed, so a group
                    // listed twice is not searched twice.
                    for (ii = sn; ii < i0; ii++) {
                        if (k == vkkg[ii].pn)   // 重複していないか？
                            break;
                    }
                    if (ii < i0)
                        continue;
                } else {
                    k = 0;
                }
                // A vdsp.kno of 0 searches every group; otherwise only the matching one is
                // searched.
                if (vdsp.kno == 0 || vdsp.kno == k) {
                    // area_mv supplies index bounds for the group, scanned inclusively from k2 to
                    // k1 and from k4 to k3. find_mv maps each pair to an index into vmvc, whose
                    // entry is the vmv index.
                    if (area_mv(k, out k1, out k2, out k3, out k4)) {
                        for (j0 = k2; j0 < k1 + 1; j0++) {
                            for (j1 = k4; j1 < k3 + 1; j1++) {
                                j = find_mv(j0, j1, k);
                                // Records with a negative k are skipped. vdc.ukbn chooses between
                                // vmv and its copy vmv2 at the same index.
                                if (j >= 0 && vmv[vmvc[j]].k >= 0) {
                                    if (vdc.ukbn == 0) {        // 節点投影線使用区分
                                        mvv = new mvdata(vmv[vmvc[j]]);
                                    } else {
                                        mvv = new mvdata(vmv2[vmvc[j]]);
                                    }
                                    // Each record offers up to two pick points: (xc, yc) when its
                                    // total vc is positive and (xb, yb) when vb is. A point counts
                                    // only if its pixel from disp_xy with sw 1 lies inside the
                                    // picture box, edges included.
                                    if (mvv.vc > 0.0000001) {
                                        disp_xy(mvv.xc, mvv.yc, out gx, out gy, 1);
                                        if (pl_x <= gx && pr_x >= gx && pl_y <= gy && pr_y >= gy) {
                                            // Here the stored coordinates are compared without
                                            // marume rounding.
                                            xosa = System.Math.Abs(mvv.xc - gmx);
                                            if (xosa <= zt) {
                                                yosa = System.Math.Abs(mvv.yc - gmy);
                                                if (yosa <= zt) {
                                                    bb = xosa * xosa + yosa * yosa;
                                                    if (bb <= zr) {
                                                        // The result is the vmv index. zt and zr carry over
                                                        // between groups, so the nearest point across all
                                                        // searched groups wins.
                                                        zsw = vmvc[j];
                                                        zt = System.Math.Sqrt(bb);
                                                        zr = bb;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (mvv.vb > 0.0000001) {
                                        disp_xy(mvv.xb, mvv.yb, out gx, out gy, 1);
                                        if (pl_x <= gx && pr_x >= gx && pl_y <= gy && pr_y >= gy) {
                                            xosa = System.Math.Abs(mvv.xb - gmx);
                                            if (xosa <= zt) {
                                                yosa = System.Math.Abs(mvv.yb - gmy);
                                                if (yosa <= zt) {
                                                    bb = xosa * xosa + yosa * yosa;
                                                    if (bb <= zr) {
                                                        zsw = vmvc[j];
                                                        zt = System.Math.Sqrt(bb);
                                                        zr = bb;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return zsw;
        }

        /// <summary>
        /// 節点部材探索（座標位置より検出）
        /// </summary>
        private int selb_pnt(double gmx, double gmy, double gosa)
        {
            if (vbv.Count == 0)
                return -1;

            bvdata bvv;
            int i, i1, i0;
            int sn;
            int gn;
            int ii, j;
            double pl_x = 0;            // 描画領域X－
            double pl_y = 0;            // 描画領域Y－
            double pr_x = pictureBox1.Width;            // 描画領域X＋
            double pr_y = pictureBox1.Height;            // 描画領域Y＋
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;

            // Group handling mirrors selm_pnt, but each group scans all of vbv and keeps the
            // records whose k equals the group number, which is 0 when there are no group records.
            if (vkkg.Count == 0) {
                i0 = -1;
                i1 = 0;
            } else {
                i0 = 0;
                i1 = vkkg.Count;
            }

            int zsw = -1;
            zr = gosa * gosa;
            for (sn = i0; sn < i1; sn++) {
                if (sn >= 0) {      // 多重は対応しない
                    if (vkkg[sn].pn <= 0)
                        continue;
                    i = vkkg[sn].pn;
                    for (ii = i0; ii < sn; ii++) {
                        if (i == vkkg[ii].pn)   // 重複していないか？
                            break;
                    }
                    if (ii < sn)
                        continue;
                } else {
                    i = 0;
                }
                if (vdsp.kno == 0 || vdsp.kno == i) {
                    for (gn = 0; gn < vbv.Count; gn++) {
                        // vdc.ukbn picks vbv or vbv2 at the same index.
                        if (vdc.ukbn == 0) {        // 節点投影線使用区分
                            bvv = new bvdata(vbv[gn]);
                        } else {
                            bvv = new bvdata(vbv2[gn]);
                        }
                        if (bvv.k != i)
                            continue;
                        if (bvv.vc > 0.0000001) {
                            // ii and j are reused here as the pixel position; the duplicate check
                            // that used ii has already finished.
                            disp_xy(bvv.xc, bvv.yc, out ii, out j, 1);
                            if (pl_x <= ii && pr_x >= ii && pl_y <= j && pr_y >= j) {
                                xosa = System.Math.Abs(bvv.xc - gmx);
                                if (xosa <= zt) {
                                    yosa = System.Math.Abs(bvv.yc - gmy);
                                    if (yosa <= zt) {
                                        bb = xosa * xosa + yosa * yosa;
                                        if (bb <= zr) {
                                            // gn, the vbv index, becomes the result.
                                            zsw = gn;
                                            zt = System.Math.Sqrt(bb);
                                            zr = bb;
                                        }
                                    }
                                }
                            }
                        }
                        if (bvv.vb > 0.0000001) {
                            disp_xy(bvv.xb, bvv.yb, out ii, out j, 1);
                            if (pl_x <= ii && pr_x >= ii && pl_y <= j && pr_y >= j) {
                                xosa = System.Math.Abs(bvv.xb - gmx);
                                if (xosa <= zt) {
                                    yosa = System.Math.Abs(bvv.yb - gmy);
                                    if (yosa <= zt) {
                                        bb = xosa * xosa + yosa * yosa;
                                        if (bb <= zr) {
                                            zsw = gn;
                                            zt = System.Math.Sqrt(bb);
                                            zr = bb;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return zsw;
        }

        /// <summary>
        /// はんだ部や柱脚部探索（座標位置より検出）
        /// </summary>
        private int sel_han(double gmx, double gmy, double gosa, int sw)
        {
            double xosa;
            double yosa;
            double bb;
            double zr;
            double zt = gosa;
            int zsw;
            int j, k;

            // The first pass decides whether picking is allowed at all. When group records exist,
            // vdsp.kno must match the first occurrence of some positive pn, the same rule as
            // K_Check but without a message; otherwise -1 is returned.
            zsw = 1;
            if (vkkg.Count > 0) {
                zsw = -1;
                for (k = 0; k < vkkg.Count; k++) {
                    if (vkkg[k].pn > 0) {
                        for (j = 0; j < k; j++)       // 重複していないか？
                        {
                            if (vkkg[k].pn == vkkg[j].pn)
                                break;
                        }
                        if (j == k && vdsp.kno == vkkg[k].pn) {
                            zsw = 1;
                            break;
                        }
                    }
                }
            }
            if (zsw < 0)
                return -1;

            zsw = -1;
            zr = gosa * gosa;
            // sw 2 searches vhio and any other value searches vhout. Either way, only entries
            // whose kn equals vdsp.kno count, even with no group records, and the index refers to
            // the list that was searched.
            if (sw == 2) {        // 柱脚部
                for (k = 0; k < vhio.Count; k++) {
                    if (vhio[k].kn == vdsp.kno) {
                        xosa = System.Math.Abs(marume(vhio[k].xh, 4) - gmx);
                        if (xosa > zt)
                            continue;
                        yosa = System.Math.Abs(marume(vhio[k].yh, 4) - gmy);
                        if (yosa > zt)
                            continue;
                        bb = xosa * xosa + yosa * yosa;
                        if (bb > zr)
                            continue;
                        zsw = k;
                        zt = System.Math.Sqrt(bb);
                        zr = bb;
                    }
                }
            } else {                // はんだ部
                for (k = 0; k < vhout.Count; k++) {
                    if (vhout[k].kn == vdsp.kno) {
                        xosa = System.Math.Abs(marume(vhout[k].xh, 4) - gmx);
                        if (xosa > zt)
                            continue;
                        yosa = System.Math.Abs(marume(vhout[k].yh, 4) - gmy);
                        if (yosa > zt)
                            continue;
                        bb = xosa * xosa + yosa * yosa;
                        if (bb > zr)
                            continue;
                        zsw = k;
                        zt = System.Math.Sqrt(bb);
                        zr = bb;
                    }
                }
            }
            return zsw;
        }

        /// <summary>
        /// 長期：短期許容応力度探索（座標位置より検出）
        /// </summary>
        private int selc_blk(double gmx, double gmy, double gosa, int sw, out int kbn)
        {
            int i = 0;
            int j = 0;
            double xosa;
            double yosa;
            double bb = 0;
            double zr;
            double zt = gosa;
            int zsw = -1;
            int sn = -1;
            double zw = 0;
            int lg;

            zr = gosa * gosa;
            // Two lists share one shrinking radius: vbv3 centre points first, then vhio3 points,
            // so a vhio3 point as close as or closer than the best vbv3 one takes over. kbn
            // reports the list: 0 for vbv3, 3 for vhio3, or -1 when nothing was hit.
            for (i = 0; i < vbv3.Count; i++)        // 染色対象は投影線?
            {
                if (vbv3[i].k == vdsp.kno) {
                    // With sw 0 an entry is pickable only if its value zw is at least 1e-7. With
                    // vs_dsw 0, zw is the stored total. Otherwise it is rebuilt as v[1] when
                    // vs_dso[0] is set, plus v[j+1] for each j from 1 to 12 whose vs_dso[j] is set
                    // and whose vds.usw[j+1] is 1. Any other sw skips this test.
                    if (sw == 0) {
                        if (vdc.vs_dsw == 0) {
                            zw = vbv3[i].vc;
                        } else {
                            if (vdc.vs_dso[0] != 0) {
                                zw = vbv3[i].v[1];
                            } else {
                                zw = 0;
                            }
                            for (j = 1; j < 13; j++) {
                                if (vdc.vs_dso[j] != 0 && vds.usw[j + 1] == 1)
                                    zw = zw + vbv3[i].v[j + 1];
                            }
                        }
                        if (zw < 0.0000001)
                            continue;
                    }
                    // 節点座標表示時使用する値（一度ボタン押すまでガニ股の例使用して確認）
                    xosa = System.Math.Abs(marume(vbv3[i].xc, 4) - gmx);         // 組立したばかりで１回も押下していないときの対応
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vbv3[i].yc, 4) - gmy);         // 組立したばかりで１回も押下していないときの対応
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    sn = 0;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            // The vhio3 pass applies the same value rule, with vs as the stored total.
            for (lg = 0; lg < vhio3.Count; lg++) {
                if (vhio3[lg].kn == vdsp.kno) {
                    if (sw == 0) {
                        if (vdc.vs_dsw == 0) {
                            zw = vhio3[lg].vs;
                        } else {
                            if (vdc.vs_dso[0] != 0) {
                                zw = vhio3[lg].v[1];
                            } else {
                                zw = 0;
                            }
                            for (j = 1; j < 13; j++) {
                                if (vdc.vs_dso[j] != 0 && vds.usw[j + 1] == 1)
                                    zw = zw + vhio3[lg].v[j + 1];
                            }
                        }
                        if (zw < 0.0000001)
                            continue;
                    }
                    // 節点座標表示時使用する値（一度ボタン押すまでガニ股の例使用して確認）
                    xosa = System.Math.Abs(marume(vhio3[lg].xh, 4) - gmx);         // 組立したばかりで１回も押下していないときの対応
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vhio3[lg].yh, 4) - gmy);         // 組立したばかりで１回も押下していないときの対応
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    sn = 3;
                    zsw = lg;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            kbn = sn;
            return zsw;
        }

        /// <summary>
        /// 曲げ応力度探索（座標位置より検出）
        /// </summary>
        private int selb_blk(double gmx, double gmy, double gosa, int sw, out int kbn)
        {
            int i;
            double xosa;
            double yosa;
            double bb = 0;
            double zr;
            double zt = gosa;
            int zsw = -1;
            int sn = -1;

            zr = gosa * gosa;
            // Four passes share one radius in a fixed order: vbv3 bending points (xb, yb), then
            // vhout3, then vhio3, then vukt only for sw 0. On an equal distance the later pass
            // wins. kbn is 0, 2, 3 or 4 for those lists, or -1.
            for (i = 0; i < vbv3.Count; i++)        // 染色対象は投影線?
            {
                if (vbv3[i].k == vdsp.kno) {
                    // With sw 0, vbv3 and vhout3 entries whose value is below 1e-7 are skipped;
                    // the vhio3 pass has no such test.
                    if (sw == 0 && vbv3[i].vb < 0.0000001)
                        continue;
                    // 節点座標表示時使用する値（一度ボタン押すまでガニ股の例使用して確認）
                    xosa = System.Math.Abs(marume(vbv3[i].xb, 4) - gmx);         // 組立したばかりで１回も押下していないときの対応
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vbv3[i].yb, 4) - gmy);         // 組立したばかりで１回も押下していないときの対応
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    sn = 0;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }

            for (i = 0; i < vhout3.Count; i++) {
                if (vhout3[i].kn == vdsp.kno) {
                    if (sw == 0 && vhout3[i].v < 0.0000001)
                        continue;
                    xosa = System.Math.Abs(marume(vhout3[i].xh, 4) - gmx);         // 組立したばかりで１回も押下していないときの対応
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vhout3[i].yh, 4) - gmy);         // 組立したばかりで１回も押下していないときの対応
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    sn = 2;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }

            for (i = 0; i < vhio3.Count; i++)        // 染色対象は投影線?
            {
                if (vhio3[i].kn == vdsp.kno) {
                    // 節点座標表示時使用する値（一度ボタン押すまでガニ股の例使用して確認）
                    xosa = System.Math.Abs(marume(vhio3[i].xh, 4) - gmx);         // 組立したばかりで１回も押下していないときの対応
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(marume(vhio3[i].yh, 4) - gmy);         // 組立したばかりで１回も押下していないときの対応
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    sn = 3;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }

            if (sw == 0) {
                // The vukt pass filters on positive pn rather than on the group number.
                for (i = 0; i < vukt.Count; i++) {
                    if (vukt[i].pn > 0) {
                        xosa = System.Math.Abs(marume(vukt[i].px, 4) - gmx);
                        if (xosa > zt)
                            continue;
                        yosa = System.Math.Abs(marume(vukt[i].py, 4) - gmy);
                        if (yosa > zt)
                            continue;
                        bb = xosa * xosa + yosa * yosa;
                        if (bb > zr)
                            continue;
                        sn = 4;
                        zsw = i;
                        zt = System.Math.Sqrt(bb);
                        zr = bb;
                    }
                }
            }
            kbn = sn;
            return zsw;
        }

        /// <summary>
        /// 図面記号探索（座標位置より検出）
        /// </summary>
        private int sel_drw(double gmx, double gmy, double gosa)
        {
            int i;
            int zsw = -1;
            double zr;
            double zt = gosa;
            double xosa;
            double yosa;
            double bb;
            // Same nearest-point search over vdfrm, except that the stored coordinates are
            // compared as they are, without marume rounding.
            zr = gosa * gosa;


            for (i = 0; i < vdfrm.Count; i++) {
                if (vdfrm[i].pn > 0) {
                    xosa = System.Math.Abs(vdfrm[i].px - gmx);
                    if (xosa > zt)
                        continue;
                    yosa = System.Math.Abs(vdfrm[i].py - gmy);
                    if (yosa > zt)
                        continue;
                    bb = xosa * xosa + yosa * yosa;
                    if (bb > zr)
                        continue;
                    zsw = i;
                    zt = System.Math.Sqrt(bb);
                    zr = bb;
                }
            }
            return zsw;
        }
    }
}
