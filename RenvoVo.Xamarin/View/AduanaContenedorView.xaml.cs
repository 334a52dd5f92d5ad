/*
 * Sets the bound view model's landscape flag to width greater than height whenever the binding
 * context or allocated size changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Models;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Xamarin.Common;
using RenvoVo.Xamarin.Services;
using RenvoVo.Xamarin.ViewModels;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AduanaContenedorView : ContentView
    {
        public AduanaContenedorView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates txtContenedor; every typed character
            // is capitalized.
            txtContenedor.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ContentViewModel vm)
                vm.Landscape_Orientation = Width > Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A size can be allocated before a ContentViewModel is bound; then nothing is set.
            if (!(BindingContext is ContentViewModel vm))
                return;

            vm.Landscape_Orientation = width > height;
        }
    }
}
