/*
 * Holds dl, rsw, gsw, lsw, bsw and a 32-entry dwsw array, starting at zero or as a copy of another
 * instance.
 */
namespace VOL4_Win {


public class laymt {
    public int dl;
    public int rsw;
    public int gsw;
    public int lsw;
    public int bsw;
    public int[] dwsw = new int[32];

    public laymt()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        dl = 0;
        rsw = 0;
        gsw = 0;
        lsw = 0;
        bsw = 0;
    }

    /// <summary>
    /// Fills this object's own dwsw from lmt instead of sharing its array.
    /// </summary>
    public laymt(laymt lmt)
    {

        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = lmt.dwsw[a];

        }

        dl = lmt.dl;
        rsw = lmt.rsw;
        gsw = lmt.gsw;
        lsw = lmt.lsw;
        bsw = lmt.bsw;
    }

}
}
