/*
 * Command-line front end that reads four arguments (command, program code, program number, message
 * flag), calls the HaspCheck login or logout, and reports the outcome through the process exit
 * code. The code is computed from ProgramCode: it is positive when the native call returns more
 * than zero and negated otherwise. A bad number, a wrong argument count or an unknown command
 * exits with 0. When the flag is 1, failures also show a message box.
 */
using System;
using System.Windows.Forms;

 class MainApplication
{
    public static string g_Command;
    public static int ProgramNum;
    public static int ProgramCode;

    public static int g_MsgFlag;

    public const int SeedCode = 16220;
    public const int pass1 = 0;
    public const int pass2 = 0;

    public const int RetValue1 = 33517;
    public const int RetValue2 = 47607;
    public const int RetValue3 = 51736;
    public const int RetValue4 = 4100;

    public static void Main()
    {
        int NumArg = Environment.GetCommandLineArgs().Length;    //コマンドライン引数(要素数は＋１される)

        // Arguments are parsed before the count is checked, so a run with extra arguments is
        // parsed and then rejected below.
        for (int Cnt = 1; Cnt < NumArg; Cnt++)
        {
            string Para = Environment.GetCommandLineArgs()[Cnt];
            try
            {
                if (Cnt == 1) g_Command = Para;
                if (Cnt == 2) ProgramCode = Convert.ToInt32(Para);
                if (Cnt == 3) ProgramNum = Convert.ToInt32(Para);
                if (Cnt == 4) g_MsgFlag = Convert.ToInt32(Para);
            }
            catch
            {
                // A non-numeric argument ends the process at once with exit code 0.
                Environment.Exit(0);
            }
        }

        // NumArg includes the program path, so this requires exactly four user arguments.
        if (NumArg != 5) Environment.Exit(0);

        if (g_Command == "/IN")
        {
            //ログイン
            if (HaspCheck.Login(SeedCode, ProgramNum, pass1, pass2, RetValue1, RetValue2, RetValue3, RetValue4) > 0)
            {
                // Example: ProgramCode 21 gives 21/3=7 and 21/7=3 by integer division,
                // (7+3+128)%127=11, so the exit code is 12. For a non-negative ProgramCode the
                // result lies between 1 and 127.
                Environment.Exit((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1);
            }
            else
            {
                if (g_MsgFlag == 1) MessageBox.Show("* ログインに失敗しました");
                // A failure returns the same value negated, so a caller can tell success from
                // failure by its sign.
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
        }
        else if (g_Command == "/OUT" )
        {
            //ログアウト
            if (HaspCheck.Logout(SeedCode, ProgramNum, pass1, pass2, RetValue1, RetValue2, RetValue3, RetValue4) > 0)
            {
                Environment.Exit((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1);
            }
            else
            {
                if (g_MsgFlag == 1) MessageBox.Show("* ログアウトに失敗しました");
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
        }
        else
        {
            // The comparisons are case-sensitive, so a lowercase "/in" also ends up here.
            Environment.Exit(0);
        }
    }
}
