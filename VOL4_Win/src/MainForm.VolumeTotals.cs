/*
 * Sums per-cell earthwork volumes over a grid rectangle and splits each cell's volume into a part
 * balanced inside the cell, and also builds text fragments for printed and spreadsheet output.
 * kouku_cal and keikak_cal get scan bounds from area_kh and may narrow them to the polygon held in
 * gai. They call one of vcal1 to vcal4 per cell, chosen by vdc.calsw, and accumulate the volumes
 * three ways: raw, scaled by vds.rit1, and scaled by vds.rit2. mtcal copies each entry of vmv1,
 * passes it to mt_trans to take out the smaller of its v[15] and v[19] totals, adds the moved part
 * through put_mt and stores the remainder in vmv2. All of these share state through MainForm
 * members such as vdc, vds, gai, vkkg and the vmv, vmt and vbv lists.
 */
using System;
using System.Windows.Forms;
using System.IO.Compression;

namespace VOL4_Win
{
    /// <summary>
    /// 運土計算
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Display, mouse and zoom state; as static fields, one copy is shared by every MainForm
        /// instance and keeps its value when a form is closed and created again.
        /// </summary>
        public static DispColor dClr = new DispColor();
        public static layer_number lNum = new layer_number();
        public static int OnMouseSW = -1;
        public static int OnMouseXX = 0;
        public static int OnMouseYY = 0;
        public static int OnMouseMv = -1;
        public static double pop_bxx = 0.0;
        public static double pop_byy = 0.0;
        public static int img_st = 0;
        public static int il_x = 0;
        public static int il_y = 0;
        public static int im_x = 0;
        public static int im_y = 0;
        public static int hzm_x1 = 0;
        public static int hzm_y1 = 0;
        public static int hzm_x2 = 0;
        public static int hzm_y2 = 0;
        public static double wl_x = 0.0;
        public static double wl_y = 0.0;
        public static int zoom_sw = 0;
        public static int img_st2 = 0;
        public static int zoom_x1 = 0;
        public static int zoom_y1 = 0;
        public static int zoom_x2 = 0;
        public static int zoom_y2 = 0;
        public static double edt_hk = 0.0;
        public static double dvc = 0.0;
        public static double dxc = 0.0;
        public static double dyc = 0.0;
        public static double dvb = 0.0;
        public static double dxb = 0.0;
        public static double dyb = 0.0;
        public static int wclose_sw = 0;

        // ここからメインコード
        private int kh_check(ref khdata vh)
        {
            int j;

            // kh_check edits the height record in place. Walking down from 11 to 2 means h[j+1] is
            // already settled when h[j] copies it, so a run of unused layers all take the height
            // of the nearest used layer below them. If layer 11 is unused it becomes -9999. For
            // example, with usw[11]=0 and usw[10]=0, both h[11] and h[10] end up at -9999.
            for (j = 11; j > 1; j--)
            {
                if (vds.usw[j] != 1)
                {
                    if (j == 11)
                    {
                        vh.h[11] = -9999.0;
                    }
                    else
                    {
                        vh.h[j] = vh.h[j + 1];
                    }
                }
            }
            // Entries 12, 13, 16 and 17 are separate from the 1..11 chain and are simply zeroed
            // when unused.
            if (vds.usw[12] == 0) vh.h[12] = 0.0;
            if (vds.usw[13] == 0) vh.h[13] = 0.0;
            if (vds.usw[16] == 0) vh.h[16] = 0.0;
            if (vds.usw[17] == 0) vh.h[17] = 0.0;
            // These three switches compare h[0] with h[1]: with atinka or ftinka set, h[17] or
            // h[16] is dropped when h[0] is below h[1]; with hyodo set, h[12] is dropped when h[0]
            // is above h[1].
            if (vdc.atinka == 1)
            {
                if (vh.h[0] < vh.h[1]) vh.h[17] = 0.0;
            }
            if (vdc.ftinka == 1)
            {
                if (vh.h[0] < vh.h[1]) vh.h[16] = 0.0;
            }
            if (vdc.hyodo == 1)
            {
                if (vh.h[0] > vh.h[1]) vh.h[12] = 0.0;
            }
            // With ftsw 2 the h[16] thickness is taken off h[1] and then zeroed, so it is carried
            // by layer 1 instead of being counted as a separate entry.
            if (vdc.ftsw == 2 && vds.usw[16] == 1)
            { // 打設/埋戻厚計算指定
                vh.h[1] -= vh.h[16];
                vh.h[16] = 0.0;
            }
            // A height of almost zero that lies below the next layer is raised to that layer's
            // height. ZeroErr is only set when it is still 0, so an earlier nonzero value is kept.
            for (j = 10; j > 1; j--)
            {
                if (System.Math.Abs(vh.h[j]) < 0.00001 && vh.h[j] < vh.h[j + 1])
                {
                    if (ZeroErr == 0) ZeroErr = 1;
                    vh.h[j] = vh.h[j + 1];
                }
            }
            // Ascending order makes each clamp carry forward, leaving h[1] >= h[2] >= ... >=
            // h[11]. Example: h1=5, h2=6, h3=7 gives h2=5, after which h3 > h2 also gives h3=5,
            // and RevErr is set once.
            for (j = 2; j < 12; j++)
            {
                if (vh.h[j] > vh.h[j - 1])
                {
                    if (RevErr == 0) RevErr = 1;

                    vh.h[j] = vh.h[j - 1];
                }
            }
            // Negative values in 12, 13, 16 and 17 become 0. Then h[12] is capped at h[1]-h[2],
            // which cannot be negative after the clamp above; e.g. h1=5, h2=4.5, h12=0.8 gives
            // h12=0.5.
            if (vh.h[12] < 0.0) vh.h[12] = 0.0;
            if (vh.h[13] < 0.0) vh.h[13] = 0.0;
            if (vh.h[16] < 0.0) vh.h[16] = 0.0;
            if (vh.h[17] < 0.0) vh.h[17] = 0.0;
            // ＨＭＣＬに合わせる
            if (vh.h[12] > (vh.h[1] - vh.h[2]))
                vh.h[12] = vh.h[1] - vh.h[2];

            // Always returns 0; the result is the edited vh.
            return 0;
        }
        /// <summary>
        /// Totals volumes over either the whole area_kh rectangle or each vkkg entry whose pn
        /// equals vdsp.kno. It returns raw sums of v[15] and v[19] (csum1, bsum1), the same sums
        /// after scaling by vds.rit1 (csum2, bsum2) and by vds.rit2 (csum3, bsum3), and the sum of
        /// marume(aa, 1) in asum. Each out value starts at 0, so an empty scan returns zeros.
        /// </summary>
        public void kouku_cal
            (out double csum1, out double bsum1, out double csum2, out double bsum2,
            out double csum3, out double bsum3, out double asum)
        {
            mvdata vd = new mvdata();
            int minx, miny, maxx, maxy, minxx, minyy, maxxx, maxyy;

            vd.i = 0;
            vd.j = 0;
            vd.k = 0;
            vd.vc = 0.0;
            vd.xc = 0.0;
            vd.yc = 0.0;
            vd.zc = 0.0;

            vd.vb = 0.0;
            vd.xb = 0.0;
            vd.yb = 0.0;
            vd.zb = 0.0;
            vd.aa = 0.0;
            for (int j = 0; j < DSO; j++) vd.v[j] = 0.0;
            // area_kh hands back its bounds in the order max x, min x, max y, min y.
            area_kh(out maxx, out minx, out maxy, out miny);
            csum1 = 0.0;
            bsum1 = 0.0;
            csum2 = 0.0;
            bsum2 = 0.0;
            csum3 = 0.0;
            bsum3 = 0.0;
            asum = 0.0;

            int i, c, iend;

            // With no vkkg entries the loop runs exactly once with i = -1, which is the plain
            // whole-area pass; otherwise there is one pass per entry and no whole-area pass.
            if (vkkg.Count == 0)
            {
                i = -1;
                iend = 0;
            }
            else
            {
                i = 0;
                iend = vkkg.Count;
            }
            for (; i < iend; i++)
            {
                // 矩形抽出範囲初期値セット
                minxx = minx;
                // The rectangle is reset from the area_kh bounds on every pass, so narrowing done
                // for one entry does not carry over to the next.
                maxxx = maxx;
                minyy = miny;
                maxyy = maxy;

                if (i >= 0)
                {   // 領域計算
                    // 計画打点の引抜
                    if (vkkg[i].pn > 0 && vkkg[i].pn == vdsp.kno)
                    {
                        c = vkkg[i].pn;
                        double px, py, ms, mx;
                        // get_blk is given the entry's point; a result below 3 skips the entry.
                        // The bounding box below is read from gai, so get_blk is expected to fill
                        // it.
                        if (get_blk(vkkg[i].px, vkkg[i].py) < 3)
                        {
                            continue;
                        }
                        // 領域ポリゴンの外周座標をセットする
                        px = -9999999;
                        py = -9999999;
                        ms = 9999999;
                        mx = 9999999;
                        // The ±9999999 starting values let the first vertex set all four extremes;
                        // px and py collect the maxima, mx and ms the minima, in x/y coordinates.
                        for (int j = 0; j < gai.Count; j++)
                        {
                            if (px < gai[j].px) px = gai[j].px;
                            if (py < gai[j].py) py = gai[j].py;
                            if (ms > gai[j].py) ms = gai[j].py;
                            if (mx > gai[j].px) mx = gai[j].px;
                        }
                        // Both corners are converted with xy_to_ms. The code then compares them
                        // instead of assuming which converted value is larger.
                        xy_to_ms(px, py, out px, out py);
                        xy_to_ms(mx, ms, out mx, out ms);
                        if (px > mx)
                        {
                            // The limits only ever shrink, to the polygon box plus a margin of 1.
                            // For example, with maxxx=100 and a converted corner of 42.7, the
                            // limit becomes 43; if the polygon reaches past 100, the limit stays
                            // at 100.
                            if (maxxx > (int)px + 1) maxxx = (int)px + 1;
                            if (minxx < (int)mx - 1) minxx = (int)mx - 1;
                        }
                        else
                        {
                            if (maxxx > (int)mx + 1) maxxx = (int)mx + 1;
                            if (minxx < (int)px - 1) minxx = (int)px - 1;
                        }
                        if (py > ms)
                        {
                            if (maxyy > (int)py + 1) maxyy = (int)py + 1;
                            if (minyy < (int)ms - 1) minyy = (int)ms - 1;
                        }
                        else
                        {
                            if (maxyy > (int)ms + 1) maxyy = (int)ms + 1;
                            if (minyy < (int)py - 1) minyy = (int)py - 1;
                        }
                    }
                    else
                    {
                        // pn != kno
                        continue;
                    }

                }
                else
                {   // 通常領域
                    // 任意領域ポリゴンの引抜
                    gai.Clear();
                    // In the whole-area pass the polygon list is emptied and -1 is handed to the
                    // vcal routine as the region number.
                    c = i;
                }
                // The scan runs from one below the minimum to the maximum inclusive, and each step
                // covers the unit cell (ix, iy)-(ix+1, iy+1).
                for (int ix = minxx - 1; ix < maxxx + 1; ix++)
                {
                    for (int iy = minyy - 1; iy < maxyy + 1; iy++)
                    {
                        // vdc.calsw picks the cell routine; a negative result skips the cell, and
                        // any other result leaves the cell's values in vd.
                        if (vdc.calsw == 1)
                        {
                            if (vcal1(ix, iy, c, out vd) >= 0)
                            {
                                // 打点に対して結果が返ったもの
                            }
                            else continue;
                        }
                        else if (vdc.calsw == 2)
                        {
                            if (vcal2(ix, iy, ix + 1, iy + 1, c, out vd) >= 0)
                            {
                                // 打点に対して結果が返ったもの
                            }
                            else continue;
                        }
                        else if (vdc.calsw == 3)
                        {
                            if (vcal3(ix, iy, ix + 1, iy + 1, c, out vd) >= 0)
                            {
                                // 打点に対して結果が返ったもの
                            }
                            else continue;
                        }
                        if (vdc.calsw == 4)
                        {
                            if (vcal4(ix, iy, ix + 1, iy + 1, c, out vd) >= 0)
                            {
                                // 打点に対して結果が返ったもの
                            }
                            else continue;
                        }
                        // In the whole-area pass, a cell counts only if it has a positive v[15] or
                        // v[19]. Inside a region every returned cell counts, even one with zero
                        // volume, so its aa still adds to asum.
                        if ((vd.v[15] > 0.0 || vd.v[19] > 0.0) || i >= 0)
                        {
                            // With hdsw 2 the v[12] volume is moved into v[1]; with hdsw 3 it is
                            // dropped. This only happens when layer 12 is in use.
                            if (vdc.hdsw == 2 && vds.usw[12] == 1)
                            { // 埋戻断面を計算する
                                vd.v[1] += vd.v[12];
                                vd.v[12] = 0.0;
                            }
                            else
                            if (vdc.hdsw == 3 && vds.usw[12] == 1)
                            { // 埋戻表土リスト計算を行う 打設
                                vd.v[12] = 0.0;
                            }
                            vd.v[15] = 0.0;
                            vd.v[19] = 0.0;
                            // The totals are rebuilt after that change: v[15] is the sum of
                            // indices 1..14 and v[19] the sum of 16..18.
                            for (int k = 1; k < 15; k++)
                            {
                                vd.v[15] += vd.v[k];
                            }
                            for (int k = 16; k < 19; k++)
                            {
                                vd.v[19] += vd.v[k];
                            }
                            asum = asum + marume(vd.aa, 1);
                            csum1 = csum1 + vd.v[15];
                            bsum1 = bsum1 + vd.v[19];

                            // Each index is scaled and passed through marume(..., 2) before
                            // summing, so csum2 is a sum of per-index marume results. Example:
                            // v[1]=2.345 with rit1[1]=1.2 gives marume(2.814, 2).
                            double[] vrit = new double[20];
                            for (int k = 0; k < 20; k++) vrit[k] = marume((vd.v[k] * vds.rit1[k]), 2);
                            vrit[15] = 0.0;
                            vrit[19] = 0.0;
                            for (int k = 1; k < 15; k++) vrit[15] += vrit[k];
                            for (int k = 16; k < 19; k++) vrit[19] += vrit[k];
                            csum2 = csum2 + vrit[15];
                            bsum2 = bsum2 + vrit[19];

                            // The same rebuild is repeated with the rit2 factors for the third
                            // pair of totals. The vrit array is reused, and entries 15 and 19 are
                            // zeroed again before summing.
                            for (int k = 0; k < 20; k++) vrit[k] = marume((vd.v[k] * vds.rit2[k]), 2);
                            vrit[15] = 0.0;
                            vrit[19] = 0.0;
                            for (int k = 1; k < 15; k++) vrit[15] += vrit[k];
                            for (int k = 16; k < 19; k++) vrit[19] += vrit[k];
                            csum3 = csum3 + vrit[15];
                            bsum3 = bsum3 + vrit[19];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same accumulation as kouku_cal, but for the single region that get_kek finds at the
        /// point (xx, yy). That region is passed to the vcal routine as number 1.
        /// </summary>
        public void keikak_cal
            (double xx, double yy,
            out double csum1, out double bsum1, out double csum2, out double bsum2,
            out double csum3, out double bsum3, out double asum)
        {
            mvdata vd = new mvdata();
            int minx, miny, maxx, maxy;
            csum1 = 0.0;
            bsum1 = 0.0;
            csum2 = 0.0;
            bsum2 = 0.0;
            csum3 = 0.0;
            bsum3 = 0.0;
            asum = 0.0;

            vd.i = 0;
            vd.j = 0;
            vd.k = 0;
            vd.vc = 0.0;
            vd.xc = 0.0;
            vd.yc = 0.0;
            vd.zc = 0.0;

            vd.vb = 0.0;
            vd.xb = 0.0;
            vd.yb = 0.0;
            vd.zb = 0.0;
            vd.aa = 0.0;
            for (int j = 0; j < DSO; j++) vd.v[j] = 0.0;
            area_kh(out maxx, out minx, out maxy, out miny);
            // A get_kek result below 3 returns at once with every total still 0.
            if (get_kek(xx, yy) < 3)
            {
                return;
            }
            double px, py, ms, mx;
            px = -9999999;
            py = -9999999;
            ms = 9999999;
            mx = 9999999;
            // Same bounding-box narrowing as in kouku_cal: the area_kh limits can only shrink, to
            // the gai polygon box plus a margin of 1.
            for (int j = 0; j < gai.Count; j++)
            {
                if (px < gai[j].px) px = gai[j].px;
                if (py < gai[j].py) py = gai[j].py;
                if (ms > gai[j].py) ms = gai[j].py;
                if (mx > gai[j].px) mx = gai[j].px;
            }
            xy_to_ms(px, py, out px, out py);
            xy_to_ms(mx, ms, out mx, out ms);
            if (px > mx)
            {
                if (maxx > (int)px + 1) maxx = (int)px + 1;
                if (minx < (int)mx - 1) minx = (int)mx - 1;
            }
            else
            {
                if (maxx > (int)mx + 1) maxx = (int)mx + 1;
                if (minx < (int)px - 1) minx = (int)px - 1;
            }
            if (py > ms)
            {
                if (maxy > (int)py + 1) maxy = (int)py + 1;
                if (miny < (int)ms - 1) miny = (int)ms - 1;
            }
            else
            {
                if (maxy > (int)ms + 1) maxy = (int)ms + 1;
                if (miny < (int)py - 1) miny = (int)py - 1;
            }

            // The scan runs from one below the minimum to the maximum inclusive, over unit cells.
            for (int ix = minx - 1; ix < maxx + 1; ix++)
            {
                for (int iy = miny - 1; iy < maxy + 1; iy++)
                {
                    if (vdc.calsw == 1)
                    {
                        if (vcal1(ix, iy, 1, out vd) >= 0)
                        {
                            // 打点に対して結果が返ったもの
                        }
                        else continue;
                    }
                    else if (vdc.calsw == 2)
                    {
                        if (vcal2(ix, iy, ix + 1, iy + 1, 1, out vd) >= 0)
                        {
                            // 打点に対して結果が返ったもの
                        }
                        else continue;
                    }
                    else if (vdc.calsw == 3)
                    {
                        if (vcal3(ix, iy, ix + 1, iy + 1, 1, out vd) >= 0)
                        {
                            // 打点に対して結果が返ったもの
                        }
                        else continue;
                    }
                    if (vdc.calsw == 4)
                    {
                        if (vcal4(ix, iy, ix + 1, iy + 1, 1, out vd) >= 0)
                        {
                            // 打点に対して結果が返ったもの
                        }
                        else continue;
                    }
                    // When vkkg has any entries, every returned cell is counted regardless of its
                    // volume; otherwise only cells with a positive v[15] or v[19] are counted.
                    if ((vd.v[15] > 0.0 || vd.v[19] > 0.0) || vkkg.Count > 0)
                    {
                        if (vdc.hdsw == 2 && vds.usw[12] == 1)
                        { // 埋戻断面を計算する
                            vd.v[1] += vd.v[12];
                            vd.v[12] = 0.0;
                        }
                        else
                        if (vdc.hdsw == 3 && vds.usw[12] == 1)
                        { // 埋戻表土リスト計算を行う 打設
                            vd.v[12] = 0.0;
                        }
                        vd.v[15] = 0.0;
                        vd.v[19] = 0.0;
                        for (int k = 1; k < 15; k++)
                        {
                            vd.v[15] += vd.v[k];
                        }
                        for (int k = 16; k < 19; k++)
                        {
                            vd.v[19] += vd.v[k];
                        }
                        asum = asum + marume(vd.aa, 1);
                        csum1 = csum1 + vd.v[15];
                        bsum1 = bsum1 + vd.v[19];

                        double[] vrit = new double[20];
                        for (int k = 0; k < 20; k++) vrit[k] = marume((vd.v[k] * vds.rit1[k]), 2);
                        vrit[15] = 0.0;
                        vrit[19] = 0.0;
                        for (int k = 1; k < 15; k++) vrit[15] += vrit[k];
                        for (int k = 16; k < 19; k++) vrit[19] += vrit[k];
                        csum2 = csum2 + vrit[15];
                        bsum2 = bsum2 + vrit[19];

                        for (int k = 0; k < 20; k++) vrit[k] = marume((vd.v[k] * vds.rit2[k]), 2);
                        vrit[15] = 0.0;
                        vrit[19] = 0.0;
                        for (int k = 1; k < 15; k++) vrit[15] += vrit[k];
                        for (int k = 16; k < 19; k++) vrit[19] += vrit[k];
                        csum3 = csum3 + vrit[15];
                        bsum3 = bsum3 + vrit[19];
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds vmt from the cell list. It returns -1 when vdc.mvsw or vdc.mtsw is not 1, or
        /// when area_mv fails; otherwise it returns vmt.Count.
        /// </summary>
        private int mtcal()
        {
            int m1, m, my1, my;
            mvdata vb = new mvdata();
            mtdata vt = new mtdata();

            if (vdc.mvsw != 1)
            {
                return -1;
            }
            vt.i = 0;	// 追加スイッチ
            vt.j = 0;
            vt.k = 0;	// 刃先幅員
            vt.xc = 0.0;
            vt.yc = 0.0;
            vt.zc = 0.0;
            vt.xb = 0.0;
            vt.yb = 0.0;
            vt.zb = 0.0;
            vt.vt = 0.0;
            vt.wt = 0.0;
            vt.lt = 0.0;
            vt.rt = 0.0;

            for (m1 = 0; m1 < DSO; m1++) vt.v[m1] = 0.0;
            for (m1 = 0; m1 < DSO; m1++) vt.w[m1] = 0.0;
            // vmt, and the bind lists when vdc.bvsw is 1, are cleared before the mtsw and area_mv
            // checks. A later -1 return therefore still leaves them empty.
            vmt.Clear(); // 運土ポリゴンリストをクリアする
            if (vdc.bvsw == 1)
            {
                vbv.Clear(); // Bind計算しているときはクリアする
                vbv1.Clear();
                vbv2.Clear();
                vbv3.Clear();
                vbt.Clear(); // BindTのリストもクリアする。
                vat.Clear(); // BindAのリストもクリアする
                avld.Clear();
            }
            if (vdc.mtsw != 1)
            {
                return -1;
            }
            // Only the success of area_mv is used; the bounds it writes into m1, m, my1 and my are
            // discarded, and m1 is then reused as the loop counter.
            if (area_mv(-1, out m1, out m, out my1, out my) == false)
            { /* 矩形指定 */
                return -1;
            }
            MessageText("メッシュ内運土の計算中です");
            // The loop is bounded by vmv.Count but reads vmv1 and writes vmv2 at the same index,
            // so both lists must hold at least that many entries.
            for (m1 = 0; m1 < vmv.Count; m1++)
            {
                // A copy of the vmv1 entry is made, so mt_trans can reduce the copy without
                // changing vmv1.
                vb = new mvdata(vmv1[m1]);
                if (mt_trans(ref vb, out vt) == 0)
                {
                    vt.k = vb.k;
                    // Fields get fixed marume digit counts before storage: 4 for x and y, 0 for z,
                    // 5 for wt, 3 for lt and 6 for rt.
                    vt.xc = marume(vt.xc, 4);
                    vt.yc = marume(vt.yc, 4);
                    vt.zc = marume(vt.zc, 0);
                    vt.xb = marume(vt.xb, 4);
                    vt.yb = marume(vt.yb, 4);
                    vt.zb = marume(vt.zb, 0);
                    vt.wt = marume(vt.wt, 5);
                    vt.lt = marume(vt.lt, 3);
                    vt.rt = marume(vt.rt, 6);
                    put_mt(-1, vt);
                    // Only cells that produced a move are written to vmv2, as the remainder left
                    // by mt_trans; other vmv2 entries keep whatever they held.
                    vmv2[m1] = new mvdata(vb);
                }
            }
            MessageText("");
            // The status message is cleared only on this path, because the early returns come
            // before it is set.
            return (vmt.Count);
        }
        /// <summary>
        /// Splits off the part of cell vb whose volume can be balanced inside the cell, and returns
        /// it in vt. vb is reduced in place by that amount. It returns -1, with vt a fresh empty
        /// mtdata, when either v[15] or v[19] is zero.
        /// </summary>
        private int mt_trans(ref mvdata vb, out mtdata vt)
        {
            vt = new mtdata();
            if (vb.v[15] == 0.0)
                return -1;
            if (vb.v[19] == 0.0)
                return -1;
            int l;

            double x;
            // The moved amount is the smaller of the two totals; the same amount is later taken
            // from each side, yd1 from layers 1..13 and yd2 from 16..18.
            if (vb.v[15] <= vb.v[19])
                x = vb.v[15];
            else
                x = vb.v[19];
            double yd1 = x;
            double yd2 = x;
            // lt is the plan distance between the (xc, yc) and (xb, yb) points.
            double l1 = System.Math.Sqrt(((vb.xc - vb.xb) * (vb.xc - vb.xb)) + ((vb.yc - vb.yb) * (vb.yc - vb.yb)));

            vt.i = vb.i;
            vt.j = vb.j;
            vt.xc = vb.xc;
            vt.yc = vb.yc;
            vt.zc = vb.zc;
            vt.xb = vb.xb;
            vt.yb = vb.yb;
            vt.zb = vb.zb;
            vt.lt = l1;
            // rt is 0 for a zero distance. With ktsw 1 it is the Atan2 angle of the height
            // difference over distance, multiplied by 180 / PAI; otherwise it is a percentage
            // grade. Example: zb-zc=2 over l1=100 gives rt=2.
            if (l1 < 0.0000001)
                vt.rt = 0.0;
            else if (vdc.ktsw == 1)
            {
                double total1 = vt.zb - vt.zc;
                double total2 = l1;
                double total3;
                if ((System.Math.Abs(total1) < 0.000001) && (System.Math.Abs(total2) < 0.000001))
                    total3 = 0.0;
                else
                    total3 = System.Math.Atan2(total1, total2);

                vt.rt = total3 * 180 / PAI;
            }
            else
                vt.rt = ((vt.zb - vt.zc) / l1) * 100;

            for (l = 0; l < 20; l++)
                vt.v[l] = 0.0;
            for (l = 0; l < 20; l++)
                vt.w[l] = 0.0;

            // Each layer takes its share of what is still left to move, divided by what is still
            // left of the total. Example: v1=3, v2=1, v15=4, x=2 gives layer 1 marume(1.5, 2) and
            // a remaining total of 1 with 0.5 to move, so layer 2 takes 0.5 and the loop breaks at
            // layer 3.
            for (l = 1; l < 14; l++)
            {
                if (yd1 < 0.0000001)
                    break;
                x = marume((yd1 * vb.v[l]) / (vb.v[15]), 2);
                vb.v[15] = vb.v[15] - vb.v[l];
                vb.v[l] = vb.v[l] - x;
                yd1 = yd1 - x;
                vt.v[l] = x;
                // w is the moved volume times the distance lt, passed through marume with 5
                // digits.
                vt.w[l] = marume(vt.v[l] * vt.lt, 5);
            }
            // Same sequential sharing for layers 16..18, against the v[19] total.
            for (l = 16; l < 19; l++)
            {
                if (yd2 < 0.0000001)
                    break;
                x = marume((yd2 * vb.v[l] / (vb.v[19])), 2);
                vb.v[19] = vb.v[19] - vb.v[l];
                vb.v[l] = vb.v[l] - x;
                yd2 = yd2 - x;
                vt.v[l] = x;
                vt.w[l] = marume(vt.v[l] * vt.lt, 5);
            }
            // vb's totals are rebuilt from what remains in layers 1..13 and 16..18, and vc and vb
            // are set from them, so the caller's copy shows the leftover volume.
            vb.v[15] = 0.0;
            vb.v[19] = 0.0;
            for (l = 1; l < 14; l++)
            {
                vb.v[15] = vb.v[15] + vb.v[l];
            }
            for (l = 16; l < 19; l++)
            {
                vb.v[19] = vb.v[19] + vb.v[l];
            }
            vb.vc = vb.v[15];
            vb.vb = vb.v[19];
            vt.v[15] = 0.0;
            vt.v[19] = 0.0;
            for (l = 1; l < 14; l++)
            {
                vt.v[15] = vt.v[15] + vt.v[l];
            }
            for (l = 16; l < 19; l++)
            {
                vt.v[19] = vt.v[19] + vt.v[l];
            }
            // vt.vt is the total moved volume and vt.wt the total volume times distance.
            vt.vt = vt.v[15];

            vt.w[15] = 0.0;
            vt.w[19] = 0.0;
            for (l = 1; l < 14; l++)
            {
                vt.w[15] = vt.w[15] + vt.w[l];
            }
            for (l = 16; l < 19; l++)
            {
                vt.w[19] = vt.w[19] + vt.w[l];
            }
            vt.wt = vt.w[15];

            return 0;
        }
        /// <summary>
        /// Returns the two-digit number no, two spaces, then data right-aligned to keta1
        /// characters.
        /// </summary>
        public string prt6(double data, int keta1, int no, int marume_sw)
        {
            string tmp = string.Format("{0:00}  ", no); // 左から2桁目

            if (marume_sw < 0)
            {
                // A negative marume_sw uses the "#" format, which has no decimals and gives an
                // empty string for 0. Example: no=3, data=12.6, keta1=6 gives "03  " followed by
                // "13" padded to six characters.
                tmp += string.Format("{0:#}", data).PadLeft(keta1);
            }
            else
            {
                // Otherwise num_to_str builds the text with marume_sw as its second argument.
                tmp += num_to_str(data, marume_sw).PadLeft(keta1);
            }
            return tmp;
        }
        /// <summary>
        /// Builds dcnt comma-prefixed kPtn codes: a single code p1 for one item, or p2, then dcnt-2
        /// copies of p3, then p4. For dcnt 0 or less the result is empty, except with ptn -1.
        /// </summary>
        public string prt11(int dcnt, int ptn)
        {
            int l;
            string p1, p2, p3, p4;
            string buf = "";
            // ptn -1 ignores the pattern sets and returns dcnt copies of ",@".
            if (ptn == -1)
            { /* ダミー用 */
                for (l = 0; l < dcnt; l++)
                    buf += ",@";
                return buf;
            }
            else if (ptn == 0)
            { /* 道路等 */
                p1 = kPtn._2121;
                p2 = kPtn._2111;
                p3 = kPtn._1111;
                p4 = kPtn._1121;
            }
            else if (ptn == 1)
            { /* 大口NK */
                p1 = kPtn._2221;
                p2 = kPtn._2211;
                p3 = kPtn._1211;
                p4 = kPtn._1221;
            }
            else if (ptn == 2)
            { /* 附帯側溝 */
                p1 = kPtn._2122;
                p2 = kPtn._2112;
                p3 = kPtn._1112;
                p4 = kPtn._1122;
            }
            else if (ptn == 3)
            { /* 共同溝 */
                p1 = kPtn._2222;
                p2 = kPtn._2212;
                p3 = kPtn._1212;
                p4 = kPtn._1222;
            }
            else
            { /* 出力ダミー用 */
                p1 = kPtn._2020;
                p2 = kPtn._2010;
                p3 = kPtn._1010;
                p4 = kPtn._1020;
            }
            // Example: dcnt 3 with ptn 0 gives ",_2111,_1111,_1121" in kPtn values.
            if (dcnt == 1)
            {
                buf = buf + "," + p1;
            }
            else if (dcnt > 1)
            {
                buf = buf + "," + p2;
                for (l = 0; l < (dcnt - 2); l++)
                {
                    buf = buf + "," + p3;
                }
                buf = buf + "," + p4;
            }
            return buf;
        }
        /// <summary>
        /// Same shape as prt11, but each code is made from the digits of ptn1 and ptn2 followed by
        /// 22 for a single item, or 21, 11 and 12 for the first, middle and last. Example: dcnt 3,
        /// ptn1 1, ptn2 2 gives ",1221,1211,1212", and dcnt 2 gives ",1221,1212".
        /// </summary>
        public string Excel1(int dcnt, int ptn1, int ptn2)
        {
            string buf = "";
            int l;
            if (dcnt <= 0)
                return buf;
            if (dcnt == 1) {
                buf = string.Format(",{0}{1}22", ptn1, ptn2);
            } else if (dcnt > 1) {
                buf = string.Format(",{0}{1}21", ptn1, ptn2);
                for (l = 1; l < (dcnt - 1); l++) {
                    buf += string.Format(",{0}{1}11", ptn1, ptn2);
                }
                buf += string.Format(",{0}{1}12", ptn1, ptn2);
            }
            return buf;
        }
        /// <summary>
        /// Returns dcnt comma-prefixed number formats such as "0" or "0.00". The number of zeros
        /// after the point comes from vdc.kt1..kt7, selected by sw 0..6.
        /// </summary>
        public string Excel2(int dcnt, int sw)
        {
            int l;
            // 小数点以下桁数確認
            int kt = 0;
            if (dcnt <= 0) 
                return"";
            // A kt setting is used only when it is positive; a zero or negative setting, or an sw
            // outside 0..6, leaves kt at 0 and gives "0".
            if (sw == 0) {
                if (vdc.kt1 > 0) {
                    kt = vdc.kt1;
                }
            } else if (sw == 1) {
                if (vdc.kt2 > 0) {
                    kt = vdc.kt2;
                }
            } else if (sw == 2) {
                if (vdc.kt3 > 0) {
                    kt = vdc.kt3;
                }
            } else if (sw == 3) {
                if (vdc.kt4 > 0) {
                    kt = vdc.kt4;
                }
            } else if (sw == 4) {
                if (vdc.kt5 > 0) {
                    kt = vdc.kt5;
                }
            } else if (sw == 5) {
                if (vdc.kt6 > 0) {
                    kt = vdc.kt6;
                }
            } else if (sw == 6) {
                if (vdc.kt7 > 0) {
                    kt = vdc.kt7;
                }
            }

            string buf = "";
            string tmp = "";
            if (kt == 0) {
                tmp += "0";
            } else if (kt > 0) {
                tmp += "0.";
                for (l = 0; l < kt; l++) {
                    tmp += "0";
                }
            }
            // Example: sw 1 with kt2 = 2 and dcnt 2 gives ",0.00,0.00".
            for (l = 0; l < dcnt; l++) {
                buf = buf + "," + tmp;
            }
            return buf;
        }

    }
}
