using System.Diagnostics;
using System.IO;
using Xunit;

// HaspCheck.exe and WebCheck.exe, run as the main programs run them, with the key driver's and the
// licence client's stand-ins beside them (both refuse).
public class HelperTests
{
    internal static int Run(string exe, string args)
    {
        var psi = new ProcessStartInfo("mono", Path.Combine(Directory.GetCurrentDirectory(), exe) + " " + args) { UseShellExecute = false };
        using (var p = Process.Start(psi)) { p.WaitForExit(); return p.ExitCode; }
    }

    [Theory]
    [InlineData("/IN 100 5 0", 207)]     // no key: -49
    [InlineData("/OUT 64 5 0", 224)]     // -32
    [InlineData("/IN 100 5", 0)]         // wrong count
    [InlineData("/IN x 5 0", 0)]         // not a number
    [InlineData("/XX 100 5 0", 0)]       // unknown command
    public void HaspCheckAnswers(string args, int code)
    {
        Assert.Equal(code, Run("HaspCheck.exe", args));
    }

    [Theory]
    [InlineData("/IN")]
    [InlineData("/CHK")]
    [InlineData("/OUT")]
    [InlineData("/YMD")]
    public void WebCheckRefuses(string cmd)
    {
        Assert.Equal(207, Run("WebCheck.exe", cmd + " 100 SN0000000001 5 VOL6Z name uid secret 0 0"));
        Assert.Equal(0, Run("WebCheck.exe", cmd + " 100 SN0000000001 5 VOL6Z name uid secret 0"));
    }
}
