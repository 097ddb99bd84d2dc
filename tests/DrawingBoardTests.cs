/*
 * xUnit tests that drive the DrawingBoard app through a launched phone frame. They tap application
 * bar buttons and touch the ink presenter, then check the current page, the strokes, the isolated
 * storage files and the message boxes shown. Each test gets its own instance, which records the
 * store's file names and then launches App. Dispose deletes the files the test added and resets
 * the static message box, licence, camera and marketplace state, so tests do not leak into one
 * another. The Page, Ink and Buttons helpers read whatever page the frame shows at the moment of
 * the call, so they follow every navigation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DrawingBoard;
using DrawingBoard.Common;
using DrawingBoard.Models;
using DrawingBoard.ViewModels;
using DrawingBoard.Views;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

public class DrawingBoardTests : IDisposable
{
    private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
    /// <summary>
    /// File names present before the test ran; Dispose deletes only names missing from this list,
    /// so files that already existed survive.
    /// </summary>
    private readonly string[] before;
    private readonly App app;

    public DrawingBoardTests()
    {
        // The snapshot is taken before the launch, so any file App writes while launching also
        // counts as created by the test and is deleted afterwards.
        before = store.GetFileNames();
        app = Phone.Launch<App>();
    }

    public void Dispose()
    {
        foreach (var name in store.GetFileNames().Except(before))
        {
            store.DeleteFile(name);
        }
        MessageBox.Shown.Clear();
        MessageBox.Answers.Clear();
        // Trial is the default each test starts from; the first test asserts IsTrial is true
        // without setting it, so it relies on this reset.
        LicenseInformation.Trial = true;
        CameraCaptureTask.Photo = null;
        MarketplaceDetailTask.Opened = 0;
    }

    private static PhoneApplicationPage Page => Phone.Frame.Content;
    private static InkPresenter Ink => Named<InkPresenter>("inkPresenter");
    /// <summary>
    /// Rebuilt on each access because the bar's button texts and enabled states change between
    /// list, edit and view modes.
    /// </summary>
    private static ApplicationBarIconButton[] Buttons => Page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().ToArray();

    /// <summary>
    /// Returns null when FindName finds nothing, and throws InvalidCastException when the element
    /// has a different type.
    /// </summary>
    private static T Named<T>(string name) => (T)Page.FindName(name);

    /// <summary>
    /// First throws when no button has that text, so a test fails at once if the bar is not in the
    /// expected mode.
    /// </summary>
    private static void Bar(string text) => Buttons.First(b => b.Text == text).TouchTap();

    /// <summary>
    /// One touch goes down on the first point, moves through the rest and lifts on the last; with a
    /// single point there is no move and the touch goes down and up on the same spot.
    /// </summary>
    private static void Draw(params Point[] points)
    {
        Ink.TouchDown(points[0]);
        points.Skip(1).ToList().ForEach(Ink.TouchMove);
        Ink.TouchUp(points[^1]);
    }

    /// <summary>
    /// A held touch at (1, 1) is the gesture the tests use to open the popup menu on the drawing
    /// page.
    /// </summary>
    private static void Hold()
    {
        Ink.TouchDown(new Point(1, 1));
        Ink.TouchHold();
        Ink.TouchUp(new Point(1, 1));
    }

    /// <summary>
    /// Collects TextBlock texts in content order: panels are flattened child by child, content
    /// controls are followed into their content, and anything else adds nothing.
    /// </summary>
    private static IEnumerable<string> Texts(object element) => element switch
    {
        TextBlock text => new[] { text.Text },
        Panel panel => panel.Children.SelectMany(Texts),
        ContentControl control => Texts(control.Content),
        _ => Enumerable.Empty<string>()
    };

    /// <summary>
    /// SingleOrDefault returns null when no item has that name, which tests use to prove an entry
    /// was removed, and throws if two items share it.
    /// </summary>
    private static ListBoxItem Entry(string name) => Named<ListBox>("lstPics").Items.SingleOrDefault(i => ((ImageModel)i.DataContext).ImgName == name);

    /// <summary>
    /// Saves one horizontal stroke as a new picture and returns to the list; Single throws unless
    /// exactly one new file appeared.
    /// </summary>
    private string SavePicture()
    {
        var old = store.GetFileNames();
        Bar("new");
        Draw(new Point(100, 100), new Point(300, 100));
        Bar("save");
        Phone.Back();
        return store.GetFileNames().Except(old).Single();
    }

    [Fact]
    public void LaunchesOnTheListPageAndAsksTheMarketplaceWhetherItIsATrial()
    {
        Assert.IsType<DrawingBoardList>(Page);
        Assert.Equal(new[] { "new", "delete" }, Buttons.Select(b => b.Text));
        Assert.True(app.IsTrial);

        // A fresh launch after clearing the trial flag must report a paid licence.
        LicenseInformation.Trial = false;
        Assert.False(Phone.Launch<App>().IsTrial);
    }

    [Fact]
    public void ListsEverySavedPictureButTheSettingsFileWithItsSizeAndDate()
    {
        // Ensures the settings file exists so the test can prove it is left out of the list; if
        // created here, Dispose deletes it again.
        if (!store.FileExists("__ApplicationSettings"))
        {
            store.CreateFile("__ApplicationSettings").Dispose();
        }
        var name = SavePicture();

        // An entry shows the picture size and its creation date in the current culture's long date
        // pattern ("D").
        Assert.Equal(new[] { "480 × 728", store.GetCreationTime(name).DateTime.ToString("D") }, Texts(Entry(name)));
        Assert.Null(Entry("__ApplicationSettings"));
    }

    [Fact]
    public void NewOpensTheInkWhereATouchDrawsAStrokeInTheAppsColourAndSize()
    {
        Bar("new");
        Assert.IsType<DrawBoardPage>(Page);

        Draw(new Point(1, 2), new Point(3, 4));

        var stroke = Assert.Single(Ink.Strokes);
        Assert.Equal(new[] { new StylusPoint(1, 2), new StylusPoint(3, 4) }, stroke.StylusPoints);
        // With no settings changed, strokes are black, 10 wide and 10 high.
        Assert.Equal((Colors.Black, 10.0, 10.0), (stroke.DrawingAttributes.Color, stroke.DrawingAttributes.Height, stroke.DrawingAttributes.Width));
    }

    [Fact]
    public void UndoAndRedoTakeBackWhatOneTouchDrewEvenAfterAVisitToTheSettings()
    {
        Bar("new");
        Draw(new Point(1, 1), new Point(2, 2));
        Hold();
        Named<Button>("btnSetting").TouchTap();
        Bar("cancel");
        Draw(new Point(9, 9));
        Draw(new Point(5, 5), new Point(6, 6));
        Assert.Equal(2, Ink.Strokes.Count);

        // One undo removes the last stroke; the second redo finds nothing left to restore, so the
        // count stays at 2 and the last stroke again starts at (5, 5).
        Bar("undo");
        Assert.Single(Ink.Strokes);
        Bar("redo");
        Bar("redo");
        Assert.Equal(new Point(5, 5), new Point(Ink.Strokes.Last().StylusPoints[0].X, Ink.Strokes.Last().StylusPoints[0].Y));
        Assert.Equal(2, Ink.Strokes.Count);
    }

    [Fact]
    public void SaveWritesTheInkAsAJpegAndTurnsToViewModeUntilEdit()
    {
        Bar("new");
        Draw(new Point(100, 100), new Point(300, 100));
        Bar("save");

        var name = Assert.Single(store.GetFileNames().Except(before));
        using (var file = store.OpenFile(name, FileMode.Open))
        using (var picture = SixLabors.ImageSharp.Image.Load<Rgba32>(file))
        {
            // The saved JPEG is 480 × 728 whatever was drawn.
            Assert.Equal((480, 728), (picture.Width, picture.Height));
            // A pixel close to the stroke drawn at y 100 must be dark (red below 64), and one far
            // below it at y 400 light (red above 192).
            Assert.True(picture[200, 91].R < 64 && picture[200, 400].R > 192);
        }
        // After saving, the bar switches to view mode: save becomes edit and the other three
        // buttons are disabled.
        Assert.Equal(new[] { "edit", "undo", "redo", "camera" }, Buttons.Select(b => b.Text));
        Assert.All(Buttons.Skip(1), b => Assert.False(b.IsEnabled));
        // In view mode neither a drag nor a hold adds a stroke.
        Draw(new Point(5, 5), new Point(6, 6));
        Hold();
        Assert.Single(Ink.Strokes);

        Bar("edit");
        Assert.Equal("save", Buttons[0].Text);
        Assert.All(Buttons, b => Assert.True(b.IsEnabled));
        Draw(new Point(5, 5), new Point(6, 6));
        Assert.Equal(2, Ink.Strokes.Count);
    }

    [Fact]
    public void TappingAnEntryOpensItsPictureOnTheInkAndSavingKeepsItsName()
    {
        var name = SavePicture();

        ((UIElement)Entry(name).Content).TouchTap();

        var background = Assert.IsType<ImageBrush>(Ink.Background);
        Assert.Equal((480, 728), (((BitmapImage)background.ImageSource).PixelWidth, ((BitmapImage)background.ImageSource).PixelHeight));
        Bar("save");
        // Saving an opened picture writes back to its file, so no second name appears.
        Assert.Equal(new[] { name }, store.GetFileNames().Except(before));
        Assert.Null(new VisualTreeHelper<ListBoxItem>().GetFirstParent(Ink));
    }

    [Fact]
    public void HoldOpensThePopupWhoseDeleteAsksThenClearsTheInkAndDeletesTheOpenedPicture()
    {
        var name = SavePicture();
        ((UIElement)Entry(name).Content).TouchTap();
        Draw(new Point(5, 5), new Point(6, 6));
        var popup = Named<Popup>("popupMenu");

        Hold();
        Assert.True(popup.IsOpen);
        Assert.Single(Ink.Strokes);
        // Back is handled by closing the popup, and the frame stays on the drawing page.
        Assert.True(Phone.Back());
        Assert.False(popup.IsOpen);
        Assert.IsType<DrawBoardPage>(Page);

        MessageBox.Answers.Enqueue(MessageBoxResult.Cancel);
        Named<Button>("btnDelete").TouchTap();
        Assert.Single(Ink.Strokes);
        Assert.True(store.FileExists(name));
        // No answer is queued this time, and the test expects the delete to go through, clearing
        // the ink and the file.
        Named<Button>("btnDelete").TouchTap();
        Assert.Empty(Ink.Strokes);
        Assert.False(store.FileExists(name));
        Assert.Equal(new[] { ConstValue.MESSAGE_DELETE_PICTUER, ConstValue.MESSAGE_DELETE_PICTUER }, MessageBox.Shown);
    }

    [Fact]
    public void DeleteInTheListAsksForTheHeldEntriesAndRemovesTheirFiles()
    {
        var first = SavePicture();
        var second = SavePicture();
        // With nothing selected, delete only asks the user to pick pictures.
        Bar("delete");
        Assert.Equal(new[] { ConstValue.MESSAGE_SELECT_PICTURES }, MessageBox.Shown);

        ((UIElement)Entry(first).Content).TouchHold();
        ((UIElement)Entry(second).Content).TouchHold();
        ((UIElement)Entry(second).Content).TouchHold();
        // Each hold toggles selection, so holding the second entry twice leaves it unselected.
        Assert.Equal((true, false), (Entry(first).IsSelected, Entry(second).IsSelected));
        MessageBox.Answers.Enqueue(MessageBoxResult.Cancel);
        Bar("delete");
        Assert.True(store.FileExists(first));
        // The confirmed delete removes only the one selected entry's file and list item.
        Bar("delete");

        Assert.Equal((false, true), (store.FileExists(first), store.FileExists(second)));
        Assert.Null(Entry(first));
        Assert.Equal(ConstValue.MESSAGE_DELETE_PICTUERS, MessageBox.Shown.Last());
    }

    [Fact]
    public void SettingsShowTheAppsColourAndSizeAndOkHandsTheChoiceToNewStrokes()
    {
        Bar("new");
        Hold();
        Named<Button>("btnSetting").TouchTap();
        Assert.Equal(10, Named<Slider>("sliderSize").Value);
        Named<Slider>("sliderR").Value = 255;
        // Raising red alone from black makes the preview pure red.
        Assert.Equal(Colors.Red, ((SolidColorBrush)Named<Rectangle>("rectColor").Fill).Color);
        Bar("cancel");
        Assert.Equal(Colors.Black, app.DrawColor);

        Named<Button>("btnSetting").TouchTap();
        // Cancel discarded the earlier change, so red starts from 0 again.
        Assert.Equal(0, Named<Slider>("sliderR").Value);
        Named<Slider>("sliderR").Value = 255;
        Named<Slider>("sliderSize").Value = 20;
        Bar("ok");
        Draw(new Point(9, 9));
        Draw(new Point(5, 5), new Point(6, 6));

        Assert.IsType<DrawBoardPage>(Page);
        // After ok, new strokes use the chosen colour and width.
        Assert.Equal((Colors.Red, 20.0), (Ink.Strokes.Last().DrawingAttributes.Color, Ink.Strokes.Last().DrawingAttributes.Width));
    }

    [Fact]
    public void CameraInTrialOffersTheMarketplaceAndWhenPaidReplacesTheInkWithThePhoto()
    {
        Bar("new");
        MessageBox.Answers.Enqueue(MessageBoxResult.Cancel);
        Bar("camera");
        Bar("camera");
        // The first alert was answered Cancel and the second went through, so the marketplace
        // opened once.
        Assert.Equal(1, MarketplaceDetailTask.Opened);
        Assert.Equal(new[] { ConstValue.MESSAGE_TRIAL_ALERT, ConstValue.MESSAGE_TRIAL_ALERT }, MessageBox.Shown);

        LicenseInformation.Trial = false;
        Phone.Launch<App>();
        Bar("new");
        Draw(new Point(5, 5), new Point(6, 6));
        Bar("camera");
        Assert.IsType<SolidColorBrush>(Ink.Background);
        var photo = new MemoryStream();
        new Image<Rgba32>(64, 48).SaveAsJpeg(photo);
        // Rewinds the stream so the app reads the JPEG from its first byte.
        photo.Position = 0;
        CameraCaptureTask.Photo = photo;
        MessageBox.Answers.Enqueue(MessageBoxResult.Cancel);
        // With strokes on the ink, the photo prompts for replacement; Cancel keeps the stroke.
        Bar("camera");
        Assert.Single(Ink.Strokes);
        Bar("undo");
        Bar("camera");

        Assert.Equal(64, ((BitmapImage)Assert.IsType<ImageBrush>(Ink.Background).ImageSource).PixelWidth);
        Assert.Empty(Ink.Strokes);
        // Accepting the photo clears the undone strokes as well, leaving nothing to redo.
        Assert.Empty(((App)Application.Current).RemovedStrokes);
        Assert.Equal(ConstValue.MESSAGE_REPLACE_PICTUERS, MessageBox.Shown[^2]);
        Assert.Equal(ConstValue.MESSAGE_REPLACE_PICTUERS, MessageBox.Shown[^1]);
    }

    [Fact]
    public void TheSettingHelperStoresAValueUnderANewKey()
    {
        var settings = new IsolatedSettingHelper<int>();
        settings.SetValue("size", 20);
        Assert.Equal(20, settings.GetValue("size"));
        // Application settings are not reset by Dispose, so the key is removed here.
        IsolatedStorageSettings.ApplicationSettings.Remove("size");
    }

    [Fact]
    public void AFailedNavigationShowsTheErrorPageWithItsMessage()
    {
        Page.NavigationService.Navigate(new Uri("/Nowhere", UriKind.Relative));

        Assert.IsType<ErrorPage>(Page);
        Assert.Contains("/Nowhere", Named<TextBlock>("tbErrorMessage").Text);
    }

    [Fact]
    public void TurningThePhoneSizesThePopupAndTellsTheListViewModel()
    {
        Phone.Turn(PageOrientation.Landscape);
        Assert.Equal(PageOrientation.Landscape, ((PicListViewModel)Page.DataContext).PhonePageOrientation);

        Bar("new");
        Hold();
        Assert.Equal(480, Named<Popup>("popupMenu").Width);
        Phone.Turn(PageOrientation.LandscapeLeft);
        // The popup width differs between Landscape and LandscapeLeft: 480 versus 728.
        Assert.Equal(728, Named<Popup>("popupMenu").Width);
    }
}
