/*
 * Lists the pictures saved in isolated storage and lets the user open one, start a new one, or
 * select several and delete them. Each navigation to the page rescans the store and replaces the
 * view model's collection, which the list is bound to. Deleting removes both the file and the
 * matching item from that collection. A hold on an item's button toggles its selection and green
 * tint, while a tap opens the picture through a "/DrawBoard/{name}" route that the App's UriMapper
 * resolves.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DrawingBoard.ViewModels;
using System.IO.IsolatedStorage;
using DrawingBoard.Common;
using DrawingBoard.Models;

namespace DrawingBoard.Views
{
    public partial class DrawingBoardList : PhoneApplicationPage
    {
        private PicListViewModel picListViewModel;

        public DrawingBoardList()
        {
            InitializeComponent();

            // The view model is the instance declared in the page resources, and it also becomes
            // the DataContext so the page's bindings use the same object.
            picListViewModel = this.Resources["picListViewModel"] as PicListViewModel;
            this.DataContext = picListViewModel;

            this.Loaded += new RoutedEventHandler(DrawingBoardList_Loaded);
            this.OrientationChanged += new EventHandler<OrientationChangedEventArgs>(DrawingBoardList_OrientationChanged);
            this.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(DrawingBoardList_BackKeyPress);
        }

        void DrawingBoardList_Loaded(object sender, RoutedEventArgs e)
        {
            // Button text is set by index, so the application bar must keep New at position 0 and
            // Delete at position 1.
            System.Resources.ResourceManager LocalizedResources = new System.Resources.ResourceManager(typeof(DrawingBoard.Resources.AppResource));
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = LocalizedResources.GetString("NewKey");
            (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = LocalizedResources.GetString("DeleteKey");
        }

        void DrawingBoardList_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        void DrawingBoardList_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // The view model receives the page orientation on each change so it can adapt the
            // layout it exposes.
            picListViewModel.PhonePageOrientation = this.Orientation;
        }
        

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The list is rebuilt on every navigation here, so pictures saved or removed on other
            // pages appear when the user comes back.
            picListViewModel.OcImageSource = GetImageList();
            base.OnNavigatedTo(e);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // The bare route carries no picture name, which starts a new drawing rather than
            // opening a saved one.
            this.NavigationService.Navigate(new Uri("/DrawBoard", UriKind.Relative));

        }

        private ObservableCollection<ImageModel> GetImageList()
        {
            ObservableCollection<ImageModel> ImageList = new ObservableCollection<ImageModel>();
            using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                string[] fileNames = fileStore.GetFileNames();

                foreach (string fName in fileNames)
                {
                    // The settings file shares the root of the store and is skipped; every other
                    // file name is treated as a picture.
                    if (fName != "__ApplicationSettings")
                    {
                        using (IsolatedStorageFileStream fileStream = fileStore.OpenFile(fName, FileMode.Open))
                        {
                            BitmapImage tImg = new BitmapImage();
                            // SetSource is called inside the using block so the image data is read
                            // before the stream is disposed.
                            tImg.SetSource(fileStream);
                            ImageModel tempImage = new ImageModel();
                            tempImage.ImgName = fName;
                            tempImage.ImgSource = tImg;
                            // Size text is width then height, e.g. a 480 by 800 pixel picture
                            // shows as "480 × 800".
                            tempImage.ImgSize = string.Format("{0} × {1}", tImg.PixelWidth.ToString(), tImg.PixelHeight.ToString());
                            // The "D" format gives the long date pattern of the current culture,
                            // without a time of day.
                            tempImage.CreationTime = fileStore.GetCreationTime(fName).DateTime.ToString("D");
                            ImageList.Add(tempImage);
                        }
                    }
                }
            }
            return ImageList;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstPics.SelectedItems.Count > 0)
            {
                MessageBoxResult result = MessageBox.Show(ConstValue.MESSAGE_DELETE_PICTUERS, string.Empty, MessageBoxButton.OKCancel);
                //User selected OK
                if (result == MessageBoxResult.OK)
                {
                    // Selected items are copied to an array first, because removing items from the
                    // bound collection also changes SelectedItems during the loop.
                    object[] selectedItems = new object[lstPics.SelectedItems.Count];
                    lstPics.SelectedItems.CopyTo(selectedItems, 0);
                    foreach (object item in selectedItems)
                    {
                        ImageModel tempImageModel = item as ImageModel;
                        using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // An item whose file no longer exists is left in the list; only items
                            // whose file was deleted are removed from the view.
                            if (fileStore.FileExists(tempImageModel.ImgName))
                            {
                                fileStore.DeleteFile(tempImageModel.ImgName);
                                picListViewModel.OcImageSource.Remove(tempImageModel);
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // With nothing selected, the user is asked to select pictures and no confirmation
                // dialog is shown.
                MessageBox.Show(ConstValue.MESSAGE_SELECT_PICTURES);
                return;
            }
        }

        /// <summary>
        /// If user touch icon button then does not open the picture to view
        /// </summary>
        private void Button_Hold(object sender, GestureEventArgs e)
        {
            VisualTreeHelper<ListBoxItem> treeHelper = new VisualTreeHelper<ListBoxItem>();
            // If the button is not inside a ListBoxItem the result is null and the hold does
            // nothing.
            ListBoxItem item = treeHelper.GetFirstParent(sender as Button);
            if (item != null)
            {
                Button btnSender = sender as Button;
                if (!item.IsSelected)
                {
                    // Selecting through the hold marks the item green; the tint is reset to
                    // transparent when it is deselected.
                    item.IsSelected = true;
                    (btnSender.Content as Grid).Background = new SolidColorBrush(Colors.Green);
                }
                else
                {
                    item.IsSelected = false;
                    (btnSender.Content as Grid).Background = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        private void Button_Tap(object sender, GestureEventArgs e)
        {
            VisualTreeHelper<ListBoxItem> treeHelper = new VisualTreeHelper<ListBoxItem>();
            ListBoxItem item = treeHelper.GetFirstParent(sender as Button);
            if (item != null)
            {
                // The item's file name becomes the route segment, e.g. a file named pic1.jpg opens
                // "/DrawBoard/pic1.jpg".
                string paintingID = (item.DataContext as ImageModel).ImgName;
                this.NavigationService.Navigate(new Uri(string.Format("/DrawBoard/{0}", paintingID), UriKind.Relative));
            }
        }
    }
}
