/*
 * Checks the license by starting helper executables in the startup folder and comparing their exit
 * codes with an expected value chosen afresh for each call. check_start and check_key store the
 * folder, then chk logs in through key_chk. On success chk sets venvtype and reads the feature
 * file through OPT.CHK; on failure it clears vopt and resets venvtype. HASP and WEB wrap Call with
 * an executable name, a command switch and arguments, and WEB.Get first fills aecpro's credentials
 * from the registry. exeDir is shared static state that serves both as the helpers' folder and as
 * the feature file's folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Win.Misc
{
    //=================
    // プロテクト認証処理 (VOL4_Odan の MainForm.Protect と同じ作り: HaspCheck.exe / WebCheck.exe)。
    // ログインの状態と AECPRO.OPT は両プログラム共通の Protect.Common.cs
    //=================
    public static partial class Protect
    {
        // 機能番号 (vopt の添字)。main_mnu は vopt[i] を sw[i + 1] に写すので、sw[DSO(=24)] の計画点・計画線と同じ vopt[23]
        public enum eOptionItem { DSO = 23 }
        // 解除範囲。他の呼出しはすべて 2 を渡す
        public enum eProtectReleaseScope { HAN = 2 }

        /// <summary>
        /// OptDir returns this value, so changing it also moves where AECPRO.OPT is read and
        /// written.
        /// </summary>
        public static string exeDir = Application.StartupPath;   // 起動フォルダ (= venv.vpath)。check_key の exeDir で更新
        static string OptDir { get { return exeDir; } }
        const string OptMsg = "この機能のライセンスがありません";

        public static class aecpro
        {
            public static string AppVersion = typeof(Protect).Assembly.GetName().Version.ToString();
            public static string SerialNum = "000000000000";    // 12桁 (10桁目 'R' = レンタル)
            public static int ProgramNum = 6;
            public static string ProgramName = "VOL6Z";
            public static string UserName = "";
            public static string UserID = "";
            public static string PassWord = "";
            public static int PassLength = 0;
            /// <summary>
            /// Set by key_chk after a successful login, and chooses between Web and HASP for later
            /// checks and logout.
            /// </summary>
            public static int ProtectType = 1;      // 1:ハスプ 3:Web認証
            public static int YMDSwitch = 0;
            public static string LMDate = "";       // 使用期限 yyyy/mm/dd
            public static string TDDate = "";
            public static int venvtype = 0;         // 1:ライセンス確認済み (main_mnu が vopt でメニューを決める)
        }

        //---------------------
        // プロテクト認証 (失敗時はメッセージを出して false)
        //---------------------
        public static bool check_key(int scope, string exeDir)
        {
            // scope is passed on to OPT.CHK as the vopt index to test, and msg 1 makes a failed
            // login show a warning.
            Protect.exeDir = exeDir;
            return (chk(scope, 1));
        }

        // 起動時の認証 (メッセージなし)。ライセンスが確認できれば venvtype = 1
        public static bool check_start(string exeDir)
        {
            Protect.exeDir = exeDir;
            // Startup tests vopt[2]. It shows no message on a failed login, but OPT.CHK can still
            // show its own messages.
            return (chk((int)eProtectReleaseScope.HAN, 0));
        }

        static bool chk(int scope, int msg)
        {
            if (!key_chk(0))
            {
                aecpro.venvtype = 0;
                // After a failed login every feature flag reads 0, so any later vopt test fails.
                Array.Clear(vopt, 0, vopt.Length);
                if (msg == 1)
                {
                    MessageBox.Show("ライセンスが確認できません" + Environment.NewLine +
                        "プロテクトキー、またはWeb認証の登録を確認してください", "ライセンスエラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return (false);
            }
            // Set before OPT.CHK runs, so it stays 1 even when the feature-file check returns
            // false.
            aecpro.venvtype = 1;
            return (OPT.CHK(scope));
        }

        //---------------------
        // 起動フォルダの exe を実行して終了コードを返す (作業フォルダ = exeDir)
        //---------------------
        public static int PStart(string exe, string args)
        {
            try
            {
                // The helper is started directly by its full path, with the startup folder as
                // working directory.
                ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(exeDir, exe), args);
                psi.UseShellExecute = false;
                psi.WorkingDirectory = exeDir;
                using (Process p = Process.Start(psi))
                {
                    // Blocks the calling thread until the helper exits.
                    p.WaitForExit();
                    int code = p.ExitCode;
                    // Unix では負の終了コードが 256-n で届く
                    if (code > 127 && Environment.OSVersion.Platform == PlatformID.Unix) code -= 256;
                    return (code);
                }
            }
            catch
            {
                return (-1);    // 起動できない (±wkCode にはならない)
            }
        }

        // 認証プログラムの呼出し: 成功 = wkCode、失敗 = -wkCode、それ以外はルーチン異常
        static bool Call(string exe, string cmd, string args, int Dsw, string eno)
        {
            // i is in 64..126. For i=64, 64/3=21 and 64/7=9, so (21+9+128)%127+1 = 32. Across the
            // whole range the expected code falls between 32 and 62.
            int i = r.Next(64, 127);
            int wkCode = (i / 3 + i / 7 + 128) % 127 + 1;
            // The command line is switch, i, args (which start with their own space), then Dsw.
            // For example, HASP.Login(0) with ProgramNum 6 and i=64 sends "/IN 64 6 0".
            int gardeniaCode = PStart(exe, cmd + " " + i.ToString() + args + " " + Dsw.ToString());
            if (gardeniaCode == wkCode)
            {
                return (true);  // 認証成功
            }
            // Any other code, including -1 from PStart, shows the message, and eno marks which
            // call gave it.
            if (gardeniaCode != -wkCode)
            {
                MessageBox.Show("ライセンス認証ルーチンが壊れています(" + eno + ")", "ライセンスエラー",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return (false);
        }

        //---------------------
        // ハスプ認証チェック関連 (ログイン/ログアウト カウンタ処理)
        //---------------------
        public static class HASP
        {
            /// <summary>
            /// Dsw is passed through as the last argument; key_chk and chk pass 0 and check_end
            /// passes 0 as well.
            /// </summary>
            public static bool Login(int Dsw) { return (Call("HaspCheck.exe", "/IN", " " + aecpro.ProgramNum.ToString(), Dsw, "H1")); }
            public static bool Logout(int Dsw) { return (Call("HaspCheck.exe", "/OUT", " " + aecpro.ProgramNum.ToString(), Dsw, "H2")); }
        }

        //---------------------
        // Web認証チェック関連
        //---------------------
        public static class WEB
        {
            public static bool Get(int Dsw)
            {//== Web認証 認証データの読込
                // Clearing first means a failed read leaves the fields empty, which key_chk tests
                // before attempting a Web login.
                aecpro.UserName = "";
                aecpro.UserID = "";
                aecpro.PassWord = "";
                aecpro.PassLength = 0;
                try
                {
                    aecpro.UserName = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2", "NAME");
                    aecpro.UserID = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "UID");
                    aecpro.PassWord = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "PKEY");
                    aecpro.PassLength = OpeReg.GetRegWORD("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "PDC");
                }
                catch
                {
                    // key_chk calls Get(1), so a registry failure during login is silent and only
                    // other Dsw values show the message.
                    if (Dsw != 1)
                    {
                        MessageBox.Show("レジストリから読み込みできませんでした", "ライセンスエラー",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (false);
                }
                return (true);
            }

            static string Args()
            {
                // Order is serial, program number, program name, user name, user ID, password and
                // password length, each preceded by one space.
                return (" " + aecpro.SerialNum + " " + aecpro.ProgramNum.ToString() + " " + aecpro.ProgramName + " " +
                        aecpro.UserName + " " + aecpro.UserID + " " + aecpro.PassWord + " " + aecpro.PassLength);
            }

            public static bool Login(int Dsw) { return (Call("WebCheck.exe", "/IN", Args(), Dsw, "W1")); }
            public static bool Logout(int Dsw) { return (Call("WebCheck.exe", "/OUT", Args(), Dsw, "W2")); }
            /// <summary>
            /// key_chk uses this after a Web login instead of logging in again.
            /// </summary>
            public static bool Check(int Dsw) { return (Call("WebCheck.exe", "/CHK", Args(), Dsw, "W3")); }
        } // WEB
    } // class Protect
}
