/*
 * Tests of MainForm's calculation routines. Each test runs against a fresh form whose constructor
 * sets a grid starting at 0 with 10 m cells and the rounding digits. Point heights go in through
 * put_kh. Each test then calls a routine, through reflection when it is private, and checks result
 * lists such as vmv, vbt, vsv, vkt and vat.
 */
using System.IO;
using System.Reflection;
using VOL4_Win;
using Xunit;

// 計算 (MainForm.Calc.cs): inside/outside tests, per-cell volumes, メッシュ土量計算, 工区別運土集計, 工区間運土.
// Grid: point (i,j) is at XY (10j, 10i), so a cell is 10 x 10 = 100 and a quarter cell 25.
public class CalcTests
{
    /// <summary>
    /// xUnit creates a new CalcTests for each test, so every test gets its own form with empty
    /// lists.
    /// </summary>
    MainForm f = new MainForm();

    public CalcTests()
    {
        f.vdz.ki = 0; f.vdz.kj = 0; f.vdz.zx = 0; f.vdz.zy = 0;
        f.vdz.mi = 10; f.vdz.mj = 10; f.vdz.ksw = 0; f.vdz.zsw = 0;
        // kt1 to kt3 set the number of decimal digits used when rounding results.
        f.vdc.kt1 = 3; f.vdc.kt2 = 2; f.vdc.kt3 = 2; f.vdc.mvsw = 1;
    }

    // plan height h[0], existing ground h[1]
    void Kh(int i, int j, double plan, double ground)
    {
        var kh = new khdata { i = i, j = j };
        kh.h[0] = plan; kh.h[1] = ground;
        f.put_kh(kh);
    }

    // 2x2 points, ground 1 above plan on row i=0 and 1 below on row i=1
    void CutFillGrid()
    {
        Kh(0, 0, 10, 11); Kh(0, 1, 10, 11); Kh(1, 0, 10, 9); Kh(1, 1, 10, 9);
    }

    /// <summary>
    /// A 10 x 10 square traced counter-clockwise and closed by repeating the first point, so the
    /// count passed is 5.
    /// </summary>
    static readonly double[] Sx = { 0, 10, 10, 0, 0 }, Sy = { 0, 0, 10, 10, 0 };

    [Fact]
    public void WindingOfClosedOutline()
    {
        Assert.Equal(1, f.chk_Left_Right(Sx, Sy, 5));
        Assert.Equal(-1, f.chk_Left_Right(new double[] { 0, 0, 10, 10, 0 }, new double[] { 0, 10, 10, 0, 0 }, 5));
    }

    [Fact]
    public void InsideConcaveOutline()
    {
        // U shape: arms x 0..3 and 7..10, notch x 3..7 above y 3; clockwise
        double[] x = { 0, 0, 3, 3, 7, 7, 10, 10, 0 }, y = { 0, 10, 10, 3, 3, 10, 10, 0, 0 };
        int lr = f.chk_Left_Right(x, y, 9);
        Assert.Equal(-1, lr);
        // A result of 0 means inside. (1,8) lies in the left arm and (5,1) in the base; (5,8) in
        // the notch and (12,5) right of the outline are outside.
        Assert.Equal(0, f.chk_naigai(1, 8, x, y, 9, lr));
        Assert.Equal(0, f.chk_naigai(5, 1, x, y, 9, lr));
        Assert.NotEqual(0, f.chk_naigai(5, 8, x, y, 9, lr));
        Assert.NotEqual(0, f.chk_naigai(12, 5, x, y, 9, lr));
    }

    [Fact]
    public void Vcal1PointCentredCell()
    {
        Kh(0, 0, 11, 10);
        mvdata vd;
        // One point whose plan is 1 above the ground covers the whole 10 x 10 cell, 1 deep, so
        // v[18] gets 100.
        Assert.Equal(1, f.vcal1(0, 0, -1, out vd));
        Assert.Equal(100, vd.aa);
        Assert.Equal(100, vd.v[18]);
        Assert.Equal(0, vd.v[15]);
        Assert.Equal(-1, f.vcal1(5, 5, -1, out vd));
    }

    [Fact]
    public void Vcal2QuarterPerCorner()
    {
        CutFillGrid();
        mvdata vd;
        // Each corner takes a quarter cell of 25. The two corners on row 0 differ by 1 one way and
        // the two on row 1 the other way, giving 50 on each side.
        Assert.Equal(1, f.vcal2(0, 0, 1, 1, -1, out vd));
        Assert.Equal(100, vd.aa);
        Assert.Equal(50, vd.v[1]);
        Assert.Equal(50, vd.v[18]);
        Assert.Equal(50, vd.v[15]);
        Assert.Equal(50, vd.v[19]);
        Assert.Empty(f.vmvp);
        f.vdc.mnsw = 2;   // incomplete cell refused
        // With mnsw set to 2, a cell with a corner at i = -1, outside the grid, is refused.
        Assert.Equal(-1, f.vcal2(-1, 0, 0, 1, -1, out vd));
    }

    [Fact]
    public void Vcal3InterpolatesToTheZeroLine()
    {
        CutFillGrid();
        mvdata vd;
        // cut tapers from 1 to 0 over the half cell: 0.5 x 50 = 25; the same for fill
        Assert.Equal(1, f.vcal3(0, 0, 1, 1, -1, out vd));
        Assert.Equal(100, vd.aa);
        Assert.Equal(25, vd.v[1]);
        Assert.Equal(25, vd.v[18]);
    }

    [Fact]
    public void MeshVolumesOfRaisedPlan()
    {
        Kh(0, 0, 11, 10); Kh(0, 1, 11, 10); Kh(1, 0, 11, 10); Kh(1, 1, 11, 10);
        f.vdc.calsw = 2; f.vdc.mnsw = 2;
        // Four points 1 above the ground form one cell 1 deep, so 100 goes to vmv, vmv1 and vmv2.
        // Argument 1 leaves vmvp empty, while argument 0 fills it.
        f.mvcal(1);
        Assert.Single(f.vmv);
        Assert.Equal(0, f.vmv[0].k);
        Assert.Equal(100, f.vmv[0].aa);
        Assert.Equal(100, f.vmv[0].v[19]);
        Assert.Equal(100, f.vmv1[0].v[19]);
        Assert.Equal(100, f.vmv2[0].v[19]);
        Assert.Empty(f.vmvp);
        f.mvcal(0);
        Assert.Single(f.vmv);
        Assert.Single(f.vmvp);
        Assert.Equal(100, f.vmv[0].v[18]);
    }

    [Fact]
    public void BlockInnerTransportLeavesNoNaN()    // ブロック内運土: 2 桁の丸めが残す 0.004 を空になった分類に配らない
    {
        f.vdc.bvsw = 1; f.vdc.btsw = 1;
        var b = new bvdata();
        b.v[1] = b.v[15] = b.v[16] = b.v[19] = 10.004;
        // The same object goes into all four lists, so a change made through one list shows in the
        // others.
        f.vbv.Add(b); f.vbv1.Add(b); f.vbv2.Add(b); f.vbv3.Add(b);
        typeof(MainForm).GetMethod("btcal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
        Assert.Equal(10, f.vbt[0].v[1]);
        Assert.DoesNotContain(f.vbt[0].v, double.IsNaN);
        Assert.DoesNotContain(f.vbv3[0].v, double.IsNaN);
    }

    [Fact]
    public void ZoneOutlineMustBeClosed()
    {
        Kh(0, 0, 11, 10); Kh(0, 1, 11, 10); Kh(1, 0, 11, 10); Kh(1, 1, 11, 10);
        f.vdc.calsw = 2;
        f.vkkt.Add(new ptdata(1, 0, 0)); f.vkkt.Add(new ptdata(2, 10, 0));
        f.vkkt.Add(new ptdata(3, 10, 10)); f.vkkt.Add(new ptdata(4, 0, 10));
        f.vkkl.Add(new lndata(1, 0, 1)); f.vkkl.Add(new lndata(2, 1, 2)); f.vkkl.Add(new lndata(3, 3, 0));
        f.vkkg.Add(new ptdata(1, 5, 5));
        f.mvcal(1);
        Assert.Empty(f.vmv);                        // open outline: the zone is skipped
        f.vkkl.Add(new lndata(4, 2, 3));
        f.mvcal(1);
        double v = 0;
        foreach (var m in f.vmv) { Assert.Equal(1, m.k); v += m.v[19]; }
        Assert.Equal(100, v);                       // only the 10 x 10 zone, 1 deep
    }

    [Fact]
    public void ZoneBalance()
    {
        f.vkkg.Add(new ptdata(1, 0, 0));
        var b = new bvdata { k = 1 };
        b.v[1] = 10; b.v[15] = 10;
        f.vbv2.Add(b);
        f.vhout.Add(new hout { kn = 1, v = 10 });
        f.vsv.kno = 1;
        // Zone 1 has 10 of cut in a block and a haul-out of 10. Before any transport, both show as
        // 10 in zf.
        f.so_cal(1);
        Assert.Equal(10, f.vsv.zf[15]);             // cut not moved yet
        Assert.Equal(10, f.vsv.zf[18]);             // haul-out not served
        var a = new atdata { ck = 0, cn = 0, bk = 2, bn = 0, k = 1, vt = 10 };
        a.v[1] = 10; a.v[15] = 10; a.v[18] = 10; a.v[19] = 10;
        f.vat.Add(a);
        f.so_cal(1);
        for (int i = 0; i < 24; i++) Assert.False(f.vsv.zf[i] > 0);
        Assert.Equal(10, f.vsv.at[15]);
    }

    [Fact]
    public void InterZoneTransportNearestFirst()
    {
        f.vhout.Add(new hout { kn = 1, v = 10 });
        // The haul-out has no position, so distances are measured from (0,0): 5 to near and 50 to
        // far. own is in zone 1 and takes nothing.
        var near = new hio { kn = 3, xh = 3, yh = 4 }; near.v[15] = 6;
        var far = new hio { kn = 2, xh = 30, yh = 40 }; far.v[15] = 6;
        var own = new hio { kn = 1, xh = 1, yh = 0 }; own.v[15] = 6;
        f.vhio.Add(far); f.vhio.Add(near); f.vhio.Add(own);
        f.ktcal();
        Assert.Equal(2, f.vkt.Count);
        // bn is the index in vhio, and near was added second. wt is 6 x 5 = 30, and the remaining
        // 4 of the 10 go to far.
        Assert.Equal(1, f.vkt[0].bn);
        Assert.Equal(6, f.vkt[0].vt);
        Assert.Equal(5, f.vkt[0].lt);
        Assert.Equal(30, f.vkt[0].wt);
        Assert.Equal(6, f.vkt[0].v[19]);            // calKDso ran
        Assert.Equal(0, f.vkt[1].bn);
        Assert.Equal(4, f.vkt[1].vt);
        Assert.Equal(50, f.vkt[1].lt);
    }

    [Fact]
    public void AutoTransportIntoCutFillPoint()     // 自動運土: 盛土側の搬入出(集積)点へ運び、その盛土を減らす
    {
        var b = new bvdata { xc = 0, yc = 0 }; b.v[1] = b.v[15] = 10;
        f.vbv3.Add(b);
        var h = new hio { xh = 30, yh = 40 }; h.v[16] = h.v[19] = 10;
        f.vhio3.Add(h);
        f.vdc.atsw = 1; f.atcal_switch = 1;
        typeof(MainForm).GetMethod("at_cal", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(f, new object[] { new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true } });
        Assert.Single(f.vat);
        // bk 3 marks the fill side as a haul point, at (30,40), and the 10 moved appears in v[16].
        Assert.Equal(new[] { 3.0, 30, 40, 10 }, new[] { f.vat[0].bk, f.vat[0].xb, f.vat[0].yb, f.vat[0].v[16] });
        Assert.Equal(0, f.vhiobk[0].v[19]);
    }

    [Fact]
    public void BlockCsvKeepsZonesApart()       // ブロック番号は工区ごとに 1 から: CSV入力で別工区の同じ番号を上書きしない
    {
        f.vkkg.Add(new ptdata(1, 0, 0)); f.vkkg.Add(new ptdata(2, 0, 0));
        foreach (int k in new[] { 1, 2 }) { var b = new bvdata { k = k, no = 1 }; b.v[1] = 10 * k; f.vbv.Add(b); }
        string fn = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        typeof(MainForm).GetMethod("csv_bv_write", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { fn, 0 });
        var g = new MainForm();
        // Two rows are read back, and g.vbv[1] keeps zone 2's 20 instead of overwriting zone 1's
        // row.
        Assert.Equal(2, g.csv_read(4, fn, 2, 0));
        File.Delete(fn);
        Assert.Equal(2, g.vbv.Count);
        Assert.Equal(20, g.vbv[1].v[1]);
    }
}
