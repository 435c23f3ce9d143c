using System;
using System.IO;

namespace PritaVan.Common
{
    public class FolderHelper
    {
        /// <summary>
        /// GuaranteeFolder will ensure that there is "stFolder" folder in the current app working directory
        /// </summary>
        /// <param name="stFolder"></param>
        /// <returns>The actual name of the folder, in case of error it replays with an error message</returns>
        public static string GuaranteeFolder(string stFolder)
        {
            try
            {
                // Names of 0 or 1 characters are returned unchanged without any check.
                if (stFolder.Length > 1 && !Directory.Exists(stFolder))
                {
                    Directory.CreateDirectory(stFolder);
                }
            }
            catch (Exception e)
            {
                // The error text starts with a marker and no longer equals the input. Callers
                // detect failure by comparing against what they passed.
                stFolder = "XXXX: Bad Folder Name Passed = " + stFolder + " " + e.Message;
            }

            return stFolder;

        }

        /// <summary>
        /// EliminateFolder will remove "stFolder" from the current work directory
        /// </summary>
        /// <param name="stFolder"></param>
        /// <returns>Error message if it could not remove the folder</returns>
        public static string EliminateFolder(string stFolder)
        {
            try
            {
                if (stFolder.Length > 1 && Directory.Exists(stFolder))
                {
                    Directory.Delete(stFolder, true);
                }
                // An empty result means success. This includes names too short to act on and
                // folders that did not exist.
                stFolder = "";

            }
            catch (Exception e)
            {
                stFolder = "XXXX: Bad Folder Name Passed = " + stFolder + " " + e.Message;
            }

            return stFolder;
        }

        /// <summary>
        /// Deletes only the files directly in the folder; subfolders are kept. Any error stops the
        /// loop quietly, and files not yet reached stay in place.
        /// </summary>
        public static void ClearFolder(string stFolder)
        {
            try
            {
                string[] fileNames = Directory.GetFiles(stFolder, "*.*");
                foreach(string fname in  fileNames)
                    if (File.Exists(fname))
                    {
                        File.Delete(fname);
                    }
            }
            catch
            {
            }
        }
    }
}
