/*
 * Holds sz, sw, grp, rsw, a 32-entry dwsw array and three fmsw entries, set to zero by default or
 * copied from another instance.
 */
namespace VOL4_Win {


public class drwtr {
    public int sz;
    public int sw;
    public int grp;
    public int rsw;
    public int[] dwsw = new int[32];
    public int[] fmsw = new int[3];

    public drwtr()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        sz = 0;
        fmsw[0] = 0;
        fmsw[1] = 0;
        fmsw[2] = 0;
        sw = 0;
        grp = 0;
        rsw = 0;
    }

    /// <summary>
    /// Fills this object's own arrays from dtr entry by entry instead of sharing dtr's arrays.
    /// </summary>
    public drwtr(drwtr dtr)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = dtr.dwsw[a];

        }

        sz = dtr.sz;
        fmsw[0] = dtr.fmsw[0];
        fmsw[1] = dtr.fmsw[1];
        fmsw[2] = dtr.fmsw[2];
        sw = dtr.sw;
        grp = dtr.grp;
        rsw = dtr.rsw;
    }
}
}
