/*
 * Formats a byte count as a whole-number string in KB, MB or GB, with thousands separators.
 */
using System;
using System.Web;

namespace PritaVan.Common
{
	class CalcHelper
	{

		public static string GetSizeWithUnits(Int64 nSize)
		{
			string stFormat = "{0} {1}";
			string stUnits = "MB";
			string stRetVal = "";
			Int64 nNextSize = nSize / (1024 * 1024);
			// Integer division truncates throughout; for example 2,147,483,648 bytes gives 2048
			// here, so the GB branch yields "2 GB".
			if (nNextSize > 1024)
			{
				nSize = nNextSize / 1024;
				stUnits = "GB";
			}
			else if (nNextSize < 1)
			{
				nSize = nSize / 1024;
				stUnits = "KB";
			}
			else
			{
				nSize = (nSize + 524000) / (1024 * 1024);	// add half of a Meg, then convert
				stUnits = "MB";
			}

			stRetVal = string.Format(stFormat, nSize.ToString("#,##0"), stUnits);

			return stRetVal;
		}
	}
}
