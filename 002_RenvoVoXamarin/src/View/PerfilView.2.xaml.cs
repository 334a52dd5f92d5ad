using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.ViewModel;
using RenvoVo.Models.Request;
using RenvoVo.Models.Response;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfilView : ContentView
    {
        public PerfilView()
        {
            InitializeComponent();
        }
    }
}
