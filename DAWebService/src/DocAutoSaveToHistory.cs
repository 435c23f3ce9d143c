/*
 * Declares an empty class whose constructor does nothing.
 */
using System.Security.Cryptography;
using PritaVan;
using PritaVan.Common;

public class DocAutoSaveToHistory
{
	public DocAutoSaveToHistory()
	{
	}
}
