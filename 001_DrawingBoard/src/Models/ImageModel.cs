/*
 * Bindable record for one picture: its name, image source, size text and creation time text. Each
 * setter raises a change notification for its own property.
 */
using DrawingBoard.Common;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DrawingBoard.Models
{
    public class ImageModel:BaseModel
    {
        private string imgName;

        public string ImgName
        {
            get { return imgName; }
            set { imgName = value; ChangeProperty("ImgName"); }
        }

        /// <summary>
        /// Starts as an empty BitmapImage, so ImgSource is never null before it is assigned.
        /// </summary>
        private ImageSource imgSource = new BitmapImage();

        public ImageSource ImgSource
        {
            get { return imgSource; }
            set { imgSource = value; ChangeProperty("ImgSource"); }
        }

        private string imgSize;

        public string ImgSize
        {
            get { return imgSize; }
            set { imgSize = value; ChangeProperty("ImgSize"); }
        }

        private string creationTime;

        public string CreationTime
        {
            get { return creationTime; }
            set { creationTime = value; ChangeProperty("CreationTime"); }
        }

        
    }
}
