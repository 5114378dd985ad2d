// Stand-in for the maker's catalogue library (Structure): reads files, reduced images and an
// article's data in a language from a Catalogue.dxb SQLite file. Its tables:
// Catalogue(InternalName, Label), Files(Id, Content), ReducedImages(Id, Content) where reduced
// images exist, Articles(NodeId, Number, Name, Picture, Ldc), ArticleTexts(NodeId, LanguageId,
// Description) and Regions(Name, NodeId).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Mono.Data.Sqlite;

namespace Structure
{
    /// <summary>
    /// Access to one Catalogue.dxb.
    /// </summary>
    public class DBA
    {
        private readonly string _dbFilePath;
        private readonly Dictionary<string, object> _articleCache = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _itemCache = new Dictionary<string, object>();
        private SqliteConnection _connection;

        public DBA(string dbFilePath)
        {
            _dbFilePath = dbFilePath;
        }

        public enum CacheStrategy
        {
            Largest
        }

        public bool UseCatalogueCache { get; set; }

        public int ArticleCacheLimit { get; set; }

        public CacheStrategy ArticleCacheStrategy { get; set; }

        public int ItemCacheLimit { get; set; }

        public CacheStrategy ItemCacheStrategy { get; set; }

        public void OpenDBConnection()
        {
            _connection = new SqliteConnection($"Data Source={_dbFilePath};FailIfMissing=True");
            _connection.Open();
        }

        public bool AreReducedImagesAvailable()
        {
            return Convert.ToInt32(Query("SELECT COUNT(*) FROM sqlite_master WHERE name = 'ReducedImages'", 0)[0]) > 0;
        }

        /// <summary>
        /// Reads a file; throws when the catalogue has no file with that id.
        /// </summary>
        public File GetFile(int fileId, bool useCache)
        {
            return Cached(_itemCache, "F" + fileId, useCache, ItemCacheLimit,
                () => new File { BinaryContent = (byte[])Query("SELECT Content FROM Files WHERE Id = @id", fileId)[0] });
        }

        /// <summary>
        /// Reads a reduced image; throws when the catalogue has none with that id.
        /// </summary>
        public File GetReducedImageFile(int fileId, bool useCache)
        {
            return Cached(_itemCache, "R" + fileId, useCache, ItemCacheLimit,
                () => new File { BinaryContent = (byte[])Query("SELECT Content FROM ReducedImages WHERE Id = @id", fileId)[0] });
        }

        /// <summary>
        /// Reads an article with its description in the given language and its photometry file.
        /// </summary>
        public Article GetLuminaireUsingFileCache(int nodeId, int languageId)
        {
            return Cached(_articleCache, nodeId + "_" + languageId, true, ArticleCacheLimit, () =>
            {
                var row = Query("SELECT Number, Name, Ldc, (SELECT Description FROM ArticleTexts WHERE NodeId = @id " +
                    "AND LanguageId = @languageId) FROM Articles WHERE NodeId = @id", nodeId, languageId);
                var ldc = Convert.ToInt32(row[2]);
                return new Article
                {
                    Number = (string)row[0],
                    Name = (string)row[1],
                    Description = row[3] as string,
                    Photometry = ldc == 0 ? null : GetFile(ldc, true).BinaryContent
                };
            });
        }

        private T Cached<T>(Dictionary<string, object> cache, string key, bool useCache, int limit, Func<T> read)
        {
            lock (cache)
            {
                if (UseCatalogueCache && useCache && cache.TryGetValue(key, out var cached))
                {
                    return (T)cached;
                }

                var value = read();
                if (UseCatalogueCache && useCache && cache.Count < limit)
                {
                    cache[key] = value;
                }

                return value;
            }
        }

        private object[] Query(string sql, int id, int languageId = 0)
        {
            using (var command = new SqliteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@languageId", languageId);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new KeyNotFoundException($"No row for {id} in {_dbFilePath}.");
                    }

                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    return row;
                }
            }
        }
    }

    /// <summary>
    /// A file of a catalogue.
    /// </summary>
    public class File
    {
        public byte[] BinaryContent { get; set; }
    }

    /// <summary>
    /// An article's data in one language.
    /// </summary>
    public class Article
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public byte[] Photometry { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Reads articles stored as XML.
    /// </summary>
    public static class Helper
    {
        public static object Deserialize(byte[] data)
        {
            return new XmlSerializer(typeof(Article)).Deserialize(new MemoryStream(data));
        }
    }
}
