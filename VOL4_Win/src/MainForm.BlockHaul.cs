/*
 * Computes earthwork volumes per block and plans how that volume is hauled. bvcal tiles the mesh
 * into blocks and sums per-cell volume arrays and volume-weighted centroids into each block. btcal
 * and bt_trans then settle as much volume as possible inside each block. For haulage between
 * blocks, dist_hosei rewrites the distance matrix r with route lengths and band factors, vol_set
 * fills the allocation matrix v greedily from r, and work_min1 and work_min2 keep moving volume to
 * cheaper pairs until a pass makes no move. These stages share r, v, cvsum, bvsum, the less
 * tolerance and the cn/bn index buffers, so r must be rewritten before vol_set reads it and v must
 * be filled before the exchange passes.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        #region ブロック間運土量の計算
        /// <summary>
        /// Rewrites each usable entry of r[i,j] in place as an effective haul length times two band
        /// factors. The factors are chosen by horizontal distance and by slope. Returns 1 when
        /// atcal_switch drops to 0 and 0 when the whole matrix has been processed. Entries that are
        /// skipped keep their old value, so vol_set later sees a mix of adjusted and untouched
        /// values.
        /// </summary>
        private int dist_hosei(System.ComponentModel.BackgroundWorker bgWorker)
        {
            // A single atdata instance is reused for every pair. Each of its fields, including the
            // ku list, is reset on every iteration before it is read.
            atdata at = new atdata();
            this.atcal_msg = "ブロック間の運搬距離を補正しています\u3000\u3000\u3000";
            bgWorker.ReportProgress(rndm.Next(100));
            for (int i = 0; i < cvcnt; i++)
            {
                // atcal_switch is polled in both loops so that a stop request takes effect within
                // one row or one pair.
                if (atcal_switch == 0)
                {
                    return 1;
                }
                for (int j = 0; j < bvcnt; j++)
                {
                    if (atcal_switch == 0)
                    {
                        return 1;
                    }
                    // Values above 9.0E+06 and values below 1e-7 are left exactly as they are. No
                    // route or factor is applied to them.
                    if (r[i, j] > 9.0E+06)
                    {
                        continue;
                    }
                    if (r[i, j] < 0.0000001)
                    {
                        continue;
                    }
                    at.ck = cv[i].kind;
                    at.cn = cv[i].pn;
                    at.bk = bv[j].kind;
                    at.bn = bv[j].pn;
                    // lt is the rounded horizontal distance. It drives both the slope below and
                    // the lookup in the lb distance bands.
                    at.lt = marume(r[i, j], 3);
                    double za;
                    // Source elevation by kind: 0 reads vbvbk zc, 3 reads vhiobk zh, and any other
                    // kind counts as elevation 0.
                    if (at.ck == 0)
                    {
                        za = vbvbk[at.cn].zc;
                    }
                    else if (at.ck == 3)
                    {
                        za = marume(vhiobk[at.cn].zh, 4);
                    }
                    else
                    {
                        za = 0;
                    }
                    double zb;
                    // Destination elevation by kind: 0 reads vbvbk zb, 2 reads vhoutbk zh, 3 reads
                    // vhiobk zh, and any other kind counts as 0.
                    if (at.bk == 0)
                    {
                        zb = vbvbk[at.bn].zb;
                    }
                    else if (at.bk == 2)
                    {
                        zb = marume(vhoutbk[at.bn].zh, 4);
                    }
                    else if (at.bk == 3)
                    {
                        zb = marume(vhiobk[at.bn].zh, 4);
                    }
                    else
                    {
                        zb = 0;
                    }
                    double a;
                    // A zero distance gives a slope of 0, which avoids dividing by zero in the
                    // percent branch.
                    if (at.lt < 0.0000001)
                    {
                        a = 0;
                    }
                    else
                    {
                        // When ktsw is 1, the slope is an angle in degrees: atan2 of the rise over
                        // lt, converted with PAI. For example, a rise of 10 over lt 10 gives 45.
                        if (vdc.ktsw == 1)
                        {
                            double za1 = zb - za;
                            double xy = at.lt;
                            double A;
                            if (Math.Abs(za1) < 0.000001 && Math.Abs(xy) < 0.000001)
                            {
                                A = 0;
                            }
                            else
                            {
                                A = Math.Atan2(za1, xy);
                            }
                            a = (A) * 180.0 / MainForm.PAI;
                        }
                        else
                        {
                            // Otherwise the slope is a percent grade. For example, a rise of 5
                            // over lt 200 gives 2.5. The sign follows destination minus source.
                            a = ((zb - za) * 100) / at.lt;
                        }
                    }
                    at.rt = marume(a, 6);
                    // Builds the route node list ku. It stays empty when either endpoint has no
                    // node (a negative index). It holds one node when both endpoints share a node.
                    // Otherwise it holds the start node, the stored intermediate nodes from keiro
                    // and then the end node.
                    if (uktc[i, j] < 0 || uktb[i, j] < 0)
                    {
                        at.ku.Clear();
                    }
                    else
                    {
                        at.ku.Clear();
                        int ru = uktc[i, j];
                        int rd = uktb[i, j];
                        if (ru == rd)
                        {
                            at.ku.Add(ru);
                        }
                        else
                        {
                            at.ku.Add(ru);
                            for (int k = 0; k < keiro[ru, rd].Count; k++)
                            {
                                at.ku.Add(keiro[ru, rd][k]);
                            }
                            at.ku.Add(rd);
                        }
                    }
                    // The absolute value means that the sign of trans only matters later, when the
                    // multi-node path picks its chaining point.
                    double alen = Math.Abs(vdc.trans) / 1000d;                      // メートルに変換
                    double wt = 0;
                    // With no route, or with a zero offset, the original straight entry r[i,j] is
                    // kept as the base length.
                    if (at.ku.Count == 0 || alen < 0.0000001)
                    {
                        wt = r[i, j];
                    }
                    else if (at.ku.Count == 1)
                    {
                        // Single-node route: jcal_hrz is given each endpoint, the node and -alen,
                        // and it yields one point per leg. The length is start to first point,
                        // then first point to second point, then second point to end.
                        double xs = this.cv[i].x;
                        double ys = this.cv[i].y;
                        double x1 = vukt[at.ku[0]].px;
                        double y1 = vukt[at.ku[0]].py;
                        double xe = this.bv[j].x;
                        double ye = this.bv[j].y;
                        double x2, y2, x3, y3;
                        // A nonzero return from jcal_hrz falls back to the node position itself.
                        // The route length is still defined in that case.
                        if (jcal_hrz(xs, ys, x1, y1, -alen, out x2, out y2) != 0)
                        {
                            x2 = x1; y2 = y1;
                        }
                        if (jcal_hrz(xe, ye, x1, y1, -alen, out x3, out y3) != 0)
                        {
                            x3 = x1; y3 = y1;
                        }
                        double rlen = Math.Sqrt((xs - x2) * (xs - x2) + (ys - y2) * (ys - y2));
                        wt = wt + rlen;
                        rlen = Math.Sqrt((x2 - x3) * (x2 - x3) + (y2 - y3) * (y2 - y3));
                        wt = wt + rlen;
                        rlen = Math.Sqrt((x3 - xe) * (x3 - xe) + (y3 - ye) * (y3 - ye));
                        wt = wt + rlen;
                    }
                    else if (at.ku.Count > 1)
                    {
                        // Multi-node route: the path is walked node by node. At each inner node,
                        // jcal_hrz gives one point on the incoming leg (x3) and one on the
                        // outgoing leg (x4).
                        double xs = this.cv[i].x;
                        double ys = this.cv[i].y;
                        double x1 = vukt[at.ku[0]].px;
                        double y1 = vukt[at.ku[0]].py;
                        double x2 = vukt[at.ku[1]].px;
                        double y2 = vukt[at.ku[1]].py;
                        double x3, y3, x4, y4;
                        if (jcal_hrz(xs, ys, x1, y1, -alen, out x3, out y3) != 0)
                        {
                            x3 = x1; y3 = y1;
                        }
                        if (jcal_hrz(x2, y2, x1, y1, -alen, out x4, out y4) != 0)
                        {
                            x4 = x1; y4 = y1;
                        }
                        // xt lies 90% of the way from x3 to x4. For example, x3=(0,0) and
                        // x4=(10,0) give xt=(9,0). The first stretch runs start to x3, then x3 to
                        // xt.
                        double xt = (x3 + x4 * 9) / 10;
                        double yt = (y3 + y4 * 9) / 10;
                        double rlen = Math.Sqrt((xs - x3) * (xs - x3) + (ys - y3) * (ys - y3));
                        wt = wt + rlen;
                        rlen = Math.Sqrt((x3 - xt) * (x3 - xt) + (y3 - yt) * (y3 - yt));
                        wt = wt + rlen;
                        // Each later node adds two pieces. The first runs from the previous 90%
                        // point to the new node's 10% point (xt1). The second runs from xt1 to the
                        // new node's 90% point.
                        for (int l = 2; l < at.ku.Count; l++)
                        {
                            // A negative trans measures the incoming leg from the previous node
                            // itself, not from the previous 90% point. This changes where
                            // jcal_hrz's first point falls.
                            if (vdc.trans < 0)
                            {
                                xs = x1; ys = y1;
                            }
                            else
                            {
                                xs = xt; ys = yt;
                            }
                            x1 = x2;
                            y1 = y2;
                            x2 = vukt[at.ku[l]].px;
                            y2 = vukt[at.ku[l]].py;
                            double xt1 = xt;
                            double yt1 = yt;
                            if (jcal_hrz(xs, ys, x1, y1, -alen, out x3, out y3) != 0)
                            {
                                x3 = x1; y3 = y1;
                            }
                            if (jcal_hrz(x2, y2, x1, y1, -alen, out x4, out y4) != 0)
                            {
                                x4 = x1; y4 = y1;
                            }
                            // xt1 is the 10% point between x3 and x4. With x3=(0,0) and x4=(10,0)
                            // it is (1,0).
                            xt1 = (x3 * 9 + x4) / 10;
                            yt1 = (y3 * 9 + y4) / 10;
                            rlen = Math.Sqrt((xt - xt1) * (xt - xt1) + (yt - yt1) * (yt - yt1));
                            wt = wt + rlen;
                            xt = (x3 + x4 * 9) / 10;
                            yt = (y3 + y4 * 9) / 10;
                            rlen = Math.Sqrt((xt1 - xt) * (xt1 - xt) + (yt1 - yt) * (yt1 - yt));
                            wt = wt + rlen;
                        }
                        // The last inner node is handled the same way, with the destination block
                        // centre as the far end.
                        if (vdc.trans < 0)
                        {
                            xs = x1; ys = y1;
                        }
                        else
                        {
                            xs = xt; ys = yt;
                        }
                        x1 = x2;
                        y1 = y2;
                        x2 = this.bv[j].x;
                        y2 = this.bv[j].y;
                        double xt2 = xt;
                        double yt2 = yt;
                        if (jcal_hrz(xs, ys, x1, y1, -alen, out x3, out y3) != 0)
                        {
                            x3 = x1; y3 = y1;
                        }
                        if (jcal_hrz(x2, y2, x1, y1, -alen, out x4, out y4) != 0)
                        {
                            x4 = x1; y4 = y1;
                        }
                        // The closing stretch runs from the previous 90% point to this node's 10%
                        // point, then straight to x4 (skipping the 90% point), and then to the
                        // destination.
                        xt = (x3 * 9 + x4) / 10;
                        yt = (y3 * 9 + y4) / 10;
                        rlen = Math.Sqrt((xt2 - xt) * (xt2 - xt) + (yt2 - yt) * (yt2 - yt));
                        wt = wt + rlen;
                        rlen = Math.Sqrt((xt - x4) * (xt - x4) + (yt - y4) * (yt - y4));
                        wt = wt + rlen;
                        rlen = Math.Sqrt((x4 - x2) * (x4 - x2) + (y4 - y2) * (y4 - y2));
                        wt = wt + rlen;
                    }
                    // Both factors default to 1.0, so a distance or slope that falls in no band
                    // leaves the length unscaled.
                    double rl = 1.0, rr = 1.0; ;
                    // The first lb band whose half-open range [bs, be) holds lt supplies the
                    // distance factor. Overlapping bands resolve to the earliest one.
                    for (int k = 0; k < lb.Count; k++)
                    {
                        if (lb[k].bs <= at.lt && lb[k].be > at.lt)
                        {
                            rl = lb[k].bw;
                            break;
                        }
                    }
                    // The first rb band whose range [bs, be) holds the slope rt supplies the slope
                    // factor.
                    for (int k = 0; k < rb.Count; k++)
                    {
                        if (rb[k].bs <= at.rt && rb[k].be > at.rt)
                        {
                            rr = rb[k].bw;
                            break;
                        }
                    }
                    // Example: a route length of 120 with rl 1.2 and rr 1.5 stores 216 as the new
                    // cost.
                    r[i, j] = wt * rl * rr;
                }
            }
            return 0;
        }
        /// <summary>
        /// Builds a starting allocation in v from the costs r by the least-cost rule. It repeatedly
        /// picks the cheapest pair whose source and destination both still have volume, and ships
        /// the smaller remaining amount. Each step empties at least one side, so the loop ends
        /// after at most cvcnt+bvcnt picks. Decrements cvsum and bvsum as volume is placed. Returns
        /// 1 on cancel or stop, 0 otherwise.
        /// </summary>
        private int vol_set(System.ComponentModel.BackgroundWorker bgWorker)
        {
            int f = 0, F = 0;
            int i, j;
            double wt = 0;
            // Working copies of the remaining volumes. cv[].v and bv[].v themselves are never
            // changed here.
            double[] cv1 = new double[cvcnt + 1];
            double[] bv1 = new double[bvcnt + 1];
            for (i = 0; i < cvcnt; i++)
            {
                cv1[i] = cv[i].v;
            }
            for (i = 0; i < bvcnt; i++)
            {
                bv1[i] = bv[i].v;
            }
            // The whole matrix is cleared, because each pick assigns v[f,F] directly rather than
            // adding to it.
            for (i = 0; i < cvcnt; i++)
            {
                for (j = 0; j < bvcnt; j++)
                {
                    v[i, j] = 0;
                }
            }
            string s10 = "";
            // The message shows cvsum divided by 10 to the power kt3, with kt3 decimals. For
            // example, kt3 2 and cvsum 12345 display as 123.45.
            double su = Math.Pow(10, vdc.kt3);
            s10 = "運搬土量の初期配置をしています\u3000\u3000残り土量:{0:F" + vdc.kt3.ToString() + "}";
            while (true)
            {
                if (bgWorker.CancellationPending)
                {
                    return 1;
                }
                this.atcal_msg = string.Format(s10, cvsum / su);
                bgWorker.ReportProgress(rndm.Next(100));
                if (atcal_switch == 0)
                {
                    return 1;
                }
                // Stops once either total falls below the tolerance less, so leftover imbalance
                // between sources and destinations stays unallocated.
                if (cvsum < less || bvsum < less)
                {
                    break;
                }
                // The starting bound 9999999999 means entries at or above it can never be picked.
                // The strict > test keeps the first pair found when costs tie.
                wt = 9999999999;
                f = -1;
                F = -1;
                for (i = 0; i < cvcnt; i++)
                {
                    if (cv1[i] >= less)
                    {
                        for (j = 0; j < bvcnt; j++)
                        {
                            if (bv1[j] >= less)
                            {
                                // Scans only pairs where both remaining volumes are at least less.
                                if (wt > r[i, j])
                                {
                                    wt = r[i, j];
                                    f = i;
                                    F = j;
                                }
                            }
                        }
                    }
                }
                // No eligible pair is left, for example when the remaining volumes are all below
                // less on one side.
                if (f < 0 || F < 0)
                {
                    break;
                }
                // The smaller side is shipped in full. Example: source 100 and destination 80 at
                // the cheapest cost gives v=80, source 20 and destination 0. Then 20 goes to the
                // next cheapest destination.
                if (cv1[f] < bv1[F])
                {
                    v[f, F] = cv1[f];
                    cvsum -= cv1[f];
                    bvsum -= cv1[f];
                    bv1[F] -= cv1[f];
                    cv1[f] = 0;
                }
                else
                {
                    // On a tie, this branch zeroes both sides, because cv1[f] minus an equal
                    // bv1[F] is 0.
                    v[f, F] = bv1[F];
                    cvsum -= bv1[F];
                    bvsum -= bv1[F];
                    cv1[f] -= bv1[F];
                    bv1[F] = 0;
                }
            }
            cv1 = null;
            bv1 = null;
            return 0;
        }
        /// <summary>
        /// Improves the allocation v by two-cell exchanges. For any two used cells with different
        /// sources and different destinations, if the crossed pairing costs less, the smaller
        /// volume moves to the crossed cells. Row and column totals of v stay the same. Passes
        /// repeat until one makes no exchange. Returns 1 on cancel or stop.
        /// </summary>
        private int work_min1(System.ComponentModel.BackgroundWorker bgWorker)
        {
            // The this.cn and this.bn buffers hold the source and destination index of each used
            // cell. They are sized for every cell of the matrix plus slack, so nn can never
            // overflow them.
            this.cn = new int[(cvcnt + 1) * (bvcnt + 1) + 1];
            this.bn = new int[(cvcnt + 1) * (bvcnt + 1) + 1];
            // This local cn shadows the field this.cn and counts exchanges in the current pass.
            // The initial 99999 only appears in the first progress message and keeps the do-while
            // from looking finished.
            int cn;
            int n = 0;
            cn = 99999;
            do
            {
                if (bgWorker.CancellationPending)
                {
                    return 1;
                }
                n++;
                this.atcal_msg = string.Format("自動運土の計算中です [loop:{0}回] 入替:{1}\u3000\u3000\u3000", n, cn);
                bgWorker.ReportProgress(rndm.Next(100));
                cn = 0;
                int f, F;
                int nn = 0;
                if (atcal_switch == 0)
                {
                    return 1;
                }
                // The list of used cells is rebuilt each pass. Cells that an exchange fills during
                // a pass are not considered until the next pass.
                for (int i = 0; i < cvcnt; i++)
                {
                    for (int j = 0; j < bvcnt; j++)
                    {
                        if (v[i, j] > less)
                        {
                            this.cn[nn] = i;
                            this.bn[nn] = j;
                            nn++;
                        }
                    }
                }
                for (int ii = 0; ii < nn - 1; ii++)
                {
                    if (atcal_switch == 0)
                    {
                        return 1;
                    }
                    // A cell emptied by an earlier exchange in this pass is skipped, because it no
                    // longer has volume to trade.
                    if (v[this.cn[ii], this.bn[ii]] < less)
                    {
                        continue;
                    }
                    for (int jj = ii + 1; jj < nn; jj++)
                    {
                        if (atcal_switch == 0)
                        {
                            return 1;
                        }
                        if (v[this.cn[ii], this.bn[ii]] < less)
                        {
                            break;
                        }
                        if (v[this.cn[jj], this.bn[jj]] < less)
                        {
                            continue;
                        }
                        // Cells that share a source or share a destination cannot be crossed,
                        // because the crossed pair would be the same two cells.
                        if (this.cn[ii] == this.cn[jj])
                        {
                            continue;
                        }
                        if (this.bn[ii] == this.bn[jj])
                        {
                            continue;
                        }
                        // Compares unit costs, current against crossed. Because the same volume wv
                        // moves on all four cells, the total cost changes by wv times the
                        // difference.
                        double wt = r[this.cn[ii], this.bn[ii]] + r[this.cn[jj], this.bn[jj]];
                        double wt2 = r[this.cn[ii], this.bn[jj]] + r[this.cn[jj], this.bn[ii]];
                        // The less margin stops near-equal costs from swapping back and forth
                        // between passes.
                        if (wt > wt2 + less)
                        {
                            // Example: cells (0,0)=30 and (1,1)=50 with r00=r11=10, r01=4 and
                            // r10=5. Since 20 > 9, wv=30 moves, leaving v00=0, v11=20, v01=+30 and
                            // v10=+30. Source 0 still ships 30 and source 1 still ships 50.
                            double wv = Math.Min(v[this.cn[ii], this.bn[ii]], v[this.cn[jj], this.bn[jj]]);
                            if (wv < less)
                            {
                                if (v[this.cn[ii], this.bn[ii]] >= less)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            v[this.cn[ii], this.bn[ii]] = v[this.cn[ii], this.bn[ii]] - wv;
                            v[this.cn[jj], this.bn[jj]] = v[this.cn[jj], this.bn[jj]] - wv;
                            v[this.cn[ii], this.bn[jj]] = v[this.cn[ii], this.bn[jj]] + wv;
                            v[this.cn[jj], this.bn[ii]] = v[this.cn[jj], this.bn[ii]] + wv;
                            cn++;
                        }
                        if (v[this.cn[ii], this.bn[ii]] < less)
                        {
                            break;
                        }
                    }
                }
            } while (cn != 0);
            return 0;
        }
        /// <summary>
        /// Improves v further with three-cell cyclic exchanges. For used cells i&lt;j&lt;k, it
        /// tries the two rotations of their destinations and moves the smallest of the three
        /// volumes whenever a rotation is cheaper by more than less. Each cell loses wv and each
        /// source and destination keeps its total. Passes repeat until none makes an exchange.
        /// Returns 1 on cancel or stop.
        /// </summary>
        private int work_min2(System.ComponentModel.BackgroundWorker bgWorker)
        {
            this.cn = new int[(cvcnt + 1) * (bvcnt + 1) + 1];
            this.bn = new int[(cvcnt + 1) * (bvcnt + 1) + 1];
            int cn;
            // gn keeps the previous pass's exchange count so that the per-row progress message can
            // show it while cn counts afresh.
            int gn;
            int n = 0;
            cn = 99999;
            gn = 99999;
            do
            {
                if (bgWorker.CancellationPending)
                {
                    return 1;
                }
                n++;
                this.atcal_msg = string.Format("自動運土の計算中です [loop:{0}回] 入替:{1}\u3000\u3000\u3000", n, cn);
                bgWorker.ReportProgress(rndm.Next(100));
                gn = cn;
                if (atcal_switch == 0)
                {
                    return 1;
                }
                cn = 0;
                int i, j, k;
                int nn = 0;
                for (i = 0; i < cvcnt; i++)
                {
                    for (j = 0; j < bvcnt; j++)
                    {
                        if (v[i, j] > less)
                        {
                            this.cn[nn] = i;
                            this.bn[nn] = j;
                            nn++;
                        }
                    }
                }
                // The outer bounds leave room for j and k above i, so each triple is visited once
                // in list order.
                for (i = 0; i < nn - 2; i++)
                {
                    if (atcal_switch == 0)
                    {
                        return 1;
                    }
                    if (v[this.cn[i], this.bn[i]] < less)
                    {
                        continue;
                    }
                    // The message shows the pass number, the previous pass's exchange count and
                    // the 1-based position of the current first cell.
                    atcal_msg = string.Format("自動運土の計算中です [loop:{0}回] 入替:{1}-{2}\u3000\u3000\u3000", n, gn, i + 1);
                    for (j = i + 1; j < nn - 1; j++)
                    {
                        if (atcal_switch == 0)
                        {
                            return 1;
                        }
                        if (v[this.cn[i], this.bn[i]] < less)
                        {
                            break;
                        }
                        if (v[this.cn[j], this.bn[j]] < less)
                        {
                            continue;
                        }
                        for (k = j + 1; k < nn; k++)
                        {
                            if (atcal_switch == 0)
                            {
                                return 1;
                            }
                            if (v[this.cn[i], this.bn[i]] < less)
                            {
                                break;
                            }
                            if (v[this.cn[j], this.bn[j]] < less)
                            {
                                break;
                            }
                            if (v[this.cn[k], this.bn[k]] < less)
                            {
                                continue;
                            }
                            // Triples whose three cells all share a source, or all share a
                            // destination, are skipped, because rotating them only reshuffles
                            // cells among themselves.
                            if (this.cn[i] == this.cn[j] && this.cn[j] == this.cn[k])
                            {
                                continue;
                            }
                            if (this.bn[i] == this.bn[j] && this.bn[j] == this.bn[k])
                            {
                                continue;
                            }
                            // wt is the current unit cost of the three cells. wt2 is the cost
                            // after the rotation i→bn[j], j→bn[k], k→bn[i].
                            double wt = r[this.cn[i], this.bn[i]] + r[this.cn[j], this.bn[j]] + r[this.cn[k], this.bn[k]];
                            double wt2 = r[this.cn[i], this.bn[j]] + r[this.cn[j], this.bn[k]] + r[this.cn[k], this.bn[i]];
                            if (wt > wt2 + less)
                            {
                                // Example: cells (0,0)=10, (1,1)=20 and (2,2)=30 give wv=10. After
                                // the move, (0,0) is empty, (1,1)=10 and (2,2)=20, and (0,1),
                                // (1,2) and (2,0) each gain 10.
                                double wv = Math.Min(Math.Min(v[this.cn[i], this.bn[i]], v[this.cn[j], this.bn[j]]), v[this.cn[k], this.bn[k]]);
                                if (wv < less)
                                {
                                    if (v[this.cn[i], this.bn[i]] < less)
                                    {
                                        break;
                                    }
                                    if (v[this.cn[j], this.bn[j]] >= less)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                v[this.cn[i], this.bn[i]] = v[this.cn[i], this.bn[i]] - wv;
                                v[this.cn[j], this.bn[j]] = v[this.cn[j], this.bn[j]] - wv;
                                v[this.cn[k], this.bn[k]] = v[this.cn[k], this.bn[k]] - wv;
                                v[this.cn[i], this.bn[j]] = v[this.cn[i], this.bn[j]] + wv;
                                v[this.cn[j], this.bn[k]] = v[this.cn[j], this.bn[k]] + wv;
                                v[this.cn[k], this.bn[i]] = v[this.cn[k], this.bn[i]] + wv;
                                cn++;
                                // After a first-rotation move, the k loop stops if cell i or cell
                                // j was emptied. Otherwise it goes straight to the next k, and the
                                // second rotation is not tried for this k.
                                if (v[this.cn[i], this.bn[i]] < less)
                                {
                                    break;
                                }
                                if (v[this.cn[j], this.bn[j]] >= less)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // wt3 is the opposite rotation, i→bn[k], j→bn[i], k→bn[j]. It is
                            // tested only when the first rotation did not apply.
                            double wt3 = r[this.cn[i], this.bn[k]] + r[this.cn[j], this.bn[i]] + r[this.cn[k], this.bn[j]];
                            if (wt > wt3 + less)
                            {
                                double wv = Math.Min(Math.Min(v[this.cn[i], this.bn[i]], v[this.cn[j], this.bn[j]]), v[this.cn[k], this.bn[k]]);
                                if (wv < less)
                                {
                                    if (v[this.cn[i], this.bn[i]] < less)
                                    {
                                        break;
                                    }
                                    if (v[this.cn[j], this.bn[j]] >= less)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                v[this.cn[i], this.bn[i]] = v[this.cn[i], this.bn[i]] - wv;
                                v[this.cn[j], this.bn[j]] = v[this.cn[j], this.bn[j]] - wv;
                                v[this.cn[k], this.bn[k]] = v[this.cn[k], this.bn[k]] - wv;
                                v[this.cn[i], this.bn[k]] = v[this.cn[i], this.bn[k]] + wv;
                                v[this.cn[j], this.bn[i]] = v[this.cn[j], this.bn[i]] + wv;
                                v[this.cn[k], this.bn[j]] = v[this.cn[k], this.bn[j]] + wv;
                                cn++;
                                // After the second rotation, a fresh i or j is needed once either
                                // cell drops below less.
                                if (v[this.cn[i], this.bn[i]] < less || v[this.cn[j], this.bn[j]] < less)
                                {
                                    break;
                                }
                            }
                        }
                        if (v[this.cn[i], this.bn[i]] < less)
                        {
                            break;
                        }
                    }
                }
            } while (cn != 0);
            return 0;
        }
        #endregion

        #region ブロック土量の抽出
        /// <summary>
        /// Builds the block list vbv from mesh cells. When vkkg is empty the whole area is
        /// processed once with area key 0. Otherwise it runs once per distinct positive pn. Each bi
        /// by bj tile of the range becomes one block holding summed volumes and volume-weighted
        /// centroids. Returns -1 when bvsw is not 1, otherwise the number of blocks in vbv after
        /// the final conversion.
        /// </summary>
        public int bvcal()
        {
            if (vdc.bvsw != 1)
            {
                return -1;
            }
            // Clearing vbt, vat, vkt and avld along with vbv means results derived from older
            // blocks are not kept alongside the new ones.
            vbv.Clear();
            vbt.Clear();
            vat.Clear();
            vkt.Clear();
            avld.Clear();
            MessageText("ブロック土量の計算中です");
            int i, j, k;
            int st, ed;
            int iS, jS, iE, jE;
            bvdata bv = new bvdata();
            mvdata mv;
            int cnt;

            // The st=-1 and ed=0 pair makes the area loop run exactly once, with n=-1, when there
            // are no vkkg entries.
            if (vkkg.Count == 0)
            {
                st = -1;
                ed = 0;
            }
            else
            {
                st = 0;
                ed = vkkg.Count;
            }
            for (int n = st; n < ed; n++)
            {
                // Entries with pn 0 or below produce no blocks.
                if (n >= 0 && vkkg[n].pn <= 0)
                {
                    continue;
                }
                if (n >= 0 && vkkg[n].pn > 0)
                {   // 既に配置したブロック格子は除外する
                    var buf = vkkg[n].pn;
                    // Linear scan of earlier entries. A pn that already appeared is skipped, so
                    // repeated pn values yield one set of blocks.
                    for (i = st; i < n; i++)
                    {
                        if (buf == vkkg[i].pn)
                        {
                            break;
                        }
                    }
                    // もしそのブロックが処理済みならスキップ
                    if (i < n)
                    {
                        continue;
                    }
                }
                // k_for_area is 0 for the whole-area pass and the entry's pn otherwise. It selects
                // which cells find_mv returns.
                int k_for_area = (n < 0) ? 0 : vkkg[n].pn;
                // When bsw is 0, the fixed vdz range is used. Otherwise the range comes from
                // area_mv, and an area it rejects is skipped.
                if (vdz.bsw == 0)
                {
                    iS = vdz.bis; jS = vdz.bjs;
                    iE = vdz.bie; jE = vdz.bje;
                }
                else
                {
                    if (!this.area_mv(k_for_area, out iE, out iS, out jE, out jS))
                    {
                        continue;
                    }

                    int iS1, jS1;

                    // Snaps the start down onto the grid that begins at bis/bjs with step bi/bj.
                    // Integer division truncates toward zero, so a start below the origin comes
                    // out too high. Example: bis=1, bi=5, iS=13 gives 11. iS=-2 gives 1, which is
                    // corrected to -4 below.
                    iS1 = ((iS - vdz.bis) / vdz.bi) * vdz.bi + vdz.bis; jS1 = ((jS - vdz.bjs) / vdz.bj) * vdz.bj + vdz.bjs;
                    if (iS1 > iS) iS1 -= vdz.bi;
                    if (jS1 > jS) jS1 -= vdz.bj;

                    iS = iS1; jS = jS1;
                    // Unless the fixed range is a single cell, the area range is widened to cover
                    // it.
                    if (vdz.bis != vdz.bie || vdz.bjs != vdz.bje)
                    {
                        if (iS > vdz.bis) iS = vdz.bis;
                        if (jS > vdz.bjs) jS = vdz.bjs;
                        if (iE < vdz.bie) iE = vdz.bie;
                        if (jE < vdz.bje) jE = vdz.bje;
                    }
                }
                // cnt numbers tiles within this area and is incremented before the empty check.
                // Block numbers can therefore have gaps where tiles held no cells.
                cnt = 0;
                for (i = iS; i < iE + 1; i += vdz.bi)
                {
                    int iE1 = (i + vdz.bi - 1);
                    for (j = jS; j < jE + 1; j += vdz.bj)
                    {
                        int jE1 = (j + vdz.bj - 1);
                        // Each tile spans bi rows and bj columns, and its end is inclusive. With
                        // bi=5, a tile starting at 11 ends at 15.
                        cnt++;

                        bv.no = cnt;
                        bv.iS = i; bv.jS = j;
                        bv.iE = iE1; bv.jE = jE1;
                        bv.k = 0;
                        bv.vc = 0;
                        bv.xc = 0;
                        bv.yc = 0;
                        bv.zc = 0;
                        bv.vb = 0;
                        bv.xb = 0;
                        bv.yb = 0;
                        bv.zb = 0;
                        bv.aa = 0;

                        for (k = 0; k < DSO; k++)
                        {
                            bv.v[k] = 0;
                        }
                        // bw counts the cells that were found. A tile with none is dropped without
                        // being stored.
                        int bw = 0;
                        for (int wi = i; wi < iE1 + 1; wi++)
                        {
                            for (int wj = j; wj < jE1 + 1; wj++)
                            {
                                int wn;
                                // A negative index from find_mv means no cell at that position for
                                // this area.
                                if (n >= 0)
                                {
                                    wn = find_mv(wi, wj, k_for_area);
                                }
                                else
                                {
                                    wn = find_mv(wi, wj, 0);
                                }
                                if (wn < 0)
                                {
                                    continue;
                                }
                                // mtsw chooses between the vmv2 and vmv cell sets, addressed
                                // through vmvc. The same flag later picks bv_ktoj or bv_jtok.
                                if (vdc.mtsw == 1)
                                {
                                    mv = new mvdata(vmv2[vmvc[wn]]);
                                }
                                else
                                {
                                    mv = new mvdata(vmv[vmvc[wn]]);
                                }
                                bw++;
                                for (k = 0; k < DSO; k++)
                                {
                                    bv.v[k] += mv.v[k];
                                }
                                bv.aa += mv.aa;
                                // Coordinates are weighted by the cell's index 15 volume for the c
                                // point and index 19 volume for the b point. They are divided by
                                // the block totals below.
                                bv.xc += mv.xc * mv.v[15];
                                bv.yc += mv.yc * mv.v[15];
                                bv.zc += mv.zc * mv.v[15];
                                bv.xb += mv.xb * mv.v[19];
                                bv.yb += mv.yb * mv.v[19];
                                bv.zb += mv.zb * mv.v[19];
                            }
                        }
                        // Empty tiles are skipped before any division.
                        if (bw == 0)
                        {
                            continue;
                        }
                        // Weighted centroid example: cells with v[15] 100 at xc 10 and 300 at xc
                        // 20 give (1000+6000)/400 = 17.5. A zero total sets the point to 0 rather
                        // than dividing.
                        if (bv.v[15] > 0)
                        {
                            bv.xc = bv.xc / bv.v[15];
                            bv.yc = bv.yc / bv.v[15];
                            bv.zc = bv.zc / bv.v[15];
                        }
                        else
                        {
                            bv.xc = 0;
                            bv.yc = 0;
                            bv.zc = 0;
                        }
                        if (bv.v[19] > 0)
                        {
                            bv.xb = bv.xb / bv.v[19];
                            bv.yb = bv.yb / bv.v[19];
                            bv.zb = bv.zb / bv.v[19];
                        }
                        else
                        {
                            bv.xb = 0;
                            bv.yb = 0;
                            bv.zb = 0;
                        }
                        if (n < 0)
                        {
                            bv.k = 0;
                        }
                        else
                        {
                            bv.k = vkkg[n].pn;
                        }

                        // Horizontal coordinates go through marume with 4, elevations with 0 and
                        // area with 1. This matches the digits btcal applies to block transport
                        // records.
                        bv.xc = marume(bv.xc, 4);
                        bv.yc = marume(bv.yc, 4);
                        bv.zc = marume(bv.zc, 0);
                        bv.xb = marume(bv.xb, 4);
                        bv.yb = marume(bv.yb, 4);
                        bv.zb = marume(bv.zb, 0);
                        bv.aa = marume(bv.aa, 1);
                        bv.vc = bv.v[15];
                        bv.vb = bv.v[19];
                        put_bv(-1, bv);
                    }
                }
            }
            if (vdc.mtsw == 1)
            {
                bv_ktoj();
            }
            else
            {
                bv_jtok();
            }
            MessageText("");
            // The count is read after the conversion step, so it is whatever that step leaves in
            // vbv.
            return (vbv.Count);
        }
        #endregion
        #region ブロック間の運土量
        /// <summary>
        /// Settles volume inside each block. For every block it calls bt_trans on a copy of
        /// vbv1[i]. On success it stores the rounded transport record with put_bt and writes the
        /// reduced block into vbv2[i] and vbv3[i]. Otherwise both receive an unchanged copy of
        /// vbv1[i]. Returns -1 when disabled or with no blocks, otherwise the number of records in
        /// vbt. vbv1, vbv2 and vbv3 must hold at least vbv.Count entries.
        /// </summary>
        private int btcal()
        {
            // This check returns before anything is cleared. The btsw and empty checks below
            // return after vbt, vat and avld have been emptied.
            if (vdc.bvsw != 1)
            {
                return -1;
            }
            vbt.Clear();
            vat.Clear();
            avld.Clear();
            if (vdc.btsw != 1)
            {
                return -1;
            } if (vbv.Count == 0)
            {
                return (-1);
            }
            int i;
            bvdata bv;
            btdata vt = new btdata();
            vt.no = 0;
            vt.iS = 0; vt.jS = 0;
            vt.iE = 0; vt.jE = 0;
            vt.k = 0;
            vt.xc = 0;
            vt.yc = 0;
            vt.zc = 0;
            vt.xb = 0;
            vt.yb = 0;
            vt.zb = 0;
            vt.vt = 0;
            vt.wt = 0;
            vt.lt = 0;
            vt.rt = 0;
            for (i = 0; i < DSO; i++)
            {
                vt.v[i] = 0;
            }
            for (i = 0; i < DSO; i++)
            {
                vt.w[i] = 0;
            }
            MessageText("ブロック内運土の計算中です");
            for (i = 0; i < vbv.Count; i++)
            {
                bv = new bvdata(vbv1[i]);
                // bt_trans receives a copy, so vbv1[i] itself keeps its original volumes.
                if (bt_trans(ref bv, out vt) == 0)
                {
                    vt.k = bv.k;
                    vt.xc = marume(vt.xc, 4);
                    vt.yc = marume(vt.yc, 4);
                    vt.zc = marume(vt.zc, 0);
                    vt.xb = marume(vt.xb, 4);
                    vt.yb = marume(vt.yb, 4);
                    vt.zb = marume(vt.zb, 0);
                    vt.wt = marume(vt.wt, 5);
                    vt.lt = marume(vt.lt, 3);
                    vt.rt = marume(vt.rt, 6);
                    put_bt(-1, vt);
                    // Two separate copies are stored, so later changes to vbv2 do not alter vbv3.
                    vbv2[i] = new bvdata(bv);
                    vbv3[i] = new bvdata(bv);
                }
                else
                {
                    vbv2[i] = new bvdata(vbv1[i]);
                    vbv3[i] = new bvdata(vbv1[i]);
                }
            }
            MessageText("");
            return (vbt.Count);
        }
        /// <summary>
        /// Matches the block's index 15 volume against its index 19 volume and moves the smaller
        /// total. The amount is split over categories 1–13 on one side and 16–18 on the other in
        /// proportion to each category's share. It subtracts what moves from vb and records the
        /// moved volumes, distance, slope and volume×distance in vt. Returns -1, with vt empty,
        /// when either total is 0.
        /// </summary>
        private int bt_trans(ref bvdata vb, out btdata vt)
        {
            vt = new btdata();
            if (vb.v[15] == 0)
            {
                return -1;
            }
            if (vb.v[19] == 0)
            {
                return -1;
            }

            int i;
            double wt, zt, qt;
            // The moved amount is the smaller total. For example, 60 and 100 give 60. zt and qt
            // track what is still to be taken from each side.
            if (vb.v[15] <= vb.v[19])
            {
                wt = vb.v[15];
            }
            else
            {
                wt = vb.v[19];
            }
            zt = wt;
            qt = wt;
            // The distance is horizontal only, between the c and b centroids. Elevation enters
            // only through the slope.
            double lt = Math.Sqrt((vb.xc - vb.xb) * (vb.xc - vb.xb) + (vb.yc - vb.yb) * (vb.yc - vb.yb));
            vt.no = vb.no;
            vt.iS = vb.iS; vt.jS = vb.jS;
            vt.iE = vb.iE; vt.jE = vb.jE;
            vt.xc = vb.xc;
            vt.yc = vb.yc;
            vt.zc = vb.zc;
            vt.xb = vb.xb;
            vt.yb = vb.yb;
            vt.zb = vb.zb;
            vt.lt = lt;
            // Slope uses the same two conventions as dist_hosei: degrees when ktsw is 1, percent
            // grade otherwise, and 0 at zero distance.
            if (lt < 0.0000001)
            {
                vt.rt = 0;
            }
            else
            {
                if (vdc.ktsw == 1)
                {
                                      double za = vt.zb - vt.zc;
                 double xy = lt;
                double A;
                if (Math.Abs(za) < 0.000001 && Math.Abs(xy) < 0.000001)
                {
                    A = 0;
                }
                else
                {
                    A = Math.Atan2(za, xy);
                }
                vt.rt = (A) * 180.0 / PAI;
                }
                else
                {
                    vt.rt = ((vt.zb - vt.zc) / lt) * 100;
                }
            }
            for (i = 0; i < 20; i++)
            {
                vt.v[i] = 0;
            }
            for (i = 0; i < 20; i++)
            {
                vt.w[i] = 0;
            }
            // Proportional split that absorbs rounding. Each step shrinks both the remaining
            // amount and the remaining total, so the last category takes whatever is left.
            // Example: zt=60, v1=30, v2=70, v15=100 gives 18, then 42*70/70=42, totalling 60.
            for (i = 1; i < 14; i++)
            {
                if (zt < 0.0000001 || vb.v[15] <= 0)
                {
                    break;
                }
                wt = marume(zt * vb.v[i] / vb.v[15], 2);
                // v[15] becomes the total of the categories not yet processed, which is the
                // denominator the next share needs.
                vb.v[15] -= vb.v[i];
                vb.v[i] -= wt;
                zt -= wt;
                vt.v[i] = wt;
                vt.w[i] = marume(vt.v[i] * vt.lt, 5);
            }
            // The same split is applied to categories 16–18 against the index 19 total.
            for (i = 16; i < 19; i++)
            {
                if (qt < 0.0000001 || vb.v[19] <= 0)
                {
                    break;
                }
                wt = marume(qt * vb.v[i] / vb.v[19], 2);
                vb.v[19] -= vb.v[i];
                vb.v[i] -= wt;
                qt -= wt;
                vt.v[i] = wt;
                vt.w[i] = marume(vt.v[i] * vt.lt, 5);
            }
            // The block totals are rebuilt from what remains in categories 1–13 and 16–18 only.
            // The loops above left v[15] and v[19] holding partial values.
            vb.v[15] = 0;
            vb.v[19] = 0;
            for (i = 1; i < 14; i++)
            {
                vb.v[15] += vb.v[i];
            }
            for (i = 16; i < 19; i++)
            {
                vb.v[19] += vb.v[i];
            }
            vb.vc = vb.v[15];
            vb.vb = vb.v[19];

            // The record's totals are summed the same way. vt.vt is the moved amount on the index
            // 15 side.
            vt.v[15] = 0;
            vt.v[19] = 0;
            for (i = 1; i < 14; i++)
            {
                vt.v[15] += vt.v[i];
            }
            for (i = 16; i < 19; i++)
            {
                vt.v[19] += vt.v[i];
            }
            vt.vt = vt.v[15];
            // w holds volume times distance per category. wt is their sum on the index 15 side.
            vt.w[15] = 0;
            vt.w[19] = 0;
            for (i = 1; i < 14; i++)
            {
                vt.w[15] += vt.w[i];
            }
            for (i = 16; i < 19; i++)
            {
                vt.w[19] += vt.w[i];
            }
            vt.wt = vt.w[15];
            return 0;
        }
        #endregion
   }
}
