/*
 * Reads files embedded in the assembly as byte arrays and decodes two of them, the SQL profile as
 * UTF-8 text and the logo as an Image. Each property reads its resource again on every access.
 */
using System.Drawing;
using System.IO;
using System.Text;

namespace Dial.PlugIns.Standard.Offline.Resources
{
    /// <summary>
    /// The plug-in's embedded files.
    /// </summary>
    public static class Resource
    {
        public static byte[] DemoLuminaire => Read("DemoLuminaire.xml");

        public static string SearchTableProfile => Encoding.UTF8.GetString(Read("SearchTableProfile.sql"));

        public static byte[] DemoArticle => Read("DemoArticle.xml");

        public static byte[] DemoDatasheet => Read("DemoDatasheet.pdf");

        /// <summary>
        /// The MemoryStream stays undisposed because an Image made by Image.FromStream needs its
        /// stream open for as long as the image lives.
        /// </summary>
        public static Image PDFLogo => Image.FromStream(new MemoryStream(Read("PDFLogo.png")));

        private static byte[] Read(string name)
        {
            // The manifest name is the namespace plus the file name, such as
            // "Dial.PlugIns.Standard.Offline.Resources.PDFLogo.png"; a name that is not embedded
            // gives a null stream, so CopyTo throws.
            using (var stream = typeof(Resource).Assembly.GetManifestResourceStream(typeof(Resource).Namespace + "." + name))
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
