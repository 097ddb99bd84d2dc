/*
 * One-way converter that turns a bound Color into a SolidColorBrush. Any other value, including
 * null, becomes a red brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DrawingBoard.ViewModels;

namespace DrawingBoard.Converters
{
    public class StrokeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color)
            {
                return new SolidColorBrush( (Color)value);
            }

            return new SolidColorBrush(Colors.Red);
        }

        /// <summary>
        /// Bindings cannot push a brush back into a color.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
