/*
 * Holds four sw entries, the values YLength, YMSize and YMKeta, and three sets of 16-slot parallel
 * arrays: RFrom/RTo, HMark/HFrom/HTo and KMark/KFrom/KTo. The default constructor fills the first
 * eight or nine slots with built-in values, and the other constructor copies another instance.
 */
namespace VOL4_Win {


public class tikei_data {
    public double YLength;
    public double YMSize;
    public int YMKeta;
    public int[] sw = new int[4];
    public double[] RFrom = new double[16];
    public double[] RTo = new double[16];
    public string[] HMark = new string[16];
    public double[] HFrom = new double[16];
    public double[] HTo = new double[16];
    public string[] KMark = new string[16];
    public double[] KFrom = new double[16];
    public double[] KTo = new double[16];

    public tikei_data()
    {
        int a;

        for (a = 0; a < 4; a++)
        {
            sw[a] = 1;
        }

        YLength = 0.1;
        YMSize = 3;
        YMKeta = 3;

        for (a = 0; a < 16; a++)
        {
            RFrom[a] = 0;
        }

        // Every RTo entry is 22.5, including slots 8 to 15, whose RFrom stays 0.
        for (a = 0; a < 16; a++)
        {
            RTo[a] = 22.5;
        }

        // Only slots 0 to 7 get their own start value, stepping by 45 from 0 to 315; for example,
        // slot 3 holds RFrom 135 with RTo 22.5.
        RFrom[0] = 0;
        RFrom[1] = 45;
        RFrom[2] = 90;
        RFrom[3] = 135;
        RFrom[4] = 180;
        RFrom[5] = 225;
        RFrom[6] = 270;
        RFrom[7] = 315;

        for (a = 0; a < 16; a++)
        {
            HMark[a] = "";
        }

        for (a = 0; a < 16; a++)
        {
            HFrom[a] = 0;
        }

        for (a = 0; a < 16; a++)
        {
            HTo[a] = 0;
        }

        // Nine bands of width 10 cover 0 to 90 with no gaps, since each HTo equals the next HFrom
        // (slot 4 runs from 40 to 50). The marks are the full-width digits １ to ９, and slots 9 to
        // 15 keep an empty mark and a range of 0 to 0.
        HMark[0] = "１";
        HFrom[0] = 0;
        HTo[0] = 10;
        HMark[1] = "２";
        HFrom[1] = 10;
        HTo[1] = 20;
        HMark[2] = "３";
        HFrom[2] = 20;
        HTo[2] = 30;
        HMark[3] = "４";
        HFrom[3] = 30;
        HTo[3] = 40;
        HMark[4] = "５";
        HFrom[4] = 40;
        HTo[4] = 50;
        HMark[5] = "６";
        HFrom[5] = 50;
        HTo[5] = 60;
        HMark[6] = "７";
        HFrom[6] = 60;
        HTo[6] = 70;
        HMark[7] = "８";
        HFrom[7] = 70;
        HTo[7] = 80;
        HMark[8] = "９";
        HFrom[8] = 80;
        HTo[8] = 90;

        for (a = 0; a < 16; a++)
        {
            KMark[a] = "";
        }

        for (a = 0; a < 16; a++)
        {
            KFrom[a] = 0;
        }

        for (a = 0; a < 16; a++)
        {
            KTo[a] = 0;
        }

        // Nine bands again cover 0 to 90 end to end, but with uneven widths of 2, 3, 2.5, 2.5, 5,
        // 5, 10, 20 and 40; for example, slot 7 runs from 30 to 50.
        KMark[0] = "ⅠＡ";
        KFrom[0] = 0;
        KTo[0] = 2;
        KMark[1] = "ⅠＢ";
        KFrom[1] = 2;
        KTo[1] = 5;
        KMark[2] = "ⅠＣ";
        KFrom[2] = 5;
        KTo[2] = 7.5;
        KMark[3] = "ⅡＡ";
        KFrom[3] = 7.5;
        KTo[3] = 10;
        KMark[4] = "ⅡＢ";
        KFrom[4] = 10;
        KTo[4] = 15;
        KMark[5] = "ⅡＣ";
        KFrom[5] = 15;
        KTo[5] = 20;
        KMark[6] = "ⅢＡ";
        KFrom[6] = 20;
        KTo[6] = 30;
        KMark[7] = "ⅢＢ";
        KFrom[7] = 30;
        KTo[7] = 50;
        KMark[8] = "ⅢＣ";
        KFrom[8] = 50;
        KTo[8] = 90;

    }

    /// <summary>
    /// Copies all 16 slots of every table and all four sw entries into this object's own arrays.
    /// The mark strings are shared references, but strings are immutable, so edits to either
    /// object's arrays don't reach the other.
    /// </summary>
    public tikei_data(tikei_data td)
    {
        int a;

        for (a = 0; a < 4; a++)
        {
            sw[a] = td.sw[a];
        }

        YLength = td.YLength;
        YMSize = td.YMSize;
        YMKeta = td.YMKeta;

        for (a = 0; a < 16; a++)
        {
            RFrom[a] = td.RFrom[a];
        }

        for (a = 0; a < 16; a++)
        {
            RTo[a] = td.RTo[a];
        }

        for (a = 0; a < 16; a++)
        {
            HMark[a] = td.HMark[a];
        }

        for (a = 0; a < 16; a++)
        {
            HFrom[a] = td.HFrom[a];
        }

        for (a = 0; a < 16; a++)
        {
            HTo[a] = td.HTo[a];
        }

        for (a = 0; a < 16; a++)
        {
            KMark[a] = td.KMark[a];
        }

        for (a = 0; a < 16; a++)
        {
            KFrom[a] = td.KFrom[a];
        }

        for (a = 0; a < 16; a++)
        {
            KTo[a] = td.KTo[a];
        }


    }


}
}
