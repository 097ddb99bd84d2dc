/*
 * Edits stroke color and size. The view model is seeded from the App's current values, and only OK
 * copies the choices back before returning. Cancel just goes back, so unsaved choices are dropped
 * with the page.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DrawingBoard.ViewModels;
using DrawingBoard.Resources;

namespace DrawingBoard.Views
{
    public partial class SettingPage : PhoneApplicationPage
    {
        private SettingViewModel settingViewModel = null;
        public SettingPage()
        {
            InitializeComponent();

            settingViewModel = this.Resources["vmSetting"] as SettingViewModel;
            this.DataContext = settingViewModel;
            App app = App.Current as App;

            // DrawHeight seeds the single size choice; OK later writes that one value to both
            // DrawHeight and DrawWidth.
            settingViewModel.SelectedSize = app.DrawHeight;
            settingViewModel.SelectedColor = app.DrawColor;

            this.Loaded +=new RoutedEventHandler(SettingPage_Loaded);
        }

        void SettingPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels are set by index, so the application bar must keep OK at position 0 and
            // Cancel at position 1.
            System.Resources.ResourceManager LocalizedResources = new System.Resources.ResourceManager(typeof(DrawingBoard.Resources.AppResource));
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = LocalizedResources.GetString("OkKey");
            (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = LocalizedResources.GetString("CancelKey");
        }

        private void appBarCancel_Click(object sender, EventArgs e)
        {
            this.NavigationService.GoBack();
        }
        private void appBarOk_Click(object sender, EventArgs e)
        {
            App app = App.Current as App;
            app.DrawColor = settingViewModel.SelectedColor;
            // Height and width get the same selected size, so the stroke shape stays equal in both
            // directions.
            app.DrawHeight = settingViewModel.SelectedSize;
            app.DrawWidth = settingViewModel.SelectedSize;            
            this.NavigationService.GoBack();
        }
    }
}
