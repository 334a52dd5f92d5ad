/*
 * Base of the screens' view models: the landscape flag their views keep up to date, and the back
 * press, which a screen handles by returning true.
 */
using RenvoVo.Models.Models;

namespace RenvoVo.Xamarin
{
    public class ContentViewModel : ViewModelBase
    {
        bool _landscape_Orientation;

        public bool Landscape_Orientation
        {
            get => _landscape_Orientation;
            set { _landscape_Orientation = value; OnPropertyChanged(); }
        }

        public virtual bool OnBackButtonPressed() => false;
    }
}
