/*
 * Exports a datasheet into a random temporary PDF, answering the dialogs through Dialogs.Answer
 * with a file name or null. The first test checks that the generated PDF holds the article's
 * number, name and catalogue text. The second checks that demo mode writes the embedded demo
 * datasheet byte for byte.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Resources;
using Xunit;

namespace Tests
{
    public class DatasheetTests
    {
        /// <summary>
        /// Each test instance gets its own random path, so the two tests never write the same file.
        /// </summary>
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");

        [Fact]
        public void WritesTheArticlesDatasheetToTheChosenFileAndNothingWhenCancelled()
        {
            var plugIn = Catalogues.Start();
            var article = DatabaseAccess.GetInstance().Articles.Single(a => a.NodeId == 20);

            // A null answer cancels the save dialog, so "Save As" is the only dialog recorded.
            Assert.Equal(new[] { "Save As" }, Dialogs.Answer(null, () => plugIn.ExportDatasheet(article)));
            // Mono can't open the written PDF through the shell, so a message box follows the dialog.
            Assert.Equal(2, Dialogs.Answer(_fileName, () => plugIn.ExportDatasheet(article)).Count);

            using (var document = UglyToad.PdfPig.PdfDocument.Open(_fileName))
            {
                var text = document.GetPage(1).Text;
                Assert.Contains("N20", text);
                Assert.Contains("Spot 20", text);
                Assert.Contains("Sample Lighting", text);
            }
        }

        [Fact]
        public void WritesTheDemoDatasheetUnchangedInDemoMode()
        {
            // Start(true) opens the catalogues in demo mode.
            var plugIn = Catalogues.Start(true);

            // Mono can't open the written PDF through the shell.
            Assert.Throws<Win32Exception>(() => Dialogs.Answer(_fileName,
                () => plugIn.ExportDatasheet(DatabaseAccess.GetInstance().Articles.First())));

            // The Win32Exception comes only after the file is written, so its bytes can still be
            // compared with Resource.DemoDatasheet.
            Assert.Equal(Resource.DemoDatasheet, File.ReadAllBytes(_fileName));
        }
    }
}
