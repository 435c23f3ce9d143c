using System;
using System.Text;

namespace PritaVan.Common
{
	/// <summary>
	/// Computes the checksum that the handshake and licence strings carry.
	/// </summary>
	public class CRCTool
	{
		public enum CRCCode
		{
			CRC_CCITT
		}

		private CRCCode crcCode;

		public CRCTool(CRCCode code)
		{
			crcCode = code;
		}

		// 16-bit CRC-CCITT: polynomial 0x1021, start value 0xFFFF, over the UTF-8 bytes of the text
		public ushort GetCRC(string stText)
		{
			ushort nCRC = 0xFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(stText))
			{
				nCRC ^= (ushort)(b << 8);
				for (int i = 0; i < 8; i++)
				{
					nCRC = (nCRC & 0x8000) != 0 ? (ushort)((nCRC << 1) ^ 0x1021) : (ushort)(nCRC << 1);
				}
			}
			return nCRC;
		}
	}
}
