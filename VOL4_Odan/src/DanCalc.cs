/*
 * Computes cut and fill volumes by the average end area method and writes them as a bordered table
 * file. Calc takes each enabled section in chainage order and gets its areas from Area. Area
 * splits the section at every point and at every crossing of two lines, reads heights through
 * Height and sums Depth thicknesses with the trapezoid rule. Calc then rounds the areas and
 * averages each with the previous section's to get volumes. Table turns that list into header,
 * section, total and conversion-factor rows, and Write saves them with a border code line after
 * each row. Gap marks the points all of these steps skip, so a line is interrupted at a missing
 * point rather than joined across it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace VOL4_Odan
{
    // 平均断面法の断面積と土量（帳票印刷・Excel出力が使う）
    public class DanArea
    {
        public Odan_Dan dan;
        public double[] cut = new double[20];   // 土 s（土層線 s+1 の下の土 = vds[s]）の切土面積
        public double fill;                     // 盛土面積（計画高が現況高より上）
        public double dist;                     // 前の断面からの距離（最初の断面は 0）
        /// <summary>
        /// Left at zero for the first section, like vfill.
        /// </summary>
        public double[] vcut = new double[20];  // 前の断面との間の切土量
        public double vfill;                    // 前の断面との間の盛土量
    }

    public static class DanCalc
    {
        /// <summary>
        /// Area, Depth, Convert and the checking dialog all loop over this many lines of d.lh;
        /// Depth's result has the same length, holding 11 soil thicknesses plus the fill.
        /// </summary>
        public const int NLine = 12;            // 0:計画高 1:現況高 2～11:土層線

        // 欠測の印（点番号が負、または 9999.9）
        public static bool Gap(OdanLH p)
        {
            // A coordinate beyond 9000 in magnitude also counts, so a point is a gap even when its
            // number is not negative.
            return p.no < 0 || Math.Abs(p.ll) > 9000 || Math.Abs(p.hh) > 9000;
        }

        // 断面名から追加距離: "No.n+x" → n × 間隔 + x、数値ならその値、ほかは 0
        public static double NameToTd(string name, double kankaku)
        {
            // Example with kankaku 20: "No.3+12.5" gives 3 × 20 + 12.5 = 72.5, "no 3" gives 60,
            // and "No.-1+5" gives -15; a plus part that ToNum rejects, such as "1.2.3", adds 0.
            Match m = Regex.Match(name.Trim(), @"^No\.?\s*(-?\d+)\s*(?:\+\s*([0-9.]+))?$", RegexOptions.IgnoreCase);
            double x;
            if (m.Success)
                return int.Parse(m.Groups[1].Value) * kankaku + (m.Groups[2].Success && OdanDialog.ToNum(m.Groups[2].Value, out x) ? x : 0);
            return OdanDialog.ToNum(name, out x) ? x : 0;
        }

        // 距離 x での高さ。side > 0 は x の右側、side < 0 は左側の区間で求める。線がなければ NaN
        public static double Height(List<OdanLH> lh, double x, int side)
        {
            // Segments are scanned in list order and the first match wins. A segment is skipped
            // when either end is a gap or it does not go rightward, so such places give NaN
            // instead of joining across.
            for (int i = 0; i + 1 < lh.Count; i++)
            {
                OdanLH a = lh[i], b = lh[i + 1];
                if (Gap(a) || Gap(b) || b.ll <= a.ll) continue;
                // The side matters only at a vertex: with points (0,10),(5,12) followed by a gap,
                // Height(5, 1) is NaN while Height(5, -1) is 12, which lets Area read each
                // interval's own segment at both ends.
                if (side > 0 ? (a.ll <= x && x < b.ll) : (a.ll < x && x <= b.ll))
                    return a.hh + (b.hh - a.hh) * (x - a.ll) / (b.ll - a.ll);
            }
            return double.NaN;
        }

        // 土層線の高さ y[0..11] から、土 0～10 の切土の厚さ r[0..10] と盛土の厚さ r[11]
        // 土 s は土層線 s+1 と、その下で次にある土層線の間（上の線より上には出ない）
        static double[] Depth(double[] y)
        {
            double[] r = new double[NLine];
            double P = y[0], top = y[1];
            // With no plan or ground height, every thickness is zero, so intervals outside either
            // line add nothing.
            if (double.IsNaN(P) || double.IsNaN(top)) return r;
            // Fill is the plan height above ground; cut only counts material above the plan
            // height, through Math.Max(P, bot).
            r[11] = Math.Max(0, P - top);
            for (int n = 1; n < NLine; n++)
            {
                if (double.IsNaN(y[n])) continue;
                // top only moves down, so a soil line that rises above the one over it is clipped.
                // Example: P=10, y1=15, y2=12 and the rest NaN give r[0]=15−12=3 and r[1]=12−10=2,
                // together the 5 between ground and plan.
                top = Math.Min(top, y[n]);
                // When no lower line exists, bot stays at negative infinity and the soil reaches
                // down to the plan height.
                double bot = double.NegativeInfinity;
                for (int m = n + 1; m < NLine; m++)
                    if (!double.IsNaN(y[m])) { bot = Math.Min(top, y[m]); break; }
                r[n - 1] = Math.Max(0, top - Math.Max(P, bot));
            }
            return r;
        }

        // 1 断面の切土・盛土面積。折点と線どうしの交点で区切ると各区間で厚さは一次式なので台形公式で正確
        public static DanArea Area(Odan_Dan d)
        {
            DanArea a = new DanArea { dan = d };
            List<double> xs = new List<double>();
            // xs gathers every non-gap point of every line; once duplicates are removed and the
            // list is sorted, these points split the section into intervals in which each line is
            // straight.
            for (int n = 0; n < NLine; n++)
                foreach (OdanLH p in d.lh[n]) if (!Gap(p)) xs.Add(p.ll);
            xs = xs.Distinct().OrderBy(x => x).ToList();
            for (int k = 0; k + 1 < xs.Count; k++)
            {
                double x0 = xs[k], x1 = xs[k + 1];
                double[] y0 = new double[NLine], y1 = new double[NLine];
                // Reading x0 from the right and x1 from the left keeps both ends on the same
                // segment of each line inside the interval.
                for (int n = 0; n < NLine; n++) { y0[n] = Height(d.lh[n], x0, 1); y1[n] = Height(d.lh[n], x1, -1); }
                List<double> ts = new List<double> { 0, 1 };
                for (int i = 0; i < NLine; i++)
                    for (int j = i + 1; j < NLine; j++)
                    {
                        // A sign change in the difference between two lines means they cross at
                        // fraction e0/(e0−e1); e.g. e0=2 and e1=−1 give t=2/3. A NaN difference
                        // fails the test, so a line absent at either end adds no split.
                        double e0 = y0[i] - y0[j], e1 = y1[i] - y1[j];
                        if (e0 * e1 < 0) ts.Add(e0 / (e0 - e1));
                    }
                ts.Sort();
                for (int t = 0; t + 1 < ts.Count; t++)
                {
                    // Depth is applied to the heights interpolated at both ends of each
                    // sub-interval. w is half the sub-interval width, e.g. x0=0, x1=10 and t from
                    // 0 to 0.5 give w=2.5.
                    double[] r0 = Depth(Lerp(y0, y1, ts[t])), r1 = Depth(Lerp(y0, y1, ts[t + 1]));
                    double w = (x1 - x0) * (ts[t + 1] - ts[t]) / 2;
                    for (int s = 0; s < 11; s++) a.cut[s] += (r0[s] + r1[s]) * w;
                    a.fill += (r0[11] + r1[11]) * w;
                }
            }
            return a;
        }

        static double[] Lerp(double[] a, double[] b, double t)
        {
            // Interpolates every line's height at fraction t between the two interval ends,
            // element by element.
            return a.Select((v, i) => v + (b[i] - v) * t).ToArray();
        }

        public static double Round(double v, int keta)
        {
            // Digits are clamped to 0–15, the range Math.Round accepts, and halves round away from
            // zero, so Round(2.5, 0) is 3 and Round(-2.5, 0) is -3.
            return Math.Round(v, Math.Max(0, Math.Min(keta, 15)), MidpointRounding.AwayFromZero);
        }

        // 計算する断面（DanSW != 0）を追加距離順に、面積（keta_a で丸め）と前の断面との間の土量
        // V = (A1 + A2) / 2 × (td2 - td1)（keta_v で丸め）
        public static List<DanArea> Calc(List<Odan_Dan> dans, odn_cal cal)
        {
            List<DanArea> r = new List<DanArea>();
            // Disabled sections are skipped entirely, so a volume spans from one enabled section
            // to the next even across disabled ones.
            foreach (Odan_Dan d in dans.Where(x => x.DanSW != 0).OrderBy(x => x.td))
            {
                DanArea a = Area(d);
                // Areas are rounded before the volumes are computed, so volumes come from the
                // printed areas.
                for (int s = 0; s < 20; s++) a.cut[s] = Round(a.cut[s], cal.keta_a);
                a.fill = Round(a.fill, cal.keta_a);
                if (r.Count > 0)
                {
                    DanArea b = r[r.Count - 1];
                    a.dist = d.td - b.dan.td;
                    // b is the previous enabled section in chainage order; e.g. areas 10 and 14 at
                    // td 20 and 40 give dist 20 and volume (10+14)/2 × 20 = 240.
                    for (int s = 0; s < 20; s++) a.vcut[s] = Round((a.cut[s] + b.cut[s]) / 2 * a.dist, cal.keta_v);
                    a.vfill = Round((a.fill + b.fill) / 2 * a.dist, cal.keta_v);
                }
                r.Add(a);
            }
            return r;
        }

        // 帳票の表（1 行目が見出し）。土 s は vds.usw[s] と CalSW[s] が 0 でないもの
        // 合計の下に変化率 rit1（ほぐし）・rit2（締固め）を掛けた切土量
        public static List<string[]> Table(List<DanArea> r, odn_cal cal, odn_dosou vds)
        {
            // One soil list drives the header, body and footer rows, so their columns line up;
            // soils appear in index order.
            List<int> soils = Enumerable.Range(0, 11).Where(s => vds.usw[s] != 0 && cal.CalSW[s] != 0).ToList();
            int ka = cal.keta_a, kv = cal.keta_v, kk = cal.keta_k;
            List<string[]> rows = new List<string[]>();
            List<string> h = new List<string> { "測点", "追加距離", "区間距離" };
            foreach (int s in soils) h.AddRange(new[] { "切土(" + vds.name[s] + ")断面積", "平均断面積", "土量" });
            h.AddRange(new[] { "盛土断面積", "平均断面積", "土量" });
            rows.Add(h.ToArray());

            // Totals add the already rounded section volumes, so a total matches the sum of the
            // printed values.
            double[] sum = new double[21];          // 0～19:切土 20:盛土
            for (int i = 0; i < r.Count; i++)
            {
                DanArea a = r[i];
                // The first row has no previous section, so its distance, average and volume cells
                // stay empty.
                bool v = i > 0;
                List<string> c = new List<string> { a.dan.dname, OdanDialog.Fmt(a.dan.td, kk), v ? OdanDialog.Fmt(a.dist, kk) : "" };
                foreach (int s in soils)
                {
                    c.AddRange(Cells(a.cut[s], v ? (a.cut[s] + r[i - 1].cut[s]) / 2 : 0, a.vcut[s], v, ka, kv));
                    sum[s] += a.vcut[s];
                }
                c.AddRange(Cells(a.fill, v ? (a.fill + r[i - 1].fill) / 2 : 0, a.vfill, v, ka, kv));
                sum[20] += a.vfill;
                rows.Add(c.ToArray());
            }
            string[] title = { "合計", "変化率L", "変化率C" };
            // t=0 gives the plain totals; t=1 and t=2 give the cut totals multiplied by rit1 and
            // rit2 and rounded again. The fill gets a total only on the first of these rows.
            for (int t = 0; t < 3; t++)
            {
                List<string> c = new List<string> { title[t], "", "" };
                foreach (int s in soils)
                    c.AddRange(new[] { "", "", OdanDialog.Fmt(Round(sum[s] * (t == 0 ? 1 : t == 1 ? vds.rit1[s] : vds.rit2[s]), kv), kv) });
                c.AddRange(new[] { "", "", t == 0 ? OdanDialog.Fmt(sum[20], kv) : "" });
                rows.Add(c.ToArray());
            }
            return rows;
        }

        static string[] Cells(double area, double avg, double vol, bool v, int ka, int kv)
        {
            // The average is shown with one more decimal than the areas.
            return new[] { OdanDialog.Fmt(area, ka), v ? OdanDialog.Fmt(Round(avg, ka + 1), ka + 1) : "", v ? OdanDialog.Fmt(vol, kv) : "" };
        }

        // 表を Shift_JIS のファイルに書く。表題の次から、各行の値（文字は "" で囲む）に続けて
        // その行の罫線コード行（"@" で始まり、セルごとに kPtn の 左・上・右・下 の線種、1:細線 2:太線）
        public static void Write(string path, string title, List<string[]> rows)
        {
            kPtn k = new kPtn();
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("Shift_JIS")))
            {
                sw.WriteLine("\"" + title + "\"");
                for (int i = 0; i < rows.Count; i++)
                {
                    double x;
                    // Empty cells and cells ToNum can read are written bare; any other text is
                    // wrapped in double quotes.
                    sw.WriteLine(string.Join(",", rows[i].Select(c => c == "" || OdanDialog.ToNum(c, out x) ? c : "\"" + c + "\"")));
                    StringBuilder b = new StringBuilder("@");
                    for (int j = 0; j < rows[i].Length; j++)
                    {
                        // The field name joins the four line kinds in left, top, right, bottom
                        // order. The first column's left and the last column's right are 2, as are
                        // the tops of the header and first data rows and the bottoms of the header
                        // and last row. So a header's first cell reads _2212 and an inner data
                        // cell _1111.
                        string f = "_" + (j == 0 ? 2 : 1) + (i <= 1 ? 2 : 1) + (j == rows[i].Length - 1 ? 2 : 1) + (i == 0 || i == rows.Count - 1 ? 2 : 1);
                        // The code is read by name from kPtn's public field through reflection.
                        b.Append("," + typeof(kPtn).GetField(f).GetValue(k));
                    }
                    sw.WriteLine(b.ToString());
                }
            }
        }
    }
}
