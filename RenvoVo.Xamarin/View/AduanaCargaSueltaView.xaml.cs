/*
 * Code-behind for the loose-cargo plate lookup view; it sets the plate entry's keyboard and keeps
 * the bound ContentViewModel's Landscape_Orientation flag matching the view's width-to-height
 * ratio.
 */
using System.Runtime.CompilerServices;
using RenvoVo.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AduanaCargaSueltaView
    {

        #region Ctors

        public AduanaCargaSueltaView ()
        {
			InitializeComponent ();
			// Must follow InitializeComponent, which creates txtPlaca.
			txtPlaca.Keyboard = Keyboard.Create (KeyboardFlags.CapitalizeCharacter);
        }

        #endregion

        #region Overrides

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Repeats the orientation check so a newly assigned view model gets the flag without
            // waiting for the next resize.
            if (BindingContext is ContentViewModel viewModel)
                viewModel.Landscape_Orientation = this.Width > this.Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Width 800 and height 400 give true; a square view counts as portrait.
            if (BindingContext is ContentViewModel viewModel)
                viewModel.Landscape_Orientation = width > height;
        }

        #endregion
    }
}
