/*
 * Serializes the whole project into a zip archive holding one Shift_JIS text entry, one
 * comma-separated record per line. Local helpers format each value as a quoted string, a
 * round-trip double or a flattened sequence. They write it as a bare line, a heading line, a count
 * line followed by one row per element, or a drawing-position line followed by its district list.
 * The sections go out in one fixed order, so adding, dropping or reordering any call changes the
 * file layout. Any exception stops the save, shows its message and returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace VOL4_Win
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Saves the project as the exact inverse of vd6_read at file version 560: a zip archive
        /// with the one entry "workVD6data.txt" (Shift_JIS, comma separated). Every line vd6_read
        /// consumes is written in its order, including the header lines it skips, the count lines
        /// and the packed flags. Returns false after showing the message when anything throws.
        /// </summary>
        public bool vd6_write(string saveFileName)
        {//vd6ファイル書き込み（ファイルバージョン560）
            // Shared loop index, reused by the stretch, compression and terrain-setting loops
            // below.
            int i;
            try
            {
                // FileMode.Create truncates an existing file. The nested usings dispose the writer
                // first, then the archive, then the stream, so the entry is flushed before the
                // archive finishes writing.
                using (FileStream fws = new FileStream(saveFileName, FileMode.Create))
                using (ZipArchive arvd6 = new ZipArchive(fws, ZipArchiveMode.Create))
                using (StreamWriter sw = new StreamWriter(arvd6.CreateEntry("workVD6data.txt").Open(), Encoding.GetEncoding("Shift_JIS")))
                {
                    // 項目の書式: 文字列は""で囲む、実数は"R"（StrToDoubleで同じ値に戻る）、配列・列挙は展開して並べる
                    string F(object o) => o is string s ? "\"" + s + "\""
                        : o is double d ? d.ToString("R", CultureInfo.InvariantCulture)
                        : o is IEnumerable e ? string.Join(",", e.Cast<object>().Select(F))
                        : Convert.ToString(o, CultureInfo.InvariantCulture);
                    // F receives the params array as an IEnumerable and joins its items with
                    // commas, and nested arrays such as smv(...) flatten into the same line. The
                    // string test in F comes before the IEnumerable test, so strings are quoted
                    // rather than split into characters. For example, L(3, "a", 1.5) writes
                    // 3,"a",1.5, and doubles always use '.' whatever the current culture.
                    void L(params object[] a) => sw.WriteLine(F(a));       // 1行
                    void H(string h) => sw.WriteLine(h);                    // 見出し行（読込時は読み飛ばす）
                    void S(string h, params object[] a) { H(h); L(a); }     // 見出し＋1行
                    // Writes rows only, with no heading and no count line, so the number of rows
                    // is not recorded by this call.
                    void R<T>(IEnumerable<T> a, Func<T, object[]> row) { foreach (T x in a) L(row(x)); }
                    // 見出し(nullは無し)、件数、1件1行
                    void N<T>(string h, ICollection<T> a, Func<T, object[]> row) { if (h != null) H(h); L(a.Count); R(a, row); }
                    // 描画位置(ar_drw)の行と工区リスト（64個/行）
                    void K(ar_drw d, List<int> ku)
                    {
                        // The header line starts with the list length, followed by the five ar_drw
                        // fields.
                        L(ku.Count, d.sw, d.x, d.y, d.r, d.vt);
                        // The list is chunked into lines of at most 64 values. For example, 130
                        // entries give lines of 64, 64 and 2, and an empty list writes only the
                        // header line.
                        for (int j = 0; j < ku.Count; j += 64) L(ku.Skip(j).Take(64).Cast<object>().ToArray());
                    }

                    // 同じ並びの行・スタイル
                    Func<mvdata, object[]> rmv = m => new object[] { m.i, m.j, m.k, m.aa, m.vc, m.xc, m.yc, m.zc, m.vb, m.xb, m.yb, m.zb, m.v };
                    // Column order here is iS, iE, jS, jE, which differs from the depth-conversion
                    // row further down.
                    Func<bvdata, object[]> rbv = b => new object[] { b.no, b.iS, b.iE, b.jS, b.jE, b.k, b.aa, b.vc, b.xc, b.yc, b.zc, b.vb, b.xb, b.yb, b.zb, b.v };
                    Func<brinf, object[]> rbr = b => new object[] { b.bs, b.be, b.bw };
                    Func<ptdata, object[]> rpt = p => new object[] { p.pn, p.px, p.py };
                    Func<lndata, object[]> rln = p => new object[] { p.ln, p.ls, p.le };
                    Func<hout, object[]> rho = h => new object[] { h.no, h.kn, h.v, h.xh, h.yh, h.zh, h.name };
                    Func<hio, object[]> rhi = h => new object[] { h.no, h.kn, h.vs, h.xh, h.yh, h.zh, h.v, h.name };   // nameは列30(6+DSO)
                    Func<haikeizu, object[]> rhk = g => new object[] { g.sx, g.sy, g.sz, g.ex, g.ey, g.ez };
                    Func<cont_posi, object[]> rcp = p => new object[] { p.hv, p.hi, p.hj, p.sw };
                    Func<cont_info, object[]> rci = c => new object[] { c.Size, c.Msh1, c.Msh2, c.From, c.To };
                    Func<laymv, object[]> smv = l => new object[] { l.dl, l.rsw, l.gsw, l.tsw, l.dwsw };
                    Func<laymt, object[]> smt = l => new object[] { l.dl, l.rsw, l.gsw, l.lsw, l.bsw, l.dwsw };
                    Func<drwkh, object[]> skh = d => new object[] { d.sz, d.dl, d.fmsw, d.dwsw, d.xx, d.yy };
                    Func<drwmv, object[]> sdm = d => new object[] { d.sz, d.dl, d.tsw, d.rsw, d.fmsw, d.dwsw, d.xx, d.yy };
                    Func<drwbt, object[]> sbt = d => new object[] { d.sz, d.dl, d.rsw, d.fmsw, d.dwsw, d.xx, d.yy };

                    /* ファイルバージョン */
                    L(560);
                    /*工事名等 */
                    H("工事名等");
                    // The title and the remark each take their own line, written as quoted
                    // strings.
                    L(vdz.gyome);
                    L(vdz.bikou);
                    /*初期測線位置*/
                    L(vdz.mi, vdz.mj, vdz.bi, vdz.bj, vdz.bis, vdz.bjs, vdz.bie, vdz.bje, vdz.bsw, vdz.ksw, vdz.zsw, vdz.ki, vdz.kj, vdz.zx, vdz.zy);
                    // The heading is followed directly by the drawing-information line. With
                    // calsw=2, Marume_SW=1 and CSVRun_SW=0, the first column is 2+100=102.
                    H("カーソル情報");
                    /*図面情報*/ // calswにCSV連携(NMAX)と丸め(100)、mnswに３次元計算(100)を詰める
                    L(vdc.calsw + 100 * vdc.Marume_SW + NMAX * vdc.CSVRun_SW, vdc.mnsw + 100 * venv.Cal3Switch,
                      vdc.kbsw, vdc.ktsw, vdc.mvsw, vdc.bvsw, vdc.mtsw, vdc.btsw, vdc.stsw, vdc.atsw, vdc.dkbn, vdc.ukbn, vdc.ftsw, vdc.hdsw,
                      vdc.kt1, vdc.kt2, vdc.kt3, vdc.kt4, vdc.kt5, vdc.kt6, vdc.kt7, vdc.atinka, vdc.ftinka, vdc.hyodo, vdc.trans);
                    H("土質");
                    // Writes exactly DSO lines with no count line, so the line count follows DSO
                    // and each array must hold at least DSO items.
                    for (i = 0; i < DSO; i++) L(vds.usw[i], vds.isw[i], vds.rit1[i], vds.rit2[i], vds.name[i]);
                    /*図化範囲左下・右下背景図データ*/
                    N("図化範囲背景図データ", lb, rbr);
                    // Writes the count and rows without a heading, so the right-hand list follows
                    // the left-hand rows directly.
                    N(null, rb, rbr);
                    /*画面表示データ*/
                    S("画面表示データ", vdsp.khsw, vdsp.mvsw, vdsp.mvvsw, vdsp.bvsw, vdsp.bvvsw, vdsp.mtsw, vdsp.btsw, vdsp.stsw, vdsp.atsw,
                      vdsp.stgrp, vdsp.scl, vdsp.kno, vdsp.pnsw, vdsp.ksline, vdsp.kkline, vdsp.sgline, vdsp.ukpnt, vdsp.mvline, vdsp.bvline,
                      vdsp.drwfrm, vdsp.autosw, vdsp.pkline, vdsp.c);
                    L(0, 0);    //GYUrigt and GYUdown（読込時は使わない）
                    /*環境データ*/ // zhenに標高値表示位置(mmm)を100で詰める
                    L(vdenv.scl, vdenv.msize, vdenv.icnt, vdenv.jcnt, vdenv.hnrei, vdenv.hanare, vdenv.hougan,
                      vdz.zhen + 100 * vdz.mmm, vdz.rd, vdz.kx, vdz.ky, vdz.vx, vdz.vy);
                    /*レイヤデータ*/
                    N("レイヤデータ", lydata, l => new object[] { l.lno, l.lwd, l.clno, l.pno });

                    /*測線座標*/ // 出力順(vkhc,vmvc)はver520以降保存しない
                    N("測線座標", vkh, k => new object[] { k.i, k.j, k.k, k.h });
                    /*移行距離 計算値・実測値・補正値*/ // 実測値と補正値は件数行無し
                    N("移行距離（計算値）", vmv, rmv);
                    // vmv1 and vmv2 get a heading but no count line.
                    H("移行距離（実測値）"); R(vmv1, rmv);
                    H("移行距離（補正値）"); R(vmv2, rmv);
                    /*移行距離　相対*/
                    N("移行距離　相対", vmvp, p => new object[] { p.i, p.j, p.k, p.aa, p.aa14, p.h, p.h14, p.hh05, p.x1, p.y1, p.x2, p.y2, p.ij });
                    /*鉛直距離*/ // vbv1～vbv3は件数行無し
                    N("鉛直距離", vbv, rbv);
                    // The same heading is repeated before each of the three lists, each followed
                    // by its rows with no count.
                    foreach (List<bvdata> b in new[] { vbv1, vbv2, vbv3 }) { H("鉛直距離"); R(b, rbv); }
                    /*深度変換図*/
                    N("深度変換図", vmt, m => new object[] { m.i, m.j, m.k, m.xc, m.yc, m.zc, m.xb, m.yb, m.zb, m.vt, m.wt, m.lt, m.rt, m.v, m.w });
                    // Columns here run iS, jS, iE, jE, unlike rbv, so the two row builders cannot
                    // be swapped.
                    N("深度変換図", vbt, b => new object[] { b.no, b.iS, b.jS, b.iE, b.jE, b.k, b.xc, b.yc, b.zc, b.xb, b.yb, b.zb, b.vt, b.wt, b.lt, b.rt, b.v, b.w });
                    /*ストレッチデータ*/ // 各行の後に描画位置と工区リスト
                    H("ストレッチデータ"); L(vst.Count);
                    // svld is indexed in step with vst, so it needs at least vst.Count entries.
                    // Otherwise svld[i] throws and the save ends in the catch.
                    for (i = 0; i < vst.Count; i++)
                    {
                        stdata s = vst[i];
                        L(s.ck, s.cn, s.bk, s.bn, s.k, s.g, s.no, s.xc, s.yc, s.zc, s.xb, s.yb, s.zb, s.vt, s.wt, s.lt, s.rt, s.v, s.w);
                        // The drawing position and district list for each stretch row follow that
                        // row immediately.
                        K(svld[i], s.ku);
                    }
                    /*圧縮データ*/
                    H("圧縮データ"); L(vat.Count);
                    // avld is paired with vat in the same way as svld with vst.
                    for (i = 0; i < vat.Count; i++)
                    {
                        atdata a = vat[i];
                        L(a.ck, a.cn, a.bk, a.bn, a.k, a.xc, a.yc, a.zc, a.xb, a.yb, a.zb, a.vt, a.wt, a.lt, a.rt, a.v, a.w);
                        K(avld[i], a.ku);
                    }
                    /*点・線データ*/
                    N("深度平面図(探査線order)", vsgt, rpt);
                    N("深度平面図(探査線order)", vsgl, rln);
                    N("孔宙探測線データ", vukt, rpt);
                    N("固定対策孔データ", vkkt, rpt);
                    N("固定対策孔データ", vkkl, rln);
                    N("深度平面図座標", vkkg, rpt);
                    N("深度平面図座標", vpkt, rpt);
                    N("深度平面図座標", vpkl, rln);
                    /*出力ファイル名*/ // vhout3,vhio3は見出し・件数無し
                    N("出力ファイル名", vhout, rho); R(vhout3, rho);
                    // vhio3 rows follow the vhio rows directly, with no heading or count.
                    N("出力ファイル名", vhio, rhi); R(vhio3, rhi);
                    /*別図化画面の枠*/
                    N("別図化画面の枠", vdfrm, rpt);

                    /*線スタイル*/
                    S("線スタイル", vlkh.dl, vlkh.dwsw);
                    // The row shape comes from the style type. vlmv and vlbv use the five-column
                    // move style, while vlmt and vlbt use the six-column form.
                    S("線スタイル", smv(vlmv));
                    S("線スタイル", smt(vlmt));
                    S("線スタイル", smv(vlbv));
                    S("線スタイル", smt(vlbt));
                    S("線スタイル", vltr.dl, vltr.bl, vltr.rsw, vltr.gsw, vltr.lsw, vltr.bsw, vltr.ssw, vltr.sgp, vltr.dwsw);
                    S("線スタイル", vlhy.dl, vlhy.bsw, vlhy.dwsw);
                    /*文字スタイル他*/
                    S("探査孔", skh(vdkh));
                    S("鉛直距離", vdcb.sz, vdcb.dl, vdcb.dsw, vdcb.fmsw);
                    S("探査線番号", skh(vdv));
                    S("移行距離", sdm(vdmv));
                    S("探査線位置", vdmt.sz, vdmt.dl, vdmt.rsw, vdmt.fmsw, vdmt.dwsw);
                    S("鉛直距離データ文字取引", sdm(vdbv));
                    S("深度変換図文字取引", sbt(vdbt));
                    S("螺旋推移図文字取引", vdtr.sz, vdtr.sw, vdtr.grp, vdtr.fmsw, vdtr.rsw, vdtr.dwsw);
                    S("等深線図文字取引", vdhy.kbn, vdhy.keta, vdhy.retu, vdhy.gyou, vdhy.sw, vdhy.grp, vdhy.size, vdhy.haba, vdhy.dwsw);
                    S("マーク(深度平面図)", sbt(vdmp));
                    S("マーク(深度推移図)", sbt(vdbp));

                    /*地形図設定*/
                    S("地形図設定", tki_inf.sw[0], tki_inf.YLength, tki_inf.YMSize, tki_inf.YMKeta);
                    // sw[0] shares the heading's data line, and sw[1] to sw[3] each come before a
                    // block of range lines.
                    L(tki_inf.sw[1]);
                    // Always 16 rows with no count, so RFrom and RTo need at least 16 items; the H
                    // and K loops below have the same requirement.
                    for (i = 0; i < 16; i++) L(tki_inf.RFrom[i], tki_inf.RTo[i]);
                    L(tki_inf.sw[2]);
                    for (i = 0; i < 16; i++) L(tki_inf.HFrom[i], tki_inf.HTo[i], tki_inf.HMark[i]);
                    L(tki_inf.sw[3]);
                    for (i = 0; i < 16; i++) L(tki_inf.KFrom[i], tki_inf.KTo[i], tki_inf.KMark[i]);

                    /*コンター図表示データ*/
                    S("コンター図表示データ", rci(cnt_inf[0]), rci(cnt_inf[1]));
                    // Only the first position list has a heading, and the next two write count and
                    // rows only.
                    N("コンター図表示位置", cnt_pos[0], rcp);
                    N(null, cnt_pos[1], rcp);
                    N(null, cnt_posc, p => new object[] { p.hi, p.hj });
                    S("コンター図文字", cnt_pltsw, cnt_csize, cnt_fmsw);
                    /*コンソール用データ　その２*/
                    S("コンソール用データ　その２", vdsp2.hsetgk, vdsp2.dosounog, vdsp2.hsetrule, vdsp2.bunkatu_N, vdsp2.lenzero, vdsp2.ExtSw, vdsp2.EntitiesSw);
                    /*背景図ファイルデータ*/ // 件数は表示スイッチの行の列1、コンター背景図は見出し無し
                    S("背景図ファイルデータ", vdsp2.ggsw, g2.Count, vdsp2.ggf);
                    // The g2 count was written as column 1 of the switch line above, so its rows
                    // follow with no separate count; k2 on the next two lines is handled the same
                    // way.
                    R(g2, rhk);
                    L(vdsp2.kksw, k2.Count, vdsp2.kkf);
                    R(k2, rhk);

                    /*出力ファイル名（深度変換図）*/
                    N("出力ファイル名（深度変換図）", pvhout, rho);
                    N("出力ファイル名（深度変換図）", pvhio, rhi);
                    // vbplace and vdplace share the same three-column row shape.
                    N("出力ファイル名（深度変換図）", vbplace, p => new object[] { p.no, p.v, p.name });
                    N("出力ファイル名（深度変換図）", vdplace, p => new object[] { p.no, p.v, p.name });
                    N("出力ファイル名（深度変換図）", vdist, d => new object[] { d.ck, d.cn, d.bk, d.bn, d.srow, d.hcol, d.dis, d.flag });
                    N("出力ファイル名（深度変換図）", vkt, k => new object[] { k.ck, k.cn, k.bk, k.bn, k.k, k.vt, k.wt, k.lt, k.v, k.w });

                    /*挙動復元のための備忘*/
                    H("挙動復元のための備忘");
                }
                // Reached only after the usings have disposed, so the archive is complete when
                // true is returned.
                return true;
            }
            catch (Exception ex)
            {
                // The file opened with FileMode.Create stays on disk in whatever state writing
                // reached.
                MsgBox(ex.Message);
                return false;
            }
        }
    }
}
