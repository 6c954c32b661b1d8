/*
 * The tests cover prn_write, which writes a report as a Shift_JIS CSV: a quoted title, a #F line
 * and a #L line, a header of the chosen columns, then data rows. It returns the record count.
 * prn_ls builds the column layout from a settings object, and that object's dwsw picks the
 * columns. The constructor makes a 2×2 grid with plan 11 and ground 10, one 10 × 10 cell. Every
 * test writes to the same fixed path, so each run overwrites it.
 */
using System.IO;
using System.Linq;
using System.Text;
using VOL4_Win;
using VOL4_Win.Misc;
using Xunit;

// 計算書 (MainForm.Report.cs): prn_write, which the 計算書 menu items and the Prn*Form dialogs call once the licence check
// has passed. Grid: point (i,j) at XY (10j, 10i), one 10 x 10 cell.
public class ReportTests
{
    MainForm f = new MainForm();
    string path = Path.Combine(Path.GetTempPath(), "vol4_report_test.csv");

    public ReportTests()
    {
        f.vdz.mi = 10; f.vdz.mj = 10;
        f.vdc.kt1 = 2; f.vdc.kt2 = 1; f.vdc.kt3 = 2; f.vdc.kt4 = 1; f.vdc.kt6 = 1; f.vdc.mvsw = 1;
        for (int i = 0; i < 2; i++)
            for (int j = 0; j < 2; j++) { var kh = new khdata { i = i, j = j }; kh.h[0] = 11; kh.h[1] = 10; f.put_kh(kh); }
    }

    string[] Lines() => File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS"));

    [Fact]
    public void GridReportListsSelectedHeights()
    {
        f.vlkh.dwsw[0] = 1; f.vlkh.dwsw[1] = 1;     // 計画高, 現況高 only
        // Four grid points give four records.
        Assert.Equal(4, f.prn_write(path, MainForm.PRN_KH, MainForm.prn_ls(f.vlkh), f.vlkh.dwsw));
        var l = Lines();
        Assert.Equal("\"格子点計算書\"", l[0]);
        Assert.Equal("#F,0,0,0.00,0.00", l[1]);
        Assert.Equal("#L,4414,1414,1414,1444", l[2]);
        Assert.Equal("\"Ｉ\",\"Ｊ\",\"計 画 高\",\"現 況 高\"", l[3]);
        // The data rows start at index 5 and give Ｉ, Ｊ, then the selected heights with two
        // decimals.
        Assert.Equal(new[] { "0,0,11.00,10.00", "0,1,11.00,10.00", "1,0,11.00,10.00", "1,1,11.00,10.00" }, l.Skip(5).ToArray());
    }

    [Fact]
    public void MeshVolumeReportWithTotal()
    {
        f.vdc.calsw = 2; f.vdc.mnsw = 2;
        // mvcal computes the single cell before the report is written.
        f.mvcal(1);
        f.vlmv.rsw = 1;                              // 合計行
        f.vlmv.dwsw[16] = 1; f.vlmv.dwsw[17] = 1; f.vlmv.dwsw[19] = 1;   // 盛土, 盛土計, 面積
        Assert.Equal(1, f.prn_write(path, MainForm.PRN_MV, MainForm.prn_ls(f.vlmv), f.vlmv.dwsw));
        var l = Lines();
        Assert.Equal("\"メッシュ土量計算書（メッシュ内運土前－地山）\"", l[0]);
        Assert.Contains("\"工区番号\",\"Ｉ\",\"Ｊ\",\"面\u3000\u3000積\",\"盛\u3000\u3000土\",\"盛 土 計\"", l);
        // The cell's area is 10 × 10 = 100, and plan is 1 m above ground, so fill = 100 × 1 =
        // 100.00.
        Assert.Contains("0,0,0,100.0,100.00,100.00", l);
        // The total row sits just before the last line.
        Assert.Equal("\"合計\",,,100.0,100.00,100.00", l[l.Length - 2]);
    }

    [Fact]
    public void BlockTransportReportWithDistanceBands()
    {
        // lt = 5 is the distance from (1, 2) to (4, 6): √(3² + 4²) = 5.
        var t = new btdata { k = 0, no = 3, iS = 0, jS = 0, iE = 1, jE = 1, xc = 1, yc = 2, xb = 4, yb = 6, lt = 5, rt = 0 };
        t.v[1] = 10; t.v[15] = 10; t.v[18] = 10; t.v[19] = 10;
        f.vbt.Add(t);
        // With rit1 = 2, the converted 10 gives 地山 10 / 2 = 5. Over lt = 5 that is 5 × 5 = 25.0,
        // which is the product in both the row and the 0～10 band.
        f.vds.rit1[1] = 2;                           // 地山 = 換算 / rit1
        f.lb.Add(new brinf { bs = 0, be = 10, bw = 1.5 });
        var lay = new laymt { lsw = 1, bsw = 1 };
        lay.dwsw[0] = 1; lay.dwsw[13] = 1;           // 土砂, 切土計
        Assert.Equal(1, f.prn_write(path, MainForm.PRN_BT, MainForm.prn_ls(lay), lay.dwsw));
        var l = Lines();
        Assert.Equal("\"ブロック内運土計算書（地山）\"", l[0]);
        Assert.Contains(l, s => s.StartsWith("0,3,0,0,1,1,") && s.EndsWith(",5.00,5.00,5.0,0,25.0"));
        Assert.Contains("\"距離分類集計\"", l);
        Assert.Contains("0～10,1.5,1,5.00,25.0", l);
    }
}
