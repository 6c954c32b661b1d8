/*
 * Wraps two functions exported by AECHSP32.DLL behind login and logout methods that pass the seed,
 * program number, two passwords and four return values straight through. Login returns the native
 * login result unchanged. Logout calls the native login first, discards that result, then calls
 * the native logout and returns only its result.
 */
using System;
using System.Runtime.InteropServices;

public static class HaspCheck
{
    /// <summary>
    /// All eight integers are passed by value, so the native call cannot write anything back
    /// through the RetValue parameters.
    /// </summary>
    [DllImport("AECHSP32.DLL")]
    public static extern int HaspLogIn(int SeedCode, int ProgramNum, Int32 pass1, Int32 pass2,
                                    Int32 RetValue1, Int32 RetValue2, Int32 RetValue3, Int32 RetValue4);

    [DllImport("AECHSP32.DLL")]
    public static extern int HaspLogOut(int SeedCode, int ProgramNum, Int32 pass1, Int32 pass2,
                                    Int32 RetValue1, Int32 RetValue2, Int32 RetValue3, Int32 RetValue4, int LoginMode);
    public static int Login(int SeedCode, int ProgramNum, Int32 pass1, Int32 pass2,
                                    Int32 RetValue1, Int32 RetValue2, Int32 RetValue3, Int32 RetValue4)
    {
        return(HaspLogIn(SeedCode, ProgramNum, pass1, pass2, RetValue1, RetValue2, RetValue3, RetValue4));
    }
    public static int Logout(int SeedCode, int ProgramNum, Int32 pass1, Int32 pass2,
                                    Int32 RetValue1, Int32 RetValue2, Int32 RetValue3, Int32 RetValue4)
    {
        HaspLogIn(SeedCode, ProgramNum, pass1, pass2, RetValue1, RetValue2, RetValue3, RetValue4);
        // The login mode passed to the native logout is always 1.
        return(HaspLogOut(SeedCode, ProgramNum, pass1, pass2, RetValue1, RetValue2, RetValue3, RetValue4, 1));
    }
}
