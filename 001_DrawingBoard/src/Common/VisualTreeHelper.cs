using System.Windows;
using System.Windows.Media;

namespace DrawingBoard.Common
{
    /// <summary>
    /// Visual tree helper
    /// </summary>
    public class VisualTreeHelper<T> where T : DependencyObject, new()
    {
    }
}
