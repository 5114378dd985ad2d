using System;
using System.Linq;
using Dial.Dialux.LuminaireDataTools;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CatalogueTests
    {
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();

        [Fact]
        public void OpensCataloguesWithTheirArticlesAndMergedRegions()
        {
            var articlesRead = 0;
            Action countArticlesRead = () => articlesRead++;
            _databaseAccess.ArticlesRead += countArticlesRead;

            Catalogues.Start();
            _databaseAccess.ArticlesRead -= countArticlesRead;

            Assert.Equal(new[] { 10, 11, 20, 21 }, _databaseAccess.Articles.Select(a => a.NodeId).OrderBy(id => id));
            Assert.Equal(new[] { 10, 20 }, Assert.Single(_databaseAccess.Regions).UsedInArticles.OrderBy(id => id));
            Assert.Equal(1, articlesRead);
            Assert.False(_databaseAccess.IsBusy);
        }

        [Fact]
        public void SendsAnArticleOfALabelledCatalogueToTheHostProject()
        {
            Catalogues.Start();

            _databaseAccess.SendToDialux(_databaseAccess.Articles.Single(a => a.NodeId == 20));

            Assert.Equal("N20", HostProject.Luminaires.Last().Number);
        }
    }
}
