/*
 * Code-behind for the browser page; it only builds the XAML layout, whose bound commands handle
 * navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavegadorView : ContentPage
    {
        public NavegadorView()
        {
            InitializeComponent();
        }
    }
}
