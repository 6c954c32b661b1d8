/*
 * Confirms that both programs refuse a licence when HaspCheck.exe and WebCheck.exe refuse, and
 * that AECPRO.OPT survives a write and read. The static constructor points both programs' folders
 * at the working folder. Boxes closes every message box a call raises and collects its text, so
 * Refused can demand exactly one. The tests change shared static state (vopt, exeDir, env.vpath)
 * and restore it, which relies on the one-at-a-time collection setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using VOL4_Odan;
using WinP = VOL4_Win.Misc.Protect;
using OdanP = VOL4_Odan.MainForm.Protect;

namespace LicenceTests
{
    // ライセンスの確認 (HaspCheck.exe / WebCheck.exe とその代用品はいつも拒否する)
    public class LicenceTests
    {
        // テストの作業フォルダは bin のコピー (HaspCheck.exe, AECHSP32.DLL, WebCheck.exe, AECLicense2.dll がある)
        static readonly string Dir = Environment.CurrentDirectory;
        const string RegKey = "Software\\GARDENIA Applications";

        static LicenceTests()
        {
            OdanP.exePath = Dir;
            // VOL4Odan looks for AECPRO.OPT under env.vpath; OptionFileRoundTrip moves it to its
            // temporary folder the same way.
            MainForm.env.vpath = Dir;
        }

        // f の実行中にこのスレッドで出たメッセージボックスを閉じ、その本文を返す
        static List<string> Boxes(Action f)
        {
            var seen = new List<string>();
            // Forms already open before the call are excluded so they are neither counted nor
            // closed.
            var before = Application.OpenForms.Cast<Form>().ToList();     // 他のテストが残したフォームは数えない
            // A Windows Forms timer ticks on this thread's message loop, which keeps running while
            // a modal box is shown, so the handler can close the box.
            var t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Form b in Application.OpenForms.Cast<Form>().Where(x => !x.InvokeRequired && !before.Contains(x)).ToList())
                {
                    // The box's private msgbox_text field holds its body; a form without that
                    // field is reported by its title instead.
                    FieldInfo fi = b.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    seen.Add(fi != null ? (string)fi.GetValue(b) : b.Text);
                    b.Close();
                }
            };
            t.Start();
            try { f(); }
            finally { t.Stop(); t.Dispose(); }
            return seen;
        }

        // 拒否されたら独自のメッセージが1つだけ出て、「ルーチンが壊れています」は出ない
        static void Refused(List<string> boxes)
        {
            Assert.Single(boxes);
            Assert.StartsWith("ライセンスが確認できません", boxes[0]);
        }

        [Fact]
        public void CheckKeyRefusesWithoutKey()
        {
            // Both results start true, so the False assertions prove the calls really returned
            // false.
            bool w = true, o = true;
            Refused(Boxes(() => w = WinP.check_key(2, Dir)));
            Assert.False(w);
            Assert.NotEqual(1, WinP.aecpro.venvtype);
            // A refused check must leave every vopt entry zero; OptionFileRoundTrip clears the
            // array in its finally block so this holds whatever order the tests run in.
            Assert.All(WinP.vopt, v => Assert.Equal(0, v));

            Refused(Boxes(() => o = OdanP.check_key(0)));
            Assert.False(o);
        }

        [Fact]
        public void CheckKeyRefusesThroughWebCheck()
        {
            // The registry key is deleted afterwards only if this test created it.
            // DeleteSubKeyTree with false does not throw when the key is absent.
            bool had = Registry.CurrentUser.OpenSubKey(RegKey) != null;
            try
            {
                // WebCheck /SET の登録を両プログラムが読み、WebCheck /IN に渡して拒否される
                Assert.Equal(49, HelperTests.Run("WebCheck.exe", "/SET 100 SN0000000001 5 VOL6Z tester user01 secret 0 0"));
                bool w = true, o = true;
                Refused(Boxes(() => w = WinP.check_key((int)WinP.eProtectReleaseScope.HAN, Dir)));
                Assert.False(w);
                Assert.Equal(new[] { "tester", "user01", "5ebe2294ecd0e0f08eab7690d2a6ee69" },
                    new[] { WinP.aecpro.UserName, WinP.aecpro.UserID, WinP.aecpro.PassWord });
                Assert.NotEqual(1, WinP.aecpro.venvtype);

                Refused(Boxes(() => o = OdanP.check_key(0)));
                Assert.False(o);
                // After the refusal, VOL4Odan still reports ProtectType 1 while keeping the
                // registered user ID.
                Assert.Equal(1, OdanP.aecpro.ProtectType);
                Assert.Equal("user01", OdanP.aecpro.UserID);
            }
            finally
            {
                if (!had) Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
            }
        }

        [Fact]
        public void PStartReturnsSignedCode()
        {
            WinP.exeDir = Dir;
            // HaspCheck.exe exits with 207 for this command (see HelperTests). PStart returns it
            // as a signed byte: 207 - 256 = -49. A missing program gives -1.
            Assert.Equal(-49, WinP.PStart("HaspCheck.exe", "/IN 100 5 0"));
            Assert.Equal(-1, WinP.PStart("NoSuch.exe", ""));
            Assert.Equal(-49, MainForm.PStart("WebCheck.exe", "/CHK 100 000000000000 6 VOL6Z a b c 1 0"));
        }

        [Fact]
        public void OptionFileRoundTrip()
        {
            string tmp = Path.Combine(Path.GetTempPath(), "licopt" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tmp);
            try
            {
                WinP.exeDir = tmp;
                Assert.True(WinP.OPT.standard_opt(WinP.aecpro.SerialNum));
                // vopt is cleared so the values checked below can only come from the file CHK
                // reads.
                Array.Clear(WinP.vopt, 0, WinP.vopt.Length);
                Assert.True(WinP.OPT.CHK(2));
                // standard_opt sets entries 0-19 to 1 and 20-99 to 65535, so 19 and 20 sit on
                // either side of the boundary.
                Assert.Equal(1, WinP.vopt[19]);
                Assert.Equal(65535, WinP.vopt[20]);

                // 同じ AECPRO.OPT を横断のプログラムも読める
                MainForm.env.vpath = tmp;
                Assert.True(OdanP.OPT.CHK(OdanP.OptNum));
                Assert.Equal(1, OdanP.vopt[0]);
                Assert.Equal(65535, OdanP.vopt[99]);
            }
            finally
            {
                MainForm.env.vpath = Dir;
                WinP.exeDir = Dir;
                Array.Clear(WinP.vopt, 0, WinP.vopt.Length);
                Directory.Delete(tmp, true);
            }
        }
    }
}
