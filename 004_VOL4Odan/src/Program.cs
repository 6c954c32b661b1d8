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
