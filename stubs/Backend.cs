// Stand-in for the maker's plug-in backend (Dial.PlugIns.Backend): reads a search table built by
// NewDbSupporter, corrects article infos, and holds the localized configuration.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dial.PlugInComponents.Model;
using Mono.Data.Sqlite;

namespace Dial.PlugIns.Backend
{
    /// <summary>
    /// Reads the articles and regions of one search table.
    /// </summary>
    public class ArticleStructureGenerator
    {
        private readonly string _searchTablePath;

        public ArticleStructureGenerator(string searchTablePath)
        {
            _searchTablePath = searchTablePath;
        }

        public event Action StructureCreated;

        public ConcurrentDictionary<int, Article> Articles { get; } = new ConcurrentDictionary<int, Article>();

        public ConcurrentDictionary<int, Region> Regions { get; } = new ConcurrentDictionary<int, Region>();

        /// <summary>
        /// Reads the search table, then raises StructureCreated. Throws when the table can't be read.
        /// </summary>
        public void ReadArticles()
        {
            using (var connection = new SqliteConnection($"Data Source={_searchTablePath};FailIfMissing=True"))
            {
                connection.Open();
                using (var command = new SqliteCommand(
                    "SELECT NodeId, Number, Name, Picture, Ldc, InternalName, Label FROM SearchArticles", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Articles[reader.GetInt32(0)] = new Article
                        {
                            NodeId = reader.GetInt32(0),
                            Number = reader.GetString(1),
                            Name = reader.GetString(2),
                            Picture = reader.GetInt32(3),
                            Ldc = reader.GetInt32(4),
                            Database = new Database { InternalName = reader.GetString(5), Label = reader.GetString(6) }
                        };
                    }
                }

                using (var command = new SqliteCommand("SELECT Name, NodeId FROM SearchRegions", connection))
                using (var reader = command.ExecuteReader())
                {
                    var regions = new Dictionary<string, Region>();
                    while (reader.Read())
                    {
                        if (!regions.TryGetValue(reader.GetString(0), out var region))
                        {
                            region = regions[reader.GetString(0)] = new Region { Name = reader.GetString(0) };
                            Regions[Regions.Count] = region;
                        }

                        region.UsedInArticles.Add(reader.GetInt32(1));
                    }
                }
            }

            StructureCreated?.Invoke();
        }
    }
}

namespace Dial.PlugIns.Backend.DataCorrection
{
    /// <summary>
    /// Corrects the infos of listed articles.
    /// </summary>
    public class DataCorrector
    {
        /// <summary>
        /// Trims the white space around article names and numbers.
        /// </summary>
        public void CorrectArticleInfos(List<Article> articles)
        {
            foreach (var article in articles)
            {
                article.Name = article.Name?.Trim();
                article.Number = article.Number?.Trim();
            }
        }
    }
}

namespace Dial.PlugIns.Models
{
    /// <summary>
    /// The manufacturer's settings, read from Config/LocalizedConfiguration.xml.
    /// </summary>
    public class LocalizedConfiguration
    {
        public string ManufacturerNamePdf { get; set; }

        public string ManufacturerAddress { get; set; }

        public string ManufacturerMail { get; set; }

        public string ManufacturerPhone { get; set; }

        public string WebsiteLink { get; set; }

        public string Group1DisplayName { get; set; }

        public string Group2DisplayName { get; set; }
    }
}
