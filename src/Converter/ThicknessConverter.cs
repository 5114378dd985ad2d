using Dial.Infrastructure.Logging;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dial.PlugIns.Standard.Offline.Converter
{
    /// <summary>
    /// Converts the passed thickness.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class ThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Converts a given thickness.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns the converted thickness.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed Thickness; null or any other type throws.
            var thickness = (Thickness)value;
            // Keeps only the horizontal margins, so (5,3,7,2) becomes (5,0,7,0).
            return new Thickness(thickness.Left, 0, thickness.Right, 0);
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
