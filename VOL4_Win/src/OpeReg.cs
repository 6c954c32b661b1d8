/*
 * Reads and writes string and DWORD values under subkeys of HKEY_CURRENT_USER. Each call opens and
 * closes its own key, so calls share no state. Errors are caught: setters return false, and
 * getters return an empty string or zero.
 */
using Microsoft.Win32;

/*--------------------------------*/
/*                                */
/*   レジストリーセッター・ゲッター   */
/*                                */
/*--------------------------------*/

public static class OpeReg
{
    /*--------------------------------*/
    //レジストリーをセットする
    public static bool SetRegValue(string strSubKey, string strName, string strValue)
    {
        try
        {
            RegistryKey regkey;
            // CreateSubKey opens the key for writing and creates it first if it is absent.
            regkey = Registry.CurrentUser.CreateSubKey(strSubKey);
            regkey.SetValue(strName, strValue);
            regkey.Close();
            return (true);
        }
        catch
        {
            return (false);
        }
    }
    //レジストリーをセットする
    public static bool SetRegWORD(string strSubKey, string strName, int srcData)
    {
        try
        {
            RegistryKey regkey;
            regkey = Registry.CurrentUser.CreateSubKey(strSubKey);
            // Stored as a 32-bit DWORD, the kind GetRegWORD can unbox back to int.
            regkey.SetValue(strName, srcData, RegistryValueKind.DWord);
            regkey.Close();
            return (true);
        }
        catch
        {
            return (false);
        }
    }
    /*--------------------------------*/
    //レジストリーから取り出す
    public static string GetRegValue(string strSubKey, string strName)
    {
        try
        {
            RegistryKey regkey;
            // OpenSubKey returns null for a missing key, so the next line throws and the catch
            // returns "".
            regkey = Registry.CurrentUser.OpenSubKey(strSubKey);
            // A missing value gives null here, not "".
            string st = (string)regkey.GetValue(strName);
            regkey.Close();
            return (st);
        }
        catch
        {
            return ("");
        }
    }
    //レジストリーから取り出す
    public static int GetRegWORD(string strSubKey, string strName)
    {
        try
        {
            RegistryKey regkey;
            regkey = Registry.CurrentUser.OpenSubKey(strSubKey);
            // A missing value throws on unboxing, so a failure and a stored 0 both return 0.
            int v = (int)(regkey.GetValue((string)strName));
            regkey.Close();
            return (v);
        }
        catch
        {
            return (0);
        }
    }
}
