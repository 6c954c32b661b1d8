// Stand-in for ViewPLT.exe, the outside plot viewer (a renderer, not rebuilt here).
// It takes the plot file the programs hand it, counts its records and says so; it draws nothing.
using System;
using System.IO;
using System.Text;

static class ViewPLT
{
    static int Main(string[] args)
    {
        if (args.Length < 1 || !File.Exists(args[0]))
        {
            Console.WriteLine("ViewPLT: no plot file");
            return 1;
        }
        string[] lines = File.ReadAllLines(args[0], Encoding.GetEncoding("Shift_JIS"));
        Console.WriteLine("ViewPLT: " + args[0] + ": " + lines.Length + " records");
        return 0;
    }
}
