// Stand-in for VOL6_Par.exe, the outside perspective viewer (a renderer, not rebuilt here).
// It reads the par.dat that 図面>パースビュー writes into its working folder and reports the grid points.
using System;
using System.IO;

static class VOL6_Par
{
    static int Main()
    {
        if (!File.Exists("par.dat"))
        {
            Console.WriteLine("VOL6_Par: no par.dat");
            return 1;
        }
        using (BinaryReader r = new BinaryReader(File.OpenRead("par.dat")))
        {
            int scl = r.ReadInt32(), ksw = r.ReadInt32(), cnt = r.ReadInt32();
            Console.WriteLine("VOL6_Par: scale 1/" + scl + ", " + cnt + " grid points");
        }
        return 0;
    }
}
