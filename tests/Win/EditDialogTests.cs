/*
 * Each test shows one editing dialog modally through Drive and feeds it a list of steps. Usually a
 * first step makes a bad entry, and its refusal text is captured in msg; a later step makes a
 * valid entry whose OK updates the owner MainForm's lists, which the test then checks. Drive works
 * because the modal message loop inside ShowDialog still dispatches Windows Forms timer ticks on
 * the test thread. Open, Set and Click find forms by type, controls by name and buttons by their
 * caption.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VOL4_Win;
using VOL4_Win.Misc;
using Xunit;

// Message boxes and point/volume editors: each dialog is shown modally and driven by a timer;
// a bad entry is refused with a message, the OK path writes the owner's lists.
public class EditDialogTests
{
    MainForm f = new MainForm();

    public EditDialogTests() { f.init_param(); }

    // runs the steps one per timer tick while `show` blocks; a second timer answers message boxes (keeping the text in msg)
    string msg;
    void Drive(Action show, params Action[] steps)
    {
        // k points at the next step. Each tick of t runs at most one step, and ticks after the
        // last step do nothing.
        int k = 0;
        var t = new Timer { Interval = 50 };
        // This timer ticks faster than the step timer (30 ms against 50 ms), so a refusal box
        // raised by one step is normally answered before the next step runs.
        var m = new Timer { Interval = 30 };
        t.Tick += (s, e) => { if (k < steps.Length) steps[k++](); };
        m.Tick += (s, e) =>
        {
            // Checking !InvokeRequired keeps the search to forms created on this thread.
            var b = Application.OpenForms.OfType<MessageBoxEX>().FirstOrDefault(x => !x.InvokeRequired);
            // msg keeps the first label of the most recent box answered, so a later message
            // overwrites an earlier one.
            if (b != null) { msg = b.Controls.OfType<Label>().First().Text; Click(b, "OK"); }
        };
        t.Start(); m.Start();
        // show blocks until the dialog closes, and both timers keep ticking inside its modal loop.
        show();
        // Disposing the timers stops them, so they cannot act on dialogs opened later in the same
        // test.
        t.Dispose(); m.Dispose();
    }

    static T Open<T>() where T : Form { return Application.OpenForms.OfType<T>().First(x => !x.InvokeRequired); }
    static void Set(Form d, string name, string text) { d.Controls.Find(name, true)[0].Text = text; }
    static void Click(Form d, string text) { d.Controls.OfType<Button>().First(b => b.Text == text).PerformClick(); }

    [Fact]
    public void MessageBoxesAnswer()
    {
        int r = -1; bool yn = false;
        Drive(() => r = MainForm.MsgBoxYNC("保存しますか?"), () => Click(Open<MessageBoxYNC>(), "いいえ"));
        Assert.Equal((int)DLG_YNC.No, r);
        // Closing the box without pressing a button gives Cancel.
        Drive(() => r = MainForm.MsgBoxYNC("保存しますか?"), () => Open<MessageBoxYNC>().Close());
        Assert.Equal((int)DLG_YNC.Cancel, r);
        Drive(() => yn = MainForm.MsgBoxYN("よろしいですか？"), () => Click(Open<MessageBoxYN>(), "はい"));
        Assert.True(yn);
    }

    [Fact]
    public void GridPointAdded()
    {
        var d = new KoushiForm(f) { vhensyu = 0, vreturn = -1 };
        // The second step sets only Ｉ, so Ｊ = 4 and 計画高 = 100 from the refused first step stay in
        // place.
        Drive(() => d.ShowDialog(),
            () => { Set(d, "Ｉ", "x"); Set(d, "Ｊ", "4"); Set(d, "計画高", "100"); Click(d, "OK"); },
            () => { Set(d, "Ｉ", "3"); Click(d, "OK"); });
        Assert.Equal("Ｉに整数を入力して下さい。", msg);
        Assert.Equal(1, d.ValueChange);
        khdata kh;
        // The dialog's vreturn must equal the index that get_kh returns for the new point (3, 4).
        Assert.Equal(d.vreturn, f.get_kh(3, 4, out kh));
        Assert.Equal(100, kh.h[0]);
    }

    [Fact]
    public void BlockVolumeCorrected()
    {
        f.vbv.Add(new bvdata { no = 1 });
        var d = new BlockForm(f) { vreturn = 0, vpic_sw = 75 };
        Drive(() => d.ShowDialog(),
            () => { Set(d, "土砂", ""); Click(d, "OK"); },
            () => { Set(d, "土砂", "12.5"); Set(d, "盛土", "3"); Click(d, "OK"); });
        Assert.Equal("土砂を入力して下さい。", msg);
        Assert.Equal(12.5, f.vbv[0].vc);
        // The 盛土 field ends up in v[19] of the block.
        Assert.Equal(3, f.vbv[0].v[19]);
        // the modeless twin shows the same block and only hides when closed
        var p = new PopUpForm(f) { vreturn = 0, vpic_sw = 75 };
        p.Show();
        // The modeless form shows vc with two decimals, so 12.5 appears as "12.50".
        Assert.Contains("12.50", p.Controls.OfType<Label>().First().Text);
        p.Close();
        Assert.False(p.Visible || p.IsDisposed);
        // Close only hides this form, so the test disposes it explicitly.
        p.Dispose();
    }

    [Fact]
    public void HaulPointsEdited()
    {
        f.put_hout(-1, new hout { name = "A" });
        var d = new HanOutForm(f) { vreturn = 0, vpic_sw = 'B', vhensyu = 0 };
        Drive(() => d.ShowDialog(),
            () => { Set(d, "搬出土量", "abc"); Click(d, "OK"); },
            () => { Set(d, "搬出土量", "50"); Set(d, "名前", "搬出B"); Click(d, "OK"); });
        Assert.Equal("搬出土量に数値を入力して下さい。", msg);
        // The amount is stored in vhout3 and the name in vhout, both at index 0.
        Assert.Equal(50, f.vhout3[0].v);
        Assert.Equal("搬出B", f.vhout[0].name);

        f.put_hio(-1, new hio());
        var io = new HanIOForm(f) { vreturn = 0, vpic_sw = 'C', vhensyu = 1 };
        Drive(() => io.ShowDialog(), () => { Set(io, "土砂", "7"); Click(io, "OK"); });
        Assert.Equal(7, f.vhio[0].vs);
    }

    [Fact]
    public void ManualRouteAdded()
    {
        // The test makes two blocks in both vbv and vbv3. Block 1 has cut 100 in v[1] and block 2
        // has fill 60 in v[18].
        for (int i = 0; i < 2; i++) { f.vbv.Add(new bvdata { no = i + 1 }); f.vbv3.Add(new bvdata { no = i + 1 }); }
        f.vbv3[0].v[1] = 100;
        f.vbv3[1].v[18] = 60;
        // The route points to (30, 40), and the 50 the dialog shows is the distance from the
        // origin to that point: √(30² + 40²).
        f.vst.Add(new stdata { ck = 0, cn = 0, bk = 0, bn = 1, xb = 30, yb = 40, no = 1 });
        var d = new STAddForm(f) { vhensyu = 0, vreturn = 0, vdc = new dcinf(f.vdc), vds = new dsinf(f.vds) };
        string lt = null;
        Drive(() => d.ShowDialog(),
            () => { lt = d.Controls.Find("運搬距離", true)[0].Text; Set(d, "運搬距離", ""); Click(d, "OK"); },
            () => { Set(d, "運搬距離", "50"); Set(d, "土砂", "40"); Click(d, "OK"); });
        Assert.Equal("50", lt);                                  // source → destination distance
        Assert.Equal("運搬距離を入力して下さい。", msg);
        // wt = vt × distance = 40 × 50 = 2000, and the source block's cut drops from 100 to 100 −
        // 40 = 60.
        Assert.Equal(40, f.vst[0].vt);                           // min(cut 40, fill 60)
        Assert.Equal(2000, f.vst[0].wt);
        Assert.Equal(60, f.vbv3[0].v[1]);                        // taken from the source block
    }

    [Fact]
    public void TypedCoordinatesAndNumber()
    {
        f.vukt.Add(new ptdata(1, 0, 0));
        var d = new XYInputForm(f) { venv = new envData { vpic_sw = 60, vreturn = 0 } };
        Drive(() => d.ShowDialog(),
            () => { Set(d, "Ｘ座標", "a"); Click(d, "OK"); },
            () => { Set(d, "Ｘ座標", "1.5"); Set(d, "Ｙ座標", "-2"); Click(d, "OK"); });
        Assert.Equal("Ｘ座標に数値を入力して下さい。", msg);
        // The typed coordinates replace those of the existing point at index 0.
        Assert.Equal(1.5, f.vukt[0].px);
        Assert.Equal(-2, f.vukt[0].py);

        var n = new NoSetForm(f) { kno = 3 };
        Drive(() => n.ShowDialog(), () => { Set(n, "番号", "5"); Click(n, "OK"); });
        Assert.Equal(5, n.kno);
    }
}
