/*
 * Declares an empty generic helper whose type argument needs a parameterless constructor.
 */
using System.IO.IsolatedStorage;
using System.Windows;

namespace DrawingBoard.Common
{
    public class IsolatedFileHelper<T> where T : new()
    {
    }
}
