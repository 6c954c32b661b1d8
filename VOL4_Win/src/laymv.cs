/*
 * Holds dl, rsw, gsw, tsw and a 32-entry dwsw array; the default constructor sets them all to
 * zero.
 */
namespace VOL4_Win {


public class laymv {
    public int dl;
    public int rsw;
    public int gsw;
    public int tsw;
    public int[] dwsw = new int[32];

    public laymv()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        dl = 0;
        rsw = 0;
        gsw = 0;
        tsw = 0;
    }

    /// <summary>
    /// Copies lmv value by value, which keeps the two dwsw arrays separate.
    /// </summary>
    public laymv(laymv lmv)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = lmv.dwsw[a];

        }

        dl = lmv.dl;
        rsw = lmv.rsw;
        gsw = lmv.gsw;
        tsw = lmv.tsw;
    }



    
}
}
