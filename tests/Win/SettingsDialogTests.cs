/*
 * The tests open condition, display, tool and help dialogs, edit their controls by name, call
 * OkClick, and check that the owner MainForm, or the dialog's own copies, received the values. A
 * non-numeric entry makes OkClick return false, shows a message box and changes nothing. Drive
 * starts a timer and then invokes the menu handler that shows the dialog modally; the first tick
 * that finds the dialog runs the action. The other tests construct dialogs directly and call
 * LoadValues before editing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// Condition/display/tool/help dialogs: the OK path stores the edited copy, a bad entry is refused.
// Modal dialogs are driven by a Windows Forms timer started before ShowDialog.
public class SettingsDialogTests
{
    MainForm f = new MainForm();

    public SettingsDialogTests()
    {
        f.init_param();
        var pb = (PictureBox)typeof(MainForm).GetField("pictureBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        pb.Dock = DockStyle.None;
        pb.Size = new System.Drawing.Size(100, 100);
        pb.Image = new System.Drawing.Bitmap(100, 100);
        f.vdsp.scl = 1; f.venv.bscl = 1;
        // Adding 全体 when the combo is empty means index 0 exists for the dialogs that read the
        // selected zone.
        if (f.KoukuCombo.Items.Count == 0) f.KoukuCombo.Items.Add("全体");
    }

    // while the menu handler shows T modally, act on it
    void Drive<T>(string handler, Action<T> act) where T : Form
    {
        var t = new Timer { Interval = 50 };
        t.Tick += (s, e) =>
        {
            T d = Application.OpenForms.OfType<T>().FirstOrDefault();
            if (d == null) return;
            // Stopping first keeps later ticks from running act again while act itself may show
            // dialogs.
            t.Stop();
            act(d);
            // If act left no DialogResult, closing the dialog lets the modal call, and with it
            // Invoke, return.
            if (d.DialogResult == DialogResult.None) d.Close();
        };
        t.Start();
        typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty });
        t.Stop();
    }

    static void Set(Form d, string name, string text) { d.Controls.Find(name, true)[0].Text = text; }

    [Fact]
    public void SoilTableOkStoresCopy()
    {
        f.venv.vdtch = 0;
        Drive<JDosouForm>("JDosouMenuItem_Click", d =>
        {
            var g = (DataGridView)d.Controls.Find("vds", true)[0];
            g.Rows[1].Cells[0].Value = "砂質土";
            g.Rows[1].Cells[3].Value = "1.2";
            // A checked box in column 1 of row 2 becomes usw[2] = 1.
            g.Rows[2].Cells[1].Value = true;
            Assert.True(d.OkClick());
        });
        Assert.Equal("砂質土", f.vds.name[1]);
        Assert.Equal(1.2, f.vds.rit1[1]);
        Assert.Equal(1, f.vds.usw[2]);
        // The OK that stores the table also sets vdtch from 0 to 1.
        Assert.Equal(1, f.venv.vdtch);
    }

    [Fact]
    public void BandsAndLayersOk()
    {
        var b = new JBunruiForm(f);
        b.lb.Add(new VOL4_Win.Misc.brinf { bs = 0, be = 50, bw = 1 });
        b.LoadValues();
        var g = (DataGridView)b.Controls.Find("rb", true)[0];
        g.Rows.Add("0", "10", "0.9");
        Assert.True(b.OkClick());
        Assert.Equal(1, b.ValueChange);
        Assert.Single(b.lb);
        Assert.Equal(0.9, b.rb[0].bw);

        var l = new JDraw2Form(f);
        // The dialog edits copies of f's layer data, made with layer_data's copy constructor.
        for (int i = 0; i < MainForm.lyCount; i++) l.lydata[i] = new layer_data(f.lydata[i]);
        l.LoadValues();
        ((DataGridView)l.Controls.Find("lydata", true)[0]).Rows[5].Cells[2].Value = "3";
        Assert.True(l.OkClick());
        Assert.Equal(3, l.lydata[5].clno);
    }

    [Fact]
    public void CalcConditionRefusesNonNumeric()
    {
        var d = new JKentouForm(f) { vdc = new VOL4_Win.Misc.dcinf(f.vdc), vdz = new VOL4_Win.Misc.dzinf(f.vdz) };
        // The test keeps mi so it can show that the refused entry left it unchanged.
        double mi = d.vdz.mi;
        d.LoadValues();
        Set(d, "mi", "abc");
        bool closed = false;
        var t = new Timer { Interval = 50 };
        // OkClick shows its refusal box modally, and this tick closes it so OkClick can return
        // false.
        t.Tick += (s, e) =>
        {
            var m = Application.OpenForms.OfType<MessageBoxEX>().FirstOrDefault();
            if (m != null) { t.Stop(); closed = true; m.Close(); }
        };
        t.Start();
        Assert.False(d.OkClick());
        t.Stop();
        Assert.True(closed);
        Assert.Equal(0, d.ValueChange);
        Assert.Equal(mi, d.vdz.mi);

        // With valid values, OkClick accepts them, and both fields take the new numbers.
        Set(d, "mi", "5");
        Set(d, "kt3", "2");
        Assert.True(d.OkClick());
        Assert.Equal(5, d.vdz.mi);
        Assert.Equal(2, d.vdc.kt3);
    }

    [Fact]
    public void DisplayOptionSwitchesView()
    {
        f.vdsp.pnsw = 0;
        Drive<DispOptionForms>("DOptionMenuItem_Click", d =>
        {
            ((ComboBox)d.Controls.Find("data", true)[0]).SelectedIndex = 9;       // コンター図
            ((CheckBox)d.Controls.Find("ggsw", true)[0]).Checked = true;
            Assert.True(d.OkClick());
        });
        // Choosing item 9 sets vdsp.c to 1 and khsw to 0, and the checkbox sets ggsw.
        Assert.Equal(1, f.vdsp.c);
        Assert.Equal(0, f.vdsp.khsw);
        Assert.Equal(1, f.vdsp2.ggsw);
    }

    // 工区番号がコンボの項目番号と違っても、表示設定の OK で工区はそのまま
    [Fact]
    public void DisplayOptionKeepsKouku()
    {
        // The zone number 5 sits at combo index 1. After OK, both the number and the index stay
        // the same.
        f.vkkg.Add(new ptdata(5, 0, 0));
        f.KoukuCombo.Items.Add("5");
        f.KoukuCombo.SelectedIndex = 1;
        Drive<DispOptionForms>("DOptionMenuItem_Click", d => Assert.True(d.OkClick()));
        Assert.Equal(5, f.vdsp.kno);
        Assert.Equal(1, f.KoukuCombo.SelectedIndex);
    }

    [Fact]
    public void ToolsOk()
    {
        // 格子間隔
        var k = new TolKDistForm(f) { vdz = new VOL4_Win.Misc.dzinf(f.vdz) };
        k.LoadValues();
        Set(k, "mi", "2.5");
        Assert.True(k.OkClick());
        Assert.Equal(2.5, k.vdz.mi);

        // コンター条件
        var c = new ContJokenForm(f);
        c.LoadValues();
        Set(c, "Msh2_1", "0.5");
        ((ComboBox)c.Controls.Find("cnt_pltsw", true)[0]).SelectedIndex = 1;
        Assert.True(c.OkClick());
        Assert.Equal(0.5, c.cnt_inf[1].Msh2);
        Assert.Equal(1, c.cnt_pltsw);

        // 土量の一括変更: 土砂(1) の 50% を 軟岩Ⅰ(2) へ
        var mv = new mvdata();
        // Moving 50% of the 10 in v[1] to v[2] leaves 5 in each, while vc stays 10.
        mv.v[1] = 10; mv.v[15] = 10;
        f.vmv.Add(mv);
        var v = new TolVChangeForm(f);
        v.LoadValues();
        Set(v, "pct", "50");
        ((ComboBox)v.Controls.Find("dst", true)[0]).SelectedIndex = 1;
        Assert.True(v.OkClick());
        Assert.Equal(5, f.vmv[0].v[1]);
        Assert.Equal(5, f.vmv[0].v[2]);
        Assert.Equal(10, f.vmv[0].vc);
        // After the change, vmv1 has as many entries as vmv.
        Assert.Equal(f.vmv.Count, f.vmv1.Count);
    }

    [Fact]
    public void HelpShowsVersion()
    {
        var h = new HlpVersionForm(f);
        h.LoadValues();
        Assert.Equal(VOL4_Win.Misc.Protect.aecpro.SerialNum, h.Controls.Find("SerialNum", true)[0].Text);
        var o = new HlpOptionForm(f);
        o.LoadValues();
        Assert.Equal(127, ((DataGridView)o.Controls.Find("vopt", true)[0]).Rows.Count);
    }
}
