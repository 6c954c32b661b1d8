/*
 * Restores a project from a zip archive by reading one text entry, line by line, into the form's
 * shared lists and settings objects that the drawing and report code later use. Most sections are
 * a header line, a count line and that many comma-separated rows. Several lists reuse the previous
 * count and some blocks have no header, so only the read order keeps the fields aligned. The
 * version read first decides the column positions and which optional sections exist. Afterwards,
 * even when a read failed, the hole selector is rebuilt from vkkg, main_mnu is called and one view
 * is redrawn according to the loaded display switches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.IO.Compression;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Loads a project from the "workVD6data.txt" entry of a zip archive. The entry is
        /// line-oriented, comma-separated Shift_JIS text that must be read in exactly the order it
        /// was written. Every section header and unused line is still consumed with ReadLine, so
        /// skipping or adding one read shifts every later field. jsw=0 is a full load, jsw=1
        /// restores settings only (undo), and jsw=2 reads everything but then drops the survey data
        /// (drawing copy). Returns false when the version is out of range or any read throws.
        /// </summary>
        public bool vd6_read(string openFileName, int jsw)
        {//vd6ファイル読み込み
         // jsw=0:ファイル読み込み
         // jsw=1:元に戻す挙動系の読み込みのため、画面構成情報と座標断面情報は読み込まない
		 // jsw=2:図面コピーのための読み込み

            int i, n, ii, iii, k, cc;
            // Every read overwrites sbuf, so a line's fields must be used before the next
            // ReadLine. If the entry ends early, ReadLine returns null and the Split on it throws,
            // which ends the load in the catch below.
            string[] sbuf;
            // Double quotes are stripped from every text field read below. The array is never
            // empty, so each Length check always passes.
            char[] ss1 = { '"' };
            // err decides the return value at the end. The selector rebuild and the view redraw
            // run whether or not a read failed.
            int err = 0;
            try
            {
                // Shift_JIS is needed to decode the Japanese names and remarks in the archive
                // text.
                Encoding cs = Encoding.GetEncoding("Shift_JIS");
                // A missing file, a damaged archive or an archive without this entry throws here,
                // because GetEntry returns null and Open on it fails. The catch then shows the
                // message with nothing loaded.
                using (FileStream frs = new FileStream(openFileName, FileMode.Open, FileAccess.Read))
                using (ZipArchive arvd6 = new ZipArchive(frs, ZipArchiveMode.Read))
                using (StreamReader sr = new StreamReader(arvd6.GetEntry("workVD6data.txt").Open(), cs))
                {
                    /* ファイルバージョン */
                    sbuf = sr.ReadLine().Split(',');
                    // The version number picks the layout. 500 has extra columns in the
                    // drawing-info line and fixed-size point/line tables. Below 520 the output
                    // order lists are stored. From 530 the mark styles are stored. From 540 the
                    // depth-conversion output sections are stored. From 550 the vt values and the
                    // vdtr rsw switch are stored. From 560 the relative-shift section is stored.
                    int iver = StrToInt(sbuf[0]);
                    // Accepted range is 500 to 560 inclusive; anything outside returns false
                    // before any project state is touched.
                    if (iver < 500)
                    {
                        // The reader is closed before the message box so the file is released
                        // while the user reads the message; the using blocks would also dispose it
                        // on return.
                        sr.Close();
                        MsgBox("ファイルバージョンが古いため読み込めません");
                        return false;
                    }
                    else if (iver > 560)
                    {
                        sr.Close();
                        MsgBox("プログラムよりファイルバージョンが新しいため読み込めません");
                        return false;
                    }

                    /*工事名等 */
                    sbuf = sr.ReadLine().Split(',');

                    // Only the first field of the line is kept, so any text after a comma in the
                    // stored value is lost. The same holds for bikou and every other text field
                    // read this way.
                    sbuf = sr.ReadLine().Split(',');
                    vdz.gyome = sbuf[0];
                    if (ss1.Length > 0)
                        vdz.gyome = ss1.Aggregate(vdz.gyome, (s, c) => s.Replace(c.ToString(), ""));

                    sbuf = sr.ReadLine().Split(',');
                    // As with gyome, the line holds one text value and the double quotes are
                    // stripped from it.
                    vdz.bikou = sbuf[0];
                    if (ss1.Length > 0)
                        vdz.bikou = ss1.Aggregate(vdz.bikou, (s, c) => s.Replace(c.ToString(), ""));


                    /*初期測線位置*/
                    sbuf = sr.ReadLine().Split(',');
                    // A line with fewer columns than are read throws at the first missing index,
                    // so every line must be complete. mi, mj, zx and zy are read as doubles and
                    // the rest as integers.
                    vdz.mi = StrToDouble(sbuf[0]);
                    vdz.mj = StrToDouble(sbuf[1]);
                    vdz.bi = StrToInt(sbuf[2]);
                    vdz.bj = StrToInt(sbuf[3]);
                    vdz.bis = StrToInt(sbuf[4]);
                    vdz.bjs = StrToInt(sbuf[5]);
                    vdz.bie = StrToInt(sbuf[6]);
                    vdz.bje = StrToInt(sbuf[7]);
                    vdz.bsw = StrToInt(sbuf[8]);
                    vdz.ksw = StrToInt(sbuf[9]);
                    vdz.zsw = StrToInt(sbuf[10]);
                    vdz.ki = StrToInt(sbuf[11]);
                    vdz.kj = StrToInt(sbuf[12]);
                    // StrToDouble reads with the invariant culture, so a decimal comma would
                    // already have split the value into two columns.
                    vdz.zx = StrToDouble(sbuf[13]);
                    vdz.zy = StrToDouble(sbuf[14]);

                    /* カーソル情報 */
                    sbuf = sr.ReadLine().Split(',');

                    /*図面情報*/
                    sbuf = sr.ReadLine().Split(',');
                    // Version 500 has four extra columns (10 to 13, for conventional-line drawing)
                    // in this line, so every later field sits four places further on, e.g. dkbn is
                    // column 14 there and column 10 otherwise.
                    if (iver == 500)
                    {
                        // calsw is read raw here and unpacked further down, after both layouts
                        // have been handled.
                        vdc.calsw = StrToInt(sbuf[0]);
                        vdc.mnsw = StrToInt(sbuf[1]);
                        vdc.kbsw = StrToInt(sbuf[2]);
                        vdc.ktsw = StrToInt(sbuf[3]);
                        vdc.mvsw = StrToInt(sbuf[4]);
                        vdc.bvsw = StrToInt(sbuf[5]);
                        vdc.mtsw = StrToInt(sbuf[6]);
                        vdc.btsw = StrToInt(sbuf[7]);
                        vdc.stsw = StrToInt(sbuf[8]);
                        vdc.atsw = StrToInt(sbuf[9]);
                        //sw10-13は、慣用線描画用
                        vdc.dkbn = StrToInt(sbuf[14]);
                        vdc.ukbn = StrToInt(sbuf[15]);
                        vdc.ftsw = StrToInt(sbuf[16]);
                        vdc.hdsw = StrToInt(sbuf[17]);
                        vdc.kt1 = StrToInt(sbuf[18]);
                        vdc.kt2 = StrToInt(sbuf[19]);
                        vdc.kt3 = StrToInt(sbuf[20]);
                        vdc.kt4 = StrToInt(sbuf[21]);
                        vdc.kt5 = StrToInt(sbuf[22]);
                        vdc.kt6 = StrToInt(sbuf[23]);
                        vdc.kt7 = StrToInt(sbuf[24]);
                        vdc.atinka = StrToInt(sbuf[25]);
                        vdc.ftinka = StrToInt(sbuf[26]);
                        vdc.hyodo = StrToInt(sbuf[27]);
                        // trans is the only double on this line; every other field is an integer.
                        vdc.trans = StrToDouble(sbuf[28]);
                    }
                    else
                    {
                        vdc.calsw = StrToInt(sbuf[0]);
                        vdc.mnsw = StrToInt(sbuf[1]);
                        vdc.kbsw = StrToInt(sbuf[2]);
                        vdc.ktsw = StrToInt(sbuf[3]);
                        vdc.mvsw = StrToInt(sbuf[4]);
                        vdc.bvsw = StrToInt(sbuf[5]);
                        vdc.mtsw = StrToInt(sbuf[6]);
                        vdc.btsw = StrToInt(sbuf[7]);
                        vdc.stsw = StrToInt(sbuf[8]);
                        vdc.atsw = StrToInt(sbuf[9]);
                        vdc.dkbn = StrToInt(sbuf[10]);
                        vdc.ukbn = StrToInt(sbuf[11]);
                        vdc.ftsw = StrToInt(sbuf[12]);
                        vdc.hdsw = StrToInt(sbuf[13]);
                        vdc.kt1 = StrToInt(sbuf[14]);
                        vdc.kt2 = StrToInt(sbuf[15]);
                        vdc.kt3 = StrToInt(sbuf[16]);
                        vdc.kt4 = StrToInt(sbuf[17]);
                        vdc.kt5 = StrToInt(sbuf[18]);
                        vdc.kt6 = StrToInt(sbuf[19]);
                        vdc.kt7 = StrToInt(sbuf[20]);
                        vdc.atinka = StrToInt(sbuf[21]);
                        vdc.ftinka = StrToInt(sbuf[22]);
                        vdc.hyodo = StrToInt(sbuf[23]);
                        // Both branches fill the same fields, so the code after this point does
                        // not depend on the version.
                        vdc.trans = StrToDouble(sbuf[24]);
                    }
                    // calsw carries packed flags. A value of NMAX or more also sets the CSV-run
                    // switch, and the remainder is then tested for the rounding flag at 100. This
                    // test must run before the hundreds test so the larger flag is removed first.
                    if (vdc.calsw >= NMAX)
                    {
                        vdc.calsw %= NMAX;
                        // prn_out reads CSVRun_SW to decide whether to open a written report. The
                        // menu check is set alongside it so the menu shows the loaded value.
                        vdc.CSVRun_SW = 1;
                        ExcelSwitchMenuItem.Checked = true;
                    }
                    else
                    {
                        // The switch is set explicitly to 0 here, so the setting of a previously
                        // open project never carries over.
                        vdc.CSVRun_SW = 0;
                        ExcelSwitchMenuItem.Checked = false;
                    }

                    // Example: calsw 103 becomes 3 with Marume_SW = 1; calsw 3 stays 3 with
                    // Marume_SW = 0.
                    if (vdc.calsw >= 100)
                    {
                        vdc.calsw %= 100;
                        // Marume_SW comes only from this hundreds flag. The flag is then removed
                        // so calsw keeps just the lower digits.
                        vdc.Marume_SW = 1;
                    }
                    else
                    {
                        vdc.Marume_SW = 0;
                    }
                    //maxlenifkijunはフラグ式からトグル式に変更（ver560)
                    if (vdc.mnsw >= 100 || iver < 560)
                    {
                        // Before 560, Cal3Switch is always 1 whatever mnsw holds. From 560 it
                        // follows the hundreds flag: mnsw 105 gives 5 with Cal3Switch 1, and mnsw
                        // 5 gives Cal3Switch 0.
                        vdc.mnsw %= 100;
                        venv.Cal3Switch = 1;
                    }
                    else
                    {
                        // Only files from 560 with mnsw below 100 reach this branch.
                        venv.Cal3Switch = 0;
                    }

                    // Header line of the source table; then exactly DSO rows follow.
                    sbuf = sr.ReadLine().Split(',');
                    // The vds arrays must hold at least DSO entries. prn_cv later divides by rit1
                    // and multiplies by rit2 from here, and prn_items takes the item names from
                    // name.
                    for (i = 0; i < DSO; i++)
                    {
                        sbuf = sr.ReadLine().Split(',');
                        // usw and isw are integer switches for each source entry, read from the
                        // first two columns.
                        vds.usw[i] = StrToInt(sbuf[0]);
                        vds.isw[i] = StrToInt(sbuf[1]);
                        // rit1 and rit2 are read as doubles. When rit1 is below 1E-07, prn_cv
                        // prints 0 for that item whenever it divides.
                        vds.rit1[i] = StrToDouble(sbuf[2]);
                        vds.rit2[i] = StrToDouble(sbuf[3]);
                        vds.name[i] = sbuf[4];
                        if (ss1.Length > 0)
                            vds.name[i] = ss1.Aggregate(vds.name[i], (s, c) => s.Replace(c.ToString(), ""));
                    }

                    /*図化範囲左下背景図データ*/
                    sbuf = sr.ReadLine().Split(',');
                    // The line after the lb header is the count.
                    sbuf = sr.ReadLine().Split(',');
                    n = StrToInt(sbuf[0]);
                    // lb is cleared first, so a count of 0 leaves it empty and prn_band writes no
                    // distance bands.
                    lb.Clear();
                    for (i = 0; i < n; i++)
                    {
                        lb.Add(new brinf());
                        sbuf = sr.ReadLine().Split(',');
                        // Each band row holds bs, be and bw. prn_band counts values with bs ≤ x <
                        // be and prints bw unformatted as the factor.
                        lb[i].bs = StrToDouble(sbuf[0]);
                        lb[i].be = StrToDouble(sbuf[1]);
                        lb[i].bw = StrToDouble(sbuf[2]);
                    }

                    /*図化範囲右下背景図データ*/
                    sbuf = sr.ReadLine().Split(',');
                    // Unlike lb, the rb block has no header line; the first line after the last lb
                    // row is already its count. Adding a header read here would shift every later
                    // section.
                    n = StrToInt(sbuf[0]);
                    rb.Clear();
                    for (i = 0; i < n; i++)
                    {
                        rb.Add(new brinf());
                        sbuf = sr.ReadLine().Split(',');
                        rb[i].bs = StrToDouble(sbuf[0]);
                        rb[i].be = StrToDouble(sbuf[1]);
                        rb[i].bw = StrToDouble(sbuf[2]);
                    }

                    /*画面表示データ*/
                    sbuf = sr.ReadLine().Split(',');
                    sbuf = sr.ReadLine().Split(',');
                    // These switches are read in this order and later choose which view is redrawn
                    // at the end. kno is the hole number to reselect in the selector.
                    vdsp.khsw = StrToInt(sbuf[0]);
                    vdsp.mvsw = StrToInt(sbuf[1]);
                    vdsp.mvvsw = StrToInt(sbuf[2]);
                    vdsp.bvsw = StrToInt(sbuf[3]);
                    vdsp.bvvsw = StrToInt(sbuf[4]);
                    vdsp.mtsw = StrToInt(sbuf[5]);
                    vdsp.btsw = StrToInt(sbuf[6]);
                    vdsp.stsw = StrToInt(sbuf[7]);
                    vdsp.atsw = StrToInt(sbuf[8]);
                    vdsp.stgrp = StrToInt(sbuf[9]);
                    // vdsp.scl is read as a double, while vdenv.scl on the next data line is read
                    // as an integer.
                    vdsp.scl = StrToDouble(sbuf[10]);
                    vdsp.kno = StrToInt(sbuf[11]);
                    vdsp.pnsw = StrToInt(sbuf[12]);
                    vdsp.ksline = StrToInt(sbuf[13]);
                    vdsp.kkline = StrToInt(sbuf[14]);
                    vdsp.sgline = StrToInt(sbuf[15]);
                    vdsp.ukpnt = StrToInt(sbuf[16]);
                    vdsp.mvline = StrToInt(sbuf[17]);
                    vdsp.bvline = StrToInt(sbuf[18]);
                    vdsp.drwfrm = StrToInt(sbuf[19]);
                    vdsp.autosw = StrToInt(sbuf[20]);
                    vdsp.pkline = StrToInt(sbuf[21]);
                    // c at column 22 chooses the contour view at the end, but only when its menu
                    // item is enabled.
                    vdsp.c = StrToInt(sbuf[22]);
                    //GYUrigt and GYUdown
                    sbuf = sr.ReadLine().Split(',');

                    /*環境データ*/
                    sbuf = sr.ReadLine().Split(',');
                    // The environment values and several vdz values share one line.
                    vdenv.scl = StrToInt(sbuf[0]);
                    vdenv.msize = StrToDouble(sbuf[1]);
                    vdenv.icnt = StrToInt(sbuf[2]);
                    vdenv.jcnt = StrToInt(sbuf[3]);
                    vdenv.hnrei = StrToInt(sbuf[4]);
                    vdenv.hanare = StrToInt(sbuf[5]);
                    vdenv.hougan = StrToInt(sbuf[6]);
                    // zhen is read as an integer so that its hundreds flag can be split off below.
                    vdz.zhen = StrToInt(sbuf[7]);
                    vdz.rd = StrToDouble(sbuf[8]);
                    vdz.kx = StrToDouble(sbuf[9]);
                    vdz.ky = StrToDouble(sbuf[10]);
                    vdz.vx = StrToDouble(sbuf[11]);
                    vdz.vy = StrToDouble(sbuf[12]);
                    // zhen carries a flag in its hundreds part, e.g. 102 gives zhen 2 with mmm =
                    // 1.
                    if (vdz.zhen >= 100)
                    {
                        vdz.zhen %= 100;
                        // mmm is set only from this flag and is explicitly reset to 0 otherwise,
                        // so a previous project's value never remains.
                        vdz.mmm = 1;
                    }
                    else
                    {
                        vdz.mmm = 0;
                    }

                    /*レイヤデータ*/
                    sbuf = sr.ReadLine().Split(',');
                    sbuf = sr.ReadLine().Split(',');
                    // The layer count has its own line after the header.
                    n = StrToInt(sbuf[0]);
                    // lydata is a fixed array that is not cleared, so n must not exceed its
                    // length. Entries past n keep their previous contents.
                    for (i = 0; i < n; i++)
                    {
                        // Each slot gets a new object, so fields not read here take their defaults
                        // instead of keeping old values.
                        lydata[i] = new layer_data();
                        sbuf = sr.ReadLine().Split(',');
                        lydata[i].lno = StrToInt(sbuf[0]);
                        lydata[i].lwd = StrToInt(sbuf[1]);
                        lydata[i].clno = StrToInt(sbuf[2]);
                        lydata[i].pno = StrToInt(sbuf[3]);
                    }


                    // An undo load (jsw=1) stops here. Survey data, output lists, styles and
                    // contour settings already in memory are kept as they are.
                    if (jsw != 1)//挙動系に戻す場合は以下を読む必要はない
                    {
                        //**********************
                        /*測線座標*/
                        //**********************
                        vkh.Clear();
                        // Every section from here on is skipped by an undo load. vkh is cleared
                        // only inside this branch, so an undo keeps the loaded survey data.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // Each row holds i, j and k, then DSO heights from column 3, so a row has
                        // 3 + DSO columns.
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vkh.Add(new khdata());
                            sbuf = sr.ReadLine().Split(',');
                            vkh[i].i = StrToInt(sbuf[0]);
                            vkh[i].j = StrToInt(sbuf[1]);
                            // The grid report leaves out rows whose k is negative.
                            vkh[i].k = StrToInt(sbuf[2]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // For the grid report, prn_write reads h[0..13], h[16] and h[17]
                                // from these arrays.
                                vkh[i].h[ii] = StrToDouble(sbuf[ii + 3]);
                            }
                        }

                        //出力順を保持
                        vkhc.Clear();
                        // From 520 the output order is not stored. It is rebuilt as 0..Count-1 and
                        // then reordered by sort_kh, so vkh must be fully loaded first.
                        if (iver >= 520)
                        {
                            // vkhc holds indexes into vkh, and prn_write walks it to order the
                            // grid report rows.
                            for (i = 0; i < vkh.Count; i++)
                            {
                                vkhc.Add(i);
                            }
                            sort_kh();
                        }
                        else
                        {
                            // Before 520 the order list is stored: a header line, a count line,
                            // then the indices packed 64 per line.
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            // iii is the column within the current packed line and restarts at 0
                            // on each new line.
                            iii = 0;
                            for (i = 0; i < n; i++)
                            {
                                // A new line is read every 64 values. For example, 130 indices
                                // take three lines holding 64, 64 and 2 values.
                                if (i % 64 == 0)
                                {
                                    sbuf = sr.ReadLine().Split(',');
                                    iii = 0;
                                }
                                // Each value is taken as it stands, as an index into vkh.
                                vkhc.Add(StrToInt(sbuf[iii]));
                                iii++;
                            }
                        }

                        //**********************
                        /*移行距離*/
                        //**********************
                        vmv.Clear(); vmv1.Clear(); vmv2.Clear();

                        /*移行距離（計算値）*/
                        sbuf = sr.ReadLine().Split(',');
                        // This count also sizes the measured and corrected blocks, which is why
                        // those blocks have no count line.
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vmv.Add(new mvdata());
                            sbuf = sr.ReadLine().Split(',');
                            // Row layout: i, j, k, aa, vc, xc, yc, zc, vb, xb, yb, zb, then DSO
                            // volume values from column 12.
                            vmv[i].i = StrToInt(sbuf[0]);
                            vmv[i].j = StrToInt(sbuf[1]);
                            vmv[i].k = StrToInt(sbuf[2]);
                            vmv[i].aa = StrToDouble(sbuf[3]);
                            vmv[i].vc = StrToDouble(sbuf[4]);
                            vmv[i].xc = StrToDouble(sbuf[5]);
                            vmv[i].yc = StrToDouble(sbuf[6]);
                            vmv[i].zc = StrToDouble(sbuf[7]);
                            vmv[i].vb = StrToDouble(sbuf[8]);
                            vmv[i].xb = StrToDouble(sbuf[9]);
                            vmv[i].yb = StrToDouble(sbuf[10]);
                            vmv[i].zb = StrToDouble(sbuf[11]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // prn_cv clones these arrays before converting them, so producing
                                // a report never changes the loaded values.
                                vmv[i].v[ii] = StrToDouble(sbuf[ii + 12]);
                            }
                        }

                        /*移行距離（実測値）*/
                        sbuf = sr.ReadLine().Split(',');
                        // The measured block has no count line of its own; it reuses n from the
                        // computed block, so all three shift-distance lists always have the same
                        // length.
                        for (i = 0; i < n; i++)
                        {
                            // vmv1 rows line up by index with vmv rows. prn_write reads vmv1 for
                            // quantity choice 1 but still filters on vmv[i].k.
                            vmv1.Add(new mvdata());
                            sbuf = sr.ReadLine().Split(',');
                            vmv1[i].i = StrToInt(sbuf[0]);
                            vmv1[i].j = StrToInt(sbuf[1]);
                            vmv1[i].k = StrToInt(sbuf[2]);
                            vmv1[i].aa = StrToDouble(sbuf[3]);
                            vmv1[i].vc = StrToDouble(sbuf[4]);
                            vmv1[i].xc = StrToDouble(sbuf[5]);
                            vmv1[i].yc = StrToDouble(sbuf[6]);
                            vmv1[i].zc = StrToDouble(sbuf[7]);
                            vmv1[i].vb = StrToDouble(sbuf[8]);
                            vmv1[i].xb = StrToDouble(sbuf[9]);
                            vmv1[i].yb = StrToDouble(sbuf[10]);
                            vmv1[i].zb = StrToDouble(sbuf[11]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vmv1[i].v[ii] = StrToDouble(sbuf[ii + 12]);
                            }
                        }

                        /*移行距離（補正値）*/
                        sbuf = sr.ReadLine().Split(',');
                        // The corrected block also reuses n from the computed block.
                        for (i = 0; i < n; i++)
                        {
                            // prn_write reads vmv2 for quantity choices 3 to 5, again filtering on
                            // the vmv row at the same index.
                            vmv2.Add(new mvdata());
                            sbuf = sr.ReadLine().Split(',');
                            vmv2[i].i = StrToInt(sbuf[0]);
                            vmv2[i].j = StrToInt(sbuf[1]);
                            vmv2[i].k = StrToInt(sbuf[2]);
                            vmv2[i].aa = StrToDouble(sbuf[3]);
                            vmv2[i].vc = StrToDouble(sbuf[4]);
                            vmv2[i].xc = StrToDouble(sbuf[5]);
                            vmv2[i].yc = StrToDouble(sbuf[6]);
                            vmv2[i].zc = StrToDouble(sbuf[7]);
                            vmv2[i].vb = StrToDouble(sbuf[8]);
                            vmv2[i].xb = StrToDouble(sbuf[9]);
                            vmv2[i].yb = StrToDouble(sbuf[10]);
                            vmv2[i].zb = StrToDouble(sbuf[11]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vmv2[i].v[ii] = StrToDouble(sbuf[ii + 12]);
                            }
                        }

                        //出力順を保持
                        vmvc.Clear();
                        // Same rule as for vkh: from 520 the order is rebuilt and sorted by
                        // sort_mv; older files store it 64 indices per line.
                        if (iver >= 520)
                        {
                            // vmvc holds indexes into vmv. prn_write skips negative entries and
                            // entries whose vmv row has k < 0.
                            for (i = 0; i < vmv.Count; i++)
                            {
                                vmvc.Add(i);
                            }
                            sort_mv();
                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            iii = 0;
                            for (i = 0; i < n; i++)
                            {
                                if (i % 64 == 0)
                                {
                                    sbuf = sr.ReadLine().Split(',');
                                    iii = 0;
                                }
                                vmvc.Add(StrToInt(sbuf[iii]));
                                iii++;
                            }
                        }

                        //**********************
                        /*移行距離　相対*/
                        //**********************
                        vmvp.Clear();
                        // The relative section exists only from 560; older files leave vmvp empty
                        // after the Clear above.
                        if (iver >= 560)
                        {
                            // Header line, then the count line.
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                // The detailed mesh report matches vmvp rows to vmv rows by list
                                // index, not by i and j. A shorter vmvp leaves the later mesh rows
                                // without detail values.
                                vmvp.Add(new mvpdata());
                                sbuf = sr.ReadLine().Split(',');
                                vmvp[i].i = StrToInt(sbuf[0]);
                                vmvp[i].j = StrToInt(sbuf[1]);
                                vmvp[i].k = StrToInt(sbuf[2]);
                                vmvp[i].aa = StrToDouble(sbuf[3]);
                                // Columns 3 to 21 hold 19 values: aa, then aa14, h, h14, hh05 and
                                // the four coordinates. The detailed report prints them in this
                                // same order.
                                vmvp[i].aa14[0] = StrToDouble(sbuf[4]);
                                vmvp[i].aa14[1] = StrToDouble(sbuf[5]);
                                vmvp[i].aa14[2] = StrToDouble(sbuf[6]);
                                vmvp[i].aa14[3] = StrToDouble(sbuf[7]);
                                vmvp[i].h = StrToDouble(sbuf[8]);
                                vmvp[i].h14[0] = StrToDouble(sbuf[9]);
                                vmvp[i].h14[1] = StrToDouble(sbuf[10]);
                                vmvp[i].h14[2] = StrToDouble(sbuf[11]);
                                vmvp[i].h14[3] = StrToDouble(sbuf[12]);
                                vmvp[i].hh05[0] = StrToDouble(sbuf[13]);
                                vmvp[i].hh05[1] = StrToDouble(sbuf[14]);
                                vmvp[i].hh05[2] = StrToDouble(sbuf[15]);
                                vmvp[i].hh05[3] = StrToDouble(sbuf[16]);
                                vmvp[i].hh05[4] = StrToDouble(sbuf[17]);
                                vmvp[i].x1 = StrToDouble(sbuf[18]);
                                vmvp[i].y1 = StrToDouble(sbuf[19]);
                                vmvp[i].x2 = StrToDouble(sbuf[20]);
                                vmvp[i].y2 = StrToDouble(sbuf[21]);
                                // Convert.ToBoolean accepts only "True" or "False" text, ignoring
                                // case. Any other text throws, and the load ends in the catch
                                // below.
                                vmvp[i].ij[0] = Convert.ToBoolean(sbuf[22]);
                                vmvp[i].ij[1] = Convert.ToBoolean(sbuf[23]);
                                vmvp[i].ij[2] = Convert.ToBoolean(sbuf[24]);
                                vmvp[i].ij[3] = Convert.ToBoolean(sbuf[25]);
                            }
                        }

                        //**********************
                        /*鉛直距離*/
                        //**********************
                        //(地表固定) >> 旧図化の移行距離
                        vbv.Clear(); vbv1.Clear(); vbv2.Clear(); vbv3.Clear();
                        // Header line, then the count for vbv, which the three following blocks
                        // reuse.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vbv.Add(new bvdata());
                            sbuf = sr.ReadLine().Split(',');
                            // vbv rows store iS, iE, jS, jE in that order, while the vbt rows
                            // below store iS, jS, iE, jE.
                            vbv[i].no = StrToInt(sbuf[0]);
                            vbv[i].iS = StrToInt(sbuf[1]);
                            vbv[i].iE = StrToInt(sbuf[2]);
                            vbv[i].jS = StrToInt(sbuf[3]);
                            vbv[i].jE = StrToInt(sbuf[4]); ;
                            // k is the section number that prn_sects and prn_write match against.
                            // Rows with k < 0 are left out of the block report.
                            vbv[i].k = StrToInt(sbuf[5]);
                            vbv[i].aa = StrToDouble(sbuf[6]);
                            vbv[i].vc = StrToDouble(sbuf[7]);
                            vbv[i].xc = StrToDouble(sbuf[8]);
                            vbv[i].yc = StrToDouble(sbuf[9]);
                            vbv[i].zc = StrToDouble(sbuf[10]);
                            vbv[i].vb = StrToDouble(sbuf[11]);
                            vbv[i].xb = StrToDouble(sbuf[12]);
                            vbv[i].yb = StrToDouble(sbuf[13]);
                            vbv[i].zb = StrToDouble(sbuf[14]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // The volume values start at column 15. They come after no, the
                                // four bounds, k, aa, and the two coordinate triples with vc and
                                // vb.
                                vbv[i].v[ii] = StrToDouble(sbuf[ii + 15]);
                            }
                        }
                        // The three following vertical-distance blocks each have a header line
                        // only and reuse n from the first block.
                        sbuf = sr.ReadLine().Split(',');
                        for (i = 0; i < n; i++)
                        {
                            // prn_write reads vbv1 for quantity choice 1, always filtering on the
                            // vbv row at the same index.
                            vbv1.Add(new bvdata());
                            sbuf = sr.ReadLine().Split(',');
                            vbv1[i].no = StrToInt(sbuf[0]);
                            vbv1[i].iS = StrToInt(sbuf[1]);
                            vbv1[i].iE = StrToInt(sbuf[2]);
                            vbv1[i].jS = StrToInt(sbuf[3]);
                            vbv1[i].jE = StrToInt(sbuf[4]); ;
                            vbv1[i].k = StrToInt(sbuf[5]);
                            vbv1[i].aa = StrToDouble(sbuf[6]);
                            vbv1[i].vc = StrToDouble(sbuf[7]);
                            vbv1[i].xc = StrToDouble(sbuf[8]);
                            vbv1[i].yc = StrToDouble(sbuf[9]);
                            vbv1[i].zc = StrToDouble(sbuf[10]);
                            vbv1[i].vb = StrToDouble(sbuf[11]);
                            vbv1[i].xb = StrToDouble(sbuf[12]);
                            vbv1[i].yb = StrToDouble(sbuf[13]);
                            vbv1[i].zb = StrToDouble(sbuf[14]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vbv1[i].v[ii] = StrToDouble(sbuf[ii + 15]);
                            }
                        }
                        sbuf = sr.ReadLine().Split(',');
                        for (i = 0; i < n; i++)
                        {
                            // prn_write reads vbv2 for quantity choices 3 to 5.
                            vbv2.Add(new bvdata());
                            sbuf = sr.ReadLine().Split(',');
                            vbv2[i].no = StrToInt(sbuf[0]);
                            vbv2[i].iS = StrToInt(sbuf[1]);
                            vbv2[i].iE = StrToInt(sbuf[2]);
                            vbv2[i].jS = StrToInt(sbuf[3]);
                            vbv2[i].jE = StrToInt(sbuf[4]); ;
                            vbv2[i].k = StrToInt(sbuf[5]);
                            vbv2[i].aa = StrToDouble(sbuf[6]);
                            vbv2[i].vc = StrToDouble(sbuf[7]);
                            vbv2[i].xc = StrToDouble(sbuf[8]);
                            vbv2[i].yc = StrToDouble(sbuf[9]);
                            vbv2[i].zc = StrToDouble(sbuf[10]);
                            vbv2[i].vb = StrToDouble(sbuf[11]);
                            vbv2[i].xb = StrToDouble(sbuf[12]);
                            vbv2[i].yb = StrToDouble(sbuf[13]);
                            vbv2[i].zb = StrToDouble(sbuf[14]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vbv2[i].v[ii] = StrToDouble(sbuf[ii + 15]);
                            }
                        }
                        sbuf = sr.ReadLine().Split(',');
                        for (i = 0; i < n; i++)
                        {
                            // vbv3 has the same layout and count as the other three blocks.
                            vbv3.Add(new bvdata());
                            sbuf = sr.ReadLine().Split(',');
                            vbv3[i].no = StrToInt(sbuf[0]);
                            vbv3[i].iS = StrToInt(sbuf[1]);
                            vbv3[i].iE = StrToInt(sbuf[2]);
                            vbv3[i].jS = StrToInt(sbuf[3]);
                            vbv3[i].jE = StrToInt(sbuf[4]); ;
                            vbv3[i].k = StrToInt(sbuf[5]);
                            vbv3[i].aa = StrToDouble(sbuf[6]);
                            vbv3[i].vc = StrToDouble(sbuf[7]);
                            vbv3[i].xc = StrToDouble(sbuf[8]);
                            vbv3[i].yc = StrToDouble(sbuf[9]);
                            vbv3[i].zc = StrToDouble(sbuf[10]);
                            vbv3[i].vb = StrToDouble(sbuf[11]);
                            vbv3[i].xb = StrToDouble(sbuf[12]);
                            vbv3[i].yb = StrToDouble(sbuf[13]);
                            vbv3[i].zb = StrToDouble(sbuf[14]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vbv3[i].v[ii] = StrToDouble(sbuf[ii + 15]);
                            }
                        }

                        //**********************
                        /*深度変換図*/
                        //**********************
                        vmt.Clear();
                        // Header line, then the count for vmt.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            // The mesh transport report reads k, i, j, the two coordinate triples,
                            // lt and rt from these rows.
                            vmt.Add(new mtdata());
                            sbuf = sr.ReadLine().Split(',');
                            vmt[i].i = StrToInt(sbuf[0]);
                            vmt[i].j = StrToInt(sbuf[1]);
                            vmt[i].k = StrToInt(sbuf[2]);
                            vmt[i].xc = StrToDouble(sbuf[3]);
                            vmt[i].yc = StrToDouble(sbuf[4]);
                            vmt[i].zc = StrToDouble(sbuf[5]);
                            vmt[i].xb = StrToDouble(sbuf[6]);
                            vmt[i].yb = StrToDouble(sbuf[7]);
                            vmt[i].zb = StrToDouble(sbuf[8]);
                            // vt and wt are stored here, but prn_tr computes its own work from v
                            // and lt, so the report does not print this wt.
                            vmt[i].vt = StrToDouble(sbuf[9]);
                            vmt[i].wt = StrToDouble(sbuf[10]);
                            vmt[i].lt = StrToDouble(sbuf[11]);
                            vmt[i].rt = StrToDouble(sbuf[12]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // v starts at column 13, so a row has 13 + 2 × DSO columns in all.
                                vmt[i].v[ii] = StrToDouble(sbuf[ii + 13]);
                            }
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // The w values follow directly after the DSO v values, so they
                                // start at column 13 + DSO.
                                vmt[i].w[ii] = StrToDouble(sbuf[ii + 13 + DSO]);
                            }
                        }

                        // A header line and a count line follow for vbt.
                        vbt.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            // prn_trs keys block transport rows by k, no and the four bounds.
                            vbt.Add(new btdata());
                            sbuf = sr.ReadLine().Split(',');
                            vbt[i].no = StrToInt(sbuf[0]);
                            vbt[i].iS = StrToInt(sbuf[1]);
                            vbt[i].jS = StrToInt(sbuf[2]);
                            vbt[i].iE = StrToInt(sbuf[3]);
                            vbt[i].jE = StrToInt(sbuf[4]); ;
                            vbt[i].k = StrToInt(sbuf[5]);
                            // As in vmt, the coordinates come first and then vt, wt, lt and rt;
                            // they sit three places further on because of no and the bounds.
                            vbt[i].xc = StrToDouble(sbuf[6]);
                            vbt[i].yc = StrToDouble(sbuf[7]);
                            vbt[i].zc = StrToDouble(sbuf[8]);
                            vbt[i].xb = StrToDouble(sbuf[9]);
                            vbt[i].yb = StrToDouble(sbuf[10]);
                            vbt[i].zb = StrToDouble(sbuf[11]);
                            vbt[i].vt = StrToDouble(sbuf[12]);
                            vbt[i].wt = StrToDouble(sbuf[13]);
                            vbt[i].lt = StrToDouble(sbuf[14]);
                            vbt[i].rt = StrToDouble(sbuf[15]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vbt[i].v[ii] = StrToDouble(sbuf[ii + 16]);
                            }
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // Same layout as above with three more leading integer columns: v
                                // starts at 16 and w at 16 + DSO.
                                vbt[i].w[ii] = StrToDouble(sbuf[ii + 16 + DSO]);
                            }
                        }

                        //**********************
                        /*ストレッチデータ*/
                        //**********************
                        vst.Clear(); svld.Clear();
                        // svld is cleared together with vst because it is filled one entry per
                        // stretch row in the same loop.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vst.Add(new stdata());
                            sbuf = sr.ReadLine().Split(',');
                            // ck and bk tell where the cut comes from and where the fill goes.
                            // prn_no turns them, with cn and bn, into the printed numbers.
                            vst[i].ck = StrToInt(sbuf[0]);
                            vst[i].cn = StrToInt(sbuf[1]);
                            vst[i].bk = StrToInt(sbuf[2]);
                            vst[i].bn = StrToInt(sbuf[3]);
                            vst[i].k = StrToInt(sbuf[4]);
                            // g is the manual group. When the layout names a positive group,
                            // prn_trs keeps only the rows of that group.
                            vst[i].g = StrToInt(sbuf[5]);
                            vst[i].no = StrToInt(sbuf[6]);
                            vst[i].xc = StrToDouble(sbuf[7]);
                            vst[i].yc = StrToDouble(sbuf[8]);
                            vst[i].zc = StrToDouble(sbuf[9]);
                            vst[i].xb = StrToDouble(sbuf[10]);
                            vst[i].yb = StrToDouble(sbuf[11]);
                            vst[i].zb = StrToDouble(sbuf[12]);
                            vst[i].vt = StrToDouble(sbuf[13]);
                            vst[i].wt = StrToDouble(sbuf[14]);
                            vst[i].lt = StrToDouble(sbuf[15]);
                            vst[i].rt = StrToDouble(sbuf[16]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vst[i].v[ii] = StrToDouble(sbuf[ii + 17]);
                            }
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vst[i].w[ii] = StrToDouble(sbuf[ii + 17 + DSO]);
                            }

                            // Each stretch row is followed by an ar_drw line. Its first field k
                            // gives how many ku values follow, packed 64 per line. When k is 0, no
                            // further lines are read for this row.
                            sbuf = sr.ReadLine().Split(',');
                            // k is the stored number of ku values, so rows written with a
                            // different DSO count still read back correctly.
                            k = StrToInt(sbuf[0]);//復元時の記入DSO個数（ファイルバージョンアップ対策用）
                            // svld entries line up by index with vst rows, since each is added in
                            // the same pass.
                            svld.Add(new ar_drw());
                            svld[i].sw      = StrToInt(sbuf[1]);
                            svld[i].x       = StrToDouble(sbuf[2]);
                            svld[i].y       = StrToDouble(sbuf[3]);
                            svld[i].r       = StrToDouble(sbuf[4]);
                            // Files before 550 have no vt on this line, so the drawing value takes
                            // the vt of the stretch row just read.
                            if (iver < 550) {
                                svld[i].vt = vst[i].vt;
                            }
                            else {
                                svld[i].vt  = StrToDouble(sbuf[5]);
                            }
                            // ku is cleared first so that values from an earlier load never
                            // remain.
                            vst[i].ku.Clear();
                            iii = 0;
                            // When k is 0 or less, the loop does not run and no packed line is
                            // read, so the next stretch row follows directly.
                            for (ii = 0; ii < k; ii++)
                            {
                                if (ii % 64 == 0)
                                {
                                    sbuf = sr.ReadLine().Split(',');
                                    iii = 0;
                                }
                                vst[i].ku.Add(StrToInt(sbuf[iii]));
                                iii++;
                            }
                        }

                        //**********************
                        /*圧縮データ*/
                        //**********************
                        vat.Clear(); avld.Clear();
                        // Header line, then the count for vat.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vat.Add(new atdata());
                            sbuf = sr.ReadLine().Split(',');
                            // vat rows lack the g and no columns of vst, so every later field sits
                            // two places earlier and v starts at column 15.
                            vat[i].ck = StrToInt(sbuf[0]);
                            vat[i].cn = StrToInt(sbuf[1]);
                            vat[i].bk = StrToInt(sbuf[2]);
                            vat[i].bn = StrToInt(sbuf[3]);
                            vat[i].k = StrToInt(sbuf[4]);
                            vat[i].xc = StrToDouble(sbuf[5]);
                            vat[i].yc = StrToDouble(sbuf[6]);
                            vat[i].zc = StrToDouble(sbuf[7]);
                            vat[i].xb = StrToDouble(sbuf[8]);
                            vat[i].yb = StrToDouble(sbuf[9]);
                            vat[i].zb = StrToDouble(sbuf[10]);
                            vat[i].vt = StrToDouble(sbuf[11]);
                            vat[i].wt = StrToDouble(sbuf[12]);
                            vat[i].lt = StrToDouble(sbuf[13]);
                            vat[i].rt = StrToDouble(sbuf[14]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // As in vst, the w values follow the DSO v values, here from
                                // column 15 + DSO.
                                vat[i].v[ii] = StrToDouble(sbuf[ii + 15]);
                            }
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vat[i].w[ii] = StrToDouble(sbuf[ii + 15 + DSO]);
                            }

                            // Each compression row is followed by its own ar_drw line, read
                            // exactly as for stretch rows.
                            sbuf = sr.ReadLine().Split(',');
                            k = StrToInt(sbuf[0]);//復元時の記入DSO個数（ファイルバージョンアップ対策用）
                            avld.Add(new ar_drw());
                            avld[i].sw      = StrToInt(sbuf[1]);
                            avld[i].x       = StrToDouble(sbuf[2]);
                            avld[i].y       = StrToDouble(sbuf[3]);
                            avld[i].r       = StrToDouble(sbuf[4]);
                            // Same rule as for the stretch data: before 550, vt is copied from the
                            // matching compression row.
                            if (iver < 550) {
                                avld[i].vt = vat[i].vt;
                            }
                            else {
                                avld[i].vt  = StrToDouble(sbuf[5]);
                            }
                            vat[i].ku.Clear();
                            iii = 0;
                            for (ii = 0; ii < k; ii++)
                            {
                                if (ii % 64 == 0)
                                {
                                    sbuf = sr.ReadLine().Split(',');
                                    iii = 0;
                                }
                                vat[i].ku.Add(StrToInt(sbuf[iii]));
                                iii++;
                            }
                        }

                        //**********************
                        /*深度平面図(探査線order)*/
                        //**********************
                        vsgt.Clear();
                        // Header line of this section. Version 500 has no count line after it.
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region sgt
                            // Version 500 stores a fixed table. NMAX slots are pre-filled with pn
                            // -1, then rows are placed at index pn-1, so pn must be between 1 and
                            // NMAX. Reading stops at a row whose first value is -9999.
                            for (i = 0; i < NMAX; i++)
                            {
                                // The fixed table makes vsgt exactly NMAX long before trimming.
                                vsgt.Add(new ptdata(-1, 0.0, 0.0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                // The loop also ends after NMAX rows, and in that case no sentinel
                                // line is read.
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                cc = StrToInt(sbuf[0]) - 1;
                                // For example, a row with pn 5 fills slot 4. The slots before it
                                // keep pn -1 until their own rows arrive.
                                vsgt[cc].pn = StrToInt(sbuf[0]);
                                vsgt[cc].px = StrToDouble(sbuf[1]);
                                vsgt[cc].py = StrToDouble(sbuf[2]);
                            }
                            // Trailing slots still marked -1 are removed. Unused slots in the
                            // middle keep pn -1 and stay in the list.
                            for (i = vsgt.Count - 1; i >= 0; i--)
                            {
                                // For example, slots holding pn 1, -1, 3 followed only by -1 keep
                                // just the first three.
                                if (vsgt[i].pn >= 0)
                                    break;
                                vsgt.RemoveAt(i);
                            }

                            #endregion

                        }
                        else
                        {
                            // From 510 the table is a count line followed by exactly that many
                            // rows, stored in file order.
                            sbuf = sr.ReadLine().Split(',');
                            // From 510 on, rows are stored in read order and pn is not used as a
                            // position.
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vsgt.Add(new ptdata());
                                sbuf = sr.ReadLine().Split(',');
                                vsgt[i].pn = StrToInt(sbuf[0]);
                                vsgt[i].px = StrToDouble(sbuf[1]);
                                vsgt[i].py = StrToDouble(sbuf[2]);
                            }
                        }

                        // Same layout as the point table: a header line, then fixed rows for
                        // version 500 or a count for later versions.
                        vsgl.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region 
                            // The table is pre-filled with ln -1 so that the unused trailing slots
                            // can be trimmed after reading.
                            for (i = 0; i < NMAX; i++)
                            {
                                vsgl.Add(new lndata(-1, 0, 0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                // Unlike the point tables, these line rows are stored at the read
                                // position i rather than at ln-1.
                                vsgl[i].ln = StrToInt(sbuf[0]);
                                vsgl[i].ls = StrToInt(sbuf[1]);
                                vsgl[i].le = StrToInt(sbuf[2]);
                            }
                            // Trailing rows with ln -1 are removed; a row with ln -1 in the middle
                            // stays.
                            for (i = vsgl.Count - 1; i >= 0; i--)
                            {
                                if (vsgl[i].ln >= 0)
                                    break;
                                vsgl.RemoveAt(i);
                            }
                            #endregion
                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vsgl.Add(new lndata());
                                sbuf = sr.ReadLine().Split(',');
                                vsgl[i].ln = StrToInt(sbuf[0]);
                                vsgl[i].ls = StrToInt(sbuf[1]);
                                vsgl[i].le = StrToInt(sbuf[2]);
                            }
                        }

                        //**********************
                        /*孔宙探測線データ*/
                        //**********************
                        vukt.Clear();
                        // Same read pattern as vsgt, with rows placed at pn - 1 for version 500.
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region ukt
                            for (i = 0; i < NMAX; i++)
                            {
                                vukt.Add(new ptdata(-1, 0.0, 0.0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                cc = StrToInt(sbuf[0]) - 1;
                                vukt[cc].pn = StrToInt(sbuf[0]);
                                vukt[cc].px = StrToDouble(sbuf[1]);
                                vukt[cc].py = StrToDouble(sbuf[2]);
                            }
                            for (i = vukt.Count - 1; i >= 0; i--)
                            {
                                if (vukt[i].pn >= 0)
                                    break;
                                vukt.RemoveAt(i);
                            }

                            #endregion

                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vukt.Add(new ptdata());
                                sbuf = sr.ReadLine().Split(',');
                                vukt[i].pn = StrToInt(sbuf[0]);
                                vukt[i].px = StrToDouble(sbuf[1]);
                                vukt[i].py = StrToDouble(sbuf[2]);
                            }
                        }

                        //**********************
                        /*固定対策孔データ*/
                        //**********************
                        vkkt.Clear();
                        // Same read pattern as vsgt.
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region kkt
                            for (i = 0; i < NMAX; i++)
                            {
                                vkkt.Add(new ptdata(-1, 0.0, 0.0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                // A pn of 0 or below would give a negative slot here and end the
                                // load in the catch.
                                cc = StrToInt(sbuf[0]) - 1;
                                vkkt[cc].pn = StrToInt(sbuf[0]);
                                vkkt[cc].px = StrToDouble(sbuf[1]);
                                vkkt[cc].py = StrToDouble(sbuf[2]);
                            }
                            for (i = vkkt.Count - 1; i >= 0; i--)
                            {
                                if (vkkt[i].pn >= 0)
                                    break;
                                vkkt.RemoveAt(i);
                            }

                            #endregion

                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vkkt.Add(new ptdata());
                                sbuf = sr.ReadLine().Split(',');
                                vkkt[i].pn = StrToInt(sbuf[0]);
                                vkkt[i].px = StrToDouble(sbuf[1]);
                                vkkt[i].py = StrToDouble(sbuf[2]);
                            }
                        }

                        // Same read pattern as the other line tables, with rows placed at ln - 1
                        // for version 500.
                        vkkl.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region kkl
                            for (i = 0; i < NMAX; i++)
                            {
                                vkkl.Add(new lndata(-1, 0, 0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                // Rows are placed at ln-1, so ln must be between 1 and NMAX.
                                cc = StrToInt(sbuf[0]) - 1;
                                vkkl[cc].ln = StrToInt(sbuf[0]);
                                vkkl[cc].ls = StrToInt(sbuf[1]);
                                vkkl[cc].le = StrToInt(sbuf[2]);
                            }
                            for (i = vkkl.Count - 1; i >= 0; i--)
                            {
                                if (vkkl[i].ln >= 0)
                                    break;
                                vkkl.RemoveAt(i);
                            }
                            #endregion
                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vkkl.Add(new lndata());
                                sbuf = sr.ReadLine().Split(',');
                                vkkl[i].ln = StrToInt(sbuf[0]);
                                vkkl[i].ls = StrToInt(sbuf[1]);
                                vkkl[i].le = StrToInt(sbuf[2]);
                            }
                        }

                        //****************
                        /*深度平面図座標*/
                        //****************
                        vkkg.Clear();
                        // vkkg always has a header line and a count line, in every accepted
                        // version.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vkkg.Add(new ptdata());
                            sbuf = sr.ReadLine().Split(',');
                            // pn here drives prn_sects for the report sections and the hole
                            // selector at the end. Rows with pn 0 or less are kept but listed in
                            // neither.
                            vkkg[i].pn = StrToInt(sbuf[0]);
                            vkkg[i].px = StrToDouble(sbuf[1]);
                            vkkg[i].py = StrToDouble(sbuf[2]);
                        }

                        // Same read pattern as vsgt.
                        vpkt.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region
                            for (i = 0; i < NMAX; i++)
                            {
                                vpkt.Add(new ptdata(-1, 0.0, 0.0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                cc = StrToInt(sbuf[0]) - 1;
                                vpkt[cc].pn = StrToInt(sbuf[0]);
                                vpkt[cc].px = StrToDouble(sbuf[1]);
                                vpkt[cc].py = StrToDouble(sbuf[2]);
                            }
                            for (i = vpkt.Count - 1; i >= 0; i--)
                            {
                                if (vpkt[i].pn >= 0)
                                    break;
                                vpkt.RemoveAt(i);
                            }
                            #endregion
                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vpkt.Add(new ptdata());
                                sbuf = sr.ReadLine().Split(',');
                                vpkt[i].pn = StrToInt(sbuf[0]);
                                vpkt[i].px = StrToDouble(sbuf[1]);
                                vpkt[i].py = StrToDouble(sbuf[2]);
                            }
                        }

                        // Same read pattern as vkkl.
                        vpkl.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        if (iver == 500)
                        {
                            #region
                            for (i = 0; i < NMAX; i++)
                            {
                                vpkl.Add(new lndata(-1, 0, 0));
                            }
                            for (i = 0; i < NMAX; i++)
                            {
                                sbuf = sr.ReadLine().Split(',');
                                if (StrToInt(sbuf[0]) == -9999)
                                    break;//空白
                                cc = StrToInt(sbuf[0]) - 1;
                                vpkl[cc].ln = StrToInt(sbuf[0]);
                                vpkl[cc].ls = StrToInt(sbuf[1]);
                                vpkl[cc].le = StrToInt(sbuf[2]);
                            }
                            for (i = vpkl.Count - 1; i >= 0; i--)
                            {
                                if (vpkl[i].ln >= 0)
                                    break;
                                vpkl.RemoveAt(i);
                            }
                            #endregion
                        }
                        else
                        {
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vpkl.Add(new lndata());
                                sbuf = sr.ReadLine().Split(',');
                                vpkl[i].ln = StrToInt(sbuf[0]);
                                vpkl[i].ls = StrToInt(sbuf[1]);
                                vpkl[i].le = StrToInt(sbuf[2]);
                            }
                        }
						
                        // Version 500 has one more two-line section here with no counterpart in
                        // later versions; it is read and discarded.
                        if (iver == 500)
                        {
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                        }

                        //**********************
                        /*出力ファイル名*/
                        //**********************
                        vhout.Clear(); vhout3.Clear();
                        // Header line, then the count that vhout3 shares.
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            // For fill destinations of kind 2, prn_no prints vhout[n].no after
                            // "H", so n must index this list.
                            vhout.Add(new hout());
                            sbuf = sr.ReadLine().Split(',');
                            vhout[i].no = StrToInt(sbuf[0]);
                            vhout[i].kn = StrToInt(sbuf[1]);
                            vhout[i].v = StrToDouble(sbuf[2]);
                            vhout[i].xh = StrToDouble(sbuf[3]);
                            vhout[i].yh = StrToDouble(sbuf[4]);
                            vhout[i].zh = StrToDouble(sbuf[5]);
                            // The name is column 6, with the quotes removed.
                            vhout[i].name = sbuf[6];
                            if (ss1.Length > 0)
                                vhout[i].name = ss1.Aggregate(vhout[i].name, (s, c) => s.Replace(c.ToString(), ""));

                        }
                        // vhout3 has no header or count of its own and reuses n from vhout.
                        for (i = 0; i < n; i++)
                        {
                            // vhout3 rows use the same seven-column layout as vhout.
                            vhout3.Add(new hout());
                            sbuf = sr.ReadLine().Split(',');
                            vhout3[i].no = StrToInt(sbuf[0]);
                            vhout3[i].kn = StrToInt(sbuf[1]);
                            vhout3[i].v = StrToDouble(sbuf[2]);
                            vhout3[i].xh = StrToDouble(sbuf[3]);
                            vhout3[i].yh = StrToDouble(sbuf[4]);
                            vhout3[i].zh = StrToDouble(sbuf[5]);
                            vhout3[i].name = sbuf[6];
                            if (ss1.Length > 0)
                                vhout3[i].name = ss1.Aggregate(vhout3[i].name, (s, c) => s.Replace(c.ToString(), ""));
                        }

                        // Header line, then the count that vhio3 shares.
                        vhio.Clear(); vhio3.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vhio.Add(new hio());
                            sbuf = sr.ReadLine().Split(',');
                            // For the remaining destination kinds, prn_no prints vhio[n].no after
                            // "S".
                            vhio[i].no = StrToInt(sbuf[0]);
                            vhio[i].kn = StrToInt(sbuf[1]);
                            vhio[i].vs = StrToDouble(sbuf[2]);
                            vhio[i].xh = StrToDouble(sbuf[3]);
                            vhio[i].yh = StrToDouble(sbuf[4]);
                            vhio[i].zh = StrToDouble(sbuf[5]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                // The v values run from column 6, so DSO must be at most 24 for
                                // them to end before the name at column 30.
                                vhio[i].v[ii] = StrToDouble(sbuf[ii + 6]);
                            }
                            // The name is always taken from column 30, whatever DSO is; the v
                            // values occupy columns 6 to 5 + DSO.
                            vhio[i].name = sbuf[30];
                            if (ss1.Length > 0)
                                vhio[i].name = ss1.Aggregate(vhio[i].name, (s, c) => s.Replace(c.ToString(), ""));
                        }
                        // vhio3 reuses n from vhio and has the same column layout.
                        for (i = 0; i < n; i++)
                        {
                            // vhio3 rows use the same layout as vhio, including the name at column
                            // 30.
                            vhio3.Add(new hio());
                            sbuf = sr.ReadLine().Split(',');
                            vhio3[i].no = StrToInt(sbuf[0]);
                            vhio3[i].kn = StrToInt(sbuf[1]);
                            vhio3[i].vs = StrToDouble(sbuf[2]);
                            vhio3[i].xh = StrToDouble(sbuf[3]);
                            vhio3[i].yh = StrToDouble(sbuf[4]);
                            vhio3[i].zh = StrToDouble(sbuf[5]);
                            for (ii = 0; ii < DSO; ii++)
                            {
                                vhio3[i].v[ii] = StrToDouble(sbuf[ii + 6]);
                            }
                            vhio3[i].name = sbuf[30];
                            if (ss1.Length > 0)
                                vhio3[i].name = ss1.Aggregate(vhio3[i].name, (s, c) => s.Replace(c.ToString(), ""));
                        }

                        //******************
                        /*別図化画面の枠*/
                        // ver560で廃止
                        //******************
                        vdfrm.Clear();
                        // The frame section is still present in the file and is read into vdfrm so
                        // the following sections stay aligned.
                        sbuf = sr.ReadLine().Split(',');
                        // The count follows the header as in the other sections.
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            vdfrm.Add(new ptdata());
                            sbuf = sr.ReadLine().Split(',');
                            vdfrm[i].pn = StrToInt(sbuf[0]);
                            vdfrm[i].px = StrToDouble(sbuf[1]);
                            vdfrm[i].py = StrToDouble(sbuf[2]);
                        }

                        //**************
                        /*線スタイル*/
                        //**************
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // dl at column 0 is what prn_ls passes as the grid report's quantity
                        // choice. The 32 switches follow from column 1.
                        vlkh.dl = StrToInt(sbuf[0]);
                        // Each line style carries exactly 32 display switches after its leading
                        // fields.
                        for (i = 0; i < 32; i++) vlkh.dwsw[i] = StrToInt(sbuf[i + 1]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // These four feed prn_ls(laymv): dl chooses the quantity, rsw the total
                        // row, gsw the subtotals and tsw the centroid columns.
                        vlmv.dl = StrToInt(sbuf[0]);
                        vlmv.rsw = StrToInt(sbuf[1]);
                        vlmv.gsw = StrToInt(sbuf[2]);
                        vlmv.tsw = StrToInt(sbuf[3]);
                        for (i = 0; i < 32; i++) vlmv.dwsw[i] = StrToInt(sbuf[i + 4]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // lsw adds the distance, slope and work columns, and bsw the band
                        // summaries. The switches start at column 5.
                        vlmt.dl = StrToInt(sbuf[0]);
                        vlmt.rsw = StrToInt(sbuf[1]);
                        vlmt.gsw = StrToInt(sbuf[2]);
                        vlmt.lsw = StrToInt(sbuf[3]);
                        vlmt.bsw = StrToInt(sbuf[4]);
                        for (i = 0; i < 32; i++) vlmt.dwsw[i] = StrToInt(sbuf[i + 5]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        vlbv.dl = StrToInt(sbuf[0]);
                        vlbv.rsw = StrToInt(sbuf[1]);
                        vlbv.gsw = StrToInt(sbuf[2]);
                        vlbv.tsw = StrToInt(sbuf[3]);
                        for (i = 0; i < 32; i++) vlbv.dwsw[i] = StrToInt(sbuf[i + 4]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        vlbt.dl = StrToInt(sbuf[0]);
                        vlbt.rsw = StrToInt(sbuf[1]);
                        vlbt.gsw = StrToInt(sbuf[2]);
                        vlbt.lsw = StrToInt(sbuf[3]);
                        vlbt.bsw = StrToInt(sbuf[4]);
                        for (i = 0; i < 32; i++) vlbt.dwsw[i] = StrToInt(sbuf[i + 5]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // bl sits at column 1 between dl and rsw, so each later field is one place
                        // further on than in vlmt, and the switches start at column 8.
                        vltr.dl = StrToInt(sbuf[0]);
                        vltr.bl = StrToInt(sbuf[1]);
                        vltr.rsw = StrToInt(sbuf[2]);
                        vltr.gsw = StrToInt(sbuf[3]);
                        vltr.lsw = StrToInt(sbuf[4]);
                        vltr.bsw = StrToInt(sbuf[5]);
                        vltr.ssw = StrToInt(sbuf[6]);
                        vltr.sgp = StrToInt(sbuf[7]);
                        for (i = 0; i < 32; i++) vltr.dwsw[i] = StrToInt(sbuf[i + 8]);
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // Only dl and bsw lead this line, so the switches start at column 2.
                        vlhy.dl = StrToInt(sbuf[0]);
                        vlhy.bsw = StrToInt(sbuf[1]);
                        for (i = 0; i < 32; i++) vlhy.dwsw[i] = StrToInt(sbuf[i + 2]);

                        /*文字スタイル他*/
                        /*探査孔*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // The three 32-value arrays follow the five leading fields: dwsw in
                        // columns 5 to 36, xx in 37 to 68 and yy in 69 to 100.
                        vdkh.sz = StrToInt(sbuf[0]);
                        vdkh.dl = StrToInt(sbuf[1]);
                        vdkh.fmsw[0] = StrToInt(sbuf[2]);
                        vdkh.fmsw[1] = StrToInt(sbuf[3]);
                        vdkh.fmsw[2] = StrToInt(sbuf[4]);
                        for (i = 0; i < 32; i++) vdkh.dwsw[i] = StrToInt(sbuf[5 + i]);
                        for (i = 0; i < 32; i++) vdkh.xx[i] = StrToInt(sbuf[5 + 32 + i]);
                        for (i = 0; i < 32; i++) vdkh.yy[i] = StrToInt(sbuf[5 + 32 + 32 + i]);

                        /*鉛直距離*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // This style has no per-item arrays, only six leading fields.
                        vdcb.sz = StrToInt(sbuf[0]);
                        vdcb.dl = StrToInt(sbuf[1]);
                        vdcb.dsw = StrToInt(sbuf[2]);
                        vdcb.fmsw[0] = StrToInt(sbuf[3]);
                        vdcb.fmsw[1] = StrToInt(sbuf[4]);
                        vdcb.fmsw[2] = StrToInt(sbuf[5]);

                        /*探査線番号*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        vdv.sz = StrToInt(sbuf[0]);
                        vdv.dl = StrToInt(sbuf[1]);
                        vdv.fmsw[0] = StrToInt(sbuf[2]);
                        vdv.fmsw[1] = StrToInt(sbuf[3]);
                        vdv.fmsw[2] = StrToInt(sbuf[4]);
                        for (i = 0; i < 32; i++) vdv.dwsw[i] = StrToInt(sbuf[5 + i]);
                        for (i = 0; i < 32; i++) vdv.xx[i] = StrToInt(sbuf[5 + 32 + i]);
                        for (i = 0; i < 32; i++) vdv.yy[i] = StrToInt(sbuf[5 + 32 + 32 + i]);

                        /*移行距離*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // With seven leading fields, the arrays sit in columns 7 to 38, 39 to 70
                        // and 71 to 102.
                        vdmv.sz = StrToInt(sbuf[0]);
                        vdmv.dl = StrToInt(sbuf[1]);
                        vdmv.tsw = StrToInt(sbuf[2]);
                        vdmv.rsw = StrToInt(sbuf[3]);
                        vdmv.fmsw[0] = StrToInt(sbuf[4]);
                        vdmv.fmsw[1] = StrToInt(sbuf[5]);
                        vdmv.fmsw[2] = StrToInt(sbuf[6]);
                        for (i = 0; i < 32; i++) vdmv.dwsw[i] = StrToInt(sbuf[7 + i]);
                        for (i = 0; i < 32; i++) vdmv.xx[i] = StrToInt(sbuf[7 + 32 + i]);
                        for (i = 0; i < 32; i++) vdmv.yy[i] = StrToInt(sbuf[7 + 32 + 32 + i]);

                        /*探査線位置*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // vdmt has dwsw but no xx or yy. For files before 530 it seeds the vdmp
                        // marks below.
                        vdmt.sz = StrToInt(sbuf[0]);
                        vdmt.dl = StrToInt(sbuf[1]);
                        vdmt.rsw = StrToInt(sbuf[2]);
                        vdmt.fmsw[0] = StrToInt(sbuf[3]);
                        vdmt.fmsw[1] = StrToInt(sbuf[4]);
                        vdmt.fmsw[2] = StrToInt(sbuf[5]);
                        for (i = 0; i < 32; i++) vdmt.dwsw[i] = StrToInt(sbuf[6 + i]);

                        /*鉛直距離データ文字取引*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        vdbv.sz = StrToInt(sbuf[0]);
                        vdbv.dl = StrToInt(sbuf[1]);
                        vdbv.tsw = StrToInt(sbuf[2]);
                        vdbv.rsw = StrToInt(sbuf[3]);
                        vdbv.fmsw[0] = StrToInt(sbuf[4]);
                        vdbv.fmsw[1] = StrToInt(sbuf[5]);
                        vdbv.fmsw[2] = StrToInt(sbuf[6]);
                        for (i = 0; i < 32; i++) vdbv.dwsw[i] = StrToInt(sbuf[7 + i]);
                        for (i = 0; i < 32; i++) vdbv.xx[i] = StrToInt(sbuf[7 + 32 + i]);
                        for (i = 0; i < 32; i++) vdbv.yy[i] = StrToInt(sbuf[7 + 32 + 32 + i]);

                        /*深度変換図文字取引*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // vdbt must be read before the mark sections, because older files copy its
                        // offsets into vdmp and vdbp.
                        vdbt.sz = StrToInt(sbuf[0]);
                        vdbt.dl = StrToInt(sbuf[1]);
                        vdbt.rsw = StrToInt(sbuf[2]);
                        vdbt.fmsw[0] = StrToInt(sbuf[3]);
                        vdbt.fmsw[1] = StrToInt(sbuf[4]);
                        vdbt.fmsw[2] = StrToInt(sbuf[5]);
                        for (i = 0; i < 32; i++) vdbt.dwsw[i] = StrToInt(sbuf[6 + i]);
                        for (i = 0; i < 32; i++) vdbt.xx[i] = StrToInt(sbuf[6 + 32 + i]);
                        for (i = 0; i < 32; i++) vdbt.yy[i] = StrToInt(sbuf[6 + 32 + 32 + i]);

                        /*螺旋推移図文字取引*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // vdtr has sw and grp where other styles have dl, followed by the three
                        // format switches.
                        vdtr.sz = StrToInt(sbuf[0]);
                        vdtr.sw = StrToInt(sbuf[1]);
                        vdtr.grp = StrToInt(sbuf[2]);
                        vdtr.fmsw[0] = StrToInt(sbuf[3]);
                        vdtr.fmsw[1] = StrToInt(sbuf[4]);
                        vdtr.fmsw[2] = StrToInt(sbuf[5]);
                        // Files before 550 have no rsw for this style, so it defaults to 1.
                        if (iver < 550) {
                            vdtr.rsw = 1;
                        }
                        else {
                            vdtr.rsw = StrToInt(sbuf[6]);
                        }
                        // For example, dwsw[0] comes from column 6 in a 540 file and from column 7
                        // in a 550 file.
                        for (i = 0; i < 32; i++) vdtr.dwsw[i] = StrToInt(sbuf[(iver < 550 ? 6 : 7) + i]);

                        /*等深線図文字取引*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // size and haba are doubles, and the switches start at column 8.
                        vdhy.kbn = StrToInt(sbuf[0]);
                        vdhy.keta = StrToInt(sbuf[1]);
                        vdhy.retu = StrToInt(sbuf[2]);
                        vdhy.gyou = StrToInt(sbuf[3]);
                        vdhy.sw = StrToInt(sbuf[4]);
                        vdhy.grp = StrToInt(sbuf[5]);
                        vdhy.size = StrToDouble(sbuf[6]);
                        vdhy.haba = StrToDouble(sbuf[7]);
                        for (i = 0; i < 32; i++) vdhy.dwsw[i] = StrToInt(sbuf[8 + i]);

                        /*マーク(深度平面図)*/ //ver530.0以降の仕様
                        if (iver >= 530)
                        {
                            // Header line, then the style line in the same layout as vdbt.
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            vdmp.sz = StrToInt(sbuf[0]);
                            vdmp.dl = StrToInt(sbuf[1]);
                            vdmp.rsw = StrToInt(sbuf[2]);
                            vdmp.fmsw[0] = StrToInt(sbuf[3]);
                            vdmp.fmsw[1] = StrToInt(sbuf[4]);
                            vdmp.fmsw[2] = StrToInt(sbuf[5]);
                            for (i = 0; i < 32; i++) vdmp.dwsw[i] = StrToInt(sbuf[6 + i]);
                            for (i = 0; i < 32; i++) vdmp.xx[i] = StrToInt(sbuf[6 + 32 + i]);
                            for (i = 0; i < 32; i++) vdmp.yy[i] = StrToInt(sbuf[6 + 32 + 32 + i]);
                        }
                        else
                        {
                            // Files before 530 have no mark styles, so the plan-view marks are
                            // seeded from the existing vdmt settings and the vdbt offsets.
                            vdmp.sz = vdmt.sz;
                            vdmp.dl = vdmt.dl;
                            vdmp.rsw = vdmt.rsw;
                            vdmp.fmsw[0] = vdmt.fmsw[0];
                            vdmp.fmsw[1] = vdmt.fmsw[1];
                            vdmp.fmsw[2] = vdmt.fmsw[2];
                            for (i = 0; i < 32; i++) vdmp.dwsw[i] = vdmt.dwsw[i];
                            for (i = 0; i < 32; i++) vdmp.xx[i] = vdbt.xx[i];
                            for (i = 0; i < 32; i++) vdmp.yy[i] = vdbt.yy[i];
                        }

                        /*マーク(深度推移図)*/ //ver530.0以降の仕様
                        if (iver >= 530)
                        {
                            // Same layout as vdmp.
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            vdbp.sz = StrToInt(sbuf[0]);
                            vdbp.dl = StrToInt(sbuf[1]);
                            vdbp.rsw = StrToInt(sbuf[2]);

                            vdbp.fmsw[0] = StrToInt(sbuf[3]);
                            vdbp.fmsw[1] = StrToInt(sbuf[4]);
                            vdbp.fmsw[2] = StrToInt(sbuf[5]);
                            for (i = 0; i < 32; i++) vdbp.dwsw[i] = StrToInt(sbuf[6 + i]);
                            for (i = 0; i < 32; i++) vdbp.xx[i] = StrToInt(sbuf[6 + 32 + i]);
                            for (i = 0; i < 32; i++) vdbp.yy[i] = StrToInt(sbuf[6 + 32 + 32 + i]);
                        }
                        else
                        {
                            // Before 530 the transition-view marks are seeded entirely from the
                            // vdbt style.
                            vdbp.sz = vdbt.sz;
                            vdbp.dl = vdbt.dl;
                            vdbp.rsw = vdbt.rsw;
                            vdbp.fmsw[0] = vdbt.fmsw[0];
                            vdbp.fmsw[1] = vdbt.fmsw[1];
                            vdbp.fmsw[2] = vdbt.fmsw[2];
                            for (i = 0; i < 32; i++) vdbp.dwsw[i] = vdbt.dwsw[i];
                            for (i = 0; i < 32; i++) vdbp.xx[i] = vdbt.xx[i];
                            for (i = 0; i < 32; i++) vdbp.yy[i] = vdbt.yy[i];
                        }

                        /*地形図設定*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // sw[0] shares its line with three values. sw[1] to sw[3] each have a line
                        // of their own followed by a 16-row table.
                        tki_inf.sw[0] = StrToInt(sbuf[0]);
                        tki_inf.YLength = StrToDouble(sbuf[1]);
                        tki_inf.YMSize = StrToDouble(sbuf[2]);
                        tki_inf.YMKeta = StrToInt(sbuf[3]);

                        sbuf = sr.ReadLine().Split(',');
                        tki_inf.sw[1] = StrToInt(sbuf[0]);
                        // Each range table always has exactly 16 rows, whether or not they are
                        // used.
                        for (i = 0; i < 16; i++)
                        {
                            sbuf = sr.ReadLine().Split(',');
                            tki_inf.RFrom[i] = StrToDouble(sbuf[0]);
                            tki_inf.RTo[i] = StrToDouble(sbuf[1]);
                        }

                        sbuf = sr.ReadLine().Split(',');
                        // Each row holds a range and a mark string, with the quotes removed.
                        tki_inf.sw[2] = StrToInt(sbuf[0]);
                        for (i = 0; i < 16; i++)
                        {
                            sbuf = sr.ReadLine().Split(',');
                            tki_inf.HFrom[i] = StrToDouble(sbuf[0]);
                            tki_inf.HTo[i] = StrToDouble(sbuf[1]);
                            tki_inf.HMark[i] = sbuf[2];
                            if (ss1.Length > 0)
                                tki_inf.HMark[i] = ss1.Aggregate(tki_inf.HMark[i], (s, c) => s.Replace(c.ToString(), ""));
                        }

                        sbuf = sr.ReadLine().Split(',');
                        tki_inf.sw[3] = StrToInt(sbuf[0]);
                        for (i = 0; i < 16; i++)
                        {
                            sbuf = sr.ReadLine().Split(',');
                            tki_inf.KFrom[i] = StrToDouble(sbuf[0]);
                            tki_inf.KTo[i] = StrToDouble(sbuf[1]);
                            tki_inf.KMark[i] = sbuf[2];
                            if (ss1.Length > 0)
                                tki_inf.KMark[i] = ss1.Aggregate(tki_inf.KMark[i], (s, c) => s.Replace(c.ToString(), ""));
                        }

                        /*コンター図表示データ*/
                        sbuf = sr.ReadLine().Split(',');
                        // Both contour setting objects are replaced on every full or copy load, so
                        // no values carry over from a previous project.
                        cnt_inf[0] = new cont_info(); cnt_inf[1] = new cont_info();
                        // One line holds both settings: columns 0 to 4 for the first and 5 to 9
                        // for the second.
                        sbuf = sr.ReadLine().Split(',');
                        cnt_inf[0].Size = StrToDouble(sbuf[0]);
                        cnt_inf[0].Msh1 = StrToDouble(sbuf[1]);
                        cnt_inf[0].Msh2 = StrToDouble(sbuf[2]);
                        cnt_inf[0].From = StrToDouble(sbuf[3]);
                        cnt_inf[0].To = StrToDouble(sbuf[4]);

                        cnt_inf[1].Size = StrToDouble(sbuf[5]);
                        cnt_inf[1].Msh1 = StrToDouble(sbuf[6]);
                        cnt_inf[1].Msh2 = StrToDouble(sbuf[7]);
                        cnt_inf[1].From = StrToDouble(sbuf[8]);
                        cnt_inf[1].To = StrToDouble(sbuf[9]);

                        // Both contour position lists are recreated here before their counts are
                        // read.
                        cnt_pos[0] = new List<cont_posi>(); cnt_pos[0].Clear();
                        cnt_pos[1] = new List<cont_posi>(); cnt_pos[1].Clear();
                        cnt_posc.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        // Header line, then the count for the first position list.
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            cnt_pos[0].Add(new cont_posi());
                            sbuf = sr.ReadLine().Split(',');
                            cnt_pos[0][i].hv = StrToDouble(sbuf[0]);
                            cnt_pos[0][i].hi = StrToInt(sbuf[1]);
                            cnt_pos[0][i].hj = StrToInt(sbuf[2]);
                            cnt_pos[0][i].sw = StrToInt(sbuf[3]);
                        }
                        // The second position list and cnt_posc have count lines but no header
                        // lines.
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            cnt_pos[1].Add(new cont_posi());
                            sbuf = sr.ReadLine().Split(',');
                            cnt_pos[1][i].hv = StrToDouble(sbuf[0]);
                            cnt_pos[1][i].hi = StrToInt(sbuf[1]);
                            cnt_pos[1][i].hj = StrToInt(sbuf[2]);
                            cnt_pos[1][i].sw = StrToInt(sbuf[3]);
                        }
                        sbuf = sr.ReadLine().Split(',');
                        n = StrToInt(sbuf[0]);
                        for (i = 0; i < n; i++)
                        {
                            // cnt_posc rows hold only hi and hj.
                            cnt_posc.Add(new cont_post());
                            sbuf = sr.ReadLine().Split(',');
                            cnt_posc[i].hi = StrToInt(sbuf[0]);
                            cnt_posc[i].hj = StrToInt(sbuf[1]);
                        }
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // Header line, then the contour plot settings line.
                        cnt_pltsw = StrToInt(sbuf[0]);
                        cnt_csize = StrToDouble(sbuf[1]);
                        cnt_fmsw[0] = StrToInt(sbuf[2]);
                        cnt_fmsw[1] = StrToInt(sbuf[3]);
                        cnt_fmsw[2] = StrToInt(sbuf[4]);

                        /*コンソール用データ　その２*/
                        sbuf = sr.ReadLine().Split(',');
                        sbuf = sr.ReadLine().Split(',');
                        // Header line, then the console values.
                        vdsp2.hsetgk = StrToInt(sbuf[0]);
                        vdsp2.dosounog = StrToInt(sbuf[1]);
                        vdsp2.hsetrule = StrToInt(sbuf[2]);
                        vdsp2.bunkatu_N = StrToInt(sbuf[3]);
                        vdsp2.lenzero = StrToDouble(sbuf[4]);
                        // Files before 520 have no ExtSw or EntitiesSw columns, so both default to
                        // 1.
                        if (iver >= 520)
                        {
                            vdsp2.ExtSw = StrToInt(sbuf[5]);
                            vdsp2.EntitiesSw = StrToInt(sbuf[6]);
                        }
                        else
                        {
                            vdsp2.ExtSw = 1;
                            vdsp2.EntitiesSw = 1;
                        }


                        /*背景図ファイルデータ*/
                        g2.Clear(); k2.Clear();
                        sbuf = sr.ReadLine().Split(',');
                        // ggsw, the row count and the background file name share this line.
                        sbuf = sr.ReadLine().Split(',');
                        vdsp2.ggsw = StrToInt(sbuf[0]);
                        // This section has no separate count line; the count is column 1 of the
                        // switch line, and the file name is column 2.
                        n = StrToInt(sbuf[1]);
                        vdsp2.ggf = sbuf[2];
                        if (ss1.Length > 0)
                            vdsp2.ggf = ss1.Aggregate(vdsp2.ggf, (s, c) => s.Replace(c.ToString(), ""));
                        for (i = 0; i < n; i++)
                        {
                            g2.Add(new haikeizu());
                            sbuf = sr.ReadLine().Split(',');
                            // Each background row holds a start triple and an end triple.
                            g2[i].sx = StrToDouble(sbuf[0]);
                            g2[i].sy = StrToDouble(sbuf[1]);
                            g2[i].sz = StrToDouble(sbuf[2]);
                            g2[i].ex = StrToDouble(sbuf[3]);
                            g2[i].ey = StrToDouble(sbuf[4]);
                            g2[i].ez = StrToDouble(sbuf[5]);
                        }

                        /*コンター背景図ファイルデータ*/
                        sbuf = sr.ReadLine().Split(',');
                        // The contour background block starts right after the last g2 row, with no
                        // header line.
                        vdsp2.kksw = StrToInt(sbuf[0]);
                        // As with g2, the count is column 1 and the file name column 2. k2 was
                        // cleared together with g2 at the start of the background section.
                        n = StrToInt(sbuf[1]);
                        vdsp2.kkf = sbuf[2];
                        if (ss1.Length > 0)
                            vdsp2.kkf = ss1.Aggregate(vdsp2.kkf, (s, c) => s.Replace(c.ToString(), ""));
                        for (i = 0; i < n; i++)
                        {
                            k2.Add(new haikeizu());
                            sbuf = sr.ReadLine().Split(',');
                            k2[i].sx = StrToDouble(sbuf[0]);
                            k2[i].sy = StrToDouble(sbuf[1]);
                            k2[i].sz = StrToDouble(sbuf[2]);
                            k2[i].ex = StrToDouble(sbuf[3]);
                            k2[i].ey = StrToDouble(sbuf[4]);
                            k2[i].ez = StrToDouble(sbuf[5]);

                        }

                        //**********************
                        /*出力ファイル名（深度変換図）*/
                        if (iver >= 540)
                        {
                            // For files before 540, these six lists are neither cleared nor read,
                            // so they keep what they held before the call.
                            pvhout.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                pvhout.Add(new hout());
                                sbuf = sr.ReadLine().Split(',');
                                pvhout[i].no = StrToInt(sbuf[0]);
                                pvhout[i].kn = StrToInt(sbuf[1]);
                                pvhout[i].v = StrToDouble(sbuf[2]);
                                pvhout[i].xh = StrToDouble(sbuf[3]);
                                pvhout[i].yh = StrToDouble(sbuf[4]);
                                pvhout[i].zh = StrToDouble(sbuf[5]);
                                pvhout[i].name = sbuf[6];
                                if (ss1.Length > 0)
                                    pvhout[i].name = ss1.Aggregate(pvhout[i].name, (s, c) => s.Replace(c.ToString(), ""));
                            }
                            // Each section here has a header line and a count line.
                            pvhio.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                pvhio.Add(new hio());
                                sbuf = sr.ReadLine().Split(',');
                                pvhio[i].no = StrToInt(sbuf[0]);
                                pvhio[i].kn = StrToInt(sbuf[1]);
                                pvhio[i].vs = StrToDouble(sbuf[2]);
                                pvhio[i].xh = StrToDouble(sbuf[3]);
                                pvhio[i].yh = StrToDouble(sbuf[4]);
                                pvhio[i].zh = StrToDouble(sbuf[5]);
                                for (ii = 0; ii < DSO; ii++)
                                {
                                    pvhio[i].v[ii] = StrToDouble(sbuf[ii + 6]);
                                }
                                // Same fixed column 30 for the name as in vhio.
                                pvhio[i].name = sbuf[30];
                                if (ss1.Length > 0)
                                    pvhio[i].name = ss1.Aggregate(pvhio[i].name, (s, c) => s.Replace(c.ToString(), ""));
                            }

                            // vbplace and vdplace rows hold no, v and a name with quotes removed.
                            vbplace.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vbplace.Add(new bplace());
                                sbuf = sr.ReadLine().Split(',');
                                vbplace[i].no = StrToInt(sbuf[0]);
                                vbplace[i].v = StrToDouble(sbuf[1]);
                                vbplace[i].name = sbuf[2];
                                if (ss1.Length > 0)
                                    vbplace[i].name = ss1.Aggregate(vbplace[i].name, (s, c) => s.Replace(c.ToString(), ""));
                            }
                            vdplace.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vdplace.Add(new dplace());
                                sbuf = sr.ReadLine().Split(',');
                                vdplace[i].no = StrToInt(sbuf[0]);
                                vdplace[i].v = StrToDouble(sbuf[1]);
                                vdplace[i].name = sbuf[2];
                                if (ss1.Length > 0)
                                    vdplace[i].name = ss1.Aggregate(vdplace[i].name, (s, c) => s.Replace(c.ToString(), ""));
                            }
                            // vdist rows hold ck, cn, bk, bn, srow, hcol, dis and flag.
                            vdist.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vdist.Add(new dist());
                                sbuf = sr.ReadLine().Split(',');
                                vdist[i].ck = StrToInt(sbuf[0]);
                                vdist[i].cn = StrToInt(sbuf[1]);
                                vdist[i].bk = StrToInt(sbuf[2]);
                                vdist[i].bn = StrToInt(sbuf[3]);
                                vdist[i].srow = StrToInt(sbuf[4]);
                                vdist[i].hcol = StrToInt(sbuf[5]);
                                vdist[i].dis = StrToDouble(sbuf[6]);
                                vdist[i].flag = StrToInt(sbuf[7]);
                            }
                            vkt.Clear();
                            sbuf = sr.ReadLine().Split(',');
                            sbuf = sr.ReadLine().Split(',');
                            n = StrToInt(sbuf[0]);
                            for (i = 0; i < n; i++)
                            {
                                vkt.Add(new ktdata());
                                sbuf = sr.ReadLine().Split(',');
                                // vkt rows hold k, vt, wt and lt but no rt, so v starts at column
                                // 8 and w at 8 + DSO.
                                vkt[i].ck = StrToInt(sbuf[0]);
                                vkt[i].cn = StrToInt(sbuf[1]);
                                vkt[i].bk = StrToInt(sbuf[2]);
                                vkt[i].bn = StrToInt(sbuf[3]);
                                vkt[i].k = StrToInt(sbuf[4]);
                                vkt[i].vt = StrToDouble(sbuf[5]);
                                vkt[i].wt = StrToDouble(sbuf[6]);
                                vkt[i].lt = StrToDouble(sbuf[7]);
                                for (ii = 0; ii < DSO; ii++)
                                {
                                    vkt[i].v[ii] = StrToDouble(sbuf[ii + 8]);
                                }
                                for (ii = 0; ii < DSO; ii++)
                                {
                                    vkt[i].w[ii] = StrToDouble(sbuf[ii + 8 + DSO]);
                                }
                            }
                        }

                        //**********************
                        /*挙動復元のための備忘*/
                        //**********************
                        sbuf = sr.ReadLine().Split(',');
                        // A copy load (jsw=2) reads the whole file so the stream stays aligned,
                        // then drops all survey, output and contour position data. Only settings
                        // and styles are kept.
                        if (jsw == 2)
                        {
                            // A copy load keeps, for example, vds, lb, rb, the line and text
                            // styles, tki_inf, cnt_inf and the vdsp2 file names ggf and kkf, while
                            // their data lists are emptied.
                            vkh.Clear(); vkhc.Clear();
                            vmv.Clear(); vmv1.Clear(); vmv2.Clear(); vmvc.Clear(); vmvp.Clear();
                            vbv.Clear(); vbv1.Clear(); vbv2.Clear(); vbv3.Clear();
                            vmt.Clear(); vbt.Clear();
                            vst.Clear(); svld.Clear(); vat.Clear(); avld.Clear();
                            vdist.Clear(); vkt.Clear();
                            vsgt.Clear(); vsgl.Clear(); vukt.Clear(); vkkt.Clear(); vkkl.Clear(); vkkg.Clear();
                            vpkt.Clear(); vpkl.Clear();
                            vhout.Clear(); vhout3.Clear(); pvhout.Clear();
                            vhio.Clear(); vhio3.Clear(); pvhio.Clear();
                            vbplace.Clear(); vdplace.Clear();
                            vdfrm.Clear();
                            cnt_pos[0].Clear();
                            cnt_pos[1].Clear();
                            cnt_posc.Clear();
                            g2.Clear(); k2.Clear();
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown and err is set, but the view rebuild below still
                // runs on whatever was loaded before the failure.
                MsgBox(ex.Message);
                // This catch is the only place that sets err.
                err = 1;
            }


            /*キーと全体図*/
            if (jsw == 0) Set_Dfile(openFileName);
            // end_switch is held at 1 while the hole selector is rebuilt and reset to 0
            // afterwards.
            venv.end_switch = 1;
            // The selector is rebuilt after every call, including undo loads and failed loads, so
            // it always lists what vkkg holds now.
            ComboKouku.Items.Clear();
            ComboKouku.Items.Add("全体");
            ComboKouku.SelectedIndex = 0;
            // ii is the selector index that the next added hole number will take; index 0 is the
            // whole-view entry.
            ii = 1;
            // ii advances only when a new item is added, so it always equals that item's index in
            // the selector.
            for (i = 0; i < vkkg.Count; i++)
            {
                // Only positive hole numbers are listed, and each only once. Earlier entries are
                // scanned for duplicates, e.g. pn values 3, 0, 3, 5 give the items whole, 3, 5.
                if (vkkg[i].pn > 0)
                {
                    for (n = 0; n < i; n++)
                    {
                        if (vkkg[i].pn == vkkg[n].pn)
                        {
                            break;
                        }
                    }
                    // n equals i only when the scan found no earlier equal pn.
                    if (n == i)
                    {
                        string s1;
                        s1 = vkkg[i].pn.ToString();
                        ComboKouku.Items.Add(s1);
                        // The saved hole number from vdsp.kno is reselected if it still appears in
                        // vkkg.
                        if (vdsp.kno == vkkg[i].pn)
                        {
                            // Duplicates are never added, so at most one item can match kno.
                            ComboKouku.SelectedIndex = ii;
                        }
                        ii++;
                    }
                }
            }
            // If the saved hole number was not found, the selection stays on the whole view and
            // kno is reset to 0 to match.
            if (ComboKouku.SelectedIndex == 0) vdsp.kno = 0;
            venv.end_switch = 0;

            // main_mnu runs before the view choice, and the choice below reads the Enabled state
            // of two menu items.
            main_mnu();

            // The first matching switch decides which view is redrawn, in this fixed priority
            // order. Views 5 and 11 are chosen only when their menu items are enabled. View 0 is
            // the fallback.
            if (vdsp.khsw == 1)
            {
                // For example, with khsw 0, mvsw 2 and bvsw 1, the mesh switch is tested first, so
                // view 7 is drawn.
                mdsp_dat(0);
            }
            else if (vdsp.mvsw == 1)
            {
                mdsp_dat(1);
            }
            else if (vdsp.mvsw == 2)
            {
                mdsp_dat(7);
            }
            else if (vdsp.mvvsw == 1)
            {
                mdsp_dat(9);
            }
            else if (vdsp.bvsw == 1)
            {
                mdsp_dat(2);
            }
            else if (vdsp.bvsw == 2)
            {
                mdsp_dat(8);
            }
            else if (vdsp.bvvsw == 1)
            {
                mdsp_dat(10);
            }
            else if (vdsp.mtsw == 1)
            {
                mdsp_dat(3);
            }
            else if (vdsp.btsw == 1)
            {
                mdsp_dat(4);
            }
            else if (vdsp.atsw == 1)
            {
                mdsp_dat(6);
            }
            else if (vdsp.stsw == 1 && DDTransSMenuItem.Enabled)
            {
                // When stsw is 1 but the menu item is disabled, the test falls through to the
                // contour test and then to view 0.
                mdsp_dat(5);
            }
            else if (vdsp.c == 1 && DDContMenuItem.Enabled)
            {
                mdsp_dat(11);
            }
            else
            {
                mdsp_dat(0);
            }

            // Returns false after a read failure, even though the view above has already been
            // redrawn.
            if (err == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
