/*
 * Shows the error message that App passes in the query string when a navigation fails.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace DrawingBoard.Views
{
    public partial class ErrorPage : PhoneApplicationPage
    {
        public ErrorPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ErrorPage_Loaded);
        }

        void ErrorPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the ErrorMessage key is read; with an empty query string the text block keeps
            // its default text.
            if (this.NavigationContext.QueryString.Count > 0)
            {
                this.tbErrorMessage.Text = this.NavigationContext.QueryString["ErrorMessage"].ToString();
            }
        }
    }
}
