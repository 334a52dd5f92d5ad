/*
 * Code-behind for a shift card view. It adds no logic of its own, so the display comes entirely
 * from its compiled XAML and bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.ViewModels;
using RenvoVo.Models;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaTurnosView : ContentView
    {
        public ConsultaTurnosView()
        {
            // Builds the XAML tree. Its bindings resolve against whatever BindingContext the card
            // inherits or is given.
            InitializeComponent();
        }
    }
}
