/*
 * Holds dl, bl, rsw, gsw, lsw, bsw, ssw, sgp and a 32-entry dwsw array, and a new instance has
 * every value at zero.
 */
namespace VOL4_Win {


public class laytr {
    public int dl;
    public int bl;
    public int rsw;
    public int gsw;
    public int lsw;
    public int bsw;
    public int ssw;
    public int sgp;
    public int[] dwsw = new int[32];

    public laytr()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        dl = 0;
        bl = 0;
        rsw = 0;
        gsw = 0;
        lsw = 0;
        bsw = 0;
        ssw = 0;
        sgp = 0;
    }

    /// <summary>
    /// Copies all eight scalars and each dwsw entry from ltr into this object's own array, so the
    /// two objects can change independently.
    /// </summary>
    public laytr(laytr ltr)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = ltr.dwsw[a];

        }

        dl = ltr.dl;
        bl = ltr.bl;
        rsw = ltr.rsw;
        gsw = ltr.gsw;
        lsw = ltr.lsw;
        bsw = ltr.bsw;
        ssw = ltr.ssw;
        sgp = ltr.sgp;
    }

}
}
