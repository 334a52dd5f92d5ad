/*
 * Keeps the bound view model's landscape flag in step with the page size and lets it handle the
 * back button first.
 */
using RenvoVo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametrosHabilidadView : ContentPage
    {
        public ParametrosHabilidadView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ContentViewModel model)
            {
                // Before the first layout Width and Height are usually both -1, so this gives
                // false until OnSizeAllocated supplies real sizes.
                model.Landscape_Orientation = Width > Height;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (this.BindingContext is ContentViewModel model)
            {
                // A square size counts as portrait.
                model.Landscape_Orientation = width > height;
            }
        }
    


        protected override bool OnBackButtonPressed()
        {
            // A true result consumes the press. False or a null binding context falls back to the
            // default navigation.
            if (((ContentViewModel)BindingContext)?.OnBackButtonPressed() == true)
            {
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
