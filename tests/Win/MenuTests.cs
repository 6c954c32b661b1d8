/*
 * Each test calls a MainForm menu or mouse handler through reflection, as the menu or picture box
 * would, then checks the lists and switches it changed. The constructor gives pictureBox1 a fixed
 * 100×100 bitmap, sets a 10 m grid with origin 0 and unit scales, and resets static display
 * fields, which would otherwise carry over from earlier tests in the process. Click imitates a
 * mouse click by filling the coordinate labels and calling MouseDown then MouseUp. Reply answers
 * dialogs opened during the call it wraps.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// Menu handlers of MainForm.Handlers.cs: each runs as its menu item runs it (behind the licence check the
// routine it calls), then the data it changes is checked. Grid point (i,j) is at XY (10i, 10j).
public class MenuTests
{
    const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Instance;
    MainForm f = new MainForm();

    public MenuTests()
    {
        f.init_param();
        var pb = Get<PictureBox>("pictureBox1");
        pb.Dock = DockStyle.None;
        pb.Size = new Size(100, 100);
        pb.Image = new Bitmap(100, 100);
        f.vdz.ki = 0; f.vdz.kj = 0; f.vdz.zx = 0; f.vdz.zy = 0; f.vdz.mi = 10; f.vdz.mj = 10; f.vdz.ksw = 0; f.vdz.zsw = 2;
        f.vdc.kt1 = 3; f.vdc.kt2 = 2; f.vdc.kt3 = 2; f.vdc.kt5 = 4; f.vdc.mvsw = 1;
        f.vcentx = 0; f.vcenty = 0; f.vdsp.scl = 1; f.venv.bscl = 1;
        // These fields are static and shared by every MainForm, so each test resets them.
        MainForm.img_st = 0; MainForm.zoom_sw = 0; MainForm.il_x = -1;
    }

    T Get<T>(string name) => (T)typeof(MainForm).GetField(name, NP).GetValue(f);
    object Call(string name, params object[] a) => typeof(MainForm).GetMethod(name, NP).Invoke(f, a);
    /// <summary>
    /// Handlers take (sender, EventArgs), and a null sender is enough for them here.
    /// </summary>
    void Menu(string handler) => Call(handler, null, EventArgs.Empty);

    // the coordinate labels as MouseMove shows them, then a click through pictureBox1's handlers
    void Click(double x, double y, MouseButtons b = MouseButtons.Left)
    {
        // The event's position is 0,0, yet the point added lands at the label values (5 in
        // ObstaclePointAdded), so the labels carry the coordinates.
        Get<ToolStripStatusLabel>("IX_Value").Text = "(" + x + ")";
        Get<ToolStripStatusLabel>("JY_Value").Text = "(" + y + ")";
        var e = new MouseEventArgs(b, 1, 0, 0, 0);
        Call("pictureBox1_MouseDown", null, e);
        Call("pictureBox1_MouseUp", null, e);
    }

    static Timer Reply(string text = "") => MosTests.Reply(text);   // answers the next dialogs

    void Kh(int i, int j, double plan, double ground)
    {
        var kh = new khdata { i = i, j = j };
        kh.h[0] = plan; kh.h[1] = ground;
        f.put_kh(kh);
    }

    [Fact]
    public void MeshTransportFillsVmt()         // 計算 > メッシュ内運土計算
    {
        Kh(0, 0, 10, 11); Kh(1, 0, 10, 11); Kh(0, 1, 10, 9); Kh(1, 1, 10, 9);   // 半分切土, 半分盛土
        f.vdc.calsw = 2; f.vdc.mtsw = 1;
        using (Reply()) Menu("CMeshTMenuItem_Click");    // ライセンスなし: 計算しない
        Assert.Empty(f.vmt);
        f.mvcal(0);                                      // メッシュ土量計算の処理
        Assert.NotEmpty(f.vmv);
        // mtcal is private, so it is called through reflection after mvcal has filled vmv.
        Call("mtcal");                                   // メッシュ内運土計算の処理
        Assert.Contains(f.vmt, t => t.vt > 0);
    }

    [Fact]
    public void CalcSwitches()                  // 計算 > メッシュ計算を行わない / 従来方式で計算
    {
        Menu("MeshSwitchMenuItem_Click");
        Assert.Equal(0, f.vdc.mvsw);
        Assert.True(Get<ToolStripMenuItem>("MeshSwitchMenuItem").Checked);
        Menu("CalSwitchMenuItem_Click");
        Assert.Equal(1, f.venv.Cal3Switch);
        Assert.True(Get<ToolStripMenuItem>("CalSwitchMenuItem").Checked);
    }

    [Fact]
    public void ObstaclePointAdded()            // 運土 > 障害点 > 追加
    {
        Menu("TSPAddMenuItem_Click");
        Assert.Equal(55, f.venv.vpic_sw);
        // A left click places the point, and the right click, with a reply to its dialog, ends the
        // entry, leaving one point.
        Click(5, 5);
        using (Reply()) Click(5, 5, MouseButtons.Right);
        Assert.Single(f.vsgt);
        Assert.Equal(5, f.vsgt[0].px);
    }

    [Fact]
    public void ZonePointAdded()                // 工区 > 工区境界点 > 追加
    {
        Menu("KPointAddMenuItem_Click");
        Assert.Equal(50, f.venv.vpic_sw);
        Click(7, 3);
        using (Reply()) Click(7, 3, MouseButtons.Right);
        Assert.Single(f.vkkt);
        Assert.Equal(3, f.vkkt[0].py);
    }

    [Fact]
    public void PlanHeightSet()                 // 計画 > 計画高設定 > 方法1
    {
        for (int i = 0; i < 2; i++) for (int j = 0; j < 2; j++) Kh(i, j, 10, 10);
        Menu("PSetType1MenuItem_Click");
        Assert.Equal(96, f.venv.vpic_sw);
        using (Reply("12.5")) Click(1, 1);
        khdata kh;
        f.get_kh(1, 1, out kh);
        Assert.Equal(12.5, kh.h[0]);
        // A right click leaves the mode, and vpic_sw returns to -1.
        Click(1, 1, MouseButtons.Right);
        Assert.Equal(-1, f.venv.vpic_sw);
    }

    [Fact]
    public void ZoneAndGroupChosen()            // 工区 / 運土グループのコンボボックス
    {
        var kouku = Get<ToolStripComboBox>("ComboKouku");
        kouku.Items.Add("3");
        // Selecting index 1 gives zone 3, so the zone number comes from the item's text, not from
        // its index.
        kouku.SelectedIndex = 1;
        Assert.Equal(3, f.vdsp.kno);
        Call("mdsp_dat", 5);
        Assert.True(Get<ToolStripMenuItem>("DDTransSMenuItem").Checked);
        var undo = Get<ToolStripComboBox>("ComboUndo");
        Assert.Equal(2, undo.Items.Count);
        // Index 1 of the two group items sets stgrp to 1.
        undo.SelectedIndex = 1;
        Assert.Equal(1, f.vdsp.stgrp);
    }
}
