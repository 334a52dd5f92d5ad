/*
 * Keeps the bound view model's landscape flag matching this view's shape, setting it when the
 * binding context changes and again on every size allocation, with wider than tall meaning
 * landscape.
 */
using RenvoVo.Models;
using RenvoVo.Models.ReciboLuzPrecargada;
using RenvoVo.Xamarin.Helpers;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfNumericUpDown.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static RenvoVo.Xamarin.Helpers.AppEnum;

namespace RenvoVo.Xamarin.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrestamosView : ContentView
	{
		public PrestamosView()
		{
			InitializeComponent();
		}
		
		protected override void OnBindingContextChanged()
		{
			// Only a ContentViewModel context gets the flag, and before the first layout Width
			// and Height are both -1, so the flag reads false.
			base.OnBindingContextChanged();
            if (this.BindingContext is ContentViewModel viewModel)
                viewModel.Landscape_Orientation = this.Width > this.Height;// if the width os bigger, the orientation is landscape
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // For example, 800 by 400 sets true and 400 by 800 sets false.
            base.OnSizeAllocated(width, height);

            // change the value of LandScapeOrientation when the orientation is changed
            if (BindingContext is ContentViewModel viewModel)
                viewModel.Landscape_Orientation = width > height;
        }
    }
}
