/*
 * Runs MainForm as the application's main window on a single-threaded apartment thread.
 */
global using Resource1 = VOL4_Win.Resource1;    // カーソルは VOL4Win と共用 (VOL4_Win/src/Resource1.cs)
using System;
using System.Windows.Forms;

namespace VOL4_Odan
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
