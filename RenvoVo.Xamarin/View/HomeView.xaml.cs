/*
 * Code-behind for the home page: it makes a ContentViewModel the binding context, keeps that
 * model's Landscape_Orientation flag equal to width > height whenever the context or size changes,
 * and offers back presses to the model before normal navigation.
 */
using RenvoVo.Xamarin.Features.ShipPositions;
using RenvoVo.Xamarin.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        public HomeView()
        {
            this.InitializeComponent();
            this.BindingContext = new ContentViewModel();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var viewModel = this.BindingContext as ContentViewModel;
            if (viewModel != null)
                viewModel.Landscape_Orientation = (Width > Height);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var viewModel = this.BindingContext as ContentViewModel;
            // The as-cast lets sizing pass when the binding context is not a ContentViewModel.
            if (viewModel != null)
                viewModel.Landscape_Orientation = (width > height);
        }

        protected override bool OnBackButtonPressed()
        {
            bool popupHandledBack = ((ContentViewModel)BindingContext)?.OnBackButtonPressed() ?? false;
            // True means the model consumed the press, so the page stays.
            if (popupHandledBack)
                return true;
            return base.OnBackButtonPressed();
        }
    }
}
