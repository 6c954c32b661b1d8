/*
 * Maps fields to four-character digit strings. Each value is its field's name without the
 * underscore, with every 2 turned into 4 and every 0 and 1 left as it is.
 */
namespace VOL4_Win {


public class kLinePatttun {
    public string _0000;
    public string _0010;
    public string _0020;

    public string _1000;
    public string _1010;
    public string _1020;

    public string _2000;
    public string _2010;
    public string _2020;

    public string _1111;
    public string _1112;
    public string _1121;
    public string _1122;

    public string _1211;
    public string _1212;
    public string _1221;
    public string _1222;

    public string _2111;
    public string _2112;
    public string _2121;
    public string _2122;

    public string _2211;
    public string _2212;
    public string _2221;
    public string _2222;

    public string _2220;
    public string _2210;
    public string _1210;
    public string _1220;

    public string _2022;
    public string _2012;
    public string _1012;
    public string _1022;

    /// <summary>
    /// For example, _1221 becomes "1441" and _2010 becomes "4010", so no value ever contains a 2.
    /// The fields cover all 16 patterns made only of 1 and 2, but only 17 of the patterns that
    /// contain a 0. A new pattern therefore needs both a field and an assignment here. The fields
    /// are public and writable, so changing one instance's value doesn't affect other instances.
    /// </summary>
    public kLinePatttun()
    {
        _0000 = "0000";
        _0010 = "0010";
        _0020 = "0040";

        _1000 = "1000";
        _1010 = "1010";
        _1020 = "1040";

        _2000 = "4000";
        _2010 = "4010";
        _2020 = "4040";

        _1111 = "1111";
        _1112 = "1114";
        _1121 = "1141";
        _1122 = "1144";

        _1211 = "1411";
        _1212 = "1414";
        _1221 = "1441";
        _1222 = "1444";

        _2111 = "4111";
        _2112 = "4114";
        _2121 = "4141";
        _2122 = "4144";

        _2211 = "4411";
        _2212 = "4414";
        _2221 = "4441";
        _2222 = "4444";

        _2220 = "4440";
        _2210 = "4410";
        _1210 = "1410";
        _1220 = "1440";

        _2022 = "4044";
        _2012 = "4014";
        _1012 = "1014";
        _1022 = "1044";

    }


}
}
