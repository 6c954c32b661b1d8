/*
 * Holds sz, dl, rsw, a 32-entry dwsw array and three fmsw entries, either all zero or copied from
 * another instance.
 */
namespace VOL4_Win {


public class drwmt {
    public int sz;
    public int dl;
    public int rsw;
    public int[] dwsw = new int[32];
    public int[] fmsw = new int[3];

    public drwmt()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        sz = 0;
        dl = 0;
        rsw = 0;
        fmsw[0] = 0;
        fmsw[1] = 0;
        fmsw[2] = 0;
    }

    /// <summary>
    /// Copies values, not array references, so dmt's dwsw and fmsw arrays stay separate from this
    /// object's.
    /// </summary>
    public drwmt(drwmt dmt)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = dmt.dwsw[a];

        }

        sz = dmt.sz;
        dl = dmt.dl;
        rsw = dmt.rsw;
        fmsw[0] = dmt.fmsw[0];
        fmsw[1] = dmt.fmsw[1];
        fmsw[2] = dmt.fmsw[2];
    }

}
}
