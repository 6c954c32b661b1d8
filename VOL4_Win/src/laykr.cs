/*
 * Holds dl, bl, rsw, lsw, bsw and a 32-entry dwsw array; one constructor sets them to zero, and
 * the other copies another instance.
 */
namespace VOL4_Win {


public class laykr {
    public int dl;
    public int bl;
    public int rsw;
    public int lsw;
    public int bsw;
    public int[] dwsw = new int[32];

    public laykr()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        dl = 0;
        bl = 0;
        rsw = 0;
        lsw = 0;
        bsw = 0;
    }

    /// <summary>
    /// dwsw is copied entry by entry, so lkr keeps its own array.
    /// </summary>
    public laykr(laykr lkr)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = lkr.dwsw[a];

        }

        dl = lkr.dl;
        bl = lkr.bl;
        rsw = lkr.rsw;
        lsw = lkr.lsw;
        bsw = lkr.bsw;
    }
}
}
