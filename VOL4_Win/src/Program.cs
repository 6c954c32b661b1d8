/*
 * Starts the Windows Forms application, runs the silent startup license check on the executable's
 * folder, then runs MainForm whatever that check returned.
 */
using System;
using System.Windows.Forms;

namespace VOL4_Win
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Misc.Protect.check_start(Application.StartupPath);   // ライセンスが確認できればメニューを開く
            Application.Run(new MainForm());
        }
    }
}
