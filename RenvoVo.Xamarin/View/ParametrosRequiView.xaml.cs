/*
 * Keeps the bound view model's landscape flag in step with the page shape, setting it when the
 * binding context changes and on each size allocation. It also offers the back button to the view
 * model before default navigation runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametrosRequiView : ContentPage
    {
        public ParametrosRequiView ()
        {
            InitializeComponent ();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = BindingContext as ContentViewModel;
            if (vm != null)
            {
                vm.Landscape_Orientation = Width > Height;
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called
            // A size allocation can arrive with no view model bound, so the flag is set only when
            // the cast succeeds.
            var vm = BindingContext as ContentViewModel;
            if (vm != null)
            {
                vm.Landscape_Orientation = width > height;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // A null view model or a false result falls through to the default back navigation.
            if (((ContentViewModel)BindingContext)?.OnBackButtonPressed() ?? false)
                return true;
            else

                return base.OnBackButtonPressed();
        }
    }
}
