/*
 * Result values a dialog can report, either OK or Cancel.
 */
namespace DrawingBoard.Common
{
    public class UserTypes
    {
        public enum DialogResult
        {
            OK,
            Cancel
        }
    }      
}
