/*
 * Keeps the bound view model's Landscape_Orientation flag in step with the view's shape, setting
 * it true when width exceeds height, once when the binding context arrives and again on every size
 * allocation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccesarView : ContentView
    {
        public AccesarView()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext is ContentViewModel accesarVM)
                accesarVM.Landscape_Orientation = this.Width > this.Height;

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The type check skips the update while the binding context is null or not a
            // ContentViewModel.
            if (this.BindingContext is ContentViewModel accesarVM)
            {
                accesarVM.Landscape_Orientation = width > height;

            }

        }
    }
}
