/*
 * Keeps the bound ContentViewModel's landscape flag matching the view's shape, setting it when the
 * binding context changes and again whenever layout assigns a size; any other binding context is
 * ignored.
 */
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaNombramientoView : ContentView
    {
        public ConsultaNombramientoView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = BindingContext as ContentViewModel;

            if (vm != null)
            {
                // Before the first layout, Width and Height are both -1, so this gives false until
                // OnSizeAllocated runs.
                vm.Landscape_Orientation = Width > Height;
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called
            var vm = BindingContext as ContentViewModel;

            if (vm != null)
            {
                // A square view counts as portrait, so 500 by 500 gives false and 800 by 400 gives
                // true.
                vm.Landscape_Orientation = width > height;
            }
        }
    }
}
