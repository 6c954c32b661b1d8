/*
 * Assigns each of its 42 LY_ fields a distinct integer from 1 to 42, following the order in which
 * the fields are declared. Other code can then name a number by field instead of writing it
 * directly.
 */
namespace VOL4_Win {


public class layer_number {
    public int LY_WK_Gai;
    public int LY_WK_Gjs;
    public int LY_WK_Gho;
    public int LY_WK_Gfj;
    public int LY_WK_Pnt;

    public int LY_KS_Moj;
    public int LY_KD_Moj;

    public int LY_DK_Moj;

    public int LY_MV_Moj;
    public int LY_MV_Plt;
    public int LY_MV_Zah;

    public int LY_MT_Arw;
    public int LY_MY_Moj;

    public int LY_BV_Moj;
    public int LY_BV_Plt;
    public int LY_BV_Num;

    public int LY_BT_Arw;
    public int LY_BT_Moj;

    public int LY_AT_Arw;
    public int LY_AT_Moj;

    public int LY_AH_Moj;
    public int LY_AH_Kei;

    public int LY_ET_Uka;
    public int LY_ET_Syg;
    public int LY_ET_Kou;
    public int LY_ET_Hin;
    public int LY_ET_Hou;

    public int LY_TK_Ryu;
    public int LY_TK_Kou;
    public int LY_TK_Hyo;

    public int LY_KN_Hos;
    public int LY_KN_Fut;
    public int LY_KN_Moj;

    public int LY_HN_Gai;
    public int LY_HN_Moj;
    public int LY_HN_Zki;

    public int LY_CU_Moj;
    public int LY_BA_Moj;
    public int LY_CB_Moj;
    public int LY_AR_Moj;

    public int LY_CU_Plt;
    public int LY_BA_Plt;


    /// <summary>
    /// The numbering is consecutive, has no gaps or repeats and starts at 1, so the value 0 matches
    /// none of these fields. A new field would take 43 to keep every number unique. Every instance
    /// starts with the same numbers, but the fields are public and writable, so one instance can be
    /// changed without affecting another.
    /// </summary>
    public layer_number()
    {
        LY_WK_Gai = 1;
        LY_WK_Gjs = 2;
        LY_WK_Gho = 3;
        LY_WK_Gfj = 4;
        LY_WK_Pnt = 5;

        LY_KS_Moj = 6;
        LY_KD_Moj = 7;

        LY_DK_Moj = 8;

        LY_MV_Moj = 9;
        LY_MV_Plt = 10;
        LY_MV_Zah = 11;

        LY_MT_Arw = 12;
        LY_MY_Moj = 13;

        LY_BV_Moj = 14;
        LY_BV_Plt = 15;
        LY_BV_Num = 16;

        LY_BT_Arw = 17;
        LY_BT_Moj = 18;

        LY_AT_Arw = 19;
        LY_AT_Moj = 20;

        LY_AH_Moj = 21;
        LY_AH_Kei = 22;

        LY_ET_Uka = 23;
        LY_ET_Syg = 24;
        LY_ET_Kou = 25;
        LY_ET_Hin = 26;
        LY_ET_Hou = 27;

        LY_TK_Ryu = 28;
        LY_TK_Kou = 29;
        LY_TK_Hyo = 30;

        LY_KN_Hos = 31;
        LY_KN_Fut = 32;
        LY_KN_Moj = 33;

        LY_HN_Gai = 34;
        LY_HN_Moj = 35;
        LY_HN_Zki = 36;

        LY_CU_Moj = 37;
        LY_BA_Moj = 38;
        LY_CB_Moj = 39;
        LY_AR_Moj = 40;

        // LY_CU_Plt and LY_BA_Plt come after the four _Moj fields above, so they get 41 and 42
        // rather than numbers next to LY_CU_Moj and LY_BA_Moj.
        LY_CU_Plt = 41;
        LY_BA_Plt = 42;

    }
}
}
