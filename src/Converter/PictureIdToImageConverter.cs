using Dial.Infrastructure.Logging;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.DataAccess;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Dial.PlugIns.Standard.Offline.Converter
{
    /// <summary>
    /// Converts picture id to image source to be shown by WPF.
    /// </summary>
    public class PictureIdToImageConverter : IValueConverter
    {    
        private readonly ImageSourceConverter _converter = new ImageSourceConverter();
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();

        /// <summary>
        /// Converts the picture id to an image source.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns the image as WPF image source.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every failure, including an unknown database, yields null, so the binding shows no
            // image.
            try
            {
                var article = value as Article;

                if (article != null)
                {
                    // LoadImageFile returns null for picture id 0 and prefers the reduced image
                    // when the database has reduced images.
                    var imageFile = _databaseAccess.LoadImageFile(article.Picture, article.Database.InternalName);

                    if (imageFile == null)
                    {
                        return null;
                    }

                    // ImageSourceConverter decodes the raw bytes in any format WPF supports.
                    return _converter.ConvertFrom(imageFile.BinaryContent);
                }

                return null;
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
