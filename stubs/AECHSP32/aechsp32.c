/* Stand-in for AECHSP32.DLL, the hardware key's native driver (a device, not rebuilt here).
   It exports the two entry points HaspCheck.exe imports and always answers "no key" (0). */
int HaspLogIn(int SeedCode, int ProgramNum, int pass1, int pass2,
              int RetValue1, int RetValue2, int RetValue3, int RetValue4)
{
    return 0;
}

int HaspLogOut(int SeedCode, int ProgramNum, int pass1, int pass2,
               int RetValue1, int RetValue2, int RetValue3, int RetValue4, int LoginMode)
{
    return 0;
}
