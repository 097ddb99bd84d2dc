using System;

namespace DrawingBoard.Common
{
    /// <summary>
    /// Dialog event args
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        /// <summary>
        /// Carries which of the two UserTypes.DialogResult values the dialog closed with.
        /// </summary>
        public UserTypes.DialogResult DialogResult { get; set; }
    }
}
