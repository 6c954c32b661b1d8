/*
 * Earth-volume calculations on the owner's grid data. mvcal walks every mesh of each zone and
 * calls a per-mesh routine chosen by vdc.calsw. That routine reads corner heights with get_kh and
 * clips the mesh to the zone with cut_mesh. so_cal sums the mesh, block, manual and automatic
 * transport lists for one zone into vsv, and ktcal pairs outbound and inbound amounts between
 * zones. In the v arrays, 15 holds the cut total and 19 the fill total of 16 to 18.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VOL4_Win
{
    /// <summary>
    /// 土量計算（メッシュ土量・工区別集計・工区間運土・内外判定）
    /// </summary>
    public partial class MainForm : Form
    {
        // 丸め: v6 (メッシュ土量計算) は marume_spec6、従来方式は marume
        private double marume6(double aa, int sw, bool v6)
        {
            return v6 ? marume_spec6(aa, sw, 10) : marume(aa, sw);
        }

        // 外周の回り方向 1:左回り(反時計) -1:右回り(時計) 0:面積なし
        public int chk_Left_Right(double[] x, double[] y, int n)
        {
            double s = 0;
            for (int i = 0; i < n; i++)
            {
                int k = (i + 1) % n;
                // Shoelace sum giving twice the signed area; the unit square
                // (0,0),(1,0),(1,1),(0,1) gives s = 2 and so returns 1.
                s += x[i] * y[k] - x[k] * y[i];
            }
            // Sums within 1E-10 of zero count as no area, which also covers outlines with fewer
            // than three distinct vertices.
            if (s > 1E-10) return 1;
            if (s < -1E-10) return -1;
            return 0;
        }

        // 内外判定 0:内側 1:外側 (凹形も可、回転数で判定し lr の向きと一致すれば内側)
        public int chk_naigai(double px, double py, double[] x, double[] y, int n, int lr)
        {
            int wn = 0;
            for (int i = 0; i < n; i++)
            {
                int k = (i + 1) % n;
                // c is the jcal_vec2 value for edge i→k and the point; an upward crossing counts
                // +1 when c > 0 and a downward one -1 when c < 0, which gives the winding number.
                double c = jcal_vec2(x[i], y[i], x[k], y[k], x[i], y[i], px, py);
                if (y[i] <= py)
                {
                    if (y[k] > py && c > 0) wn++;
                }
                else if (y[k] <= py && c < 0) wn--;
            }
            // A point is inside only when the winding number equals the orientation; a
            // left-turning outline (lr 1) gives wn = 1 inside, and lr 0 makes every point outside.
            return (lr != 0 && wn == lr) ? 0 : 1;
        }

        // 格子点中心のメッシュ (calsw=1): i±0.5, j±0.5 を格子点(i,j)の高さで計算
        public int vcal1(int i, int j, int kk, out mvdata vm)
        {
            return vcal2_2(i, j, i + 1, j + 1, kk, out vm, false, true);
        }

        // 2x2 節点メッシュ (calsw=2)
        public int vcal2(int i1, int j1, int i2, int j2, int kk, out mvdata vm)
        {
            return vcal2_2(i1, j1, i2, j2, kk, out vm, false);
        }

        // 3x3 節点メッシュ (calsw=3)
        public int vcal3(int i1, int j1, int i2, int j2, int kk, out mvdata vm)
        {
            return vcal3_2(i1, j1, i2, j2, kk, out vm, false);
        }

        // 4分割した各1/4メッシュを隅・辺中点・中心の4点 (vcal33) で計算する
        // v6: vcal33_2 + marume_spec6 + vmvp、false: vcal33 + marume
        private int vcal3_2(int i1, int j1, int i2, int j2, int kk, out mvdata vm, bool v6)
        {
            vm = new mvdata();
            vm.i = i1;
            vm.j = j1;
            mvpdata mv = new mvpdata();
            mv.i = i1;
            mv.j = j1;
            mv.k = kk < 0 ? 0 : kk;
            khdata[,] vh = new khdata[2, 2];
            bool[] ok = new bool[4];
            khdata av = new khdata();
            int p, l, ncut = 0;
            for (p = 0; p < 4; p++)
            {
                // p selects the corner: p / 2 picks i1 or i2 and p % 2 picks j1 or j2, so p = 0..3
                // are (i1,j1), (i1,j2), (i2,j1) and (i2,j2).
                ok[p] = get_kh(p / 2 == 0 ? i1 : i2, p % 2 == 0 ? j1 : j2, out vh[p / 2, p % 2]) >= 0;
                if (!ok[p]) continue;
                for (l = 0; l < DSO; l++) vh[p / 2, p % 2].h[l] = marume6(vh[p / 2, p % 2].h[l], 0, v6);
                kh_check(ref vh[p / 2, p % 2]);
                for (l = 0; l < DSO; l++) av.h[l] += vh[p / 2, p % 2].h[l];
                ncut++;
            }
            if (ncut < 1) return -1;
            // With mnsw 2 a mesh needs all four corners; otherwise one corner is enough.
            if (vdc.mnsw == 2 && ncut < 4) return -1;
            // データのない隅は他の隅の平均で補う
            for (l = 0; l < DSO; l++) av.h[l] /= ncut;
            for (p = 0; p < 4; p++)
            {
                // e.g. known corners of 10, 12 and 14 give 12 for the missing fourth.
                if (!ok[p]) vh[p / 2, p % 2] = new khdata(av);
            }

            double[] ws = new double[4], gx = new double[4], gy = new double[4];
            double[] xp = new double[4], ip = new double[4];
            double hugo, migi, si, se, vc, vb, aa = 0;
            for (p = 0; p < 4; p++)
            {
                if (!ok[p]) continue;
                // Quarter p spans half a grid step starting at i1 + p / 2 * 0.5, j1 + p % 2 * 0.5,
                // so the quarters sit at offsets 0 and 0.5 from i1, j1.
                ms_to_xy(i1 + p / 2 * 0.5, j1 + p % 2 * 0.5, out hugo, out migi);
                ms_to_xy(i1 + p / 2 * 0.5 + 0.5, j1 + p % 2 * 0.5 + 0.5, out si, out se);
                // Quarters at corners without data keep ws 0 and add nothing to the area; a
                // negative cut_mesh result is clamped to 0.
                ws[p] = Math.Max(0, cut_mesh(kk, hugo, migi, si, se, out gx[p], out gy[p]));
                aa += ws[p];
                mv.aa14[p] = ws[p];
            }
            mv.aa = aa;
            vm.aa = marume6(aa, 1, v6);
            // A mesh whose rounded area is zero or less returns -1 and is not stored.
            if (vm.aa <= 0) return -1;

            // 直接分 (12,13,16,17) は h[1] から h[12] を引く前に求める
            int[] dk = { 12, 13, 16, 17 };
            for (p = 0; p < 4; p++)
            {
                if (ws[p] <= 0) continue;
                foreach (int k in dk)
                {
                    vcal33x(vh, k, -1, p, ws[p], out vc, out vb, v6);
                    vm.v[k] += vc;
                    if (k < 16) xp[p] += vc; else ip[p] += vc;
                }
            }
            for (p = 0; p < 4; p++) vh[p / 2, p % 2].h[1] -= vh[p / 2, p % 2].h[12];
            for (p = 0; p < 4; p++)
            {
                if (ws[p] <= 0) continue;
                mv.h14[p] = vh[p / 2, p % 2].h[1] - vh[p / 2, p % 2].h[0];
                // v[k] は h[k] と h[k+1] の間の層、h[0] より下 (盛土) は v[18]
                vcal33x(vh, 1, 0, p, ws[p], out vc, out vb, v6);
                vm.v[1] += vc;
                vm.v[18] += vb;
                xp[p] += vc;
                ip[p] += vb;
                for (l = 2; l < 12; l++)
                {
                    vcal33x(vh, l, 0, p, ws[p], out vc, out vb, v6);
                    vm.v[l] += vc;
                    // Each surface's amount moves out of the layer below it: if the calls give 10
                    // for surface 1 and 4 for surface 2, v[1] ends at 6 and v[2] at 4, before
                    // surface 3 is taken off.
                    vm.v[l - 1] -= vc;
                }
            }

            // 重心: 1/4メッシュの重心を切土量・盛土量で重み付け
            double aa1 = 0, aa2 = 0, z;
            for (p = 0; p < 4; p++)
            {
                khdata kh = vh[p / 2, p % 2];
                // The height used for the centroid follows kbsw: 1 uses h[1], 2 uses h[0], any
                // other value their mean; h[1] here has already been reduced by h[12].
                z = vdc.kbsw == 1 ? kh.h[1] : vdc.kbsw == 2 ? kh.h[0] : (kh.h[0] + kh.h[1]) / 2;
                vm.xc += gx[p] * xp[p]; vm.yc += gy[p] * xp[p]; vm.zc += z * xp[p];
                vm.xb += gx[p] * ip[p]; vm.yb += gy[p] * ip[p]; vm.zb += z * ip[p];
                aa1 += xp[p];
                aa2 += ip[p];
            }
            for (l = 1; l < 20; l++) vm.v[l] = marume6(vm.v[l], 2, v6);
            // Totals are rebuilt from the rounded parts, so v[15] sums 1 to 14 and v[19] sums 16
            // to 18 exactly.
            vm.v[15] = 0; vm.v[19] = 0;
            for (l = 1; l < 15; l++) vm.v[15] += vm.v[l];
            for (l = 16; l < 19; l++) vm.v[19] += vm.v[l];
            // A zero total or zero weight leaves the centroid at 0 instead of dividing by zero.
            if (vm.v[15] == 0 || aa1 <= 0)
            {
                vm.xc = 0; vm.yc = 0; vm.zc = 0;
            }
            else
            {
                vm.xc /= aa1; vm.yc /= aa1; vm.zc /= aa1;
            }
            if (vm.v[19] == 0 || aa2 <= 0)
            {
                vm.xb = 0; vm.yb = 0; vm.zb = 0;
            }
            else
            {
                vm.xb /= aa2; vm.yb /= aa2; vm.zb /= aa2;
            }
            // Only the v6 path records quarter data in vmvp.
            if (v6 && (vm.v[15] > 0 || vm.v[19] > 0 || kk >= 0)) vmvp.Add(mv);
            return 1;
        }

        private void vcal33x(khdata[,] vh, int k, int n, int ptn, double aa, out double vc, out double vb, bool v6)
        {
            if (v6) vcal33_2(vh, k, n, ptn, aa, out vc, out vb);
            else vcal33(vh, k, n, ptn, aa, out vc, out vb);
        }

        /// <summary>
        /// メッシュ土量計算. sw 0: メッシュ土量計算 (*_2 の計算で vmvp も作る)、sw 1: 従来方式.
        /// 工区ごと (工区がなければ全体を k=0 で) に格子を走査して vmv を作り、
        /// vmv1/vmv2 (換算、運土前) を mv_jtok で作る。
        /// </summary>
        public void mvcal(int sw)
        {
            int imax, imin, jmax, jmin, n, m, i, j, kk, r;
            mvdata vd;
            // With mvsw other than 1, nothing is cleared and the earlier results remain.
            if (vdc.mvsw != 1) return;
            vmv.Clear(); vmv1.Clear(); vmv2.Clear(); vmvc.Clear(); vmvp.Clear();
            vmt.Clear();
            // When area_kh finds no range, the lists stay empty.
            if (area_kh(out imax, out imin, out jmax, out jmin) == false) return;
            MessageText("メッシュ土量の計算中です");
            bool v6 = (sw == 0);
            // 工区がなければ n=-1 で全体を1回
            for (n = vkkg.Count == 0 ? -1 : 0; n < vkkg.Count; n++)
            {
                if (n >= 0)
                {
                    // 工区番号ごとに1回、外周 (gai) が閉じていない工区は計算しない
                    if (vkkg[n].pn <= 0) continue;
                    // m stops at the first earlier entry with the same pn; with pn values 3, 5, 3
                    // the third entry is skipped.
                    for (m = 0; m < n && vkkg[m].pn != vkkg[n].pn; m++) { }
                    if (m < n) continue;
                    if (get_blk(vkkg[n].px, vkkg[n].py) < 3) continue;
                    kk = vkkg[n].pn;
                }
                else
                {
                    gai.Clear();
                    // kk = -1 means no zone; stored meshes then get k = 0.
                    kk = -1;
                }
                // The scan starts one step before the minimum and, since each mesh spans i to i +
                // 1, includes the meshes that touch the edge of the range.
                for (i = imin - 1; i < imax + 1; i++)
                {
                    for (j = jmin - 1; j < jmax + 1; j++)
                    {
                        // An unknown calsw ends the j loop through break, so no meshes are
                        // produced.
                        if (vdc.calsw == 1) r = vcal2_2(i, j, i + 1, j + 1, kk, out vd, v6, true);
                        else if (vdc.calsw == 2) r = vcal2_2(i, j, i + 1, j + 1, kk, out vd, v6);
                        else if (vdc.calsw == 3) r = vcal3_2(i, j, i + 1, j + 1, kk, out vd, v6);
                        else if (vdc.calsw == 4) r = v6 ? vcal4_2(i, j, i + 1, j + 1, kk, out vd) : vcal4(i, j, i + 1, j + 1, kk, out vd);
                        else break;
                        // vmvp と同じ条件で登録するので vmv と vmvp の並びは一致する
                        if (r < 0 || (vd.v[15] <= 0 && vd.v[19] <= 0 && kk < 0)) continue;
                        vd.k = kk < 0 ? 0 : kk;
                        vd.vc = vd.v[15];
                        vd.vb = vd.v[19];
                        // Centroid X and Y are rounded to 4 and heights to 0.
                        vd.xc = marume(vd.xc, 4); vd.yc = marume(vd.yc, 4); vd.zc = marume(vd.zc, 0);
                        vd.xb = marume(vd.xb, 4); vd.yb = marume(vd.yb, 4); vd.zb = marume(vd.zb, 0);
                        put_mv(vd);
                    }
                }
            }
            mv_jtok();
            MessageText("");
        }

        /// <summary>
        /// Adds the first 20 elements, so both arrays must have at least 20.
        /// </summary>
        private static void add_v(double[] s, double[] v)
        {
            for (int l = 0; l < 20; l++) s[l] += v[l];
        }

        /// <summary>
        /// 工区 vsv.kno の土量集計. mv/mt/bv/bt/st/at は換算土量 (mw/bw/sw/aw は仕事量)、
        /// hv は搬入ブロック、hs は搬出ブロック. zf は運びきれていない残り
        /// (切土 1..13,15: 残土、盛土 16..19: 不足土、仮想ブロックとの運土は運んでいないものとする).
        /// zf &gt; 0 の工区はバランスがとれていない. sw は呼び出し側の指定 (1) のみ.
        /// </summary>
        public void so_cal(int sw)
        {
            // Only the zone number survives the reset of vsv.
            int kno = vsv.kno, i, l;
            vsv = new sumvol();
            vsv.kno = kno;
            double[] rem = new double[24];
            // vmv and vmv1 are read at the same index, so the loop stops at the end of the shorter
            // list.
            for (i = 0; i < vmv.Count && i < vmv1.Count; i++)
                if (vmv[i].k == kno) add_v(vsv.mv, vmv1[i].v);
            for (i = 0; i < vmt.Count; i++)
                if (vmt[i].k == kno) { add_v(vsv.mt, vmt[i].v); add_v(vsv.mw, vmt[i].w); }
            for (i = 0; i < vbv1.Count; i++)
                if (vbv1[i].k == kno) add_v(vsv.bv, vbv1[i].v);
            for (i = 0; i < vbt.Count; i++)
                if (vbt[i].k == kno) { add_v(vsv.bt, vbt[i].v); add_v(vsv.bw, vbt[i].w); }
            // ブロック内運土後の土量と搬入・搬出ブロックが運土の対象
            for (i = 0; i < vbv2.Count; i++)
                if (vbv2[i].k == kno) add_v(rem, vbv2[i].v);
            for (i = 0; i < vhio.Count; i++)
                if (vhio[i].kn == kno) { add_v(vsv.hv, vhio[i].v); add_v(rem, vhio[i].v); }
            for (i = 0; i < vhout.Count; i++)
            {
                if (vhout[i].kn != kno) continue;
                // An outbound amount is a single value and goes to fill slot 18 and fill total 19.
                vsv.hs[18] += vhout[i].v; vsv.hs[19] += vhout[i].v;
                rem[18] += vhout[i].v;
            }
            for (i = 0; i < vst.Count; i++)
            {
                // Entries with ck < 0 are skipped entirely; the rest always add to st and sw but
                // reduce rem only when bk >= 0.
                if (vst[i].k != kno || vst[i].ck < 0) continue;
                add_v(vsv.st, vst[i].v); add_v(vsv.sw, vst[i].w);
                if (vst[i].bk >= 0) for (l = 0; l < 20; l++) rem[l] -= vst[i].v[l];
            }
            for (i = 0; i < vat.Count; i++)
            {
                if (vat[i].k != kno) continue;
                add_v(vsv.at, vat[i].v); add_v(vsv.aw, vat[i].w);
                // Automatic transport reduces rem only when both ends are set.
                if (vat[i].ck >= 0 && vat[i].bk >= 0) for (l = 0; l < 20; l++) rem[l] -= vat[i].v[l];
            }
            for (l = 1; l < 19; l++)
            {
                // Slots 14 and 15 are skipped here, and 15 is rebuilt below from 1 to 13; e.g.
                // with nothing else in the zone, outbound 30 and a manual transport of 20 in slot
                // 18 leave zf[18] = 10.
                if (l != 14 && l != 15) vsv.zf[l] = marume(rem[l], 2);
            }
            for (l = 1; l < 14; l++) vsv.zf[15] += vsv.zf[l];
            for (l = 16; l < 19; l++) vsv.zf[19] += vsv.zf[l];
        }

        /// <summary>
        /// 工区間運土. 搬出ブロック (ck=2) と土取場 vbplace (ck=4) から、搬入ブロックの切土
        /// (bk=3) と土捨場 vdplace (bk=5) へ、運搬距離の短い組から順に運ぶ.
        /// 先に工区間 (別工区の搬出→搬入) を割り付け、残りを土取場・土捨場とする.
        /// 距離は vdist にあればその値、なければ座標間の直線距離. 最後に calKDso で土質別に按分する.
        /// </summary>
        public void ktcal()
        {
            vkt.Clear();
            // 0:種別 1:番号 2:工区  (座標のないものは ok=false)
            var sc = new List<int[]>(); var sv = new List<double>(); var sp = new List<double[]>();
            var bc = new List<int[]>(); var bvv = new List<double>(); var bp = new List<double[]>();
            int i, j;
            for (i = 0; i < vhout.Count; i++)
            {
                sc.Add(new[] { 2, i, vhout[i].kn }); sv.Add(marume(vhout[i].v, 2));
                sp.Add(new[] { vhout[i].xh, vhout[i].yh });
            }
            for (i = 0; i < vbplace.Count; i++)
            {
                // Borrow sites and dump sites carry zone 0 and a null position.
                sc.Add(new[] { 4, i, 0 }); sv.Add(marume(vbplace[i].v, 2)); sp.Add(null);
            }
            for (i = 0; i < vhio.Count; i++)
            {
                // Inbound demand is the cut total v[15] of each inbound entry.
                bc.Add(new[] { 3, i, vhio[i].kn }); bvv.Add(marume(vhio[i].v[15], 2));
                bp.Add(new[] { vhio[i].xh, vhio[i].yh });
            }
            for (i = 0; i < vdplace.Count; i++)
            {
                bc.Add(new[] { 5, i, 0 }); bvv.Add(marume(vdplace[i].v, 2)); bp.Add(null);
            }
            double[,] d = new double[sc.Count, bc.Count];
            for (i = 0; i < sc.Count; i++)
            {
                for (j = 0; j < bc.Count; j++)
                {
                    // A pair lacking a position gets distance 0 unless vdist lists it, which puts
                    // it first among the pairs allowed in that phase.
                    d[i, j] = (sp[i] != null && bp[j] != null) ?
                        Math.Sqrt(Math.Pow(sp[i][0] - bp[j][0], 2) + Math.Pow(sp[i][1] - bp[j][1], 2)) : 0;
                    foreach (dist ds in vdist)
                    {
                        // A matching vdist entry replaces the computed distance; when several
                        // entries match, the last one wins.
                        if (ds.ck == sc[i][0] && ds.cn == sc[i][1] && ds.bk == bc[j][0] && ds.bn == bc[j][1]) d[i, j] = ds.dis;
                    }
                }
            }
            // 1回目: 別工区の搬出→搬入、2回目: 残りを土取場・土捨場と
            for (int ph = 0; ph < 2; ph++)
            {
                while (true)
                {
                    int f = -1, g = -1;
                    for (i = 0; i < sc.Count; i++)
                    {
                        if (sv[i] < 0.0000001) continue;
                        for (j = 0; j < bc.Count; j++)
                        {
                            if (bvv[j] < 0.0000001) continue;
                            bool zz = sc[i][0] == 2 && bc[j][0] == 3;
                            // Phase 0 allows only outbound to inbound between different zones;
                            // phase 1 allows only outbound to dump site and borrow site to
                            // inbound.
                            if (ph == 0 ? !zz || sc[i][2] == bc[j][2] : zz || (sc[i][0] == 4 && bc[j][0] == 5)) continue;
                            // Strict < keeps the first pair found when distances are equal.
                            if (f < 0 || d[i, j] < d[f, g]) { f = i; g = j; }
                        }
                    }
                    if (f < 0) break;
                    ktdata kt = new ktdata();
                    kt.ck = sc[f][0]; kt.cn = sc[f][1];
                    kt.bk = bc[g][0]; kt.bn = bc[g][1];
                    // The zone comes from the source when it is an outbound block, otherwise from
                    // the destination.
                    kt.k = sc[f][0] == 2 ? sc[f][2] : bc[g][2];
                    kt.vt = marume(Math.Min(sv[f], bvv[g]), 2);
                    kt.lt = marume(d[f, g], 3);
                    kt.wt = marume(kt.vt * kt.lt, 5);
                    sv[f] -= kt.vt;
                    // Both sides drop by the hauled amount; e.g. 50 against 30 moves 30 and leaves
                    // 20 at the source, while the destination falls below 1e-7 and drops out.
                    bvv[g] -= kt.vt;
                    vkt.Add(kt);
                }
            }
            calKDso();
        }
    }
}
