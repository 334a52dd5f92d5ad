/*
 * Sets the bound view model's Landscape_Orientation from this view's size, both when the binding
 * context changes and when a size is allocated.
 */
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin.Services;
using RenvoVo.Models.Request;
using RenvoVo.Models.Response;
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

        #region Overrides

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Skipped without a ContentViewModel binding context; before the first layout Width
            // and Height are both -1, so the flag starts false.
            ContentViewModel viewModel = BindingContext as ContentViewModel;

            if (viewModel != null)
                viewModel.Landscape_Orientation = Width > Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if ((BindingContext is PerfilViewModel) && !(BindingContext as PerfilViewModel).IsKeyboardVisible)
                (BindingContext as PerfilViewModel).Landscape_Orientation = (width > height);
        }

        #endregion
    }
}
