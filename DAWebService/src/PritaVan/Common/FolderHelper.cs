/*
 * Static helpers that create, delete or empty a directory, reporting failure in the returned
 * string or ignoring it.
 */
using System;
using System.IO;


namespace PritaVan.Common
{
	public class FolderHelper
	{
		/// <summary>
		/// Returns the folder unchanged on success or a message starting "XXXX:" on error; names of
		/// length 0 or 1 are left alone.
		/// </summary>
		public static string GuaranteeFolder(string stFolder)
		{
			try
			{
				if (stFolder.Length > 1 && !(Directory.Exists(stFolder)))
				{
					Directory.CreateDirectory(stFolder);
				}
			}
			catch (Exception ex)
			{
				stFolder = "XXXX: Bad Folder Name Passed = " + stFolder + " " + ex.Message ;
			}
			return stFolder;
		}


		/// <summary>
		/// Deletes the folder recursively and returns "" on success; a one-character name is not
		/// deleted but still returns "".
		/// </summary>
		public static string EliminateFolder(string stFolder)
		{
			try
			{
				if (stFolder.Length > 1 && (Directory.Exists(stFolder)))
				{
					Directory.Delete(stFolder, true);
				}
				stFolder = "";
			}
			catch (Exception ex)
			{
				stFolder = "XXXX: Bad Folder Name Passed = " + stFolder + " " + ex.Message ;
			}
			return stFolder;
		}

		/// <summary>
		/// Deletes top-level files only and leaves subfolders; any exception, such as a missing
		/// folder, ends the loop silently.
		/// </summary>
		public static void ClearFolder(string stFolder)
		{
			try
			{
				string[] existingfiles = Directory.GetFiles(stFolder, "*.*");

				for (int i = 0; i < existingfiles.Length; i++)
				{
					File.Delete(existingfiles[i]);
				}
			}
			catch
			{
			}
		}

	}
}
