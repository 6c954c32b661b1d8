/*
 * Holds sz, dl, tsw, rsw, three fmsw entries and the 32-entry arrays dwsw, xx and yy, which are
 * the same fields as drwkh plus tsw and rsw.
 */
namespace VOL4_Win {


public class drwmv {
    public int sz;
    public int dl;
    public int tsw;
    public int rsw;
    public int[] dwsw = new int[32];
    public int[] xx = new int[32];
    public int[] yy = new int[32];
    public int[] fmsw = new int[3];

    public drwmv()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        for (a = 0; a < 32; a++)
        {
            xx[a] = 0;

        }

        for (a = 0; a < 32; a++)
        {
            yy[a] = 0;

        }

        sz = 0;
        dl = 0;
        tsw = 0;
        rsw = 0;
        fmsw[0] = 0;
        fmsw[1] = 0;
        fmsw[2] = 0;
    }

    /// <summary>
    /// Copies all 32 entries of each array and every scalar, so a change made through the copy
    /// leaves dmv untouched; a null dmv throws NullReferenceException on the first array read.
    /// </summary>
    public drwmv(drwmv dmv)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = dmv.dwsw[a];

        }

        for (a = 0; a < 32; a++)
        {
            xx[a] = dmv.xx[a];

        }

        for (a = 0; a < 32; a++)
        {
            yy[a] = dmv.yy[a];

        }

        sz = dmv.sz;
        dl = dmv.dl;
        tsw = dmv.tsw;
        rsw = dmv.rsw;
        fmsw[0] = dmv.fmsw[0];
        fmsw[1] = dmv.fmsw[1];
        fmsw[2] = dmv.fmsw[2];
    }

}
}
