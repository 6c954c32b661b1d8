/*
 * Holds dl, bsw and a 32-entry dwsw array, set to zero by default or copied value by value from
 * another instance.
 */
namespace VOL4_Win {


public class layhy {
    public int dl;
    public int bsw;
    public int[] dwsw = new int[32];

    public layhy()
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = 0;

        }

        dl = 0;
        bsw = 0;
    }

    public layhy(layhy lhy)
    {
        int a;

        for (a = 0; a < 32; a++)
        {
            dwsw[a] = lhy.dwsw[a];

        }

        dl = lhy.dl;
        bsw = lhy.bsw;
    }

}
}
