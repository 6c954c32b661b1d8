/*
 * These tests cover start-up and opening a project. Project builds a 3×3 grid project and writes
 * it with vd6_write to a fixed temporary path. WindowStartsAndCloses copies that file in as
 * voldata.ini, shows a new MainForm from that folder, and checks the title, menu, image, and that
 * no grid points were loaded. OpenShowsProject reads the project with vd6_read, redraws it with
 * all_disp, and looks for any pixel that differs from the corner. Dismiss closes every modal form
 * each 100 ms so that no box blocks a test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VOL4_Win;
using Xunit;

// Start (Program/MainForm_Load with InitializeComponent's window) and File > 開く's routine.
public class StartTests
{
    const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Instance;
    static T Get<T>(MainForm f, string name) => (T)typeof(MainForm).GetField(name, NP).GetValue(f);
    static void Run(MainForm f, string handler) =>
        typeof(MainForm).GetMethod(handler, NP).Invoke(f, new object[] { null, EventArgs.Empty });

    // closes any modal message box that would block the test
    static Timer Dismiss()
    {
        var t = new Timer { Interval = 100 };
        // ToList takes a copy first, because closing a form changes OpenForms while it is being
        // looped over.
        t.Tick += (s, e) => { foreach (Form d in Application.OpenForms.Cast<Form>().Where(d => d.Modal).ToList()) d.Close(); };
        t.Start();
        return t;
    }

    // a small project: 3×3 grid points, planned 10, existing 9
    static string Project()
    {
        var f = new MainForm();
        f.init_param();
        f.vdz.mi = 10; f.vdz.mj = 10;
        f.cnt_inf[0] = new cont_info(); f.cnt_inf[1] = new cont_info();   // 新規作成と同じ
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                var kh = new khdata { i = i, j = j };
                kh.h[0] = 10; kh.h[1] = 9;
                f.put_kh(kh);
            }
        // Each call writes the same fixed file, overwriting the last one.
        string path = Path.Combine(Path.GetTempPath(), "h4_start.vd6");
        Assert.True(f.vd6_write(path));
        return path;
    }

    [Fact]
    public void WindowStartsAndCloses()
    {
        string dir = Path.Combine(Path.GetTempPath(), "h4_start");
        Directory.CreateDirectory(dir);
        File.Copy(Project(), Path.Combine(dir, "voldata.ini"), true);   // 初期設定 (作業フォルダから読む)
        string cwd = Environment.CurrentDirectory;
        // The form looks for voldata.ini in the working folder, so the test switches to dir and
        // switches back afterwards.
        Environment.CurrentDirectory = dir;
        var f = new MainForm();
        using (Dismiss())
        {
            f.Show();
            Application.DoEvents();
            Assert.Equal("造成計画計算６ - 無題", f.Text);
            Assert.Equal(15, Get<MenuStrip>(f, "menuStrip1").Items.Count);
            Assert.NotNull(Get<PictureBox>(f, "pictureBox1").Image);
            Assert.Empty(f.vkh);                                        // voldata.ini は条件だけ
            Assert.True(Get<ToolStripMenuItem>(f, "DDKoushiMenuItem").Checked);
            Run(f, "FEndMenuItem_Click");
        }
        Environment.CurrentDirectory = cwd;
        Assert.True(f.IsDisposed);
    }

    [Fact]
    public void OpenShowsProject()
    {
        string path = Project();
        var f = new MainForm();
        using (Dismiss())
        {
            f.Show();
            Application.DoEvents();
            Assert.True(f.vd6_read(path, 0));       // 開く: ファイル選択後の処理
            f.all_disp();
            Assert.Equal(9, f.vkh.Count);
            Assert.True(Get<ToolStripMenuItem>(f, "DDKoushiMenuItem").Checked);
            Assert.Equal("全体", Get<ToolStripComboBox>(f, "ComboKouku").Items[0]);
            var bmp = (Bitmap)Get<PictureBox>(f, "pictureBox1").Image;
            bool drawn = false;
            // The loop checks every second pixel against the colour at (0, 0) and stops at the
            // first difference.
            for (int x = 0; x < bmp.Width && !drawn; x += 2)
                for (int y = 0; y < bmp.Height && !drawn; y += 2)
                    drawn = bmp.GetPixel(x, y).ToArgb() != bmp.GetPixel(0, 0).ToArgb();
            Assert.True(drawn);
        }
        f.venv.vdtch = 1;
        using (MosTests.Reply()) f.Close();         // 保存しますか? はい: キーが無く保存されないので閉じない
        Assert.False(f.IsDisposed);
        // With vdtch back at 0, the final Close is made without the save question.
        f.venv.vdtch = 0;
        f.Close();
    }
}
