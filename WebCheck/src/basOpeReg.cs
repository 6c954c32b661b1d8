/*
 * Reads and writes string and DWORD values under HKEY_CURRENT_USER. Every exception is caught and
 * turned into a fallback result, so none reaches the caller.
 */
using Microsoft.Win32;
using System;
internal static class basOpeReg
{
	/// <summary>
	/// Creates the subkey path if it is absent. Returns a boxed true on success, or false if any
	/// step throws, so callers must cast the object to bool.
	/// </summary>
	public static object SetRegValue(string strSubKey, string strName, string strValue)
	{
		object result = null;
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(strSubKey);
			registryKey.SetValue(strName, strValue);
			registryKey.Close();
			result = true;
		}
		catch
		{
			result = false;
		}
		return result;
	}
	public static object SetRegWORD(string strSubKey, string strName, int srcData)
	{
		object result = null;
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(strSubKey);
			registryKey.SetValue(strName, srcData, RegistryValueKind.DWord);
			registryKey.Close();
			result = true;
		}
		catch
		{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// A missing key leaves a null key whose use throws, which yields "". A missing value converts
	/// from null, which also gives "".
	/// </summary>
	public static string GetRegValue(string strSubKey, string strName)
	{
		string result = null;
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(strSubKey);
			result = Convert.ToString(registryKey.GetValue(strName));
			registryKey.Close();
		}
		catch
		{
			result = "";
		}
		return result;
	}
	/// <summary>
	/// Returns 0 when the key or the value is missing, or when the value can't be converted to an
	/// int.
	/// </summary>
	public static int GetRegWORD(string strSubKey, string strName)
	{
		int result = 0;
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(strSubKey);
			result = Convert.ToInt32(registryKey.GetValue(strName));
			registryKey.Close();
		}
		catch
		{
			result = 0;
		}
		return result;
	}
}
