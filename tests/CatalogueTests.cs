using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void OpensCataloguesWithTheirArticlesAndMergedRegions()
        {
            var databaseAccess = DatabaseAccess.GetInstance();
            var articlesRead = 0;
            Action countArticlesRead = () => articlesRead++;
            databaseAccess.ArticlesRead += countArticlesRead;

            databaseAccess.InitializeMultiDatabaseAccess(
                new List<Dial.PlugIns.Standard.Offline.Model.SearchTableLocationInformation>
                {
                    Catalogues.Make("CatA", "Catalogue A", 10, "Europe"),
                    Catalogues.Make("CatB", "Catalogue B", 20, "EUROPE")
                },
                new LoggingController(Path.GetTempFileName()), new LanguageController { LanguageId = 1 }, "CatA");
            databaseAccess.ArticlesRead -= countArticlesRead;

            Assert.Equal(new[] { 10, 11, 20, 21 }, databaseAccess.Articles.Select(a => a.NodeId).OrderBy(id => id));
            Assert.Equal(new[] { 10, 20 }, Assert.Single(databaseAccess.Regions).UsedInArticles.OrderBy(id => id));
            Assert.Equal(1, articlesRead);
            Assert.False(databaseAccess.IsBusy);
        }
    }
}
