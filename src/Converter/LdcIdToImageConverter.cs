/*
 * Renders an Article's light distribution curve as a square PNG polar chart for WPF binding.
 * Convert finds the article's photometry file by its Ldc id in the database named by the article
 * and parses it. It then draws the chart with legends, labels and frame switched off and decodes
 * the PNG into an ImageSource. A missing article, an Ldc id of 0, or any failure while loading or
 * drawing yields null, and ConvertBack is not supported.
 */
using Dial.Infrastructure.Logging;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.DataAccess;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using Dial.PhotometrySuite.Gfx.Factory;
using Dial.PhotometrySuite.Core.Public;
using Dial.PhotometrySuite.Charts.DataInterface;


namespace Dial.PlugIns.Standard.Offline.Converter
{
    /// <summary>
    /// Converts LDC id to image.
    /// </summary>
    public class LdcIdToImageConverter : IValueConverter
    {
        private readonly ImageSourceConverter _converter = new ImageSourceConverter();
        /// <summary>
        /// Shared DatabaseAccess singleton; its databases must be initialized before Convert can
        /// return an image.
        /// </summary>
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();
        private readonly GfxFactory _gfxFactory = new GfxFactory(GfxFormat.Png);

        /// <summary>
        /// Converts an LDC id to an image.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns the converted image.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var article = value as Article;

            if (article == null)
            {
                return null;
            }

            var ldc = article.Ldc;

            // An Ldc id of 0 is treated as having no photometry file, so nothing is looked up.
            if (ldc == 0)
            {
                return null;
            }
            
            // Edge length in pixels: a parameter such as "120" gives a 120x120 chart, and no
            // parameter gives 200x200.
            var imageSize = 200;

            if (parameter != null)
            {
                imageSize = System.Convert.ToInt32(parameter);
            }

            try
            {
                byte[] imageData;

                // The file's bytes are wrapped in a stream that stays open until the chart has
                // been parsed and built inside this block.
                using (var stream = new MemoryStream(_databaseAccess.GetDba(article.Database.InternalName).GetFile(ldc, true).BinaryContent))
                {
                    var photometryParser = Dial.PhotometrySuite.Import.Module.CreatePhotometryParser(LorReturnMode.Off);
                    var chartSettings = Dial.PhotometrySuite.Charts.Module.ChartSettings.CreateForPolarLdc();

                    chartSettings.ShowPlanesLegend = false;
                    chartSettings.ShowEfficacy = false;
                    chartSettings.ShowEfficiency = false;
                    chartSettings.ShowAngles = false;
                    chartSettings.ShowIntensities = false;
                    chartSettings.ShowLegend = false;
                    chartSettings.DrawFrame = false;
                    chartSettings.Dimensions = new CanvasSize(imageSize, imageSize);

                    var ldcChart = Dial.PhotometrySuite.Charts.Module.Charts.CreatePolarLdcChart(photometryParser.Parse(stream, false), chartSettings);
                    // The chart is written as PNG bytes, which ImageSourceConverter then decodes
                    // into an ImageSource.
                    imageData = _gfxFactory.SaveToByteArray(ldcChart.Create(GfxFormat.Png));
                }

                return _converter.ConvertFrom(imageData);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only one way binding, therefore method not needed
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
