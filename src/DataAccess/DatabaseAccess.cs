using Dial.Infrastructure.Logging;
using Dial.Dialux.LuminaireDataTools;
using Dial.PlugInComponents;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Backend.DataCorrection;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.Model;
using Dial.PlugIns.Standard.Offline.Resources;
using NewDatabaseSupport;
using Structure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dial.PlugIns.Backend;
using File = Structure.File;
using Article = Dial.PlugInComponents.Model.Article;
using Region = Dial.PlugInComponents.Model.Region;

namespace Dial.PlugIns.Standard.Offline.DataAccess
{
    /// <summary>
    /// This is the data access class for the database. Should be used a singleton.
    /// </summary>
    public class DatabaseAccess
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe initialization, so concurrent GetInstance calls
        /// from the converters still get a single instance.
        /// </summary>
        private static readonly Lazy<DatabaseAccess> LazyInstance =
            new Lazy<DatabaseAccess>(() => new DatabaseAccess());

        private ILogger _logger;
        private LanguageController _languageController;
        private int _nrDatabases;
        /// <summary>
        /// LoadProducts raises ArticlesRead only when this counter equals _nrDatabases.
        /// </summary>
        private int _nrLoadedDatabases;
        private bool _demoMode;

        public int LanguageId { get; private set; }

        public List<DbaRepository> DbaRepository { get; private set; }

        public List<Article> Articles { get; private set; }

        public List<Region> Regions { get; private set; }

        public event Action ArticlesRead;

        public string DatabaseInternalName { get; private set; }

        /// <summary>
        /// InitializeDatabaseAccess sets this to true. It returns to false only after every
        /// database has loaded and ArticlesRead has been raised.
        /// </summary>
        public bool IsBusy { get; set; }

        public static DatabaseAccess GetInstance()
        {
            return LazyInstance.Value;
        }

        private DatabaseAccess()
        {
        }

        /// <summary>
        /// Initializes the database access for single client databases.
        /// </summary>
        /// <param name="searchTableLocationInformation">The search table location information.</param>
        /// <param name="loggingController">The logging controller.</param>
        /// <param name="languageController">The language controller to set up the language.</param>
        /// <param name="demoMode">The mode: Demo Mode or Normal Mode.</param>
        public void InitializeSingleDatabaseAccess(SearchTableLocationInformation searchTableLocationInformation,
            LoggingController loggingController, LanguageController languageController, bool demoMode)
        {
            _demoMode = demoMode;
            // Must run first: it creates the logger used below and resets the counters, articles
            // and regions, so a repeated call starts empty.
            InitializeDatabaseAccess(loggingController, languageController, 1);

            DatabaseInternalName = searchTableLocationInformation.DatabaseInternalName;

            // The catalogue file must sit in the same folder as the search table.
            var dbFilePath = Path.Combine(Path.GetDirectoryName(searchTableLocationInformation.SearchTablePath),
                "Catalogue.dxb");

            // In demo mode the search tables are checked and built before the DBA opens. A false
            // result ends the whole process with exit code 0, while an exception is only logged
            // and loading continues.
            if (demoMode)
            {
                try
                {
                    var singleDbSupporter = new NewDbSupporter(dbFilePath, string.Empty, Resource.SearchTableProfile);
                    if (!singleDbSupporter.CheckAndBuildSearchTable(false))
                    {
                        MessageBox.Show("Can't create SearchTables.", "Error", MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                        Environment.Exit(0);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Can't create SearchTables");
                }
            }

            DbaRepository = new List<DbaRepository>();

            var dba = InitializeDba(dbFilePath);

            dba.OpenDBConnection();
            DbaRepository.Add(new DbaRepository
            {
                    DatabaseInternalName = DatabaseInternalName,
                    Dba = dba,
                    UseReducedImages = dba.AreReducedImagesAvailable()
            });

            // Reading articles raises StructureCreated, which runs LoadProducts; with one database
            // that call completes loading.
            InitArticleStructureGenerator(searchTableLocationInformation.SearchTablePath);
        }

        /// <summary>
        /// Initializes the database access for multi client databases.
        /// </summary>
        /// <param name="searchTableLocationInformation">The search table location information.</param>
        /// <param name="loggingController">The logging controller.</param>
        /// <param name="languageController">The language controller to set up the language.</param>
        /// <param name="databaseForManufacturerInfo">The name of the database for manufacturer info.</param>
        public void InitializeMultiDatabaseAccess(List<SearchTableLocationInformation> searchTableLocationInformation,
            LoggingController loggingController, LanguageController languageController,
            string databaseForManufacturerInfo)
        {
            InitializeDatabaseAccess(loggingController, languageController, searchTableLocationInformation.Count);

            DbaRepository = new List<DbaRepository>();

            // Databases open concurrently, so DbaRepository is in completion order. The "first"
            // entry that GetDba and GetUseReducedImages fall back to is whichever database
            // finished first.
            Parallel.ForEach(searchTableLocationInformation, info =>
            {
                var dbFilePath = Path.Combine(Path.GetDirectoryName(info.SearchTablePath), "Catalogue.dxb");

                var dba = InitializeDba(dbFilePath);

                dba.OpenDBConnection();
                // List<T> is not thread-safe, so adds from the parallel loop are serialized on the
                // list itself.
                lock (DbaRepository)
                {
                    DbaRepository.Add(new DbaRepository
                    {
                            DatabaseInternalName = info.DatabaseInternalName,
                            Dba = dba,
                            UseReducedImages = dba.AreReducedImagesAvailable()
                    });
                }

                InitArticleStructureGenerator(info.SearchTablePath);
            });
        }

        private void InitializeDatabaseAccess(LoggingController loggingController,
            LanguageController languageController, int nrDatabases)
        {
            IsBusy = true;
            _logger = loggingController.Factory.CreateForType<DatabaseAccess>();
            _languageController = languageController;
            LanguageId = languageController.LanguageId;

            _nrDatabases = nrDatabases;
            _nrLoadedDatabases = 0;
            Articles = new List<Article>();
            Regions = new List<Region>();
        }

        /// <summary>
        /// Only constructs the DBA; callers must call OpenDBConnection. Up to 100 articles and 1000
        /// items are cached, both with the Largest strategy. Errors are logged and rethrown.
        /// </summary>
        public DBA InitializeDba(string dbFilePath)
        {
            try
            {
                return new DBA(dbFilePath)
                {
                        UseCatalogueCache = true,
                        ArticleCacheLimit = 100,
                        ArticleCacheStrategy = DBA.CacheStrategy.Largest,
                        ItemCacheLimit = 1000,
                        ItemCacheStrategy = DBA.CacheStrategy.Largest
                };
            }
            catch (Exception e)
            {
                _logger.Error(e, "Can't initialize DBA");
                throw;
            }
        }

        /// <summary>
        /// A failure here is logged and swallowed. LoadProducts then never runs for this database,
        /// so the loaded count cannot reach the total, ArticlesRead is not raised and IsBusy stays
        /// true.
        /// </summary>
        private void InitArticleStructureGenerator(string searchTablePath)
        {
            try
            {
                var articleStructureGenerator = new ArticleStructureGenerator(searchTablePath);
                articleStructureGenerator.StructureCreated += () => LoadProducts(articleStructureGenerator);
                articleStructureGenerator.ReadArticles();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Can't generate article structure.");
            }
        }

        private void LoadProducts(ArticleStructureGenerator articleStructureGenerator)
        {

            // A named mutex is system-wide on Windows. It serializes the appends to Articles and
            // Regions and the counter update, both across the parallel loaders here and across
            // processes using the same name.
            var allLoaded = false;
            using (var readMutex = new Mutex(false, "LoadProducts"))
            {
                var holdsMutex = false;

                try
                {
                    // Waits with no timeout until ownership is obtained.
                    holdsMutex = readMutex.WaitOne();

                    Articles.AddRange(articleStructureGenerator.Articles.Values);
                    MergeRegions(articleStructureGenerator.Regions);

                    allLoaded = ++_nrLoadedDatabases == _nrDatabases;
                }
                catch (Exception e)
                {
                    _logger.Error(e, holdsMutex ? "Could not load data" : "Unable to get ownership of the mutex");
                }
                finally
                {
                    if(holdsMutex)
                        readMutex.ReleaseMutex();
                }
            }


            // Only the call that brought the count up to the total, as read under the mutex, goes on
            // to correct the data and notify subscribers.
            if (!allLoaded) return;
            // Correction runs once over the articles from all databases before ArticlesRead is
            // raised. IsBusy is cleared only after the handlers return.
            new DataCorrector().CorrectArticleInfos(Articles);
            InvokeArticlesRead();
            IsBusy = false;
        }

        /// <summary>
        /// Regions are matched by name ignoring case, so "Europe" and "EUROPE" become one entry.
        /// The first region keeps its object; later ones only append their UsedInArticles, and
        /// duplicates are not removed.
        /// </summary>
        private void MergeRegions(ConcurrentDictionary<int, Region> newRegions)
        {
            foreach (var region in newRegions.Values)
            {
                if (Regions.Any(r => r.Name.ToLower().Equals(region.Name.ToLower())))
                {
                    Regions.First(r => r.Name.ToLower().Equals(region.Name.ToLower()))
                        .UsedInArticles.AddRange(region.UsedInArticles);
                }
                else
                {
                    Regions.Add(region);
                }
            }
        }

        /// <summary>
        /// Sends an article to Dialux.
        /// </summary>
        /// <param name="article">The article that should be sent to Dialux.</param>
        public void SendToDialux(Article article)
        {
            using (new WaitCursor())
            {
                // Demo mode sends the embedded luminaire and never touches a database.
                if (_demoMode)
                {
                    ULDCreator uldCreator = new ULDCreatorClass();
                    uldCreator.CreateFromSafearray(Resource.DemoLuminaire);
                    uldCreator.SendToProject();
                    return;
                }

                var dba = GetDba(article.Database.InternalName);

                using (new ProcessManagement.SingleCoreMode())
                {
                    
                    // Exceptions from reading the luminaire are not caught in this method.
                    var edcStructure = dba.GetLuminaireUsingFileCache(article.NodeId, _languageController.LanguageId);

                    // Articles with invalid photometries are logged and skipped without a message
                    // to the user.
                    if (ULDEngine.HasArticleInvalidPhotometries(edcStructure))
                    {
                        _logger.Error("Article has invalid photometries: " + article.Name + "_" + article.Number);
                        return;
                    }

                    try
                    {
                        ULDEngine.CreateULDAndSendToProject(edcStructure);
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Can't send article to DIALux. " + e.Message);
                    }
                }
            }
        }
        
        /// <summary>
        /// Loads an image file using the specified file identifier and the internal database name.
        /// </summary>
        /// <param name="fileNodeId">The file's unique identifier within the database.</param>
        /// <param name="databaseInternalName">The name which identifies the database.</param>
        /// <returns>Returns the specified file or null if no file was found.</returns>
        public File LoadImageFile(int fileNodeId, string databaseInternalName)
        {
            // Zero means the article has no picture.
            if (fileNodeId == 0)
            {
                return null;
            }

            var dba = GetDba(databaseInternalName);

            File imageFile;

            // When reduced images are available they are tried first, and any failure falls back
            // to the full file. Exceptions from GetFile reach the caller.
            if (GetUseReducedImages(databaseInternalName))
            {
                try
                {
                    imageFile = dba.GetReducedImageFile(fileNodeId, true);
                }
                catch (Exception)
                {
                    imageFile = dba.GetFile(fileNodeId, true);
                }
            }
            else
            {
                return dba.GetFile(fileNodeId, true);
            }

            return imageFile;
        }

        /// <summary>
        /// Returns the dba for the specified database. If the name is not specified the dba of the first database is returned.
        /// </summary>
        /// <param name="databaseInternalName">The name which identifies the database.</param>
        /// <returns>Returns the specified dba or the first one if no name was given.</returns>
        public DBA GetDba(string databaseInternalName)
        {
            // An empty repository, or a name not found, makes First throw
            // InvalidOperationException.
            if (string.IsNullOrWhiteSpace(databaseInternalName))
            {
                return DbaRepository.First().Dba;
            }

            return DbaRepository.First(x => x.DatabaseInternalName.Equals(databaseInternalName)).Dba;
        }

        /// <summary>
        /// Returns whether the specified database is using reduced images.
        /// </summary>
        /// <param name="databaseInternalName">The name which identifies the database.</param>
        /// <returns>Returns true if it is using reduced image, false otherwise.</returns>
        public bool GetUseReducedImages(string databaseInternalName)
        {
            if (string.IsNullOrWhiteSpace(databaseInternalName))
            {
                return DbaRepository.First().UseReducedImages;
            }

            return DbaRepository.First(x => x.DatabaseInternalName.Equals(databaseInternalName)).UseReducedImages;
        }

        /// <summary>
        /// Invokes the event ArticlesRead.
        /// </summary>
        private void InvokeArticlesRead()
        {
            ArticlesRead?.Invoke();
        }
    }
}
