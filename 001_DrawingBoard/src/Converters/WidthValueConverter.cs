/*
 * Maps a page orientation to a width for binding. Portrait values give 470, any other orientation
 * gives 718, and a value that is not a PageOrientation gives 470.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Microsoft.Phone.Controls;

namespace DrawingBoard.Converters
{
    public class WidthValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PageOrientation)
            {
                PageOrientation po = (PageOrientation)value;
                if (po.Equals( PageOrientation.Portrait) ||
                    po.Equals(PageOrientation.PortraitDown) ||
                    po.Equals(PageOrientation.PortraitUp))
                {
                    return 470;
                }
                else
                {
                    // Landscape, LandscapeLeft, LandscapeRight and None all reach this branch.
                    return 718;
                }
            }
            
            return 470;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
