/*
 * Runs the program's license checks and defines the plain data classes it works with. The HASP and
 * WEB login, logout and check routines each build a command line around a random challenge, run a
 * helper executable through PStart, and accept only when the returned code equals a value worked
 * out locally from that challenge. WEB.Set and WEB.Get copy the credentials held in aecpro to and
 * from the registry through OpeReg. YMSChk.Expiry_Msg uses the dates in aecpro, a switch file
 * under env.vpath and the FormExpiry dialog to decide whether to show an expiry warning. The
 * remaining classes hold point lists: Odan_Kei keeps one list, Odan_Dan keeps sixteen, and
 * constructors copy OdanLH points between them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;

namespace VOL4_Odan
{
    // === 横断管理クラス定義 ===

    public partial class MainForm : System.Windows.Forms.Form
    {
        //=================
        // プロテクト認証処理
        //=================

        public static partial class Protect
        {
            //---------------------
	        // ハスプ認証チェック関連
            //---------------------
	        public static class HASP
            {
	            // --------------------
		        // ログイン カウンタ処理
	            // --------------------
                public static bool Login(int Dsw)
                {
	                int i;
	                string wStr;
	                int wkCode,gardeniaCode;

                    // The challenge goes out on the command line, while the expected reply is
                    // computed only here and is never passed to the helper.
                    i = MainForm.Protect.r.Next(64, 127);
                    // The expected reply uses integer division. For i = 100: 33 + 14 + 128 = 175,
                    // 175 % 127 = 48, plus 1 gives 49. Because % 127 yields 0 to 126, the reply
                    // always falls between 1 and 127 for non-negative i.
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;
                    // The arguments are separated by single spaces in this order: mode switch,
                    // challenge, program number, then Dsw passed through unchanged.
                    wStr = "/IN " + i.ToString() + " " + MainForm.Protect.aecpro.ProgramNum.ToString() + " " + Dsw.ToString();

	                // Only the integer returned by PStart is used. Success means it exactly equals
	                // the locally computed reply.
	                gardeniaCode = MainForm.Protect.PStart("HaspCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        // 認証成功
                        return (true);
                    }// 認証成功

                    // A return equal to the negated reply is a quiet refusal. Any other mismatch
                    // also shows the H1 message, and both cases return false.
                    if (gardeniaCode != -wkCode)
                    {
                        MessageBox.Show("ライセンス認証ルーチンが壊れています(H1)", "ライセンスエラー",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (false);
	            } // ログイン カウンタ処理

                // -------------------- 
                // ログアウト カウンタ処理
                // -------------------- 
                public static bool Logout(int Dsw)
                {
		            int i;
		            string wStr;
		            int wkCode,gardeniaCode;

                    // Same challenge and reply scheme as Login. Only the /OUT switch and the H2
                    // message code differ.
                    i = MainForm.Protect.r.Next(64, 127);
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;
                    wStr = "/OUT " + i.ToString() + " " + MainForm.Protect.aecpro.ProgramNum.ToString() + " " + Dsw.ToString();

		            gardeniaCode = MainForm.Protect.PStart("HaspCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        //認証成功  
                        return (true);
                    }// 認証成功

                    // As in Login, the negated reply fails without a message, and any other value
                    // reports H2.
                    if (gardeniaCode != -wkCode)
                    {
                        MessageBox.Show("ライセンス認証ルーチンが壊れています(H2)", "ライセンスエラー",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (false);
	            } // ログアウト カウンタ処理

            } //HASP

            //---------------------
            // Web認証チェック関連
            //---------------------
	        public static class WEB
            {
                public static bool Set(int Dsw)
                {//== Web認証 認証データの書込み
	                // Writes the user name under the parent key and the ID, length and key value
	                // under its subkey. Exceptions from the OpeReg calls are not caught here, so
	                // the method returns true whenever it runs to the end.
	                OpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2",
	                                    "NAME",MainForm.Protect.aecpro.UserName);

	                OpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",
	                                    "UID",MainForm.Protect.aecpro.UserID);
	            
	                // The length is written through SetRegWORD, unlike the three string values,
	                // and Get reads it back through GetRegWORD to match.
	                OpeReg.SetRegWORD("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",
	                                    "PDC",MainForm.Protect.aecpro.PassLength);

	                OpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",
	                                    "PKEY",MainForm.Protect.aecpro.PassWord);
                    return true;
                }

                public static bool Get(int Dsw)
                {//== Web認証 認証データの読込
	                // The four fields are blanked before reading. If a read throws partway
	                // through, the fields read earlier keep their values and the rest stay empty
	                // or zero.
	                MainForm.Protect.aecpro.UserName = "";
	                MainForm.Protect.aecpro.UserID = "";
	                MainForm.Protect.aecpro.PassWord = "";
	                MainForm.Protect.aecpro.PassLength = 0;

                    try
                    {
    	                // The reads run in a fixed order: name, ID, key value, then length.
    	                MainForm.Protect.aecpro.UserName = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2",										   "NAME");

    	                MainForm.Protect.aecpro.UserID = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",										  "UID");

    	                MainForm.Protect.aecpro.PassWord = OpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",											"PKEY");

    	                MainForm.Protect.aecpro.PassLength = OpeReg.GetRegWORD("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z",											"PDC");
                    }
	                catch
	                {
                        // Dsw equal to 1 suppresses the warning, so the failure is reported only
                        // through the false return.
                        if (Dsw != 1)
                        {
                            MessageBox.Show("レジストリから読み込みできませんでした", "ライセンスエラー",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
    	                return (false);
                    }

	                return (true);
                } // == Web認証 認証データの読込

                /*===============================================*/
                /* ログイン処理                                  */
                public static bool Login(int Dsw)
                {
	                int i;
	                string wStr;
	                int wkCode,gardeniaCode;

                    i = MainForm.Protect.r.Next(64, 127);
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;

	                // Eight aecpro values and Dsw are joined with single spaces and no quoting. An
	                // empty value therefore leaves two adjacent spaces in the command line.
	                wStr = "/IN " + i.ToString() + " " +
	                        MainForm.Protect.aecpro.SerialNum + " " +
	                        MainForm.Protect.aecpro.ProgramNum.ToString() + " " +
	                        MainForm.Protect.aecpro.ProgramName + " " +
	                        MainForm.Protect.aecpro.UserName + " " +
	                        MainForm.Protect.aecpro.UserID + " " +
	                        MainForm.Protect.aecpro.PassWord + " " +
	                        MainForm.Protect.aecpro.PassLength + " " + Dsw.ToString();

	                // This helper is a different executable from the one HASP uses, but the reply
	                // check that follows is the same.
	                gardeniaCode = MainForm.Protect.PStart("WebCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        // 認証成功
                        return (true);
                    }// 認証成功

                    // Same outcome rule as the HASP routines, with message code W1.
                    if (gardeniaCode != -wkCode)
                    {
                        MessageBox.Show("ライセンス認証ルーチンが壊れています(W1)",
                            "ライセンスエラー",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

	                return (false);
                } // func 

                //-----------------
                // Httpログアウト処理 
                //-----------------
                public static bool Logout(int Dsw)
                {
	                int i;
	                string wStr;
	                int wkCode,gardeniaCode;

                    // Same scheme as WEB.Login, except for the /OUT switch and message code W2.
                    i = MainForm.Protect.r.Next(64, 127);
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;

	                wStr  = "/OUT " + i.ToString() + " " +
	                        MainForm.Protect.aecpro.SerialNum + " " +
	                        MainForm.Protect.aecpro.ProgramNum.ToString() + " " +
	                        MainForm.Protect.aecpro.ProgramName + " " +
	                        MainForm.Protect.aecpro.UserName + " " +
	                        MainForm.Protect.aecpro.UserID + " " +
	                        MainForm.Protect.aecpro.PassWord + " " +
	                        MainForm.Protect.aecpro.PassLength + " " + Dsw.ToString();

	                gardeniaCode = MainForm.Protect.PStart("WebCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        //認証成功  
                        return (true);
                    }// 認証成功

                    if (gardeniaCode != -wkCode)
                    {
                        MessageBox.Show("ライセンス認証ルーチンが壊れています(W2)",
                                "ライセンスエラー",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (false);
                } // func

                //---------------------------
                // 認証状態チェック処理  
                //---------------------------
                public static bool Check(int Dsw)
                {
	                int i;
                    string wStr;
                    int wkCode, gardeniaCode;

                    // Same scheme as WEB.Login, except for the /CHK switch and message code W3.
                    i = MainForm.Protect.r.Next(64, 127);
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;

	                wStr  = "/CHK " + i.ToString() + " " +
	                        MainForm.Protect.aecpro.SerialNum + " " +
	                        MainForm.Protect.aecpro.ProgramNum.ToString() + " " +
	                        MainForm.Protect.aecpro.ProgramName + " " +
	                        MainForm.Protect.aecpro.UserName + " " +
	                        MainForm.Protect.aecpro.UserID + " " +
	                        MainForm.Protect.aecpro.PassWord + " " +
	                        MainForm.Protect.aecpro.PassLength + " " + Dsw.ToString();

	                gardeniaCode = MainForm.Protect.PStart("WebCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        // 認証成功
                        return (true);
                    }// 認証成功

                    if (gardeniaCode != -wkCode)
                    {
                        MessageBox.Show("ライセンス認証ルーチンが壊れています(W3)",
                            "ライセンスエラー",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (false);
                } // 認証状態チェック処理

                //--------------------------------  
                // 有効期限切れ警告メッセージ処理  
                //--------------------------------  
                public static bool YMD(int Dsw)
                {
                    int i;
                    string wStr;
                    int wkCode, gardeniaCode;

                    // Uses the /YMD switch. Unlike the other routines, a matching reply here leads
                    // on to reading a result file.
                    i = MainForm.Protect.r.Next(64, 127);
                    wkCode = (i / 3 + i / 7 + 128) % 127 + 1;

                    wStr  = "/YMD" + " " + i.ToString() + " " +
                            MainForm.Protect.aecpro.SerialNum + " " +
                            MainForm.Protect.aecpro.ProgramNum.ToString() + " " +
                            MainForm.Protect.aecpro.ProgramName + " " +
                            MainForm.Protect.aecpro.UserName + " " +
                            MainForm.Protect.aecpro.UserID + " " +
                            MainForm.Protect.aecpro.PassWord + " " +
                            MainForm.Protect.aecpro.PassLength + " " + Dsw.ToString();

                    // A mismatched reply shows no message in this routine. It skips the file read
                    // and falls through to return true.
                    gardeniaCode = MainForm.Protect.PStart("WebCheck.exe", wStr);
                    if (gardeniaCode == wkCode)
                    {
                        /* メッセージ呼出し */
                        string FName = Path.Combine(MainForm.env.vpath, "exdmsg.txt");
                        try
                        {
                            // The file's first line sets YMDSwitch, its second LMDate and its
                            // third TDDate.
                            using (StreamReader sr = new StreamReader(FName))
                            {
                                // If the file has no first line, ReadLine returns null, and
                                // Convert.ToInt32 turns null into 0.
                                MainForm.Protect.aecpro.YMDSwitch = Convert.ToInt32(sr.ReadLine());
                                MainForm.Protect.aecpro.LMDate = sr.ReadLine();
                                MainForm.Protect.aecpro.TDDate = sr.ReadLine();
                                sr.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            // On a missing or unreadable file, or a first line that is not a
                            // number, the exception text is shown and false is returned. The
                            // finally block still runs before the method returns.
                            MessageBox.Show(e.Message);
                            return false;
                        }
                        finally
                        {
                            // The file is deleted once a matching reply has been handled, whether
                            // the read succeeded or failed.
                            File.Delete(FName);
                        }
                    } // 認証成功

                    // True is returned both after a successful read and when the reply did not
                    // match. In the mismatch case, YMDSwitch keeps whatever value the caller gave
                    // it.
                    return true;
                } // 有効期限切れ警告メッセージ処理

            } // WEB

        } // class Protect

        //---------------------
        // 有効期限チェック関連
        //---------------------
        public static class YMSChk
        {
            /// <summary>
            /// Decides whether the expiry warning applies, based on ProtectType. Types other than 1
            /// and 3 always give false.
            /// </summary>
            private static bool ymsChkFlag()
            {
	            bool vflg = false;
	            int vtype= MainForm.Protect.aecpro.ProtectType;

	            switch(vtype)
	            {
	                case 1:
		                DateTime dtm;
                        // The && evaluates the serial check only when LMDate parses. SerialNum
                        // then needs at least ten characters, or Substring throws.
                        if (DateTime.TryParse(MainForm.Protect.aecpro.LMDate, out dtm) &&
                            MainForm.Protect.aecpro.SerialNum.Substring(9, 1) == "R")
                        {
				            vflg = true;
		                }
		                else
		                {
				            vflg = false;
		                }
		            break;
    	
	                case 3:
		                // YMDSwitch is reset to 0 before WEB.YMD, so a mismatched reply or a
		                // failed read leaves it at 0 and the result false.
		                MainForm.Protect.aecpro.YMDSwitch = 0;
		                // Passing 1 as Dsw here matches the quiet flag used in WEB.Get, and this
		                // call may also refresh LMDate and TDDate from the result file.
		                MainForm.Protect.WEB.YMD(1);
		                if (MainForm.Protect.aecpro.YMDSwitch == 1)
		                {
			                vflg = true;
		                }
		                else
		                {
			                vflg = false;
		                }
		            break;
	                default:
	                    break;
	            }
	            return (vflg);
            } // func

            /****************************************************************************/
            /* 有効期限切れ警告のスイッチファイル書込み (1:確認する  0:確認しない)       */
            private static bool Expiry_Set(string wSw)
            {
	            // Overwrites the switch file with a single line. On a write failure it shows the
	            // exception text and returns false.
	            string FName = Path.Combine(MainForm.env.vpath, ExpiryF);
                try
                {
                    using (StreamWriter w = new StreamWriter(FName))
                    {
                        w.WriteLine(wSw);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("例外が発生しました。\n" + e.Message,
                        "エラー(Expiry_Set)", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return (false);
                }
                return (true);
            } // func

            /****************************************************************************/
            /* 有効期限切れ警告のスイッチファイル読込み (1:確認する  0:確認しない)       */
            private static string Expiry_Get()
            {
                // Returns one of three results: the file's first line when it is exactly "0" or
                // "1", "E" for any other content or a read error, and "0" when the file cannot be
                // opened.
                string FName = Path.Combine(MainForm.env.vpath, ExpiryF);
                string wSw;
                try
                {
                    using (StreamReader r = new StreamReader(FName))
                    {
                        try
                        {
                            wSw = r.ReadLine();
                            r.Close();
                            if (wSw == "0" || wSw == "1")
                            {
                                return (wSw);
                            }
                            else
                            {
                                return ("E");
                            }
                        }
                        catch
                        {
                            return ("E");
                        }
                    }
                }
                catch
                {
                    // A missing switch file reads as "0", so Expiry_Msg goes on to show the
                    // dialog.
                    return ("0");
                }
            } // func

            // 有効期限切れ警告のスイッチファイル削除
            private static void Expiry_Kill()
            {
                string FName = Path.Combine(MainForm.env.vpath, ExpiryF);

                // The existence check skips the delete when there is no file.
                if (File.Exists(FName))
                {
                    File.Delete(FName);
                }
            } // func

            //--------------------- 
            // 有効期限切れ警告表示
            //--------------------- 
            public static void Expiry_Msg()
            {
                // The type-specific test in ymsChkFlag runs first. For type 3 it also calls the
                // helper, which may fill LMDate and TDDate.
                if (!ymsChkFlag())
                {
                    return;
                }

                // An empty TDDate ends the check before LMDate is parsed.
                if (MainForm.Protect.aecpro.TDDate == "")
                {
                    return;
                }

                // メッセージ確認をするかしないか 1:する、0:しない
                string wSw;               

	            // LMDate must hold year/month/day separated by slashes. Fewer than three parts, or
	            // non-numeric parts, make the indexing or int.Parse throw.
	            string[] wstr = MainForm.Protect.aecpro.LMDate.Split('/');
                DateTime yd = new DateTime(int.Parse(wstr[0]), int.Parse(wstr[1]), int.Parse(wstr[2]));
                DateTime td = System.DateTime.Now;

                // yd is midnight at the start of the limit day, while td includes the time of day,
                // and TimeSpan.Days truncates toward zero. At noon the day before the limit, 12
                // hours gives Days 0 and iDate 1. At noon on the day after the limit, -36 hours
                // gives Days -1 and iDate 0, which is not below zero.
                int iDate = (yd - td).Days + 1;

                // Only an iDate of -1 or lower skips the warning entirely, and in that case the
                // switch file is left as it is.
                if (iDate < 0)    // 期限切れ
                {
                    return;
                }
                else if (iDate < LRDays)
                {
                    // This branch runs when the remaining days are below LRDays. A stored "1"
                    // suppresses the dialog, while "0", "E" or a missing file lets it show.
                    wSw = Expiry_Get();
                    if (wSw != "1")
                    {
                        // Content that is neither "0" nor "1" is deleted before the dialog, so
                        // only a fresh value is written afterwards.
                        if (wSw == "E")
                        {
                            Expiry_Kill();
                        }
                        // The dialog receives the day count and the limit date. oEMsw starts at
                        // "0", and the dialog may change it.
                        FormExpiry form = new FormExpiry();
                        form.oDays = iDate;
                        form.oDate = MainForm.Protect.aecpro.LMDate;
                        form.oEMsw = "0";
                        // Only an OK result replaces wSw. Otherwise the value read earlier, "0" or
                        // "E", is written back.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            switch (form.oEMsw)
                            {
                                case "1":
                                    wSw = "1";
                                    break;
                                default:
                                    wSw = "0";
                                    break;
                            }
                        }
                        // The form is disposed explicitly because it was shown with ShowDialog.
                        form.Dispose();
                        // If the write fails, the partly written file is deleted, so the next call
                        // reads it as missing.
                        if (!Expiry_Set(wSw))
                        {
                            Expiry_Kill();
                            return;
                        }
                    }
                }
                else
                {
                    // Once the remaining days reach LRDays or more, the switch file is removed, so
                    // a later warning period starts again with the dialog.
                    Expiry_Kill();
                }
            } // func
        }//YMSChk
    } // MainForm

    public class Denv
    {
        //****  環境設定変数  ****
	    public int  vdtch;
        /* データ変換スイッチ 0=しない、1=Ｖｅｒ4-V3.0以前から継承、　*/
        /*                    5=Ｖｅｒ5-V1.0から継承                 */

        public int  mstch;
        public string vpath;	/* 作業ディレクトリ指定項目 */
        public string dpath;	/* データディレクトリ指定項目 */
        /// <summary>
        /// The array is created with five slots, all null until they are assigned.
        /// </summary>
        public string[]  dfile = new string[5];
    	/* ファイル指定項目 */
        public string  fname;
        public string  bname;
	    public int     edit_mode;
	    public int     mouse_mode;
	    public int     mouse_select;
	    public int     msx;
	    public int     msy;
	    public int     mex;
	    public int     mey;
	    public int     CurPoint;
	    public int     CurPoint1;
	    public int     CurLine;
	    public int     CurDanmen;
	    public int     MouseSelect;
	    public int     venv_type;

	    /// <summary>
	    /// This is a plain field holder with no logic, so whatever code creates it sets every
	    /// value.
	    /// </summary>
	    public int	InitSwitch;	/* 初期値の設定スイッチ */
    } // class_Denv

    public class odn_disp
    {
        public double scl;
        public double zoom;
    	public double dl;
    	public double td;

        public int gsx;     // ブロック幅
        public int gsy;     // ブロック幅

	    /// <summary>
	    /// Sixteen color slots are allocated, and each starts as the default Color until it is set.
	    /// </summary>
	    public Color[] color = new Color[16];
    }

    public class odn_cal
    {
        public int Choku;
        public double k_td;
        public double k_l;
        public int k_i;
        public int k_j;
        public double k_x;
        public double k_y;
        public double kankaku;

        public int kc_sw;
        public int km_sw;
        public int ka_sw;

        public string kc_file;
        public string km_file;
        public string ka_file;

        public int Henkan;

        public int keta_k;
        public int keta_v;
        public int keta_a;

        public int FumiSW;
        public int HyodSW;
        public int[] CalSW;

        /// <summary>
        /// CalSW is allocated with twenty entries, all zero, and the other fields keep their type
        /// defaults.
        /// </summary>
        public odn_cal()
        {
            CalSW = new int[20];
        }
    }

    public class odn_dosou
    {
        public string[] name;
        public int[] usw;
        public double[] rit1;
        public double[] rit2;
        /// <summary>
        /// The four arrays are allocated together at twenty entries each, so any index from 0 to 19
        /// is valid in all of them.
        /// </summary>
        public odn_dosou()
        {
            name = new string[20];
            usw = new int[20];
            rit1 = new double[20];
            rit2 = new double[20];
        }
    }

    public class odn_zumen
    {
        public double SclH;
        public double SclV;
        public double SizeH;
        public double SizeV;
        public double GridH;
        public double GridV;

        public double WakuX;
        public double WakuY;

        public double MojiS;
        public double MojiH;
        public double NameX;
        public double NameY;

        public int[] LineType;
        public odn_zumen()
        {
            // LineType gets sixteen entries, all starting at zero.
            LineType = new int[16];
        }
    }

    public class odn_ctrl
    {
        public int bcol;
        public int h_sw;
        public int l_sw;
        
        public int DanPnt;
        public int LinePnt;
        public int BLinePnt;

        public int DanCount;
        public int KeiCount;
    }

    // 断面管理クラス定義
    public class Odan_Dan
    {
        public string dname;
        public int DanSW;
        public double td;

        public double lmax;
        public double lmin;
        public double hmax;
        public double hmin;

        /// <summary>
        /// Each instance holds sixteen separate point lists, indexed 0 to 15. Every constructor
        /// creates all sixteen, so no slot is null.
        /// </summary>
        public List<OdanLH>[] lh = new List<OdanLH>[16];


        // コンストラクタ定義
        public Odan_Dan()
        {
            dname = "";
            DanSW = 1;
            td = 0;

            // The bounds start inverted, with the maximum far below the minimum. The first
            // comparison against a real value then replaces them, and an object left untouched
            // still shows lmax below lmin.
            lmax = -999999;
            lmin = 999999;
            hmax = -999999;
            hmin = 999999;

            for (int ij = 0; ij < 16; ij++)
            {
                lh[ij] = new List<OdanLH>();
            }
        } // func

        /// <summary>
        /// Copies the name, td and bounds from oKei instead of recomputing them. Copies of its
        /// points go into slot idx only, and the other fifteen lists stay empty. idx must be from 0
        /// to 15, or the indexing throws.
        /// </summary>
        public Odan_Dan(int idx, Odan_Kei oKei)
        {
            dname = oKei.dname;
            DanSW = 1;
            td = oKei.td;

            lmax = oKei.lmax;
            lmin = oKei.lmin;
            hmax = oKei.hmax;
            hmin = oKei.hmin;

            for (int ij = 0; ij < 16; ij++)
            {
                lh[ij] = new List<OdanLH>();
            }

            lh[idx].Clear();
            for (int i = 0; i < oKei.lh.Count; i++)
            {
                lh[idx].Add(new OdanLH(oKei.lh[i]));
            }
        } // func

        /// <summary>
        /// Makes a deep copy. Every list and every OdanLH is newly created, so later changes to the
        /// copy do not reach the source points.
        /// </summary>
        public Odan_Dan(Odan_Dan oDan)   // データコピー
        {
            dname = oDan.dname;
            DanSW = oDan.DanSW;
            td = oDan.td;
            lmax = oDan.lmax;
            lmin = oDan.lmin;
            hmax = oDan.hmax;
            hmin = oDan.hmin;

            for (int ij = 0; ij < 16; ij++)
            {
                lh[ij] = new List<OdanLH>();
                lh[ij].Clear();
                for (int i = 0; i < oDan.lh[ij].Count; i++)
                {
                    lh[ij].Add(new OdanLH(oDan.lh[ij][i]));
                }
            }
        } // func
        
        // ソート処理
        public static int CompareX(Odan_Dan a, Odan_Dan b)
        {
            // Orders instances by ascending td and treats equal td as equal, which suits List.Sort
            // with a Comparison delegate.
            if (a.td > b.td) return (1);
            if (a.td < b.td) return (-1);
            return (0);
        } // func

    } // class

    // 距離標管理クラス定義
    public class Odan_Kei
    {
        public string dname;
        public double td;

        public double lmax;
        public double lmin;
        public double hmax;
        public double hmin;

        public List<OdanLH> lh = new List<OdanLH>();

        //////////////
        // 距離標   //
        //////////////
        public Odan_Kei() // コンストラクタ定義
        {
            dname = "";
            td = 0d;

            // These use the same inverted starting bounds as Odan_Dan. With an empty point list
            // they stay as they are, and lmax remains below lmin.
            lmax = -999999;
            lmin = 999999;
            hmax = -999999;
            hmin = 999999;
            lh = new List<OdanLH>();
        } // func

        /// <summary>
        /// Copies each point from xlh instead of keeping the caller's objects. It then scans the
        /// copies to set the four bounds.
        /// </summary>
        public Odan_Kei(string xdname, double xtd, List<OdanLH> xlh) // コンストラクタ定義
        {
            int i;

            dname = xdname;
            td = xtd;

            lmax = -999999;
            lmin = 999999;
            hmax = -999999;
            hmin = 999999;

            lh = new List<OdanLH>();
            lh.Clear();

            for (i = 0; i < xlh.Count; i++)
            {
                lh.Add(new OdanLH(xlh[i]));
            }

            for (i = 0; i < lh.Count; i++)
            {
                //最大・最小値算出
                if (lmax < lh[i].ll) lmax = lh[i].ll;
                if (lmin > lh[i].ll) lmin = lh[i].ll;

                // Points whose height magnitude exceeds 9000 still widen the ll bounds but are
                // left out of the height bounds. For points (ll 0, hh 10) and (ll 5, hh 9999), the
                // result is lmin 0, lmax 5, and hmin and hmax both 10.
                if (Math.Abs(lh[i].hh) > 9000) continue;
                if (hmax < lh[i].hh) hmax = lh[i].hh;
                if (hmin > lh[i].hh) hmin = lh[i].hh;
            }

        } // func

        /// <summary>
        /// Makes a deep copy of Org's points and recomputes the bounds from them, ignoring Org's
        /// stored bounds.
        /// </summary>
        public Odan_Kei(Odan_Kei Org)   // コンストラクタ定義
        {
            int i;

            dname = Org.dname;
            td = Org.td;

            lmax = -999999;
            lmin = 999999;
            hmax = -999999;
            hmin = 999999;

            lh = new List<OdanLH>();
            lh.Clear();

            for (i = 0; i < Org.lh.Count; i++)
            {
                lh.Add(new OdanLH(Org.lh[i]));
            }

            for (i = 0; i < lh.Count; i++)
            {
                //最大・最小値算出
                if (lmax < lh[i].ll) lmax = lh[i].ll;
                if (lmin > lh[i].ll) lmin = lh[i].ll;

                if (Math.Abs(lh[i].hh) > 9000) continue;
                if (hmax < lh[i].hh) hmax = lh[i].hh;
                if (hmin > lh[i].hh) hmin = lh[i].hh;
            }
        } // func

        /// <summary>
        /// Takes only slot idx of the Odan_Dan, which must be from 0 to 15. The bounds are
        /// recomputed from that slot's points, with the same 9000 height cutoff.
        /// </summary>
        public Odan_Kei(int idx, Odan_Dan Org)   // コンストラクタ定義
        {
            int i;

            dname = Org.dname;
            td = Org.td;

            lmax = -999999;
            lmin = 999999;
            hmax = -999999;
            hmin = 999999;

            lh = new List<OdanLH>();
            lh.Clear();

            for (i = 0; i < Org.lh[idx].Count; i++)
            {
                lh.Add(new OdanLH(Org.lh[idx][i]));
            }

            for (i = 0; i < lh.Count; i++)
            {
                //最大・最小値算出
                if (lmax < lh[i].ll) lmax = lh[i].ll;
                if (lmin > lh[i].ll) lmin = lh[i].ll;

                if (Math.Abs(lh[i].hh) > 9000) continue;
                if (hmax < lh[i].hh) hmax = lh[i].hh;
                if (hmin > lh[i].hh) hmin = lh[i].hh;
            }
        } // func
    } // class

    // ＬＨクラス定義
    public class OdanLH
    {
        public int no;
        public double ll;
        public double dl;
        public double hh;
        public double dh;
        public double fi;
        public double ra;

        public OdanLH()
        {
            no = 0;
            ll = 0;
            dl = 0;
            hh = 0;
            dh = 0;
            fi = 0;
            ra = 0;
        } // func

        public OdanLH(int no, double ll, double dl, double hh, double dh, double fi, double ra)
        {
            this.no = no;
            this.ll = ll;
            this.dl = dl;
            this.hh = hh;
            this.dh = dh;
            this.fi = fi;
            this.ra = ra;
        } // func

        /// <summary>
        /// Copies all seven fields, and the copy constructors in Odan_Dan and Odan_Kei use it to
        /// give every list its own point objects.
        /// </summary>
        public OdanLH(OdanLH Org)
        {
            this.no = Org.no;
            this.ll = Org.ll;
            this.dl = Org.dl;
            this.hh = Org.hh;
            this.dh = Org.dh;
            this.fi = Org.fi;
            this.ra = Org.ra;
        } // func

    } // class

    // ＬＨクラス定義
    public class LH
    {
        public double ll;
        public double hh;

        /// <summary>
        /// Holds a single ll/hh pair. The second constructor copies both values from another LH.
        /// </summary>
        public LH(double ll, double hh)
        {
            this.ll = ll;
            this.hh = hh;
        } // func

        public LH(LH lh)
        {
            this.ll = lh.ll;
            this.hh = lh.hh;
        } // func
    } // class

    // プリント出力用書式文字
    public class kPtn
    {
        ////////////////
        // 文字パターン
        ////////////////
        public string _0000;
        public string _0010;
        public string _0020;
        public string _1000;
        public string _1010;
        public string _1020;
        public string _2000;
        public string _2010;
        public string _2020;

        public string _1111;
        public string _1112;
        public string _1121;
        public string _1122;
        public string _1211;
        public string _1212;
        public string _1221;
        public string _1222;
        public string _2111;
        public string _2112;
        public string _2121;
        public string _2122;
        public string _2211;
        public string _2212;
        public string _2221;
        public string _2222;

        public string _2220;
        public string _2210;
        public string _1210;
        public string _1220;
        public string _2022;
        public string _2012;
        public string _1012;
        public string _1022;


        /// <summary>
        /// Each value matches its field name, except that every digit 2 in the name appears as 4 in
        /// the value. For example, _1220 holds "1440" and _2000 holds "4000".
        /// </summary>
        public kPtn()
        {
            _0000 = "0000";
            _0010 = "0010";
            _0020 = "0040";
            _1000 = "1000";
            _1010 = "1010";
            _1020 = "1040";
            _2000 = "4000";
            _2010 = "4010";
            _2020 = "4040";

            _1111 = "1111";
            _1112 = "1114";
            _1121 = "1141";
            _1122 = "1144";
            _1211 = "1411";
            _1212 = "1414";
            _1221 = "1441";
            _1222 = "1444";
            _2111 = "4111";
            _2112 = "4114";
            _2121 = "4141";
            _2122 = "4144";
            _2211 = "4411";
            _2212 = "4414";
            _2221 = "4441";
            _2222 = "4444";

            _2220 = "4440";
            _2210 = "4410";
            _1210 = "1410";
            _1220 = "1440";
            _2022 = "4044";
            _2012 = "4014";
            _1012 = "1014";
            _1022 = "1044";
        }
    }// class
} // namespace
