/*
 * Each test runs one drawing dialog's Draw against a small MainForm project and reads back the
 * plot file it writes, to check the commands of the layer it switched on. The constructor fills a
 * 5×5 grid of points with plan height 10 and ground 10 + i, and adds a single frame point at (20,
 * 20). Plot opens "<name>1.PLT" as Shift_JIS from the temporary folder, so the test must call Draw
 * before Plot. Dispose deletes the folder together with every plot file in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using VOL4_Win;
using Xunit;

// 図面 (Dialogs/DrwForms.cs, MainForm.DrDisp.cs): the dialog's 作図 routine writes one plot file per drawing frame.
// Grid: point (i,j) at XY (10j, 10i); one 4x4-mesh frame centred on mesh (2,2), so it covers points 0..4.
public class DrawingTests : IDisposable
{
    MainForm f = new MainForm();
    /// <summary>
    /// The GUID gives each test instance its own folder, so plot files from different tests never
    /// overwrite each other.
    /// </summary>
    string dir = Path.Combine(Path.GetTempPath(), "drw" + Guid.NewGuid().ToString("N"));

    public DrawingTests()
    {
        Directory.CreateDirectory(dir);
        f.init_param();
        // Sending output to the temporary folder is what lets Plot find the files the dialogs
        // write.
        f.venv.vpath = dir;
        f.vdz.ki = 0; f.vdz.kj = 0; f.vdz.zx = 0; f.vdz.zy = 0;
        f.vdz.mi = 10; f.vdz.mj = 10; f.vdz.ksw = 0; f.vdz.zsw = 0;
        f.vdc.kt1 = 2; f.vdc.kt2 = 2; f.vdc.kt3 = 2;
        f.vdenv.scl = 500; f.vdenv.icnt = 4; f.vdenv.jcnt = 4; f.vdenv.hougan = 1; f.vdenv.hnrei = 2;
        // This is the only frame, so each drawing writes one file, and its name ends in "1".
        f.vdfrm.Add(new ptdata(1, 20, 20));
        for (int i = 0; i <= 4; i++)
            for (int j = 0; j <= 4; j++)
            {
                var kh = new khdata { i = i, j = j };
                kh.h[0] = 10; kh.h[1] = 10 + i;       // ground rises by 1 per row
                f.put_kh(kh);
            }
    }

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// The file name is the drawing's name followed by the frame number, here always 1.
    /// </summary>
    string[] Plot(string name) => File.ReadAllLines(Path.Combine(dir, name + "1.PLT"), Encoding.GetEncoding("Shift_JIS"));

    [Fact]
    public void GridHeightDrawing()
    {
        var d = new DrwKoushiForm(f);
        // dwsw[1] switches on the layer for h[1], the ground height, whose legend text the last
        // assertion checks.
        d.vdkh.sz = 5; d.vdkh.dl = 6; d.vdkh.dwsw[1] = 1; d.vdkh.yy[1] = 50; d.vdkh.fmsw[0] = 1;
        d.Draw();
        var p = Plot("Koushi");
        Assert.Equal("格子点図", p[0]);
        Assert.Contains(p, l => l.StartsWith("DL"));                                                    // frame and grid
        // Row 4 has ground 10 + 4 = 14, which the constructor set and which is written as "14.00".
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith("," + MainForm.lNum.LY_KS_Moj + ",14.00")); // ground of row 4
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith(",現況高"));                             // legend name
    }

    [Fact]
    public void MeshVolumeDrawing()
    {
        var m = new mvdata { i = 1, j = 2 };
        // The label for v[1] appears as "123.45", and the legend line carries the soil name
        // f.vds.name[1].
        m.v[1] = 123.45;
        f.vmv.Add(m);
        var d = new DrwMVolForm(f);
        d.vdmv.sz = 5; d.vdmv.dl = 8; d.vdmv.dwsw[0] = 1; d.vdmv.rsw = 1;
        d.Draw();
        var p = Plot("MVol");
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith("," + MainForm.lNum.LY_CU_Moj + ",123.45"));
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith("," + f.vds.name[1]));
    }

    [Fact]
    public void BlockTransportDrawing()
    {
        // lt = 22.36 is the distance from the cut centre (15, 15) to the destination (35, 25):
        // √(20² + 10²) ≈ 22.36.
        var b = new bvdata { no = 7, iS = 1, iE = 2, jS = 1, jE = 2, vc = 50, xc = 15, yc = 15 };
        f.vbv.Add(b);
        f.vbt.Add(new btdata { no = 7, xc = 15, yc = 15, xb = 35, yb = 25, vt = 50, lt = 22.36 });
        var d = new DrwBTransForm(f);
        d.vdbt.sz = 5; d.vdbt.dl = 8; d.vdbt.dwsw[0] = 1; d.vdbt.dwsw[4] = 1;
        d.Draw();
        var p = Plot("BTrans");
        Assert.Contains(p, l => l.StartsWith("AH") && l.EndsWith("," + MainForm.lNum.LY_BT_Arw));   // arrow
        Assert.Contains(p, l => l.StartsWith("AP") && l.EndsWith(",22," + MainForm.lNum.LY_CU_Plt)); // cut centre
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith(",(7)"));
        Assert.Contains(p, l => l.StartsWith("VJ") && l.EndsWith(",V=50.00"));
    }

    [Fact]
    public void ContourDrawing()
    {
        f.cnt_inf[0] = new cont_info { Msh1 = 2, Msh2 = 1 };
        f.cnt_pltsw = 1;                                    // h[1]: ground 10..14
        // Index 1 gets the same intervals, which is the entry that matches cnt_pltsw = 1.
        f.cnt_inf[1] = f.cnt_inf[0];
        var d = new DrwContForm(f);
        d.Draw();
        var p = Plot("Cont");
        // levels 10..13 each cross one row of cells: 4 cells x 2 triangles; 10 and 12 are main lines
        Assert.Equal(16, p.Count(l => l.StartsWith("DL") && l.EndsWith("," + MainForm.lNum.LY_KN_Hos)));
        // The main levels 10 and 12 give 2 × 8 = 16 main-line segments, and the levels 11 and 13
        // give the other 16.
        Assert.Equal(16, p.Count(l => l.StartsWith("DL") && l.EndsWith("," + MainForm.lNum.LY_KN_Fut)));
    }
}
