/*
 * Code-behind for the container query screen: the constructor only builds the XAML layout and sets
 * no BindingContext, so its bindings resolve against whatever context the view inherits or is
 * given.
 */
using RenvoVo.Models;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Xamarin.Common;
using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class AduanaContenedorView : ContentView
    {
        public AduanaContenedorView()
        {
            // Named elements such as txtContenedor are only assigned after this call.
            InitializeComponent();
        }
    }
}
