// Stand-in for the maker's search table builder (NewDatabaseSupport): builds SearchTable.db
// beside a Catalogue.dxb by running the profile's SQL with the catalogue attached as Catalogue.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace NewDatabaseSupport
{
    /// <summary>
    /// Checks and builds the search table of one catalogue.
    /// </summary>
    public class NewDbSupporter
    {
        private readonly string _dbFilePath;
        private readonly string _searchTablePath;
        private readonly string _profile;

        /// <param name="dbFilePath">The path of the Catalogue.dxb.</param>
        /// <param name="searchTableFolder">Where the search table goes; empty for the catalogue's folder.</param>
        /// <param name="profile">The SQL that builds the search table.</param>
        public NewDbSupporter(string dbFilePath, string searchTableFolder, string profile)
        {
            _dbFilePath = dbFilePath;
            _searchTablePath = Path.Combine(string.IsNullOrEmpty(searchTableFolder)
                ? Path.GetDirectoryName(dbFilePath) : searchTableFolder, "SearchTable.db");
            _profile = profile;
        }

        /// <summary>
        /// Builds the search table unless it exists and no rebuild is asked for.
        /// </summary>
        /// <returns>False when the search table can't be built.</returns>
        public bool CheckAndBuildSearchTable(bool rebuild)
        {
            if (System.IO.File.Exists(_searchTablePath) && !rebuild)
            {
                return true;
            }

            System.IO.File.Delete(_searchTablePath);
            try
            {
                using (var connection = new SqliteConnection($"Data Source={_searchTablePath}"))
                {
                    connection.Open();
                    using (var attach = new SqliteCommand("ATTACH DATABASE @catalogue AS Catalogue", connection))
                    {
                        attach.Parameters.AddWithValue("@catalogue", _dbFilePath);
                        attach.ExecuteNonQuery();
                    }

                    new SqliteCommand(_profile, connection).ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception)
            {
                System.IO.File.Delete(_searchTablePath);
                return false;
            }
        }
    }
}
