// プロテクト認証の共通部分: ログインの状態と機能定義ファイル AECPRO.OPT。
// VOL4Win では VOL4_Win.Misc.Protect、VOL4Odan (VOL4_ODAN を定義してリンク) では VOL4_Odan.MainForm.Protect の一部。
// 各プログラムの部分が aecpro, HASP, WEB, OptDir (AECPRO.OPT のフォルダ) と OptMsg (機能のライセンスがないときの文) を持つ
using System;
using System.IO;
using System.Windows.Forms;

#if VOL4_ODAN
namespace VOL4_Odan
{
    public partial class MainForm
    {
#else
namespace VOL4_Win.Misc
{
#endif
    public static partial class Protect
    {
        public static Random r = new Random();
        public static int[] vopt = new int[128];         // 機能定義 (AECPRO.OPT)。確認できたライセンスからだけ設定する
        static bool login_sw = false;                    // ログイン済み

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
        // OPTチェック関連 (AECPRO.OPT は OptDir に置く)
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
                string FName = Path.Combine(OptDir, "AECPRO.OPT");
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
                    MessageBox.Show(OptMsg, "ライセンスエラー",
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

                string FName = Path.Combine(OptDir, "AECPRO.OPT");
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
#if VOL4_ODAN
    }
#endif
}
