/*
 * Holds numeric settings and a 32-entry dwsw array; one constructor sets all of them to zero, and
 * the other copies another instance.
 */
namespace VOL4_Win {


public class drwhy {
    public int kbn;
    public int keta;
    public int retu;
    public double size;
    public double haba;
    public int gyou;
    public int sw;     
    public int grp;
    public int[] dwsw = new int[32];

    public drwhy()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        kbn = 0;
        keta = 0;
        retu = 0;
        size = 0;
        haba = 0;
        gyou = 0;

        sw = 0;
        grp = 0;
    }

    /// <summary>
    /// Copies values into this object's own dwsw array, so later changes to either object's array
    /// don't show in the other; a null dhy throws NullReferenceException.
    /// </summary>
    public drwhy(drwhy dhy)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = dhy.dwsw[a];

        }

        kbn = dhy.kbn;
        keta = dhy.keta;
        retu = dhy.retu;
        size = dhy.size;
        haba = dhy.haba;
        gyou = dhy.gyou;

        sw = dhy.sw;
        grp = dhy.grp;
    }

}
}
