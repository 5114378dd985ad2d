// Stand-in for the maker's datasheet library (PdfDocument): writes a one-page datasheet with the
// article's and the manufacturer's data and the logo through PdfPig.
using System;
using Dial.Infrastructure.Logging;
using PdfDocument.Model;
using Structure;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace PdfDocument.Model
{
    /// <summary>
    /// The manufacturer's data printed on a datasheet; PdfLogo is a base64 PNG.
    /// </summary>
    public class PdfManufacturerInfo
    {
        public string ManufacturerName { get; set; }

        public string ManufacturerAddress { get; set; }

        public string ManufacturerMail { get; set; }

        public string ManufacturerPhone { get; set; }

        public string ManufacturerUrl { get; set; }

        public string PdfLogo { get; set; }
    }
}

namespace PdfDocument.StructureArticle
{
    /// <summary>
    /// Creates datasheets of a catalogue's articles.
    /// </summary>
    public class PdfCreator
    {
        private readonly PdfManufacturerInfo _manufacturerInfo;
        private readonly ILogger _logger;

        public PdfCreator(DBA dba, PdfManufacturerInfo manufacturerInfo, ILogger logger)
        {
            _manufacturerInfo = manufacturerInfo;
            _logger = logger;
        }

        /// <summary>
        /// Writes the datasheet; the article already holds its texts in the language asked for.
        /// </summary>
        public void CreatePdf(Structure.Article article, int languageId, string fileName, bool isGroup1Set,
            bool isGroup2Set)
        {
            try
            {
                var builder = new PdfDocumentBuilder();
                var page = builder.AddPage(PageSize.A4);
                var font = builder.AddStandard14Font(Standard14Font.Helvetica);
                page.AddPng(Convert.FromBase64String(_manufacturerInfo.PdfLogo), new PdfRectangle(50, 742, 150, 792));
                var y = 700;
                foreach (var line in new[]
                {
                    article.Number, article.Name, article.Description, string.Empty, _manufacturerInfo.ManufacturerName,
                    _manufacturerInfo.ManufacturerAddress, _manufacturerInfo.ManufacturerMail,
                    _manufacturerInfo.ManufacturerPhone, _manufacturerInfo.ManufacturerUrl
                })
                {
                    page.AddText(line ?? string.Empty, 12, new PdfPoint(50, y -= 20), font);
                }

                System.IO.File.WriteAllBytes(fileName, builder.Build());
            }
            catch (Exception e)
            {
                _logger.Error(e, "Can't create PDF");
                throw;
            }
        }
    }
}
