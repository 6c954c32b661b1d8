/*
 * Round-trip import tests. f builds a small data set; Write calls one of MainForm's non-public
 * csv_*_write methods through reflection to write it to a CSV file; then g, a second fresh
 * MainForm, reads that file with csv_read, and the test compares fields. Each test pairs a writer
 * with a csv_read kind: 1 for grid points, 3 for mesh volumes, 6 for haul-in, 8 and 9 for zone
 * points and lines. The result is checked against the number of records. Two further tests import
 * layer CSVs through CsvKhReadForm, and DXF lines into g2 through dxf_read.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// CSV入力 (CsvReadForm / csv_read), 層別2次元CSV (CsvKhReadForm), 背景図 DXF (dxf_read).
// The CSV files are written by the program's own csv_*_write from a small project and read back into a new one.
public class ImportTests
{
    MainForm f = new MainForm(), g = new MainForm();
    /// <summary>
    /// Each instance gets its own folder, named by a GUID. The files are not deleted afterwards.
    /// </summary>
    string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "h11imp" + System.Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// Writing with three decimals in every precision setting lets values such as 9.25 and 0.5 come
    /// back unchanged.
    /// </summary>
    public ImportTests() { f.vdc.kt1 = f.vdc.kt2 = f.vdc.kt3 = f.vdc.kt4 = f.vdc.kt5 = 3; }    // 小数3桁で書く

    /// <summary>
    /// Write puts the file name first and any extra arguments after it, then asserts that the
    /// writer returned a positive count. The method name also names the file.
    /// </summary>
    string Write(string method, params object[] args)
    {
        string fn = Path.Combine(dir, method + ".csv");
        var a = new object[args.Length + 1];
        a[0] = fn;
        args.CopyTo(a, 1);
        Assert.True((int)typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, a) > 0);
        return fn;
    }

    [Fact]
    public void GridPoints()
    {
        var kh = new khdata { i = 2, j = 3 };
        kh.h[0] = 10.5; kh.h[1] = 9.25; kh.h[16] = 0.5;
        f.put_kh(kh);
        f.put_kh(new khdata { i = 2, j = 4 });
        // Both points are read back. The second has only default heights, so only its presence is
        // checked.
        Assert.Equal(2, g.csv_read(1, Write("csv_kh_write"), 2, 0));
        khdata r;
        Assert.True(g.get_kh(2, 3, out r) >= 0);
        Assert.Equal(10.5, r.h[0]);
        Assert.Equal(9.25, r.h[1]);
        Assert.Equal(0.5, r.h[16]);
        Assert.True(g.get_kh(2, 4, out r) >= 0);
    }

    [Fact]
    public void MeshVolumesConverted()
    {
        // Both projects use the same factor 0.9, so 20 × 0.9 = 18 written as converted volume
        // reads back as 20.
        f.vds.rit1[1] = 0.9; g.vds.rit1[1] = 0.9;
        var m = new mvdata { i = 1, j = 2, aa = 100 };
        m.v[1] = 20; m.v[18] = 5;
        f.put_mv(m);
        f.mv_jtok();
        // The 1 after the file name is passed on to csv_mv_write.
        Assert.Equal(1, g.csv_read(3, Write("csv_mv_write", 1), 2, 0));    // 換算 18.00 -> 地山 20
        Assert.Equal(20, g.vmv[0].v[1]);
        Assert.Equal(18, g.vmv1[0].v[1]);
        Assert.Equal(5, g.vmv[0].vb);
        Assert.Equal(100, g.vmv[0].aa);
    }

    [Fact]
    public void HaulInBlocks()
    {
        var h = new hio { kn = 1, xh = 12.5, yh = 7, name = "搬入A" };
        h.v[2] = 300;
        f.put_hio(-1, h);
        Assert.Equal(1, g.csv_read(6, Write("csv_hio_write"), 2, 0));
        Assert.Equal(300, g.vhio[0].v[2]);
        // Only v[2] was set, so vs, read back as 300, equals it.
        Assert.Equal(300, g.vhio[0].vs);
        Assert.Equal(12.5, g.vhio[0].xh);
        Assert.Equal("搬入A", g.vhio[0].name);
    }

    [Fact]
    public void ZonePointsAndLines()
    {
        f.vkkt.Add(new ptdata(1, 0, 0));
        f.vkkt.Add(new ptdata(2, 10, 0));
        f.vkkt.Add(new ptdata(3, 10, 10));
        f.vkkl.Add(new lndata(1, 0, 1));
        f.vkkl.Add(new lndata(2, 1, 2));
        Assert.Equal(3, g.csv_read(8, Write("csv_kkt_write"), 2, 0));
        Assert.Equal(2, g.csv_read(9, Write("csv_kkl_write"), 2, 0));
        Assert.Equal(10, g.vkkt[2].py);
        Assert.Equal(2, g.vkkl[1].le);
        // Zone points and lines go only into vkkt and vkkl.
        Assert.Empty(g.vpkt);           // the plan lists are left as they were
        Assert.Empty(g.vpkl);
    }

    [Fact]
    public void LayerFilesThroughTheForm()
    {
        // Each file is a 2×2 block of heights. With offsets Ｉ = 5 and Ｊ = 10, the last cell goes
        // to point (6, 11): plan 14 and ground 8.5.
        File.WriteAllText(Path.Combine(dir, "plan.csv"), "10.5,11\n13,14\n");
        File.WriteAllText(Path.Combine(dir, "gen.csv"), "9,9.5\n8,8.5\n");
        g.init_param();
        // The picture box gets a fixed 100×100 size and a bitmap to draw on while the form
        // imports.
        var pb = (PictureBox)typeof(MainForm).GetField("pictureBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
        pb.Dock = DockStyle.None;
        pb.Size = new Size(100, 100);
        pb.Image = new Bitmap(100, 100);
        using (var fm = new CsvKhReadForm(g))
        {
            fm.Show();
            fm.tx[0].Text = Path.Combine(dir, "plan.csv");
            fm.tx[1].Text = Path.Combine(dir, "gen.csv");
            fm.ti.Text = "5";
            fm.tj.Text = "10";
            ((Button)fm.AcceptButton).PerformClick();
            Assert.Equal(1, fm.ValueChange);
        }
        Assert.Equal(4, g.vkh.Count);
        khdata r;
        Assert.True(g.get_kh(6, 11, out r) >= 0);
        Assert.Equal(14, r.h[0]);
        Assert.Equal(8.5, r.h[1]);
    }

    [Fact]
    public void DxfLinesIntoBackground()
    {
        string fn = Path.Combine(dir, "bg.dxf");
        // Two LINE entities, each with start coordinates under codes 10/20/30 and end coordinates
        // under 11/21/31, as DXF defines them.
        File.WriteAllText(fn, string.Join("\n", "0", "SECTION", "2", "ENTITIES",
            "0", "LINE", "8", "0", "10", "1.5", "20", "2", "30", "100", "11", "4", "21", "6", "31", "101",
            "0", "LINE", "8", "0", "10", "0", "20", "0", "30", "0", "11", "-3", "21", "5", "31", "0",
            "0", "ENDSEC", "0", "EOF") + "\n");
        // With these values at 0, the coordinates read equal those in the file, as the assertions
        // check.
        g.vdz.zsw = 2; g.vdz.kx = 0; g.vdz.ky = 0; g.vdz.rd = 0; g.vdz.vx = 0; g.vdz.vy = 0;
        Assert.Equal(2, g.dxf_read(fn, g.g2));
        Assert.Equal(1.5, g.g2[0].sx);
        Assert.Equal(6, g.g2[0].ey);
        Assert.Equal(101, g.g2[0].ez);
        Assert.Equal(-3, g.g2[1].ex);
    }
}
