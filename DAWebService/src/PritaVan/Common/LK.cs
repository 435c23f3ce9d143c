/*
 * Reads a license string and records the expiry, issue date, product key and domain found in it.
 * LK.Init picks a Salami variant by encryption type, decrypts the license with it, reverses the
 * plain text and parses space-separated tagged tokens into the instance fields. Every Init stores
 * its instance in the static lk, so CheckLicense returns the most recently initialised license, or
 * null before any and after RemoveLicense.
 */
namespace PritaVan.Common
{
 using System;

 public class LK  /* license key */
 {
	protected static string stKey = "ExpDays";
	public string stDomain = "";
	public string stProductKey = "";
	/// <summary>
	/// The defaults describe an expired license: expiry one day back and nDays 1. They stay in
	/// place when the license decrypts to nothing.
	/// </summary>
	public DateTime dtIssueDate = DateTime.Now;
	public DateTime dtExpDate = DateTime.Now.AddDays(-1);
	public int nDays = 1;
	/// <summary>
	/// Shared by all instances and set at the end of every Init, whatever the license held.
	/// </summary>
	protected static LK lk = null;  /* Current License */

	public LK(string stLicense, int nEncType)
	{
		// Init runs from the constructor, so a new LK replaces the current license at once.
		Init(stLicense, nEncType);
	}

	public static LK CheckLicense()
	{
		return (lk);
	}

	public static void RemoveLicense()
	{
		lk = null;
	}

	public void Init(string stLicense, int nType)
	{
		// Without a license, nDays is the day count since a fixed reference date. A non-empty
		// license resets it below.
		TimeSpan ts = DateTime.Now - (new DateTime(2005,04,15));
		nDays = ts.Days;
		// A null license throws here, because Length is read before any check.
		if (stLicense.Length > 0)
		{
		stDomain = "";
			stProductKey = "";
			nDays = 1;
			Salami sal = null;
			// Types 1, 2 and 3 select the three key variants. Any other value uses the same
			// variant as type 3.
			switch (nType)
			{
			case (1): /* SalamiWhs */
				sal = new SalamiWhs();
			break;
			case (2): /* SalamiSbs */
				sal = new SalamiSbs();
			break;
			case (3): /* SalamiWks */
				sal = new SalamiWks();
			break;
			default:
				sal = new SalamiWks(); /* Generic for now */
			break;
			}
			// Unseal returns "" on any failure. The split then yields one empty token that matches
			// no tag, and the defaults set just above remain.
			string stMsg = Reverse( sal.Unseal(stLicense));
			string[] split = stMsg.Split(' ');
			foreach (string s in split)
			{
				// Tags are matched only at the start of a token. Replace then removes every
				// occurrence of the tag, so "p:AB" gives "AB". nDays becomes now minus expiry,
				// which is negative before the expiry and positive after it.
				if (s.IndexOf("e:") == 0)
				{
					dtExpDate = DateTime.Parse(s.Replace("e:", ""));
					ts = DateTime.Now - dtExpDate;
					nDays = ts.Days;
				}
				if (s.IndexOf("i:") == 0)
				{
					dtIssueDate = DateTime.Parse(s.Replace("i:", ""));
				}
				if (s.IndexOf("p:") == 0)
				{
					stProductKey = s.Replace("p:", "");
				}
				if (s.IndexOf("d:") == 0)
				{
					// The domain is lower-cased before the tag is removed, so the stored domain is
					// always lower case.
					stDomain = s.ToLower().Replace("d:", "");
				}
			}
		}
		lk = this;
	}

	/// <summary>
	/// Example: "abc" gives "cba". Init applies this to the decrypted text, so the plain text is
	/// expected to be stored reversed.
	/// </summary>
	public static string Reverse(string strValue)
	{
		// Convert string parameter to character array, as
		// that is what the .NET Framework Array.Reverse
		// method expects as a parameter.
		char[] charArray = strValue.ToCharArray();

		// This is the only statement you need in order to reverse
		// the contents of the array. Remember that this class is in
		// the System namespace.
		Array.Reverse(charArray);

		// The return line build a string from the charArray and sends
		// back the results.
		return (new string(charArray));
	}
 }
}
