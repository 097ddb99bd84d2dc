/*
 * Holds the state of a color and size picker. The red, green and blue channels are stored as ints,
 * and SelectedColor is rebuilt from them, always fully opaque.
 */
using System.Windows.Media;
using DrawingBoard.Common;

namespace DrawingBoard.ViewModels
{
    public class SettingViewModel:BaseModel
    {
        private int r;
        private int g;
        private int b;


        public int R
        {
            get { return r; }
            // Each channel setter also announces SelectedColor, because its getter is derived from
            // R, G and B.
            set { r = value; ChangeProperty("R"); ChangeProperty("SelectedColor"); }
        }
        public int G
        {
            get { return g; }
            set { g = value; ChangeProperty("G"); ChangeProperty("SelectedColor"); }
        }
        public int B
        {
            get { return b; }
            set { b = value;  ChangeProperty("B"); ChangeProperty("SelectedColor"); }
        }

        private Color selectedColor = Colors.Black;
        public Color SelectedColor
        {
            // The byte casts keep only the low 8 bits, so a channel of 256 becomes 0 and 300
            // becomes 44.
            get { return System.Windows.Media.Color.FromArgb(255, (byte)R, (byte)G, (byte)B); }
            // Copies the channels into R, G and B, which raises their notifications. The getter
            // never reads the selectedColor field, and any alpha is dropped.
            set { selectedColor = value;
            R = selectedColor.R;
            G = selectedColor.G;
            B = selectedColor.B;
            ChangeProperty("SelectedColor");
            }
        }

        private int selectedSize = DrawingBoard.Common.ConstValue.START_STROKE_SIZE;
        public int SelectedSize
        {
            get { return selectedSize; }
            set { selectedSize = value; ChangeProperty("SelectedSize"); }
        }
       
        
    }
}
