/*
 * View model for a picture list. It holds an observable collection of ImageModel items and the
 * current page orientation, which starts as Portrait.
 */
using System.Collections.ObjectModel;
using DrawingBoard.Common;
using DrawingBoard.Models;
using Microsoft.Phone.Controls;

namespace DrawingBoard.ViewModels
{
    public class PicListViewModel:BaseModel
    {
        private ObservableCollection<ImageModel> ocImageSource = new ObservableCollection<ImageModel>();

        public ObservableCollection<ImageModel> OcImageSource
        {
            get { return ocImageSource; }
            // Replacing the whole collection raises OcImageSource. Adding or removing items is
            // reported by the collection itself.
            set { ocImageSource = value;  ChangeProperty("OcImageSource"); }
        }

        private PageOrientation phonePageOrientation = PageOrientation.Portrait;

        public PageOrientation PhonePageOrientation
        {
            get { return phonePageOrientation; }
            set { phonePageOrientation = value; ChangeProperty("PhonePageOrientation"); }
        }
        
        
    }
}
