/*
 * Wraps the license check and the helper-program launcher for MainForm. check_start logs in
 * silently at startup and then shows the expiry warning. check_key checks the key before a
 * licensed function; on success its result comes from OPT.CHK for option OptNum. PStart runs an
 * executable from the startup folder and waits for its exit code. The aecpro fields hold the login
 * and license details as static state shared by the Protect parts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Odan
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        public const string ExpiryF = "ExpiryMsg.sw";   // 有効期限切れ警告のスイッチファイル (vpath)
        public const int LRDays = 30;                    // 有効期限切れ警告を出す残り日数

        // ViewPLT.exe などの起動
        public static int PStart(string exe, string args)
        {
            // Forwards to Protect.PStart so callers need not name the nested class; the result is
            // the child's exit code, or -1 if it could not be run.
            return (Protect.PStart(exe, args));
        }

        //=================
        // プロテクト認証処理 (HASP, WEB は MainForm.DataTypes.cs、ログインの状態と haspdata, OPT は共通の Protect.Common.cs)
        //=================
        public static partial class Protect
        {
            public const int OptNum = 10;                   // 平均断面法計算の機能番号 (vopt の添字)
            /// <summary>
            /// Read once when the class is initialized; PStart joins it with the exe name.
            /// </summary>
            public static string exePath = Application.StartupPath;   // 認証プログラムのあるフォルダ
            static string OptDir { get { return MainForm.env.vpath; } }
            const string OptMsg = "平均断面法計算のライセンスがありません";

            public static class aecpro
            {
                /// <summary>
                /// Taken from MainForm's assembly version when the class is first used.
                /// </summary>
                public static string AppVersion = typeof(MainForm).Assembly.GetName().Version.ToString();
                public static string SerialNum = "000000000000";    // 12桁 (10桁目 'R' = レンタル)
                public static int ProgramNum = 6;
                public static string ProgramName = "VOL6Z";
                public static string UserName = "";
                public static string UserID = "";
                public static string PassWord = "";
                public static int PassLength = 0;
                public static int ProtectType = 1;      // 1:ハスプ 3:Web認証
                public static int YMDSwitch = 0;
                public static string LMDate = "";       // 使用期限 yyyy/mm/dd
                public static string TDDate = "";
            }

            //---------------------
            // プロテクト認証 (失敗時はメッセージを出して false)
            //---------------------
            public static bool check_key(int Dsw)
            {
                if (!key_chk(Dsw))
                {
                    // Zeroing every option flag before returning false means no option enabled by
                    // an earlier login stays on after a failed check.
                    Array.Clear(vopt, 0, vopt.Length);
                    MessageBox.Show("ライセンスが確認できません" + Environment.NewLine +
                        "プロテクトキー、またはWeb認証の登録を確認してください", "ライセンスエラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return (false);
                }
                // Passing the key check alone is not enough; the result is what OPT.CHK reports
                // for option OptNum.
                return (OPT.CHK(OptNum));
            }

            // 起動時: メッセージなしでログインし、有効期限切れ警告を出す
            public static void check_start()
            {
                // The login result is ignored here, so a failure shows no message at startup; only
                // the expiry warning follows.
                key_chk(0);
                YMSChk.Expiry_Msg();
            }

            //---------------------
            // 起動フォルダの exe を実行して終了コードを返す (作業フォルダ = env.vpath)
            //---------------------
            public static int PStart(string exe, string args)
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(exePath, exe), args);
                    // Runs the file directly instead of through the shell, so the combined path
                    // must name the executable itself.
                    psi.UseShellExecute = false;
                    psi.WorkingDirectory = MainForm.env.vpath;
                    using (Process p = Process.Start(psi))
                    {
                        // Blocks the calling thread until the child exits, so the form does not
                        // respond in the meantime.
                        p.WaitForExit();
                        int code = p.ExitCode;
                        // Unix では負の終了コードが 256-n で届く
                        if (code > 127 && Environment.OSVersion.Platform == PlatformID.Unix) code -= 256;
                        // Example: a child exiting with -2 arrives on Unix as 254 and is returned
                        // as -2; codes 0 to 127 pass unchanged.
                        return (code);
                    }
                }
                catch
                {
                    // Any failure to start or wait ends here, for example a missing exe.
                    return (-1);    // 起動できない (±wkCode にはならない)
                }
            }
        } // class Protect
    }
}
