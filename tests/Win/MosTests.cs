/*
 * Each test gets its own MainForm, since xUnit builds a new MosTests per test, but MainForm's
 * static fields outlive it and are reset in the constructor. A test sets the mode, writes the
 * position labels, fires the private handlers by reflection and then reads the lists or fields the
 * mode changed. Reply starts a timer that answers any modal dialog the click opens, and `using`
 * stops it once the click returns. In the grid modes the label values are read as grid indices,
 * while in the point and line modes they are read as XY.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// Mouse modes (MainForm.Mos.cs): the mode is set as its menu item sets it, the clicks go through pictureBox1's
// own MouseDown/MouseUp handlers with the position in the coordinate labels (as MouseMove leaves it), and the
// list the mode edits is checked. Grid point (i,j) is at XY (10i, 10j).
public class MosTests
{
    /// <summary>
    /// Every private field and method lookup below uses these flags.
    /// </summary>
    const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Instance;
    MainForm f = new MainForm();

    public MosTests()
    {
        // The fields are set after init_param, so the values below hold whatever it set.
        f.init_param();
        var pb = (PictureBox)typeof(MainForm).GetField("pictureBox1", NP).GetValue(f);
        // Without Dock the picture keeps this 100x100 size whatever the form's layout, and the
        // image gives the handlers something to draw on.
        pb.Dock = DockStyle.None;
        pb.Size = new Size(100, 100);
        pb.Image = new Bitmap(100, 100);
        // mi and mj of 10 give the grid spacing the whole class relies on.
        f.vdz.ki = 0; f.vdz.kj = 0; f.vdz.zx = 0; f.vdz.zy = 0; f.vdz.mi = 10; f.vdz.mj = 10; f.vdz.ksw = 0; f.vdz.zsw = 2;
        f.vdc.kt1 = 3; f.vdc.kt5 = 4;
        f.vcentx = 0; f.vcenty = 0; f.vdsp.scl = 1; f.venv.bscl = 1;
        // These statics persist between tests in the same process. zoom_sw 0 keeps a mouse down
        // from zooming.
        MainForm.img_st = 0; MainForm.img_st2 = 0; MainForm.zoom_sw = 0; MainForm.il_x = -1; MainForm.im_x = -1;
    }

    /// <summary>
    /// vreturn is reset to -1 on every mode change, so TypedPointFillsFreeSlot must set it after
    /// calling Mode.
    /// </summary>
    void Mode(int vpic_sw, int vhensyu) { f.venv.vpic_sw = vpic_sw; f.venv.vhensyu = vhensyu; f.venv.vreturn = -1; }

    // the coordinate labels as MouseMove shows them
    void At(double x, double y)
    {
        ((ToolStripStatusLabel)typeof(MainForm).GetField("IX_Value", NP).GetValue(f)).Text = "(" + x + ")";
        ((ToolStripStatusLabel)typeof(MainForm).GetField("JY_Value", NP).GetValue(f)).Text = "(" + y + ")";
    }

    /// <summary>
    /// The sender is null and the event's own position is 0,0: the handlers read the position from
    /// the labels, so only the button matters.
    /// </summary>
    void Mouse(string ev, MouseButtons b) =>
        typeof(MainForm).GetMethod("pictureBox1_Mouse" + ev, NP).Invoke(f, new object[] { null, new MouseEventArgs(b, 1, 0, 0, 0) });
    void Click(double x, double y, MouseButtons b = MouseButtons.Left) { At(x, y); Mouse("Down", b); Mouse("Up", b); }

    // answers the next dialogs: text into their text boxes, then はい/OK
    internal static Timer Reply(string text = "")
    {
        // A WinForms timer ticks on the UI thread, which a dialog's ShowDialog keeps pumping. It
        // ticks every 50 ms until disposed and answers every modal form then open.
        var t = new Timer { Interval = 50 };
        t.Tick += (s, e) =>
        {
            // ToList takes a snapshot because clicking a button closes the form and changes
            // OpenForms.
            foreach (Form d in Application.OpenForms.Cast<Form>().Where(d => d.Modal).ToList())
            {
                foreach (var tb in d.Controls.OfType<TextBox>()) tb.Text = text;
                // はい is the Yes caption. A button is matched by its DialogResult or by its
                // caption.
                var ok = d.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK
                    || b.Text.StartsWith("はい") || b.Text.StartsWith("OK"));
                if (ok != null) ok.PerformClick();
                else { d.GetType().GetField("Result")?.SetValue(d, true); d.DialogResult = DialogResult.OK; }
            }
        };
        t.Start();
        return t;
    }

    void Kh(int i, int j, double plan, double ground)
    {
        var kh = new khdata { i = i, j = j };
        kh.h[0] = plan; kh.h[1] = ground;
        f.put_kh(kh);
    }

    /// <summary>
    /// Grid(n) fills indices 0..n-1 in both directions with plan and ground height 10.
    /// </summary>
    void Grid(int n) { for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) Kh(i, j, 10, 10); }

    /// <summary>
    /// The tests treat a negative return from get_kh as a missing point.
    /// </summary>
    khdata K(int i, int j) { khdata kh; f.get_kh(i, j, out kh); return kh; }

    [Fact]
    public void GridPointDeleted()
    {
        Grid(2);
        Mode(0, 2);
        // Clicking (1,1) in mode 0/2 removes point (1,1) and leaves its neighbour (0,1).
        using (Reply()) Click(1, 1);
        Assert.True(f.get_kh(1, 1, out _) < 0);
        Assert.True(f.get_kh(0, 1, out _) >= 0);
        Assert.Equal(1, f.venv.vdtch);
    }

    [Fact]
    public void GridAreaDeletedByDrag()
    {
        Grid(3);
        Mode(40, 0);
        At(0, 0); Mouse("Down", MouseButtons.Left);
        At(1, 1);
        using (Reply()) Mouse("Up", MouseButtons.Left);
        // Dragging from (0,0) to (1,1) over the 3x3 grid marks the four points it covers with k
        // -999. Point (2,2) lies outside and is kept.
        Assert.Equal(4, f.vkh.Count(k => k.k == -999));
        Assert.True(f.get_kh(2, 2, out _) >= 0);
        // A right click leaves the mode, setting vpic_sw to -1.
        Click(0, 0, MouseButtons.Right);
        Assert.Equal(-1, f.venv.vpic_sw);
    }

    [Fact]
    public void HeightsFromBackgroundSegments()
    {
        Grid(3);
        f.g2.Add(new haikeizu(-100, 0, 0, 100, 0, 20));     // z = 10 + x / 10 along y = 0
        f.vdsp2.hsetgk = 1; f.vdsp2.dosounog = 1; f.vdsp2.hsetrule = 0;
        Mode(30, 0);
        At(0, 0); Mouse("Down", MouseButtons.Left); Mouse("Up", MouseButtons.Left);    // a click, then the second corner
        At(1, 2);
        using (Reply()) { Mouse("Down", MouseButtons.Left); Mouse("Up", MouseButtons.Left); }
        // Point (0,0) is at x 0, so the segment gives 10 + 0 = 10 there; point (1,0) at x 10 gives
        // 11.
        Assert.Equal(10, K(0, 0).h[1]);
        Assert.Equal(11, K(1, 0).h[1]);
        Assert.Equal(10, K(1, 2).h[1]);      // 20 from the segment: too far
        Assert.Equal(10, K(2, 0).h[1]);      // outside the rectangle
    }

    [Fact]
    public void ObstaclePointAddedMovedDeleted()
    {
        Mode(55, 0);
        Click(10, 20);
        // The second left click replaces the pending point rather than adding one, so the right
        // click confirms a single point numbered 1 at x 12.
        Click(12, 20);
        using (Reply()) Click(0, 0, MouseButtons.Right);
        Assert.Single(f.vsgt);
        Assert.Equal(1, f.vsgt[0].pn);
        Assert.Equal(12, f.vsgt[0].px);
        Mode(55, 1);
        // The first click picks the point near (12,20) and the second puts it at (30,40).
        Click(12, 20); Click(30, 40);
        using (Reply()) Click(0, 0, MouseButtons.Right);
        Assert.Equal(30, f.vsgt[0].px);
        f.vsgt.Add(new ptdata(2, 0, 0)); f.vsgl.Add(new lndata(1, 0, 1));
        Mode(55, 2);
        using (Reply()) Click(29, 41);
        Assert.Equal(-1, f.vsgt[0].pn);
        Assert.Equal(-1, f.vsgl[0].ln);
    }

    [Fact]
    public void TypedPointFillsFreeSlot()
    {
        f.vsgt.Add(new ptdata(-1, 0, 0));
        Mode(55, 0); f.venv.vreturn = 0;         // the free slot, as syogaip_chk gives it
        using (Reply("5")) typeof(MainForm).GetMethod("ButtonXY_Click", NP).Invoke(f, new object[] { null, System.EventArgs.Empty });
        // The slot's -1 becomes number 1, and both coordinates are 5 because Reply writes "5" into
        // every text box.
        Assert.Equal(new[] { 1.0, 5, 5 }, new[] { f.vsgt[0].pn, f.vsgt[0].px, f.vsgt[0].py });
    }

    // 工区>工区>追加/削除 and the zone combo: a typed number is kept and shown, a deleted zone leaves the shown one
    [Fact]
    public void ZoneAddedShownAndDeleted()
    {
        double[] x = { 0, 10, 20, 20, 10, 0 }, y = { 0, 0, 0, 10, 10, 10 };
        int[] ls = { 0, 1, 4, 5, 1, 2, 3 }, le = { 1, 4, 5, 0, 2, 3, 4 };     // two squares side by side
        for (int k = 0; k < 6; k++) f.vkkt.Add(new ptdata(k + 1, x[k], y[k]));
        for (int k = 0; k < 7; k++) f.vkkl.Add(new lndata(k + 1, ls[k], le[k]));
        var combo = (ToolStripComboBox)typeof(MainForm).GetField("ComboKouku", NP).GetValue(f);
        Mode(52, 0);
        using (Reply("5")) Click(5, 5);                    // typed over the automatic 1
        using (Reply("6")) Click(15, 5);                   // the automatic number
        // Both zones keep the typed numbers. The combo lists them after 全体, with the newest one
        // selected, so kno is 6 at index 2.
        Assert.Equal(new[] { 5, 6 }, f.vkkg.Select(p => p.pn));
        Assert.Equal(new[] { "全体", "5", "6" }, combo.Items.Cast<string>());
        Assert.Equal(new[] { 6, 2 }, new[] { f.vdsp.kno, combo.SelectedIndex });
        // Changing the combo selection alone sets kno: index 1 shows zone 5.
        combo.SelectedIndex = 1;
        Assert.Equal(5, f.vdsp.kno);
        Mode(52, 1);
        // Deleting zone 6 removes its item and keeps zone 5 shown.
        using (Reply()) Click(15, 5);
        Assert.Equal(new[] { "全体", "5" }, combo.Items.Cast<string>());
        Assert.Equal(new[] { 5, 1 }, new[] { f.vdsp.kno, combo.SelectedIndex });
    }

    [Theory]
    [InlineData(56)]
    [InlineData(81)]
    public void LinesChainedThenDeleted(int mode)
    {
        // The same checks run on the obstacle lists in mode 56 and on the other pair in mode 81.
        var pt = mode == 56 ? f.vsgt : f.vpkt;
        var ln = mode == 56 ? f.vsgl : f.vpkl;
        pt.Add(new ptdata(1, 0, 0)); pt.Add(new ptdata(2, 20, 0)); pt.Add(new ptdata(3, 20, 20));
        Mode(mode, 0);
        Click(1, 1); Click(19, 1); Click(19, 19); Click(21, 19);     // the last one picks the same point again
        Assert.Equal(2, ln.Count);
        Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { ln[0].ls, ln[0].le, ln[1].ls, ln[1].le });
        Mode(mode, 1);
        using (Reply()) Click(10, 1);
        Assert.Equal(-1, ln[0].ln);
        Assert.Equal(2, ln[1].ln);
    }

    [Fact]
    public void PlanHeightsChangedInsideOutline()
    {
        Grid(4);
        foreach (var p in new[] { new ptdata(1, 0, 0), new ptdata(2, 20, 0), new ptdata(3, 20, 20), new ptdata(4, 0, 20) }) f.vpkt.Add(p);
        for (int i = 0; i < 4; i++) f.vpkl.Add(new lndata(i + 1, i, (i + 1) % 4));
        Mode(88, 0);
        using (Reply("2.5")) Click(5, 5);
        // Mode 88 adds the typed 2.5 to (1,1) at XY (10,10), inside the outline. (3,3) at (30,30)
        // stays 10.
        Assert.Equal(12.5, K(1, 1).h[0]);
        Assert.Equal(10, K(3, 3).h[0]);
        Mode(98, 0);
        using (Reply("1")) Click(5, 5);
        Assert.Equal(11, K(1, 1).h[0]);
        Mode(96, 0);
        // Mode 96 sets the clicked point's plan height to the typed value.
        using (Reply("7")) Click(3, 3);
        Assert.Equal(7, K(3, 3).h[0]);
    }

    [Fact]
    public void ContourLabelPositionToggled()
    {
        f.cnt_pltsw = 2;
        Mode(20, 0);
        Click(3.7, 4.2);
        // The label is put at the cell holding the click, so (3.7,4.2) gives cell (3,4).
        Assert.Equal(new[] { 3, 4 }, new[] { f.cnt_posc[0].hi, f.cnt_posc[0].hj });
        Click(3.1, 4.9);
        // A second click in the same cell removes the label again.
        Assert.Empty(f.cnt_posc);
    }

    [Fact]
    public void TransportLabelPlaced()
    {
        f.vbv3.Add(new bvdata { no = 1, k = 0, vc = 50, xc = 0, yc = 0 });
        f.vbv3.Add(new bvdata { no = 2, k = 0, vb = 50, xc = 30, yc = 0, xb = 30, yb = 0 });
        f.vbv.AddRange(f.vbv3);
        // The transport of 50 joins cut 0 at (0,0) to bank 1 at (30,0).
        f.vat.Add(new atdata { ck = 0, cn = 0, bk = 0, bn = 1, k = 0, vt = 50, xc = 0, yc = 0, xb = 30, yb = 0 });
        f.avld.Add(new ar_drw());
        Mode(101, 0);
        Click(1, 1);
        Assert.Equal(new[] { 0, 0 }, new[] { f.n_cut_kbn, f.n_cut });
        Click(29, 1);
        Assert.Equal(new[] { 0, 1 }, new[] { f.n_bank_kbn, f.n_bank });
        Click(15, 5);
        Assert.Equal(1, f.avld[0].sw);
        // After the cut and bank picks, the third click places the label at (15,5) with the
        // transport's vt of 50.
        Assert.Equal(new[] { 15.0, 5, 50 }, new[] { f.avld[0].x, f.avld[0].y, f.avld[0].vt });
        Mode(103, 0);
        Click(1, 1);
        using (Reply()) Click(29, 1);
        // Mode 103 picks the same pair and clears the label.
        Assert.Equal(0, f.avld[0].sw);
    }

    // 運土>削除: a source with no route leaves no entry behind, and deleting route 2 of 3 renumbers route 3
    [Fact]
    public void RouteDeletedAndRenumbered()
    {
        // The four entries lie at x 0, 20, 40 and 60. Routes 1 to 3 run from entries 0, 1 and 2 to
        // entry 3.
        for (int i = 0; i < 4; i++) f.vbv3.Add(new bvdata { no = i + 1, k = 0, xc = 20 * i, xb = 20 * i });
        for (int i = 0; i < 3; i++) { f.vst.Add(new stdata { ck = 0, cn = i, bk = 0, bn = 3, no = i + 1 }); f.svld.Add(new ar_drw()); }
        Mode(90, 2);
        Click(60, 0);
        Assert.Equal(3, f.vst.Count);
        using (Reply()) Click(20, 0);
        // Route 3 is renumbered to 2 but keeps its source cn of 2.
        Assert.Equal(new[] { 1, 2 }, f.vst.Select(s => s.no));
        Assert.Equal(new[] { 0, 2 }, f.vst.Select(s => s.cn));
    }

    // 図面>枠配置: the number typed at the right click goes into the new frame, which is drawn as placed (the Mem_Color of style 3)
    [Fact]
    public void DrawingFramePlacedWithTypedNumber()
    {
        var pb = (PictureBox)typeof(MainForm).GetField("pictureBox1", NP).GetValue(f);
        Cursor.Position = pb.PointToScreen(new Point(50, 50));
        f.vdenv.icnt = 2; f.vdenv.jcnt = 2;
        Mode(10, 0);
        Click(0, 0);
        using (Reply("3")) Click(0, 0, MouseButtons.Right);
        Assert.Equal(3, f.vdfrm.Single().pn);
        var bm = (Bitmap)pb.Image;
        // All 10000 pixels are scanned, with k % 100 as the column and k / 100 as the row.
        Assert.Contains(Enumerable.Range(0, 10000), k => bm.GetPixel(k % 100, k / 100).ToArgb() == MainForm.dClr.Mem_Color.ToArgb());
    }

    [Fact]
    public void MeshVolumeShown()
    {
        var mv = new mvdata { i = 0, j = 0, k = 0, vc = 5, xc = 3, yc = -4, vb = 0 };   // on the 100x100 picture (screen y = -Y)
        f.put_mv(mv); f.vmv1.Add(new mvdata(mv)); f.vmv2.Add(new mvdata(mv));
        f.popf = new PopUpForm(f);
        Mode(70, 3);
        Click(2, 2);
        // The click at (2,2) picks mesh 0, and its xc of 3 is copied into dxc.
        Assert.Equal(0, f.venv.vreturn);
        Assert.Equal(3, MainForm.dxc);
        Click(0, 0, MouseButtons.Right);
        Assert.Equal(-1, f.venv.vpic_sw);
    }

    [Fact]
    public void ClickZoomHalvesTheScale()
    {
        MainForm.zoom_sw = (int)Zoom_Mode.中心拡大;
        Mouse("Down", MouseButtons.Left);
        // One zoom click halves scale 1 to 0.5 and then clears zoom_sw.
        Assert.Equal(0.5, f.vdsp.scl);
        Assert.Equal(0, MainForm.zoom_sw);
    }
}
