/*
 * Base class for bindable models. Setters call ChangeProperty with a property name to raise
 * PropertyChanged, and nothing happens when no listener is attached.
 */
using System.ComponentModel;

namespace DrawingBoard.Common
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void ChangeProperty(string propName)
        {
           if(PropertyChanged != null)
           {
               PropertyChanged(new object(),new PropertyChangedEventArgs(propName));
           }         
        }

    }
}
