/*
 * Defines a resource dictionary whose entries come from its build-time-compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenvoVoTheme : ResourceDictionary
    {
        public RenvoVoTheme()
        {
            // Without this call, the markup's resources never load and the dictionary stays empty.
            InitializeComponent();
        }
    }
}
