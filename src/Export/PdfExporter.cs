/*
 * Exports an article's datasheet to a PDF file chosen by the user and then opens it.
 * ExportDatasheet asks for a file name and resolves the article's DBA. It builds the manufacturer
 * block from the localized configuration plus a base64 logo, then fetches and clones the luminaire
 * structure. That structure goes to PdfCreator with the language id and the group flags. In demo
 * mode, an embedded demo PDF is written instead; a cancelled dialog ends the export silently, and
 * failures during creation are shown and logged.
 */
using Dial.Infrastructure.Logging;
using PdfDocument.StructureArticle;
using PdfDocument.Model;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Resources;
using Structure;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Dial.PlugIns.Backend.DataCorrection;
using Dial.PlugInComponents.Translations;
using System.Drawing.Imaging;
using System.Drawing;
using System.Reflection;
using Article = Dial.PlugInComponents.Model.Article;
using File = System.IO.File;

namespace Dial.PlugIns.Standard.Offline.Export
{
    /// <summary>
    /// Handles the processing of article data to create datasheets. 
    /// For this purpose, the article data is preprocessed and then automatically converted into a PDF.
    /// </summary>
    internal class PdfExporter
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly LocalizedConfiguration _config;
        private readonly ILogger _logger;
        private readonly bool _demoMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfExporter" /> class.
        /// </summary>
        /// <param name="databaseAccess">The access object for the database(s).</param>
        /// <param name="config">The localized configuration.</param>
        /// <param name="loggingController">The controller for logging.</param>
        public PdfExporter(DatabaseAccess databaseAccess, LocalizedConfiguration config,
            LoggingController loggingController, bool demoMode)
        {
            _databaseAccess = databaseAccess;
            _config = config;
            _logger = loggingController.Factory.CreateForType<PdfExporter>();
            _demoMode = demoMode;
        }

        /// <summary>
        /// Preprocesses article data and directly saves the extracted information as a PDF.
        /// </summary>
        /// <param name="article">The article whose data should be saved as a datasheet.</param>
        public void ExportDatasheet(Article article)
        {
            // The wait cursor covers the dialog, the data fetch and PDF creation, and is reset
            // when the block exits, including on exceptions.
            using (new WaitCursor())
            {
                if (_demoMode)
                {
                    ExportDemoDatasheet();
                    return;
                }

                // The suggested name is number_name with invalid characters removed; an empty
                // result means the dialog was cancelled.
                var saveFileName = GetFileNameFromDialog(article.Name, article.Number, "PDF file (*.pdf)|*.pdf");
                if (saveFileName.Equals(string.Empty))
                {
                    return;
                }

                // A null or whitespace internal name selects the first loaded database; an unknown one
                // makes GetDba throw before the try below.
                var dba = _databaseAccess.GetDba(article.Database.InternalName);

                // Built outside the try block below, so exceptions while reading the logo are not
                // caught by it.
                var manufacturerInfo = GetManufacturerInfo();

                var pdfCreator = new PdfCreator(dba, manufacturerInfo, _logger);

                using (new ProcessManagement.SingleCoreMode())
                {
                    try
                    {
                        // The cached luminaire is cloned, and the copy is what PdfCreator
                        // receives; the cast yields null if the clone is not a Structure.Article.
                        var edcStructure = _demoMode
                            ? Helper.Deserialize(Resource.DemoArticle) as Structure.Article
                            : (dba.GetLuminaireUsingFileCache(article.NodeId, _databaseAccess.LanguageId)
                                .Clone() as Structure.Article);
                        
                        // Each group flag is true only when its display name in the configuration
                        // is non-blank.
                        var isGroup1Set = !string.IsNullOrWhiteSpace(_config.Group1DisplayName);
                        var isGroup2Set = !string.IsNullOrWhiteSpace(_config.Group2DisplayName);

                        pdfCreator.CreatePdf(edcStructure, _databaseAccess.LanguageId, saveFileName, isGroup1Set,
                            isGroup2Set);

                        // Opens the saved PDF with the application associated with its file type.
                        Process.Start(new ProcessStartInfo(saveFileName));
                    }
                    catch (Exception ex)
                    {
                        // The user sees the translated error text, and only the exception message
                        // is logged.
                        MessageBox.Show(Translations.CantExportDatasheet);
                        _logger.Error("Can't export datasheet. " + ex.Message);
                    }
                }
            }
        }

        private void ExportDemoDatasheet()
        {
            // AddExtension appends .pdf when the user types a name without it.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = "DemoDatasheet",
                AddExtension = true,
                Filter = "PDF file (*.pdf)|*.pdf"
            };

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // WriteAllBytes replaces any existing file at the chosen path.
            File.WriteAllBytes(saveFileDialog.FileName, Resource.DemoDatasheet);
            Process.Start(new ProcessStartInfo(saveFileDialog.FileName));
        }

        private PdfManufacturerInfo GetManufacturerInfo()
        {
            return new PdfManufacturerInfo()
            {
                    
                    ManufacturerName = _config.ManufacturerNamePdf,
                    ManufacturerAddress = _config.ManufacturerAddress,
                    ManufacturerMail = _config.ManufacturerMail,
                    ManufacturerPhone = _config.ManufacturerPhone,
                    ManufacturerUrl = _config.WebsiteLink,
                    PdfLogo = GetPdfLogoAsBase64(),
            };
        }

        /// <summary>
        /// In demo mode the logo is read from Config/PDFLogo.png next to the executing assembly;
        /// otherwise the PDFLogo resource image is converted to bytes. InsertLineBreaks breaks the
        /// base64 text every 76 characters.
        /// </summary>
        private string GetPdfLogoAsBase64()
        {
            if (_demoMode)
            {
                var folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Convert.ToBase64String(File.ReadAllBytes(Path.Combine(folderPath, "Config/PDFLogo.png")),
                    Base64FormattingOptions.InsertLineBreaks);
            }
            var converter = new ImageConverter();
            return Convert.ToBase64String((byte[])converter.ConvertTo(Resource.PDFLogo, typeof(byte[])),
                Base64FormattingOptions.InsertLineBreaks);
        }

        private string GetFileNameFromDialog(string articleName, string articleNumber, string fileFilter)
        {
            var saveFileDialog = new SaveFileDialog
            {
                    FileName = DeleteInvalidCharactersFromFilename(articleNumber +"_"+ articleName),
                    AddExtension = true,
                    Filter = fileFilter
            };

            return saveFileDialog.ShowDialog() != DialogResult.OK ? string.Empty : saveFileDialog.FileName;
        }

        /// <summary>
        /// Strips the characters &lt; &gt; : " / \ | ? * and all spaces. For example, number "AB
        /// 12" and name "Lamp/X" give "AB12_LampX".
        /// </summary>
        private string DeleteInvalidCharactersFromFilename(string filename)
        {
            filename = filename.Replace("<", "");
            filename = filename.Replace(">", "");
            filename = filename.Replace(":", "");
            filename = filename.Replace("\"", "");
            filename = filename.Replace("/", "");
            filename = filename.Replace("\\", "");
            filename = filename.Replace("|", "");
            filename = filename.Replace("?", "");
            filename = filename.Replace("*", "");
            filename = filename.Replace(" ", "");
            return filename;
        }
    }
}
