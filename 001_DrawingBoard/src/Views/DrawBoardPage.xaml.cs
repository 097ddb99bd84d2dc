/*
 * Drawing page where the user draws ink strokes with a finger on an InkPresenter, over a white
 * background, a saved picture or a camera photo, and saves the result as a JPEG in isolated
 * storage. Pointer down starts a Stroke with the color and size held by App, each move appends a
 * point, and release ends the stroke. Undo moves the last stroke onto App.RemovedStrokes and redo
 * pops it back, so that stack is shared with App and is emptied whenever the canvas is reset. The
 * edit/save button toggles EditFlag, which attaches or detaches the pointer handlers and enables
 * the other buttons; leaving edit mode saves the file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using System.Windows.Ink;
using DrawingBoard.Common;
using Microsoft.Phone.Tasks;
using System.Windows.Media;
using System.IO.IsolatedStorage;
using System.IO;
using System.Resources;
using DrawingBoard.Resources;

namespace DrawingBoard.Views
{
    public partial class DrawBoardPage : PhoneApplicationPage
    {
        /// <summary>
        /// Cached App instance. Its RemovedStrokes stack backs undo and redo.
        /// </summary>
        private App app;
        /// <summary>
        /// Read once in the constructor. While it is true, the camera button offers the store page
        /// instead of the camera.
        /// </summary>
        private bool isTrial;

        /// <summary>
        /// Supplies the localized texts for the application bar buttons.
        /// </summary>
        private ResourceManager rm;

        public DrawBoardPage()
        {
            // Must run first, because the application bar buttons and inkPresenter used below come
            // from the XAML.
            InitializeComponent();

            rm = new ResourceManager(typeof(AppResource));

            // The page opens in edit mode, so drawing handlers are attached and the undo, redo and
            // camera buttons are enabled from the start.
            EditFlag = true;
            MakeImageEditableOrUnEditable(EditFlag);

            app = Application.Current as App;
            isTrial = app.IsTrial;

            OrientationChanged += new EventHandler<OrientationChangedEventArgs>(DrawBoardPage_OrientationChanged);

            popupMenu.Opened += new EventHandler(popupMenu_Opened);

            this.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(DrawBoardPage_BackKeyPress);

            // Button texts and the saved picture are set once the page has loaded, where the
            // navigation query string is read.
            this.Loaded += new RoutedEventHandler(DrawBoardPage_Loaded);
        }

        private void DrawBoardPage_Loaded(object sender, RoutedEventArgs e)
        {
            //ApplicationBarIconButton
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = rm.GetString("SaveKey");
            (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = rm.GetString("UndoKey");
            (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = rm.GetString("RedoKey");
            (this.ApplicationBar.Buttons[3] as ApplicationBarIconButton).Text = rm.GetString("CameraKey");

            // Any query string means an existing picture is open. Its ImageName parameter is the
            // isolated storage file name, and indexing throws if that parameter is absent.
            if (this.NavigationContext.QueryString.Count>0)
            {
                var queryName = this.NavigationContext.QueryString["ImageName"].ToString();
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                // If the file is missing, the default background stays.
                if (isolatedStorage.FileExists(queryName))
                {
                    using (IsolatedStorageFileStream fileStream = isolatedStorage.OpenFile(queryName, FileMode.Open))
                    {
                        BitmapImage bitmap = new BitmapImage();
                        // SetSource reads the stream while the using block still holds it open.
                        bitmap.SetSource(fileStream);
                        // The picture becomes the canvas background, so strokes draw on top of it
                        // and a save captures both.
                        this.inkPresenter.Background = new ImageBrush() { ImageSource = bitmap };
                    }
                }
                
                
            }
        }

        /// <summary>
        /// Back closes an open popup menu and cancels the navigation. With the menu closed, Back
        /// navigates as usual.
        /// </summary>
        private void DrawBoardPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (popupMenu.IsOpen)
            {
                popupMenu.IsOpen = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// True while the canvas accepts drawing. Flipped by the edit/save button.
        /// </summary>
        private bool EditFlag { get; set; }

        void DrawBoardPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // The width is recalculated on each rotation and each time the menu opens, so it
            // follows the current orientation.
            SetPopupMenuSize();
        }

        void popupMenu_Opened(object sender, EventArgs e)
        {
            SetPopupMenuSize();
        }

        private void SetPopupMenuSize()
        {
            //ポップアップメニューをページの向きに合わせて設定する
            if (Orientation == PageOrientation.Landscape |
                Orientation == PageOrientation.LandscapeLeft |
                Orientation == PageOrientation.LandscapeRight)
            {
                //アプリケーションバーを隠したサイズを取るために、アプリケーションバーの幅を引く。
                popupMenu.Width = (Application.Current.RootVisual as PhoneApplicationFrame).RenderSize.Height - ApplicationBar.DefaultSize;
            }
            else
            {
                // In portrait the frame's render width is used as it is.
                popupMenu.Width = (Application.Current.RootVisual as PhoneApplicationFrame).RenderSize.Width;
            }
        }

        /// <summary>
        /// The touch that became a hold has already started a stroke in the pointer-down handler.
        /// Removing the last stroke drops that dot before the menu opens.
        /// </summary>
        void inkPresenter_Hold(object sender, GestureEventArgs e)
        {
            if (popupMenu.IsOpen == false)
            {
                inkPresenter.Strokes.Remove(inkPresenter.Strokes.Last());
                popupMenu.IsOpen = true;
            }
        }

        private void inkPresenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A tap while the menu is open only closes it. It is marked handled, so no stroke
            // begins.
            if (popupMenu.IsOpen == true)
            {
                popupMenu.IsOpen = false;
                e.Handled = true;
                return;
            }

            // Otherwise a new stroke starts at the touch point.
            InitializeDrawing(e.GetPosition(inkPresenter));

        }

        void inkPresenter_MouseMove(object sender, MouseEventArgs e)
        {
            // Points are added only between pointer down and up; currentStroke is null at other
            // times.
            if (currentStroke != null)
            {
                currentStroke.StylusPoints.Add(GetStylusPoint(e.GetPosition(inkPresenter)));
            }
        }

        private void inkPresenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the reference ends the stroke; later moves add nothing until the next
            // pointer down.
            currentStroke = null;

        }

        private StylusPoint GetStylusPoint(System.Windows.Point position)
        {
            return new StylusPoint(position.X, position.Y);
        }

        /// <summary>
        /// Captures the mouse so moves keep arriving outside the presenter. Adds the stroke right
        /// away so it renders while it is being drawn.
        /// </summary>
        private void InitializeDrawing(System.Windows.Point startPostion)
        {
            this.inkPresenter.CaptureMouse();

            currentStroke = new Stroke();

            currentStroke.StylusPoints.Add(GetStylusPoint(startPostion));

            App app = Application.Current as App;

            // The attributes are copied when the stroke starts, so later changes to App's color or
            // size affect only new strokes.
            currentStroke.DrawingAttributes.Color = app.DrawColor;
            currentStroke.DrawingAttributes.Height = app.DrawHeight;
            currentStroke.DrawingAttributes.Width = app.DrawWidth;

            this.inkPresenter.Strokes.Add(currentStroke);
            
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Setting", UriKind.Relative));
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms with OK.
            if (MessageBox.Show(DrawingBoard.Common.ConstValue.MESSAGE_DELETE_PICTUER,
                string.Empty,
                MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //戻ってきた時に元画像に描画機能が残っているのが気になったので消す

            if (this.NavigationContext.QueryString.Count>0)
            {
                // For a picture opened by name, the canvas and redo history are reset and the file
                // is deleted if it exists. The camera button is then enabled.
                ClearStrokes();
                this.inkPresenter.Background = new SolidColorBrush(Colors.White);
                //削除
                var queryName = this.NavigationContext.QueryString["ImageName"].ToString();
                using(IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isolatedStorage.FileExists(queryName))
                    {
                        isolatedStorage.DeleteFile(queryName);
                    }

                    (this.ApplicationBar.Buttons[3] as ApplicationBarIconButton).IsEnabled = true;
                }
                
            }
            else
            {
                // For a drawing that was not opened by name, only the canvas is reset; nothing on
                // disk changes.
                ClearStrokes();
            }
        }

        /// <summary>
        /// Leaves a white canvas with no strokes and an empty App.RemovedStrokes, so redo cannot
        /// bring back strokes from before the clear.
        /// </summary>
        private void ClearStrokes()
        {
            // 描かれた線をすべて削除する
            this.inkPresenter.Strokes.Clear();

            //ページをまたいでいるかもしれなくて、復活する気配があったので
            App app = Application.Current as App;
            app.RemovedStrokes.Clear();

            this.inkPresenter.Background = new SolidColorBrush(Colors.White);
        }

        private void appBarUndo_Click(object sender, EventArgs e)
        {
            // With strokes A, B and C, undo leaves A and B and pushes C; redo then appends C
            // again. With no strokes, nothing happens.
            if (null != inkPresenter.Strokes)
            {
                if (inkPresenter.Strokes.Count > 0)
                {
                    app.RemovedStrokes.Push(inkPresenter.Strokes.Last<Stroke>());
                    inkPresenter.Strokes.RemoveAt(inkPresenter.Strokes.Count-1);
                }
            }
        }

        /// <summary>
        /// Drawing a new stroke does not empty the redo stack, so a popped stroke is appended after
        /// any strokes drawn since the undo.
        /// </summary>
        private void appBarRedo_Click(object sender, EventArgs e)
        {
            if (null != app.RemovedStrokes)
            {
                if (app.RemovedStrokes.Count > 0)
                {
                    inkPresenter.Strokes.Add(app.RemovedStrokes.Pop());
                }
            }
        }

        private void appBarClear_Click(object sender, EventArgs e)
        {
            ClearDrawing();
        }

        /// <summary>
        /// Removes strokes only. Unlike ClearStrokes, it keeps the background and the redo stack.
        /// </summary>
        private void ClearDrawing()
        {
            if (inkPresenter.Strokes.Count > 0)
            {
                inkPresenter.Strokes.Clear();
            }
        }

        /// <summary>
        /// Buttons 1 to 3 (undo, redo and camera, going by the texts set on load) follow the flag,
        /// and button 0 stays enabled. The hold and pointer handlers are attached only in edit
        /// mode, so drawing works only then. Calls alternate, one from the constructor and then one
        /// per toggle, so the handlers are attached at most once.
        /// </summary>
        private void MakeImageEditableOrUnEditable(bool editFlag)
        {
            if (editFlag)
            {
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IsEnabled = true;
                (this.ApplicationBar.Buttons[3] as ApplicationBarIconButton).IsEnabled = true;

                //ここらへんが編集して描画してもいいかどうかにかかわってくる
                this.inkPresenter.Hold += new EventHandler<GestureEventArgs>(inkPresenter_Hold);
                this.inkPresenter.MouseMove += new MouseEventHandler(inkPresenter_MouseMove);
                this.inkPresenter.MouseLeftButtonDown += new MouseButtonEventHandler(inkPresenter_MouseLeftButtonDown);
                this.inkPresenter.MouseLeftButtonUp += new MouseButtonEventHandler(inkPresenter_MouseLeftButtonUp);
            }
            else
            {
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IsEnabled = false;
                (this.ApplicationBar.Buttons[3] as ApplicationBarIconButton).IsEnabled = false;

                //ここらへんが編集して描画してもいいかどうかにかかわってくる
                this.inkPresenter.Hold -= inkPresenter_Hold;
                // Removing with -= does nothing for a handler that is not attached.
                this.inkPresenter.MouseMove -= inkPresenter_MouseMove;
                this.inkPresenter.MouseLeftButtonDown -= inkPresenter_MouseLeftButtonDown;
                this.inkPresenter.MouseLeftButtonUp -= inkPresenter_MouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Stroke being drawn. Not null only between pointer down and pointer up.
        /// </summary>
        private Stroke currentStroke = null;

        /// <summary>
        /// Entering edit mode shows the save icon. Leaving it shows the edit icon and saves the
        /// canvas, then the drawing handlers are detached.
        /// </summary>
        private void appBarEditOrSave_Click(object sender, EventArgs e)
        {
            EditFlag = !EditFlag;

            if (EditFlag)
            {
                (sender as ApplicationBarIconButton).IconUri = new System.Uri("/Assets/Images/appbar.save.rest.png", System.UriKind.Relative);
                (sender as ApplicationBarIconButton).Text = rm.GetString("SaveKey");
            }
            else
            {
                (sender as ApplicationBarIconButton).IconUri = new System.Uri("/Assets/Images/appbar.edit.rest.png", System.UriKind.Relative);
                (sender as ApplicationBarIconButton).Text = rm.GetString("EditKey");

                SaveFile();
            }

            MakeImageEditableOrUnEditable(EditFlag);
        }

        private void SaveFile()
        {
            // Renders the presenter, including its background and strokes, into a bitmap.
            WriteableBitmap wb = new WriteableBitmap(this.inkPresenter, null);


            string queryName;
            // An opened picture is overwritten under its own name. A new drawing is named by the
            // current tick count, and the query string stays empty, so each save of it writes
            // another new file.
            if (this.NavigationContext.QueryString.Count > 0)
            {
                queryName = this.NavigationContext.QueryString["ImageName"].ToString();
            }
            else
            {
                queryName = DateTime.Now.Ticks.ToString();
            }

            // FileMode.Create overwrites any existing file with the same name.
            IsolatedStorageFileStream file = new IsolatedStorageFileStream(queryName, FileMode.Create, IsolatedStorageFile.GetUserStoreForApplication());

            using (file)
            {
                // Written 480 wide and 800 minus the application bar's default size high, at
                // quality 100. For example, a bar size of 72 gives a height of 728.
                wb.SaveJpeg(file, 480, 800 - (int)this.ApplicationBar.DefaultSize, 0, 100); // <= 100% high quality               
            }
        }

        private void appBarCamera_Click(object sender, EventArgs e)
        {
            // Trial installs never open the camera. OK shows the store details page, and either
            // answer returns here.
            if (isTrial)
            {
                if (MessageBox.Show(DrawingBoard.Common.ConstValue.MESSAGE_TRIAL_ALERT, string.Empty, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask mdt = new MarketplaceDetailTask();
                    mdt.ContentIdentifier = null;
                    mdt.Show();
                }
                return;
            }

            // Confirmation is asked only when something would be replaced: a picture background or
            // at least one stroke.
            if (inkPresenter.Background is ImageBrush || inkPresenter.Strokes.Count > 0)
            {
                if (MessageBox.Show(DrawingBoard.Common.ConstValue.MESSAGE_REPLACE_PICTUERS, string.Empty, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    ShowCameraTask();
                }
            }
            else
            {
                ShowCameraTask();
            }
        }

        private void ShowCameraTask()
        {
            CameraCaptureTask cameraCaptureTask = new CameraCaptureTask();
            // Runs after the camera returns. A cancelled capture leaves the canvas untouched.
            cameraCaptureTask.Completed += (s, ex) =>
            {
                if (ex.TaskResult == TaskResult.OK)
                {
                    var chosenPhoto = ex.ChosenPhoto; // ファイルストリームとして取得
                    var bitmap = new BitmapImage();
                    bitmap.SetSource(chosenPhoto);

                    // The photo replaces the background, and strokes and redo history are cleared
                    // so that none come back over it.
                    this.inkPresenter.Background = new ImageBrush() { ImageSource = bitmap };

                    // 描かれた線をすべて削除する
                    this.inkPresenter.Strokes.Clear();
                    app.RemovedStrokes.Clear();
                }
            };
            // Show returns at once; the photo arrives later through Completed.
            cameraCaptureTask.Show();
        }
    }
}
