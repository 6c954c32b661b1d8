/*
 * Checks screen drawing routines pixel by pixel. The constructor gives the form's picture box a
 * fresh 100 x 100 bitmap cleared to Back. It also sets the view so one metre is one pixel, with XY
 * (0,0) at the centre. Each test calls a routine at a position, then reads the pixel at the mapped
 * point, and sometimes a nearby pixel that must still be Back.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// Screen drawing (MainForm.Disp.cs): after a routine runs, the pixel at the item's screen position has the item's colour.
public class DispTests
{
    static readonly Color Back = Color.FromArgb(1, 2, 3);
    MainForm f;
    Bitmap bm;

    // 100x100 picture, 1 m = 1 px, XY (0,0) at the centre, y up: XY (x,y) is pixel (50+x, 50-y).
    public DispTests()
    {
        f = new MainForm();
        f.init_param();
        // pictureBox1 is private; undocking it keeps the 100 x 100 size set below.
        var pb = (PictureBox)typeof(MainForm).GetField("pictureBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        pb.Dock = DockStyle.None;
        pb.Size = new Size(100, 100);
        bm = new Bitmap(100, 100);
        using (var g = Graphics.FromImage(bm)) g.Clear(Back);
        pb.Image = bm;
        f.vdz.zsw = 2; f.vcentx = 0; f.vcenty = 0; f.vdsp.scl = 1; f.dcentx = 50; f.dcenty = 50;
    }

    Color At(int x, int y) => bm.GetPixel(x, y);   // the _g routines draw into pictureBox1.Image, which is bm

    static void Is(Color want, Color got) => Assert.Equal(want.ToArgb(), got.ToArgb());

    [Fact]
    public void PointMarkerOnThePicture()
    {
        f.kpnt_disp_g(10, 5, MainForm.dClr.Sel_Color, 0);
        Is(MainForm.dClr.Sel_Color, At(60, 45));
        // (10,5) maps to pixel (60,45). (60,55) is its mirror across y = 0 and must stay Back,
        // which checks that y points up.
        Is(Back, At(60, 55));
    }

    [Fact]
    public void DetourPointsLayer()
    {
        f.vukt.Add(new ptdata(1, -10, 20));
        f.vdsp.pnsw = 0;
        using (var g = Graphics.FromImage(bm)) f.ukai_disp(g);
        // (-10,20) maps to pixel (40,30).
        Is(MainForm.dClr.Uki_Color, At(40, 30));
    }

    [Fact]
    public void HaulOutMarkerAndErase()
    {
        f.kkgc_disp_g(0, 0, MainForm.dClr.BBa_Color, 2);
        Is(MainForm.dClr.BBa_Color, At(50, 50));
        // Drawing again at the same place in Bmp_Color replaces the marker colour.
        f.kkgc_disp_g(0, 0, MainForm.dClr.Bmp_Color, 2);
        Is(MainForm.dClr.Bmp_Color, At(50, 50));
    }

    [Fact]
    public void ManualRouteHighlighted()
    {
        f.vst.Add(new stdata { xc = -30, yc = 0, xb = 30, yb = 0, bn = 0 });
        f.svld.Add(new ar_drw());
        f.venv.vreturn = 0;
        f.sst_disp_g(0);
        Is(MainForm.dClr.Sel_Color, At(50, 50));
        // The route from (-30,0) to (30,0) passes the centre. Argument 0 draws it in Sel_Color and
        // argument 1 redraws it in Ers_Color.
        f.sst_disp_g(1);
        Is(MainForm.dClr.Ers_Color, At(50, 50));
    }

    [Fact]
    public void ContourLabelBelowOnePixel()     // 等値線表示: 縮小して文字の高さが 1 px 未満でも描く
    {
        for (int i = 0; i < 2; i++) for (int j = 0; j < 2; j++) { var kh = new khdata { i = i, j = j }; kh.h[0] = 10; kh.h[1] = 11; f.put_kh(kh); }
        f.vdz.mi = 10; f.vdz.mj = 10;
        f.cnt_csize = 0.1;
        using (var g = Graphics.FromImage(bm))
            Assert.True((bool)typeof(MainForm).GetMethod("cont2_disp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { g }));
    }

    [Fact]
    public void BackgroundSegments()
    {
        f.g2.Add(new haikeizu(0, -30, 0, 0, 30, 0));
        using (var g = Graphics.FromImage(bm)) f.genkyoDXF_disp(g, 0);
        // Pixel (50,60) is XY (0,-10), which lies on the background segment.
        Is(MainForm.dClr.Grd_Color, At(50, 60));
    }
}
