/*
 * Keeps the bound view model's Landscape_Orientation flag in step with the view's shape, setting
 * it to true whenever the width exceeds the height.
 */
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigReglasView : ContentView
    {
        public ConfigReglasView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Before the first layout, Width and Height are both -1, so this sets false until
            // OnSizeAllocated supplies real sizes.
            var viewModel = this.BindingContext as ContentViewModel;
            if (viewModel != null)
            {
                viewModel.Landscape_Orientation = this.Width > this.Height;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var viewModel = this.BindingContext as ContentViewModel;
            if (viewModel != null)
            {
                // For example, 800×400 sets true and 400×800 sets false.
                viewModel.Landscape_Orientation = width > height;
            }
        }
    }
}
