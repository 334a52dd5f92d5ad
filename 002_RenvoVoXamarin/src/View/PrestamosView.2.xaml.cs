/*
 * Code-behind for the loans view; the constructor only builds the XAML-declared entries and
 * buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrestamosView: ContentView
    {
        public PrestamosView()
		{
			InitializeComponent();
        }
    }
}
