// The phone's part: launches DrawingBoard on the phone stand-in, takes the user's actions from standard input, one a
// line, and after each prints what the screen shows. Actions: tap NAME, bar TEXT, draw X,Y X,Y ..., hold X,Y,
// item tap|hold N, slide NAME VALUE, answer ok|cancel, turn landscape|portrait, back.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DrawingBoard;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

// Launch runs the App constructor, raises Launching and navigates to the manifest's default page,
// so a page is on screen before the first Print.
var app = Phone.Launch<App>();
var open = true;
Print();
string line;
// The loop stops at the end of input or once open turns false, after an exception the app does not
// survive or a back press that closes it.
while (open && (line = Console.ReadLine()) != null)
{
    Action act;
    try
    {
        // Parse only builds the action, so a bad line is reported and skipped without a print: an
        // unknown action, a missing word, a name the page lacks or an unreadable number.
        act = Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), Phone.Frame.Content);
    }
    catch (Exception)
    {
        Console.WriteLine($"can't do that here: {line}");
        continue;
    }
    try
    {
        // Exceptions from the app's own handlers go to RaiseUnhandledException, whose answer
        // becomes open; false ends the loop.
        act();
    }
    catch (Exception exception)
    {
        open = app.RaiseUnhandledException(exception);
    }
    Print();
}
if (!open)
{
    Console.WriteLine("the app closes");
}

Action Parse(string[] words, PhoneApplicationPage page)
{
    // Null when the page lacks it; the draw and hold cases then fall through to the final throw.
    var ink = page.FindName("inkPresenter") as InkPresenter;
    // Each word after the first with exactly one comma becomes a point, read with a dot for
    // decimals: "draw 10,20 30.5,40" gives (10, 20) and (30.5, 40), and "item tap 2" gives none.
    var points = words.Skip(1).Select(word => word.Split(',')).Where(xy => xy.Length == 2)
        .Select(xy => new Point(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture))).ToList();
    switch (words[0])
    {
        case "tap":
            return ((UIElement)page.FindName(words[1])).TouchTap;
        case "bar":
            // The button is found by the rest of the line joined with single spaces, so texts of
            // several words match; First throws when none does.
            return page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().First(b => b.Text == string.Join(" ", words.Skip(1))).TouchTap;
        case "draw" when ink != null && points.Count > 0:
            return () =>
            {
                ink.TouchDown(points[0]);
                // With one point, the press and release fall at the same place; with more, the
                // last point is both moved to and released at.
                points.Skip(1).ToList().ForEach(ink.TouchMove);
                ink.TouchUp(points[^1]);
            };
        case "hold" when ink != null && points.Count > 0:
            return () =>
            {
                ink.TouchDown(points[0]);
                ink.TouchHold();
                ink.TouchUp(points[0]);
            };
        case "item":
            // Entries count from 1, as Print numbers them: "item hold 2" holds the content of
            // Items[1].
            var entry = (UIElement)((ListBox)page.FindName("lstPics")).Items[int.Parse(words[2]) - 1].Content;
            return words[1] == "hold" ? entry.TouchHold : entry.TouchTap;
        case "slide":
            var slider = (Slider)page.FindName(words[1]) ?? throw new ArgumentException(words[1]);
            var value = double.Parse(words[2], CultureInfo.InvariantCulture);
            // The value is read now but set only when the action runs; the Slider clamps it to its
            // range.
            return () => slider.Value = value;
        case "answer":
            var answer = Enum.Parse<MessageBoxResult>(words[1], true);
            return () => MessageBox.Answers.Enqueue(answer);
        case "turn":
            var orientation = Enum.Parse<PageOrientation>(words[1], true);
            return () => Phone.Turn(orientation);
        case "back":
            return () => open = Phone.Back();
    }
    throw new ArgumentException(words[0]);
}

void Print()
{
    var page = Phone.Frame.Content;
    Console.WriteLine($"== {page.GetType().Name} ({page.Orientation})");
    Show(page.Content, "  ");
    Console.WriteLine("  app bar: " + string.Join(" ", page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().Select(b => b.IsEnabled ? $"[{b.Text}]" : $"({b.Text}, disabled)")));
    // Message boxes shown since the last print are listed once and then forgotten.
    MessageBox.Shown.ForEach(text => Console.WriteLine($"  message box: {text}"));
    MessageBox.Shown.Clear();
    if (MarketplaceDetailTask.Opened > 0)
    {
        Console.WriteLine("  the Marketplace opens the app's detail page");
        MarketplaceDetailTask.Opened = 0;
    }
}

void Show(object element, string indent)
{
    // Order matters: InkPresenter is a Panel, so it must be matched before the Panel case. A
    // Button whose content is not a string falls to the ContentControl case, and a type matched by
    // no case, such as Image, prints nothing.
    switch (element)
    {
        case TextBlock text:
            Console.WriteLine($"{indent}text: {text.Text}");
            break;
        case Slider slider:
            Console.WriteLine($"{indent}slider {slider.Name}: {slider.Value}");
            break;
        case Rectangle rectangle:
            Console.WriteLine($"{indent}colour: {Describe(rectangle.Fill)}");
            break;
        case InkPresenter ink:
            Console.WriteLine($"{indent}ink: {ink.Strokes.Count} strokes on {Describe(ink.Background)}");
            break;
        case Popup popup:
            Console.WriteLine($"{indent}popup {(popup.IsOpen ? $"open, {popup.Width} wide" : "closed")}");
            if (popup.IsOpen)
            {
                Show(popup.Child, indent + "  ");
            }
            break;
        case ListBox list:
            for (int i = 0; i < list.Items.Count; i++)
            {
                Console.WriteLine($"{indent}entry {i + 1}{(list.Items[i].IsSelected ? " (selected)" : "")}");
                Show(list.Items[i].Content, indent + "  ");
            }
            break;
        case Panel panel:
            foreach (var child in panel.Children)
            {
                Show(child, indent);
            }
            break;
        case Button { Content: string text } button:
            Console.WriteLine($"{indent}button {button.Name}: {text}");
            break;
        case ContentControl control:
            Show(control.Content, indent);
            break;
    }
}

// A null brush gives "nothing"; a colour prints as #AARRGGBB in hex, so Colors.Red gives
// "#FFFF0000".
string Describe(Brush brush) => brush switch
{
    SolidColorBrush solid => solid.Color.ToString(),
    ImageBrush { ImageSource: BitmapSource picture } => $"a picture of {picture.PixelWidth} x {picture.PixelHeight}",
    _ => "nothing"
};
