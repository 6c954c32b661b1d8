// Stand-in for AutoVerUp.exe, the outside updater (it needs the maker's update server).
// It always reports that no update is available (exit code 0; 3 would mean "updated, close the program").
using System;

static class AutoVerUp
{
    static int Main()
    {
        Console.WriteLine("AutoVerUp: no update");
        return 0;
    }
}
