/*
 * Opens the catalogue folders given as all but the last argument in an OfflinePlugIn, then reads
 * the resulting articles through DatabaseAccess.GetInstance(). It prints each article in number
 * order with its catalogue label, regions and picture size. It then sends the article whose number
 * is the last argument to the host project and exports that article's datasheet. A timer closes
 * any form left open during the export.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dial.Dialux.LuminaireDataTools;
using Dial.PlugIns.Standard.Offline;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Model;

namespace Example
{
    /// <summary>
    /// Plays the host program: Example.exe CATALOGUE_FOLDER... ARTICLE_NUMBER. Each folder holds a
    /// Catalogue.dxb and its SearchTable.db; its name is the catalogue's internal name.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // TrimEnd('/') matters because Path.GetFileName of "cats/CatA/" is empty, while of
            // "cats/CatA" it is "CatA", the internal name the catalogue is looked up by.
            var plugIn = new OfflinePlugIn(args.Take(args.Length - 1).Select(folder => new SearchTableLocationInformation
            {
                DatabaseInternalName = Path.GetFileName(Path.GetFullPath(folder).TrimEnd('/')),
                SearchTablePath = Path.Combine(folder, "SearchTable.db")
            }).ToList(), 1, false);
            var databaseAccess = DatabaseAccess.GetInstance();

            foreach (var article in databaseAccess.Articles.OrderBy(a => a.Number))
            {
                // A region belongs to the article when its UsedInArticles holds the article's
                // NodeId; an article in no region prints an empty list.
                var regions = databaseAccess.Regions.Where(r => r.UsedInArticles.Contains(article.NodeId))
                    .Select(r => r.Name);
                // LoadImageFile can return null, for example for picture 0, so the line prints 0
                // bytes rather than failing.
                var picture = databaseAccess.LoadImageFile(article.Picture, article.Database.InternalName);
                Console.WriteLine($"{article.Number}  {article.Name}  [{article.Database.Label}]  regions: " +
                    $"{string.Join(", ", regions)}  picture: {picture?.BinaryContent.Length ?? 0} bytes");
            }

            // First throws InvalidOperationException when no article carries the number given as
            // the last argument.
            var chosenArticle = databaseAccess.Articles.First(a => a.Number == args.Last());
            databaseAccess.SendToDialux(chosenArticle);
            // An article without valid photometry adds nothing, which leaves null here or an
            // earlier luminaire as the last one.
            var luminaire = HostProject.Luminaires.LastOrDefault();
            Console.WriteLine(luminaire == null
                ? "The host's project received nothing."
                : $"The host's project received: {luminaire.Number}  {luminaire.Name}  {luminaire.Description}");

            // Nobody clicks here: the save dialog is shown for two seconds, then closed.
            var timer = new Timer { Interval = 2000 };
            // This is a Windows Forms timer, so the tick runs on the UI thread while the modal
            // save dialog pumps messages.
            timer.Tick += (sender, e) =>
            {
                // ToList copies the collection first because closing a form removes it from
                // OpenForms during the loop.
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    Console.WriteLine($"Dialog \"{form.Text}\" shown, closed by the example.");
                    form.Close();
                }
            };
            timer.Start();
            plugIn.ExportDatasheet(chosenArticle);
            timer.Stop();
        }
    }
}
