// Stand-in for AECLicense2.dll, the maker's licence-server client (a server that can't be had here).
// Only the members WebCheck.exe calls. Being a licence server's stand-in it always refuses:
// login, LCheck and logout answer 0 and ymd answers false. getMd5Hash is no licence answer and
// computes the real MD5 of the text.
using System.Security.Cryptography;
using System.Text;

namespace AECLicense2
{
    public class Class1
    {
        public string getMd5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? "")))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public int login(int ProgramNum, string PassName, string SerialNo, string UserID, string UserPass, string UserName, int MsgFlag)
        {
            return 0;
        }

        public int LCheck(int ProgramNum, string PassName, string SerialNo, string UserID, string UserPass, string UserName)
        {
            return 0;
        }

        public int logout(int ProgramNum, string PassName, string SerialNo, string UserID, string UserPass, string UserName)
        {
            return 0;
        }

        public bool ymd(int ProgramNum, string PassName, string SerialNo, string UserID, string UserPass, string UserName,
                        ref string LMDate, ref string TDDate, ref int ModeFlag)
        {
            return false;
        }
    }
}
