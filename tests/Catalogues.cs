using System.Collections.Generic;
using System.IO;
using Dial.PlugIns.Standard.Offline;
using Dial.PlugIns.Standard.Offline.Model;
using Dial.PlugIns.Standard.Offline.Resources;
using Mono.Data.Sqlite;
using NewDatabaseSupport;

namespace Tests
{
    /// <summary>
    /// Makes catalogues in new temp folders.
    /// </summary>
    internal static class Catalogues
    {
        /// <summary>
        /// Starts the plug-in on catalogue CatA (label "Catalogue A", articles 10 and 11, region
        /// "Europe", reduced images) and CatB (label "Catalogue B", articles 20 and 21, region
        /// "EUROPE", no reduced images), in language 1.
        /// </summary>
        public static OfflinePlugIn Start(bool demoMode = false)
        {
            return new OfflinePlugIn(new List<SearchTableLocationInformation>
            {
                Make("CatA", "Catalogue A", 10, "Europe", true),
                Make("CatB", "Catalogue B", 20, "EUROPE", false)
            }, 1, demoMode);
        }

        /// <summary>
        /// Makes a Catalogue.dxb and its search table. Article nodeId has picture 1 (with a reduced
        /// image where reducedImages is set), a photometry and a description in language 1; article
        /// nodeId + 1 has picture 3 (never reduced) and no photometry. Only nodeId is in the region.
        /// </summary>
        public static SearchTableLocationInformation Make(string internalName, string label, int nodeId,
            string region, bool reducedImages)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "Catalogue.dxb")))
            {
                connection.Open();
                var command = new SqliteCommand(
                    "CREATE TABLE Catalogue (InternalName TEXT, Label TEXT);" +
                    "CREATE TABLE Files (Id INTEGER PRIMARY KEY, Content BLOB);" +
                    "CREATE TABLE Articles (NodeId INTEGER PRIMARY KEY, Number TEXT, Name TEXT, Picture INTEGER, Ldc INTEGER);" +
                    "CREATE TABLE ArticleTexts (NodeId INTEGER, LanguageId INTEGER, Description TEXT);" +
                    "CREATE TABLE Regions (Name TEXT, NodeId INTEGER);" +
                    "INSERT INTO Catalogue VALUES (@internalName, @label);" +
                    "INSERT INTO Files VALUES (1, @full), (2, @photometry), (3, @full);" +
                    "INSERT INTO Articles VALUES (@id, @number, @name, 1, 2), (@id + 1, @number || '-B', @name || ' B', 3, 0);" +
                    "INSERT INTO ArticleTexts VALUES (@id, 1, 'Recessed spot');" +
                    "INSERT INTO Regions VALUES (@region, @id);" +
                    (reducedImages ? "CREATE TABLE ReducedImages (Id INTEGER PRIMARY KEY, Content BLOB);" +
                        "INSERT INTO ReducedImages VALUES (1, @reduced);" : string.Empty), connection);
                command.Parameters.AddWithValue("@internalName", internalName);
                command.Parameters.AddWithValue("@label", label);
                command.Parameters.AddWithValue("@id", nodeId);
                command.Parameters.AddWithValue("@number", "N" + nodeId);
                command.Parameters.AddWithValue("@name", "Spot " + nodeId);
                command.Parameters.AddWithValue("@region", region);
                command.Parameters.AddWithValue("@full", new byte[] { 1, 1 });
                command.Parameters.AddWithValue("@reduced", new byte[] { 2 });
                command.Parameters.AddWithValue("@photometry", new byte[] { 3, 3, 3 });
                command.ExecuteNonQuery();
            }

            new NewDbSupporter(Path.Combine(folder, "Catalogue.dxb"), string.Empty, Resource.SearchTableProfile)
                .CheckAndBuildSearchTable(false);
            return new SearchTableLocationInformation
            {
                DatabaseInternalName = internalName,
                SearchTablePath = Path.Combine(folder, "SearchTable.db")
            };
        }
    }
}
