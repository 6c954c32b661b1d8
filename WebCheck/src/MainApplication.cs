/*
 * Runs one license command chosen by the first command-line argument and reports the outcome
 * through the process exit code. Main copies exactly ten positional arguments into the static
 * fields and derives a code from ProgramCode. It then either stores user credentials in the
 * current user's registry through basOpeReg (/SET), or passes the fields to the Class1 license
 * object for a login, a check, a logout or a date query. Success exits with the derived code,
 * failure with its negative, and bad or unknown input with 0. When g_MsgFlag is 1, failures also
 * show a message box.
 */
using AECLicense2;
using System;
using System.IO;
using System.Text;
class MainApplication
{
	public static AECLicense2.Class1 g_WebLicense;
	public static string g_SerialNo;
	public static string g_UserID;
	public static string g_UserPass;
	public static string g_UserName;
	/// <summary>
	/// Length of the plain password. /SET stores it so that a later run can pass a masked password
	/// made of that many asterisks.
	/// </summary>
	public static int g_PDC;
	public static string g_UserPcno;
	public static string g_Command;
	public static string g_PassName;
	public static int ProgramNum;
	public static int ProgramCode;
	public static int g_MsgFlag;
	public static string LMDate;
	public static string TDDate;
	public static int g_ModeFlag;
	public static void Main()
	{
		g_WebLicense = new AECLicense2.Class1();
		g_UserPcno = "0";
		g_PassName = "VOL6Z";
		int num = Environment.GetCommandLineArgs().Length;
		// Each argument fills one field by its position. Index 0 is the executable path and is
		// skipped.
		for (int j = 1; j < num; j++)
		{
			string text2 = Environment.GetCommandLineArgs()[j];
			try
			{
				if (j == 1)
				{
					g_Command = text2;
				}
				if (j == 2)
				{
					MainApplication.ProgramCode = Convert.ToInt32(text2);
				}
				if (j == 3)
				{
					g_SerialNo = text2;
				}
				if (j == 4)
				{
					MainApplication.ProgramNum = Convert.ToInt32(text2);
				}
				if (j == 5)
				{
					g_PassName = text2;
				}
				if (j == 6)
				{
					g_UserName = text2;
				}
				if (j == 7)
				{
					g_UserID = text2;
				}
				if (j == 8)
				{
					g_UserPass = text2;
				}
				if (j == 9)
				{
					g_PDC = Convert.ToInt32(text2);
				}
				if (j == 10)
				{
					g_MsgFlag = Convert.ToInt32(text2);
				}
			}
			catch
			{
				// A non-numeric value at a numeric position ends the run with exit code 0.
				Environment.Exit(0);
			}
		}
		// Exactly ten arguments are required. With fewer or more, the run exits with 0 after
		// parsing.
		if (num != 11)
		{
			Environment.Exit(0);
		}
		// Worked value: ProgramCode 21 gives 7 + 3 + 128 = 138, then 138 % 127 = 11, plus 1 = 12.
		// For a non-negative ProgramCode the result lies in 1..127, so the success and failure
		// codes never equal the 0 used for bad input.
		int num2 = (MainApplication.ProgramCode / 3 + MainApplication.ProgramCode / 7 + 128) % 127 + 1;
		if (g_Command == "/SET")
		{
			// A password equal to g_PDC asterisks is a masked placeholder: the stored hash is read
			// back and g_PDC stays as passed. Any other password is hashed, and its length becomes
			// the new g_PDC.
			string text3 = new string('*', g_PDC);
			if (g_UserPass != text3)
			{
				string userPass = g_UserPass;
				g_PDC = userPass.Length;
				g_UserPass = g_WebLicense.getMd5Hash(userPass);
			}
			else
			{
				g_UserPass = basOpeReg.GetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "PKEY");
			}
			// Values are written in the order NAME, UID, PDC, PKEY. The first failed write exits
			// with the negative code and leaves the earlier writes in place.
			if (!(bool)basOpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2", "NAME", g_UserName))
			{
				if (MainApplication.g_MsgFlag == 1)
				{
					System.Windows.Forms.MessageBox.Show("* レジストリに登録できませんでした");
				}
				Environment.Exit(-num2);
			}
			if (!(bool)basOpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "UID", g_UserID))
			{
				if (MainApplication.g_MsgFlag == 1)
				{
					System.Windows.Forms.MessageBox.Show("* レジストリに登録できませんでした");
				}
				Environment.Exit(-num2);
			}
			if (!(bool)basOpeReg.SetRegWORD("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "PDC", g_PDC))
			{
				if (MainApplication.g_MsgFlag == 1)
				{
					System.Windows.Forms.MessageBox.Show("* レジストリに登録できませんでした");
				}
				Environment.Exit(-num2);
			}
			if (!(bool)basOpeReg.SetRegValue("Software\\GARDENIA Applications\\GARDENIALicense2\\VSW6Z", "PKEY", g_UserPass))
			{
				if (MainApplication.g_MsgFlag == 1)
				{
					System.Windows.Forms.MessageBox.Show("* レジストリに登録できませんでした");
				}
				Environment.Exit(-num2);
			}
			if (MainApplication.g_MsgFlag == 1)
			{
				System.Windows.Forms.MessageBox.Show("* レジストリに登録しました");
			}
			Environment.Exit(num2);
			return;
		}
		if (g_Command == "/IN")
		{
			// For login, LCheck and logout, a positive result counts as success, and zero or a
			// negative value counts as failure.
			if (g_WebLicense.login(MainApplication.ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName, MainApplication.g_MsgFlag) > 0)
			{
				Environment.Exit(num2);
				return;
			}
			if (MainApplication.g_MsgFlag == 1)
			{
				System.Windows.Forms.MessageBox.Show("* ログインに失敗しました");
			}
			Environment.Exit(-num2);
			return;
		}
		else if (g_Command == "/CHK")
		{
			if (g_WebLicense.LCheck(MainApplication.ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName) > 0)
			{
				Environment.Exit(num2);
				return;
			}
			if (MainApplication.g_MsgFlag == 1)
			{
				System.Windows.Forms.MessageBox.Show("* 認証に失敗しました");
			}
			Environment.Exit(-num2);
			return;
		}
		else if (g_Command == "/OUT")
		{
			if (g_WebLicense.logout(MainApplication.ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName) > 0)
			{
				Environment.Exit(num2);
				return;
			}
			if (MainApplication.g_MsgFlag == 1)
			{
				System.Windows.Forms.MessageBox.Show("* ログアウトに失敗しました");
			}
			Environment.Exit(-num2);
			return;
		}
		else if (g_Command == "/YMD")
		{
			// On success, ymd fills LMDate, TDDate and g_ModeFlag through its ref parameters.
			if (g_WebLicense.ymd(MainApplication.ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName, ref LMDate, ref TDDate, ref g_ModeFlag))
			{
				// The three values are written one per line, in Shift_JIS, to exdmsg.txt in the
				// current working directory, replacing any earlier content.
				StreamWriter streamWriter = new StreamWriter("exdmsg.txt", false, Encoding.GetEncoding("Shift_JIS"));
				streamWriter.WriteLine(g_ModeFlag);
				streamWriter.WriteLine(LMDate);
				streamWriter.WriteLine(TDDate);
				streamWriter.Close();
				Environment.Exit(num2);
				return;
			}
			if (MainApplication.g_MsgFlag == 1)
			{
				System.Windows.Forms.MessageBox.Show("* 使用期限を取得できませんでした");
			}
			Environment.Exit(-num2);
			return;
		}
		else
		{
			// An unrecognised command exits with 0, the same code used for argument errors.
			Environment.Exit(0);
			return;
		}
	}
}
