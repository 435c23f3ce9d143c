/*
 * Counts archives per category and subcategory and lists the categories. CategoryStats loads the
 * Archives and Categories tables once, through settings.GetTable in its constructor. It answers
 * every later call from those in-memory copies, so its counts are only as current as the last
 * forced Refresh. CategoryStatsOld answers the same questions by sending a new query through
 * settings on each call.
 */
using System;
using System.Data;
using PritaVan;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    public class CategoryStats
    {
        public WHSSettings settings;
        public bool fUseCache;
        /// <summary>
        /// Holds only CategoryID, SubcategoryID and NumPages for each archive, which is enough for
        /// the count filters below.
        /// </summary>
        public DataTable dtArchives;
        public DataTable dtCats;

        public CategoryStats(WHSSettings mysettings, bool fUseCache)
        {
            settings = mysettings;
            this.fUseCache = fUseCache;
            Refresh(true);
        }
        ~CategoryStats()
        {
            if (dtArchives != null)
            {
                dtArchives.Dispose();
                dtArchives = null;
            }

            if (dtCats != null)
            {
                dtCats.Dispose();
                dtCats = null;
            }
        }
        /// <summary>
        /// When fForce is false nothing is reloaded, and both cached tables keep their current
        /// rows.
        /// </summary>
        public void Refresh(bool fForce)
        {
            if (fForce)
            {
                dtArchives = settings.GetTable("SELECT CategoryID, SubcategoryID, NumPages FROM Archives");
                dtCats = settings.GetTable("SELECT * FROM Categories ORDER BY CategoryName");
            }
        }
        public int GetCategoryCount(int nCategoryID)
        {
            string stQuery;
            int nResult;

            stQuery = "CategoryID = " + nCategoryID.ToString();
            // Compute counts the cached rows that match the filter, without querying the database.
            // For example, nCategoryID 5 gives the filter "CategoryID = 5".
            object objCount = dtArchives.Compute("COUNT(CategoryID)", stQuery);

            nResult = (int)objCount;

            return nResult;
        }

        public int GetSubcategoryCount(int nCategoryID, int nSubcategoryID)
        {
            string stQuery;
            int nResult;

            // Both conditions must hold. An archive in category 5 with subcategory 0 is not
            // counted when nSubcategoryID is 2.
            stQuery = "CategoryID = " + nCategoryID.ToString() +
                     " AND SubcategoryID = " + nSubcategoryID.ToString();

            object objCount = dtArchives.Compute("COUNT(CategoryID)", stQuery);

            nResult = (int)objCount;

            return nResult;
        }
        public DataRow GetUnassignedCategory()
        {
            // NewRow gives a row with the Categories schema, but the row is not added to dtCats,
            // so GetCategories never returns it. Columns 0 and 1 are set by position, so they are
            // the first two columns of the SELECT *.
            DataRow row = dtCats.NewRow();
            row[0] = -1;
            row[1] = WHSSettings.stUnassigned;
            return row;
        }

        public DataRow [] GetCategories()
        {
            return dtCats.Select();
        }

        public DataRow [] GetSubcategoryByCategory(int nCategoryID)
        {
            throw new Exception("GetSubcategoryByCategory is no longer implemented");
        }
    }

    public class CategoryStatsOld
    {
        public WHSSettings settings;

        public CategoryStatsOld(WHSSettings mysettings)
        {
            settings = mysettings;
        }
        public int GetCategoryCount(int nCategoryID)
        {
            string stQuery;
            int nResult;

            stQuery = "SELECT * FROM Archives WHERE CategoryID = " + nCategoryID.ToString();
            // Each call sends a new query through the service with the unlock code, so the count
            // is read at call time.
            nResult = settings.service.GetCount(settings.stUnlockCode, stQuery);
            return nResult;
        }

        public int GetSubcategoryCount(int nCategoryID, int nSubcategoryID)
        {
            string stQuery;
            int nResult;

            stQuery = "SELECT * FROM Archives WHERE CategoryID = " + nCategoryID.ToString() +
                     " AND SubcategoryID = " + nSubcategoryID.ToString();

            nResult = settings.service.GetCount(settings.stUnlockCode, stQuery);

            return nResult;
        }

        public DataTable GetSubcategoryByCategory(int nCategoryID)
        {
            string stSQLSubcategoryCount;
            DataTable dtTemp;

            // The join yields one row per matching archive, not one per subcategory: three
            // archives in subcategory 2 give three rows. Archives with a SubcategoryID of 0 or
            // below are left out.
            stSQLSubcategoryCount = "SELECT Archives.SubcategoryID, Subcategories.SubcategoryName " +
                                    "FROM Archives, Subcategories " +
                                    "WHERE Archives.CategoryID = " + nCategoryID.ToString() + " AND " +
                                                 "Archives.SubcategoryID > 0 AND " +
                                                 "Archives.SubcategoryID = Subcategories.SubcategoryID";

            dtTemp = settings.GetTable(stSQLSubcategoryCount);

            return dtTemp;
        }

        public DataTable GetCategories()
        {
            DataTable dtCategories;

            string stSQLCat = "SELECT * FROM Categories ORDER BY CategoryName";
            dtCategories = settings.GetTable(stSQLCat);

            return dtCategories;
        }

    }
}
