/*
 * Holds sz, dl, three fmsw entries and three parallel 32-entry arrays (dwsw, xx, yy), created
 * either all zero or as a copy of another instance.
 */
namespace VOL4_Win {


public class drwkh {
    public int sz;
    public int dl;
    public int[] dwsw = new int[32];
    public int[] xx = new int[32];
    public int[] yy = new int[32];
    public int[] fmsw = new int[3];

    public drwkh()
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
        fmsw[0] = 0;
        fmsw[1] = 0;
        fmsw[2] = 0;
    }

    /// <summary>
    /// Each of the three arrays is copied element by element into arrays this object owns, so the
    /// copy and dkh can be edited separately.
    /// </summary>
    public drwkh(drwkh dkh)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = dkh.dwsw[a];

        }

        for (a = 0; a < 32; a++)
        {
            xx[a] = dkh.xx[a];

        }

        for (a = 0; a < 32; a++)
        {
            yy[a] = dkh.yy[a];

        }

        sz = dkh.sz;
        dl = dkh.dl;
        fmsw[0] = dkh.fmsw[0];
        fmsw[1] = dkh.fmsw[1];
        fmsw[2] = dkh.fmsw[2];
    }

}
}
