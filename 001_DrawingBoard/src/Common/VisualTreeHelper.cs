/*
 * Walks up the visual tree from an element to find its nearest ancestor of type T, or null if none
 * exists.
 */
using System.Windows;
using System.Windows.Media;

namespace DrawingBoard.Common
{
    /// <summary>
    /// Visual tree helper
    /// </summary>
    public class VisualTreeHelper<T> where T : DependencyObject, new()
    {
        public T GetFirstParent(DependencyObject element)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            // The element itself is never tested; the search starts at its parent and climbs until
            // a match or the root.
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
