/*
 * Checks the catalogue access layer against the catalogues that Catalogues.Start opens, CatA and
 * CatB. It covers merged articles and regions, sending to the host project, picture loading,
 * catalogue lookup and logging of a rejected article. State lives in DatabaseAccess and in
 * HostProject.Luminaires, which is never cleared between tests, so the assembly attribute turns
 * off parallel tests.
 */
using System;
using System.IO;
using System.Linq;
using Dial.PlugIns.Standard.Offline;
using Dial.Dialux.LuminaireDataTools;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CatalogueTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test reads GetInstance afresh
        /// and calls Catalogues.Start before using it.
        /// </summary>
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();

        [Fact]
        public void OpensCataloguesWithTheirArticlesAndMergedRegions()
        {
            var articlesRead = 0;
            Action countArticlesRead = () => articlesRead++;
            _databaseAccess.ArticlesRead += countArticlesRead;

            // The handler is attached only around Start, so loads in other tests never reach this
            // local counter.
            Catalogues.Start();
            _databaseAccess.ArticlesRead -= countArticlesRead;

            // Node ids 10 and 11 and 20 and 21 come from the two catalogues; sorting keeps the
            // merge order out of the check.
            Assert.Equal(new[] { 10, 11, 20, 21 }, _databaseAccess.Articles.Select(a => a.NodeId).OrderBy(id => id));
            // A region present in both catalogues becomes one region listing articles 10 and 20.
            Assert.Equal(new[] { 10, 20 }, Assert.Single(_databaseAccess.Regions).UsedInArticles.OrderBy(id => id));
            // ArticlesRead fires once for the whole start, not once per catalogue.
            Assert.Equal(1, articlesRead);
            Assert.False(_databaseAccess.IsBusy);
        }

        [Fact]
        public void SendsAnArticleOfALabelledCatalogueToTheHostProject()
        {
            Catalogues.Start();

            _databaseAccess.SendToDialux(_databaseAccess.Articles.Single(a => a.NodeId == 20));

            // Article 20 arrives as the last luminaire, with its number "N20".
            Assert.Equal("N20", HostProject.Luminaires.Last().Number);
        }
    
        [Fact]
        public void LoadsReducedPicturesWhereTheCatalogueHasThemElseTheFullFile()
        {
            Catalogues.Start();

            // Picture 1 of CatA has a reduced copy, {2}; picture 3 has none, so the full file {1,
            // 1} comes back, and CatB always gives the full file.
            Assert.Equal(new byte[] { 2 }, _databaseAccess.LoadImageFile(1, "CatA").BinaryContent);
            Assert.Equal(new byte[] { 1, 1 }, _databaseAccess.LoadImageFile(3, "CatA").BinaryContent);
            Assert.Equal(new byte[] { 1, 1 }, _databaseAccess.LoadImageFile(1, "CatB").BinaryContent);
            Assert.Null(_databaseAccess.LoadImageFile(0, "CatA"));
        }

        [Fact]
        public void GetDbaFallsBackToTheFirstCatalogueAndRejectsAnUnknownOne()
        {
            Catalogues.Start();

            // A blank name returns the first repository's own DBA object, which Assert.Same checks
            // by reference.
            Assert.Same(_databaseAccess.DbaRepository.First().Dba, _databaseAccess.GetDba(" "));
            Assert.Throws<InvalidOperationException>(() => _databaseAccess.GetDba("Unknown"));
        }

        [Fact]
        public void DoesNotSendAnArticleWithoutPhotometryAndLogsIt()
        {
            var logFile = Path.Combine(Path.GetDirectoryName(typeof(OfflinePlugIn).Assembly.Location), "Offline.log");
            // The log is deleted first so the Contains check sees only what this test wrote.
            File.Delete(logFile);
            Catalogues.Start();
            var luminaireCount = HostProject.Luminaires.Count;

            _databaseAccess.SendToDialux(_databaseAccess.Articles.Single(a => a.NodeId == 21));

            // An unchanged count shows the rejected article added no luminaire.
            Assert.Equal(luminaireCount, HostProject.Luminaires.Count);
            Assert.Contains("DatabaseAccess: Article has invalid photometries: Spot 20 B_N20-B", File.ReadAllText(logFile));
        }
    }
}
