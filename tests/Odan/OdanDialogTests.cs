/*
 * Covers VOL4Odan's section data. A section CSV is made by VOL4Csv's CsvIO.VolToOdan, imported
 * through CsvForm into the form's oDan list, then exported and compared with the original. A bad
 * number must be refused with its line number and nothing loaded, and a good import must set the
 * unsaved flag. A hand-worked average end area example is run through DanCalc.Calc, Table and
 * Write.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VOL4_Odan;
using Xunit;

// VOL4Odan: 横断CSV（VOL4Csv の VolToOdan が書いたもの）の読み書き、平均断面法の面積と土量。
public class OdanDialogTests
{
    static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    CsvForm Csv(MainForm f)
    {
        // The form's interval is set to 20 before the dialog is made; the imported No.1 is
        // expected at td 20.
        f.ocal.kankaku = 20;
        return new CsvForm { Owner = f, Mode = 0, env = MainForm.env, oDan = f.oDan };
    }

    [Fact]
    public void CsvFromVolToOdanImportsAndExportsBack()
    {
        // 格子点 (0,2) が無いので No.0 の 3 点目の前に欠測の印が入る
        string grid = Path.Combine(dir, "grid.csv"), odan = Path.Combine(dir, "odan.csv"), back = Path.Combine(dir, "back.csv");
        File.WriteAllText(grid, "title\nI,J,plan,gen\n0,0,10.0,9.0\n0,1,10.5,9.1\n0,3,11.0,9.2\n1,0,12.0,9.3\n");
        // CsvIO is assembled by hand, with 20 text boxes and check boxes, so every index the
        // conversion touches exists.
        var io = new VOL4_Csv.CsvIO { keta = 2, ti = new TextBox { Text = "20" }, tj = new TextBox { Text = "20" }, msgLabel = new Label() };
        for (int i = 0; i < 20; i++) { io.tx[i] = new TextBox(); io.cb[i] = new CheckBox(); }
        io.tx[0].Text = grid; io.tx[1].Text = odan; io.cb[1].Checked = true;
        Assert.True(io.VolToOdan());

        using (var f = new MainForm())
        using (var cf = Csv(f))
        {
            // Import returns null on success and the error text otherwise.
            Assert.Null(cf.Import(odan, 1));
            Assert.Equal(new[] { "No.0", "No.1" }, f.oDan.Select(d => d.dname));
            Assert.Equal(20.0, f.oDan[1].td);
            List<OdanLH> lh = f.oDan[0].lh[1];
            // Points J=0, 1 and 3 at 20 apart give 0, 20 and 60. The gap mark takes position 60
            // just before the third point.
            Assert.Equal(new double[] { 0, 20, 60, 60 }, lh.Select(p => p.ll));
            Assert.True(lh[2].no < 0 && lh[2].hh > 9000);
            // lh[1] holds the gen heights, so the point after the gap has 9.2 from grid point
            // (0,3).
            Assert.Equal(9.2, lh[3].hh, 6);

            Assert.Null(cf.Export(back, 1));
            string[] a = File.ReadAllLines(odan, Sjis), b = File.ReadAllLines(back, Sjis);
            Assert.Equal(a.Length, b.Length);
            for (int i = 0; i < a.Length; i++)
            {
                string[] x = a[i].Split(','), y = b[i].Split(',');
                Assert.Equal(x[0], y[0]);
                // Names must match exactly, but numbers are compared after parsing, so "20" and
                // "20.00" count as equal.
                Assert.Equal(x.Skip(1).Select(double.Parse), y.Skip(1).Select(double.Parse));
            }
        }
    }

    [Fact]
    public void BadNumberInCsvIsRefused()
    {
        string p = Path.Combine(dir, "bad.csv");
        File.WriteAllText(p, "\"No.0\",0,0,10,0,0,0\n,5,5,abc,0,0,0\n,9999.9\n");
        using (var f = new MainForm())
        using (var cf = Csv(f))
        {
            Assert.Equal("2行目の数値が正しくありません", cf.Import(p, 1));
            // Refusal loads nothing; no sections before the bad line are kept.
            Assert.Empty(f.oDan);
        }
    }

    [Fact]
    public void CsvImportMarksTheDataUnsaved()
    {
        string p = Path.Combine(dir, "one.csv");
        File.WriteAllText(p, "\"No.0\",0,0,10,0,0,0\n,9999.9\n");
        using (var f = new MainForm())
        using (var cf = Csv(f))
        {
            // env is static and shared, so the unsaved flag is zeroed before and after to keep the
            // result independent of other tests.
            MainForm.env.vdtch = 0;
            Assert.Null(cf.Import(p, 0));
            Assert.Equal(1, MainForm.env.vdtch);
            MainForm.env.vdtch = 0;
        }
    }

    /// <summary>
    /// Each lines[n] is a flat list of (ll, hh) pairs for layer n, numbered from 1. For example, {
    /// -10, 12, 0, 12, 10, 8 } gives three points.
    /// </summary>
    static Odan_Dan Dan(string name, double td, params double[][] lines)
    {
        var d = new Odan_Dan { dname = name, td = td };
        for (int n = 0; n < lines.Length; n++)
            for (int i = 0; i < lines[n].Length; i += 2)
                d.lh[n].Add(new OdanLH(i / 2 + 1, lines[n][i], 0, lines[n][i + 1], 0, 0, 0));
        return d;
    }

    [Fact]
    public void AverageEndAreaByHand()
    {
        // No.0: 計画高 10、現況高 12（-10～0）から 8（10）、軟岩Ⅰ上面 11
        //   土砂の切土 = 1×10 + 1×2.5/2 = 11.25、軟岩Ⅰの切土 = 1×10 + 1×2.5 + 1×2.5/2 = 13.75、盛土 = 2×5/2 = 5
        // No.1（20m 先）: 計画高 10、現況高 13 → 土砂の切土 60
        // 土量: 土砂 (11.25+60)/2×20 = 712.5、軟岩Ⅰ 13.75/2×20 = 137.5、盛土 5/2×20 = 50、土砂 ×L 1.2 = 855.0
        var dans = new List<Odan_Dan>
        {
            Dan("No.1", 20, new double[] { -10, 10, 10, 10 }, new double[] { -10, 13, 10, 13 }),
            Dan("No.0", 0, new double[] { -10, 10, 10, 10 }, new double[] { -10, 12, 0, 12, 10, 8 }, new double[] { -10, 11, 10, 11 }),
        };
        var cal = new odn_cal { keta_k = 2, keta_a = 2, keta_v = 1 };
        var vds = new odn_dosou();
        for (int s = 0; s < 20; s++) { cal.CalSW[s] = 1; vds.name[s] = "s" + s; vds.rit1[s] = vds.rit2[s] = 1; }
        vds.usw[0] = vds.usw[1] = 1;
        // Only layer 0's rit1 differs from 1, so the 変化率L row shows 712.5 × 1.2 = 855.0.
        vds.rit1[0] = 1.2;

        List<DanArea> r = DanCalc.Calc(dans, cal);
        // No.1 is listed first, yet r[0] holds No.0's areas.
        Assert.Equal(new[] { 11.25, 13.75, 5 }, new[] { r[0].cut[0], r[0].cut[1], r[0].fill });
        Assert.Equal(new[] { 60.0, 0, 0 }, new[] { r[1].cut[0], r[1].cut[1], r[1].fill });
        // Volumes are kept on the later section and use the mean area times the 20 m gap, e.g.
        // (11.25 + 60) / 2 × 20 = 712.5.
        Assert.Equal(new[] { 712.5, 137.5, 50 }, new[] { r[1].vcut[0], r[1].vcut[1], r[1].vfill });

        string p = Path.Combine(dir, "report.csv");
        DanCalc.Write(p, "土量計算書", DanCalc.Table(r, cal, vds));
        string[] o = File.ReadAllLines(p, Sjis);
        // Each layer's row shows area, mean area and volume: 60.00, 35.625, 712.5 for soil, then
        // 0.00, 6.875, 137.5 for 軟岩Ⅰ and 0.00, 2.500, 50.0 for fill.
        Assert.Equal("\"No.1\",20.00,20.00,60.00,35.625,712.5,0.00,6.875,137.5,0.00,2.500,50.0", o[5]);
        Assert.StartsWith("\"変化率L\",,,,,855.0,", o[9]);
        Assert.StartsWith("@,4414,", o[2]);
    }
}
