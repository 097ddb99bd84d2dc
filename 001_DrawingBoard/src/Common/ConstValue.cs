/*
 * Holds app-wide drawing defaults, the keys for drawing settings saved in isolated storage, and
 * message strings read from the AppResource resources.
 */
using System.Text;
using System.IO.IsolatedStorage;
using System.Windows.Media;
using DrawingBoard.Resources;
using System.Resources;

namespace DrawingBoard.Common
{
    public class ConstValue
    {
        public static Color START_STROKE_COLOR = Colors.Black;
        public const int START_STROKE_SIZE = 10;
        public const int STEP_STROKE_SIZE = 3;

        public const string ISOLATED_KEY_DRAWCOLOR = "DrawColor";
        public const string ISOLATED_KEY_DRAWHEIGHT = "DrawHeight";
        public const string ISOLATED_KEY_DRAWWIDTH = "DrawWidth";
        public const string ISOLATED_KEY_REMOVEDSTROKES = "RemovedStrokes";

        /// <summary>
        /// Static fields are initialised in the order they are written, so rm exists before the
        /// message fields below read from it. GetString returns null for a key the resources lack.
        /// </summary>
        private static ResourceManager rm = new ResourceManager(typeof(DrawingBoard.Resources.AppResource));

        public static string MESSAGE_DELETE_PICTUERS = rm.GetString("MESSAGE_DELETE_PICTUERSKey");

        public static string MESSAGE_DELETE_PICTUER = rm.GetString("MESSAGE_DELETE_PICTUERKey");

        public static string MESSAGE_SELECT_PICTURES = rm.GetString("MESSAGE_SELECT_PICTURESKey");

        public static string MESSAGE_REPLACE_PICTUERS = rm.GetString("MESSAGE_REPLACE_PICTUERSKey");

        public static string MESSAGE_TRIAL_ALERT = rm.GetString("MESSAGE_TRIAL_ALERTKey"); 
    }
}
