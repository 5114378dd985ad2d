using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Export;
using Dial.PlugIns.Standard.Offline.Model;

namespace Dial.PlugIns.Standard.Offline
{
    /// <summary>
    /// The class that the host program calls: it opens the catalogues and exports datasheets.
    /// Articles, regions and sending are reached through <see cref="DatabaseAccess.GetInstance" />.
    /// </summary>
    public class OfflinePlugIn
    {
        private readonly PdfExporter _pdfExporter;

        /// <summary>
        /// Opens the catalogues; the log and Config/LocalizedConfiguration.xml lie beside the assembly.
        /// </summary>
        /// <param name="catalogues">Where the catalogues' search tables lie.</param>
        /// <param name="languageId">The language whose texts the catalogues return.</param>
        /// <param name="demoMode">The mode: Demo Mode or Normal Mode.</param>
        public OfflinePlugIn(List<SearchTableLocationInformation> catalogues, int languageId, bool demoMode)
        {
            var folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var loggingController = new LoggingController(Path.Combine(folderPath, "Offline.log"));
            var languageController = new LanguageController { LanguageId = languageId };
            LocalizedConfiguration config;
            using (var stream = File.OpenRead(Path.Combine(folderPath, "Config", "LocalizedConfiguration.xml")))
            {
                config = (LocalizedConfiguration)new XmlSerializer(typeof(LocalizedConfiguration)).Deserialize(stream);
            }

            var databaseAccess = DatabaseAccess.GetInstance();
            _pdfExporter = new PdfExporter(databaseAccess, config, loggingController, demoMode);
            if (catalogues.Count == 1)
            {
                databaseAccess.InitializeSingleDatabaseAccess(catalogues[0], loggingController, languageController,
                    demoMode);
            }
            else
            {
                databaseAccess.InitializeMultiDatabaseAccess(catalogues, loggingController, languageController,
                    catalogues[0].DatabaseInternalName);
            }
        }

        /// <summary>
        /// Exports the article's datasheet as PDF to a file that the user chooses.
        /// </summary>
        public void ExportDatasheet(Article article)
        {
            _pdfExporter.ExportDatasheet(article);
        }
    }
}
