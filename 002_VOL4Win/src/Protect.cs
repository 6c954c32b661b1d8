using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace VOL4_Win.Misc
{
    //=================
    // プロテクト認証処理 (VOL4_Odan の MainForm.Protect と同じ作り: HaspCheck.exe / WebCheck.exe / AECPRO.OPT)
    //=================
    public static partial class Protect
    {
        // 機能番号 (vopt の添字)。main_mnu は vopt[i] を sw[i + 1] に写すので、sw[DSO(=24)] の計画点・計画線と同じ vopt[23]
        public enum eOptionItem { DSO = 23 }
        // 解除範囲。他の呼出しはすべて 2 を渡す
        public enum eProtectReleaseScope { HAN = 2 }

        public static Random r = new Random();
        public static int[] vopt = new int[128];         // 機能定義 (AECPRO.OPT)。確認できたライセンスからだけ設定する
        public static string exeDir = Application.StartupPath;   // 起動フォルダ (= venv.vpath)。check_key の exeDir で更新
        static bool login_sw = false;                    // ログイン済み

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
            Protect.exeDir = exeDir;
            return (chk(scope, 1));
        }

        // 起動時の認証 (メッセージなし)。ライセンスが確認できれば venvtype = 1
        public static bool check_start(string exeDir)
        {
            Protect.exeDir = exeDir;
            return (chk((int)eProtectReleaseScope.HAN, 0));
        }

        static bool chk(int scope, int msg)
        {
            if (!key_chk(0))
            {
                aecpro.venvtype = 0;
                Array.Clear(vopt, 0, vopt.Length);
                if (msg == 1)
                {
                    MessageBox.Show("ライセンスが確認できません" + Environment.NewLine +
                        "プロテクトキー、またはWeb認証の登録を確認してください", "ライセンスエラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return (false);
            }
            aecpro.venvtype = 1;
            return (OPT.CHK(scope));
        }

        // 未ログインならハスプ、だめなら登録済みのWeb認証でログイン。ログイン後はその方式で確認
        static bool key_chk(int Dsw)
        {
            bool ok;
            if (login_sw)
            {
                ok = (aecpro.ProtectType == 3) ? WEB.Check(Dsw) : HASP.Login(Dsw);
            }
            else if (HASP.Login(Dsw))
            {
                aecpro.ProtectType = 1;
                ok = true;
            }
            else
            {
                // 認証データが空だと WebCheck.exe の引数の数がずれるので呼ばない
                ok = WEB.Get(1) && !string.IsNullOrEmpty(aecpro.UserName) &&
                    !string.IsNullOrEmpty(aecpro.UserID) && !string.IsNullOrEmpty(aecpro.PassWord) &&
                    WEB.Login(Dsw);
                if (ok) aecpro.ProtectType = 3;
            }
            login_sw = ok;
            return (ok);
        }

        // 終了時のログアウト
        public static void check_end()
        {
            if (!login_sw) return;
            if (aecpro.ProtectType == 3) WEB.Logout(0);
            else HASP.Logout(0);
            login_sw = false;
        }

        //---------------------
        // 起動フォルダの exe を実行して終了コードを返す (作業フォルダ = exeDir)
        //---------------------
        public static int PStart(string exe, string args)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(exeDir, exe), args);
                psi.UseShellExecute = false;
                psi.WorkingDirectory = exeDir;
                using (Process p = Process.Start(psi))
                {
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
            int i = r.Next(64, 127);
            int wkCode = (i / 3 + i / 7 + 128) % 127 + 1;
            int gardeniaCode = PStart(exe, cmd + " " + i.ToString() + args + " " + Dsw.ToString());
            if (gardeniaCode == wkCode)
            {
                return (true);  // 認証成功
            }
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
                return (" " + aecpro.SerialNum + " " + aecpro.ProgramNum.ToString() + " " + aecpro.ProgramName + " " +
                        aecpro.UserName + " " + aecpro.UserID + " " + aecpro.PassWord + " " + aecpro.PassLength);
            }

            public static bool Login(int Dsw) { return (Call("WebCheck.exe", "/IN", Args(), Dsw, "W1")); }
            public static bool Logout(int Dsw) { return (Call("WebCheck.exe", "/OUT", Args(), Dsw, "W2")); }
            public static bool Check(int Dsw) { return (Call("WebCheck.exe", "/CHK", Args(), Dsw, "W3")); }
        } // WEB

        //---------------------
        // OPTチェック関連 (AECPRO.OPT: VOL4_Odan と同じ形式)
        //---------------------
        public static class haspdata
        {
            public static byte[] KeySn = new byte[16];
            public static byte[] PInfo = new byte[1024];
        }

        public static class OPT
        {
            ///////////////////////
            // 機能定義ファイル  //
            ///////////////////////
            // Get機能定義
            public static bool CHK(int OptNum)
            {
                int i, j;
                //
                string FName = Path.Combine(exeDir, "AECPRO.OPT");
                byte[] BCHR;

                try
                {
                    using (FileStream fs = new FileStream(FName, FileMode.Open, FileAccess.Read))
                    {
                        fs.Read(haspdata.KeySn, 0,
                            haspdata.KeySn.Length);
                        fs.Read(haspdata.PInfo, 0,
                            haspdata.PInfo.Length);
                        fs.Close();
                    }
                }
                catch
                {
                    MessageBox.Show("機能定義ファイルが見つかりません" +
                        System.Environment.NewLine +
                        System.Environment.NewLine +
                        "標準機能で作成します");
                    standard_opt(aecpro.SerialNum);
                    return (false);
                }
                BCHR = System.Text.Encoding.GetEncoding("shift_jis")
                            .GetBytes(aecpro.SerialNum);

                for (i = 0; i < 12; i++)
                {
                    if (BCHR[i] != haspdata.KeySn[i])
                    {
                        MessageBox.Show("機能定義ファイルのシリアル番号が一致しません" +
                            System.Environment.NewLine +
                            System.Environment.NewLine +
                            "標準機能で作成し直します");
                        standard_opt(aecpro.SerialNum);
                        return (false);
                    }
                }

                RetAngou(haspdata.PInfo, 
                    haspdata.KeySn, 1024, 337, 59);

                for (i = 0; i < 112; i++)
                {
                    j = i * 8 + 16;
                    vopt[i] = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(
                        haspdata.PInfo, j, 4), 16);
                }

                if ((vopt[111] == 1 && 
                    aecpro.ProtectType != 1) ||
                    (vopt[111] == 65535 && 
                    aecpro.ProtectType != 2) ||
                    (vopt[111] == 32767 && 
                    aecpro.ProtectType != 3))
                {
                    MessageBox.Show("機能定義ファイルのプロテクタタイプが一致しません" +
                        System.Environment.NewLine +
                        System.Environment.NewLine +
                        "標準機能で作成し直します");
                    standard_opt(aecpro.SerialNum);
                    return (false);
                }

                if (System.Text.Encoding.ASCII
                    .GetString(haspdata.PInfo, 0, 12) !=
                    aecpro.SerialNum)
                {
                    MessageBox.Show("機能定義ファイルが破損している可能性があります" +
                        System.Environment.NewLine +
                        System.Environment.NewLine +
                        "標準機能で作成し直します");
                    standard_opt(aecpro.SerialNum);
                    return (false);
                }

                if (vopt[OptNum] == 1)
                {
                    return (true);
                }
                else
                {
                    MessageBox.Show("この機能のライセンスがありません", "ライセンスエラー",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return (false);
                }
            } // func

            // OPTデータを標準に設定
            public static bool standard_opt(string sn)
            {
                for (int i = 0; i < 20; i++)
                {
                    vopt[i] = 1;
                }
                for (int i = 20; i < 100; i++)
                {
                    vopt[i] = 65535;
                }
                return (make_optfile(sn));
            } // func

            // 機能情報ファイルを作成する
            public static bool make_optfile(string SrialNum)
            {
                byte[] KeySn = new byte[16];
                int j, i;
                byte[] wStr = System.Text.Encoding.GetEncoding("shift_jis")
                                        .GetBytes(SrialNum);

                for (i = 0; i < 16; i++)
                {
                    KeySn[i] = 0;
                }

                Array.Copy(wStr, KeySn, wStr.Length);
                Array.Copy(KeySn, haspdata.KeySn, KeySn.Length);
                Array.Copy(KeySn, haspdata.PInfo, KeySn.Length);

                //機能データの設定
                for (i = 0; i < 112; i++)
                {
                    j = i * 8 + (16);
                    string st = vopt[i].ToString("X4");
                    byte[] sch = System.Text.Encoding.GetEncoding("shift_jis").GetBytes(st);
                    for (int ii = 0; ii < sch.Length; ii++)
                    {
                        haspdata.PInfo[j + ii] = sch[ii];
                    }

                    j = i * 8 + 4 + (16);

                    for (int ii = 0; ii < sch.Length; ii++)
                    {
                        haspdata.PInfo[j + ii] = 0xff;
                    }
                }

                for (int il = 0; il < wStr.Length; il++)
                {
                    haspdata.PInfo[1000 + 7 + il] = wStr[il];
                }

                MakeAngou(haspdata.PInfo, haspdata.KeySn, 1024, 337, 59);

                string FName = Path.Combine(exeDir, "AECPRO.OPT");
                try
                {
                    using (FileStream fs = new FileStream(FName, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(haspdata.KeySn, 0, haspdata.KeySn.Length);
                        fs.Write(haspdata.PInfo, 0, haspdata.PInfo.Length);
                        fs.Close();
                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message);
                    return (false);
                }
                return (true);
            } // func

            // 機能情報ファイルを暗号化
            public static byte[] MakeAngou(byte[] xwm, byte[] sn, int iSize, int IV, int SV)
            {
                int i, j;
                int[,] OD = new int[2, 1024];
                int xcrv = CreateInit(sn);

                for (i = 0; i < 1024; i++)
                {
                    for (j = 0; j < 2; j++)
                    {
                        xcrv = CreateR(IV, xcrv, SV, 65536);
                        OD[j, i] = (xcrv / 256) % 256;
                    }
                }

                for (i = 0; i < iSize; i++)
                {
                    xcrv = CreateR(IV, xcrv, SV, 65536);
                    xwm[i] = Convert.ToByte((xwm[i] + (xcrv / 256)) % 256);
                }

                for (i = 1024 - 1; i >= 0; i--)
                {
                    byte wc;
                    wc = xwm[OD[0, i]];
                    xwm[OD[0, i]] = xwm[OD[1, i]];
                    xwm[OD[1, i]] = wc;
                }
                return (xwm);
            } // func

            // 機能情報ファイルを復号
            public static byte[] RetAngou(byte[] xwm, byte[] sn, int iSize, int IV, int SV)
            {
                int i, x, y;
                int xcrv = CreateInit(sn);

                for (i = 0; i < 1024; i++)
                {
                    xcrv = CreateR(IV, xcrv, SV, 65536);
                    x = (xcrv / 256) % 256;
                    xcrv = CreateR(IV, xcrv, SV, 65536);
                    y = (xcrv / 256) % 256;
                    byte wc;
                    wc = xwm[x];
                    xwm[x] = xwm[y];
                    xwm[y] = wc;
                }

                for (i = 0; i < iSize; i++)
                {
                    xcrv = CreateR(IV, xcrv, SV, 65536);
                    xwm[i] = Convert.ToByte((xwm[i] + 256 - ((xcrv / 256) % 256)) % 256);
                }
                return (xwm);
            } // func

            // 線形合同法
            public static int CreateR(int a, int x, int b, int l)
            {
                return ((a * x + b) % l);
            } // func

            // 機能情報ファイルの暗号化、復号用初期値設定
            public static int CreateInit(byte[] sn)
            {
                int i;
                int IV = 127;
                int SV = 13;

                for (i = 0; i < 12; i++)
                {
                    IV = IV + (sn[i] + 7) * SV;
                    IV = IV % 256;
                    SV = (SV * SV) % 16;
                }
                return (IV);
            } // func

        } //OPT

    } // class Protect
}
