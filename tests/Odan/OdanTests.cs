/*
 * xUnit tests that drive the section editor's MainForm the way a user would. Menus are clicked
 * through PerformClick, private mouse handlers are called through reflection, and od6_Read,
 * od6_Write and ZumenDraw run on temporary files. Each test runs inside Answering, builds its
 * window with Open or WithSections, and ends with Close. MainForm.env is static, so its values
 * carry from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using VOL4_Odan;
using Xunit;

// VOL4Odan: start, mouse editing, the .od6 file and the plot file, through the window's own code.
// Message boxes are answered "Yes"/"OK" by a timer so that none blocks the run.
public class OdanTests
{
    /// <summary>
    /// A WinForms timer ticks only while a message loop runs. A modal dialog runs its own loop, so
    /// the tick fires while act is blocked on the dialog. It then clicks the first Yes, はい or OK
    /// button, or closes the dialog if it has none.
    /// </summary>
    static void Answering(Action act)
    {
        var t = new Timer { Interval = 100 };
        t.Tick += (s, e) =>
        {
            // ToList takes a snapshot, because clicking or closing changes Application.OpenForms
            // while it is being enumerated.
            foreach (Form m in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList())
            {
                var b = m.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Contains("Yes") || x.Text.Contains("はい") || x.Text.Contains("OK"));
                if (b != null) b.PerformClick(); else m.Close();
            }
        };
        t.Start();
        // finally stops and disposes the timer even when act throws, so no tick reaches a later
        // test.
        try { act(); } finally { t.Stop(); t.Dispose(); }
    }

    static MainForm Open()
    {
        var f = new MainForm();
        f.Show();
        // DoEvents runs queued window messages before the test uses the form.
        Application.DoEvents();
        return f;
    }

    static void Close(MainForm f)
    {
        // Clears the change flag first; StartsAndCloses shows that the end command alone leaves
        // the form open when vdtch is set.
        MainForm.env.vdtch = 0;
        f.EndMenuItem.PerformClick();
    }

    // A section with three layers of three points each.
    static Odan_Dan Section(string name, double td)
    {
        var d = new Odan_Dan { dname = name, td = td, DanSW = 1 };
        for (int j = 0; j < 3; j++)
            for (int i = 0; i < 3; i++)
                d.lh[j].Add(new OdanLH(i + 1, i * 5.0 - 5.0, i == 0 ? 0 : 5.0, 10.0 - j + i * 0.5 + td / 100.0, i == 0 ? 0 : 0.5, 0, 0));
        return d;
    }

    static MainForm WithSections(params Odan_Dan[] d)
    {
        var f = Open();
        f.oDan.AddRange(d);
        // OdanSort orders the sections before the first one is selected, and MenuDsp(0) refreshes
        // the menu state.
        f.OdanSort(f.oDan);
        f.ComboBox_Name.SelectedIndex = 0;
        f.MenuDsp(0);
        return f;
    }

    static string Tmp(string ext) { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ext); }

    [Fact]
    public void StartsAndCloses()
    {
        Answering(() =>
        {
            var f = Open();
            Assert.Equal(Application.StartupPath, MainForm.env.vpath);
            Assert.True(f.FileMenuItem.Enabled && f.DispMenuItem.Enabled);
            Assert.False(f.DanEditMenuItem.Enabled);          // no section yet
            f.oDan.Add(Section("No.1", 20));
            MainForm.env.vdtch = 1;
            f.NewFileMenuItem.PerformClick();                 // 保存しますか? Yes: キーが無く保存されない
            Assert.Single(f.oDan);
            f.EndMenuItem.PerformClick();
            Assert.False(f.IsDisposed);
            Close(f);
            Assert.True(f.IsDisposed);
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "FilePath2.env")));
        });
    }

    [Fact]
    public void MouseDeleteIsAcceptedIntoTheSection()
    {
        Answering(() =>
        {
            var f = WithSections(Section("No.1", 20));
            f.MouseModeMenuItem.PerformClick();
            f.PointDeleteMenuItem.PerformClick();
            // The two menu clicks leave mouse_mode at 221.
            Assert.Equal(221, MainForm.env.mouse_mode);
            OdanLH p = f.PoDan.lh[0][1];
            // MouseDelete is private, so it is called through reflection at the pixel of the
            // middle point of layer 0.
            typeof(MainForm).GetMethod("MouseDelete", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(f, new object[] { f.X2Pixel(p.ll), f.Y2Pixel(p.hh), MouseButtons.Left });
            // The delete edits the working copy PoDan. oDan keeps three points until the mouse
            // mode ends.
            Assert.Equal(2, f.PoDan.lh[0].Count);
            Assert.Equal(3, f.oDan[0].lh[0].Count);
            f.MouseModeEndMenuItem.PerformClick();
            Assert.Equal(2, f.oDan[0].lh[0].Count);
            Assert.Equal(10.0, f.oDan[0].lh[0][1].dl);              // 区間距離 recomputed: -5 → 5
            Close(f);
        });
    }

    // 交点へ移動: the end of the picked segment nearer the pick goes to the intersection with the other line
    [Theory]
    [InlineData(2.1, 1)]
    [InlineData(2.9, 2)]
    public void LineEndMovedToIntersection(double at, int moved)
    {
        Answering(() =>
        {
            var d = new Odan_Dan { dname = "No.0", DanSW = 1 };
            double[] ll = { 0, 2, 3, 4 }, hh = { 7, 7, 7.5, 7 };
            for (int i = 0; i < 4; i++) d.lh[0].Add(new OdanLH(i + 1, ll[i], 0, hh[i], 0, 0, 0));
            d.lh[1].Add(new OdanLH(1, 0, 0, 8, 0, 0, 0)); d.lh[1].Add(new OdanLH(2, 10, 10, 8, 0, 0, 0));
            var f = WithSections(d);
            f.MouseModeMenuItem.PerformClick();
            f.CrossPointMenuItem.PerformClick();
            // The first pick, at ll = at, lies on the segment from (2,7) to (3,7.5); for at 2.1
            // its height is 7.05. The second pick hits the layer 1 line at (8,8). An at of 2.1 is
            // nearer point 1 and 2.9 is nearer point 2, the point expected to move.
            foreach (var (m, l, h) in new[] { ("MouseLFit1", at, 7 + (at - 2) / 2), ("MouseLFit2", 8.0, 8.0) })
                typeof(MainForm).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(f, new object[] { f.X2Pixel(l), f.Y2Pixel(h), MouseButtons.Left });
            double[] el = (double[])ll.Clone(), eh = (double[])hh.Clone();
            el[moved] = 4; eh[moved] = 8;                   // the segment's line meets hh 8 at ll 4
            // Rounding to 6 places absorbs floating-point error in the intersection.
            Assert.Equal(el, f.PoDan.lh[0].Select(p => Math.Round(p.ll, 6)));
            Assert.Equal(eh, f.PoDan.lh[0].Select(p => Math.Round(p.hh, 6)));
            Close(f);
        });
    }

    [Fact]
    public void Od6RoundTrip()
    {
        Answering(() =>
        {
            string path = Tmp(".od6");
            var f = WithSections(Section("No.2", 40), Section("No.1", 20));
            f.ozm.SclH = 200; f.ocal.kankaku = 25; f.vds.usw[3] = 1; f.vds.name[3] = "岩,A";
            Assert.True(f.od6_Write(path));
            Close(f);

            var g = Open();
            // Mode 0 replaces the sections and records the path in dfile[0].
            Assert.True(g.od6_Read(path, 0));
            Assert.Equal(path, MainForm.env.dfile[0]);
            Assert.Equal(200, g.ozm.SclH);
            Assert.Equal(25, g.ocal.kankaku);
            Assert.Equal("岩,A", g.vds.name[3]);
            // No.2 was added first, but the sections come back as No.1, No.2.
            Assert.Equal(new[] { "No.1", "No.2" }, g.oDan.Select(d => d.dname));
            for (int k = 0; k < 2; k++)
                for (int j = 0; j < 16; j++)
                {
                    // Layers 3 to 15 are empty in both the rebuilt section and the read one, so
                    // all 16 layers can be compared.
                    var a = Section(g.oDan[k].dname, g.oDan[k].td).lh[j];
                    var b = g.oDan[k].lh[j];
                    Assert.Equal(a.Select(p => new { p.no, p.ll, p.dl, p.hh, p.dh, p.fi, p.ra }), b.Select(p => new { p.no, p.ll, p.dl, p.hh, p.dh, p.fi, p.ra }));
                }
            Close(g);
            File.Delete(path);
        });
    }

    [Fact]
    public void SavedFileShowsInTheHistoryMenu()
    {
        Answering(() =>
        {
            string path = Tmp(".od6");
            var f = WithSections(Section("A", 0));
            Assert.True(f.od6_Write(path));
            f.MenuDsp(0);                                   // the File menu is closed here
            Assert.StartsWith(path, f.Rereki1MenuItem.Text);
            Close(f);
            File.Delete(path);
        });
    }

    [Fact]
    public void ConditionsOnlyReadKeepsTheSections()
    {
        Answering(() =>
        {
            string path = Tmp(".od6");
            var f = WithSections(Section("A", 0));
            f.ozm.GridH = 2.5;
            Assert.True(f.od6_Write(path));
            Close(f);

            var g = WithSections(Section("B", 0), Section("C", 20));
            // Mode 1 takes the conditions from the file but keeps the open sections.
            Assert.True(g.od6_Read(path, 1));
            Assert.Equal(2.5, g.ozm.GridH);
            Assert.Equal(new[] { "B", "C" }, g.oDan.Select(d => d.dname));
            Close(g);
            File.Delete(path);
        });
    }

    [Fact]
    public void DamagedFileIsRefusedAndDataStays()
    {
        Answering(() =>
        {
            string path = Tmp(".od6");
            File.WriteAllText(path, "not a zip");
            var f = WithSections(Section("A", 0));
            var vds = f.vds;
            Assert.False(f.od6_Read(path, 0));
            // Assert.Same shows that vds was not replaced by a half-read object.
            Assert.Same(vds, f.vds);
            Assert.Equal("A", Assert.Single(f.oDan).dname);
            Close(f);
            File.Delete(path);
        });
    }

    [Fact]
    public void PlotFileHasTheSectionsLinesAndNames()
    {
        Answering(() =>
        {
            string path = Tmp(".PLT");
            var f = WithSections(Section("No.1", 20), Section("No.2", 40));
            Assert.True(f.ZumenDraw(path));
            string[] rec = File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains(rec, r => r.StartsWith("VJ") && r.EndsWith(",No.1"));
            Assert.Contains(rec, r => r.StartsWith("VJ") && r.EndsWith(",No.2"));
            // 2 sections × 3 layers × 2 segments, plus 4 frame lines per section
            Assert.Equal(12, rec.Count(r => r.StartsWith("DL") && !r.EndsWith(",13")));
            Assert.Equal(8, rec.Count(r => r.StartsWith("DL") && r.EndsWith(",13")));
            Close(f);
            File.Delete(path);
        });
    }
}
