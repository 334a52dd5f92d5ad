/*
 * Supplies this page's header template as a property whose factory nests one label in a grid
 * inside a border, so each header cell the template creates gets its own view tree.
 */
using RenvoVo.Models.Helpers;
using RenvoVo.Models.Models;
using RenvoVo.Models.Resources;
using RenvoVo.Models.Processes;
using RenvoVo.Models.Request;
using RenvoVo.Models.Resources;
using RenvoVo.Xamarin.Resources;
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
	public partial class ConsultaTurnosView
	{
		/// <summary>
		/// Each read constructs a new DataTemplate, so two reads never return the same instance.
		/// </summary>
		private DataTemplate CambioHeaderTemplate
		{
			get
			{
				return new DataTemplate(() =>
				{
					var label = new Label
					{
						Text = "Cambio",
						TextColor = Color.FromHex("#5C8A5E"),
						FontSize = 16d,
						FontFamily = "OpenSansRegular",
						Margin = new Thickness(4d),
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center
					};

					var grid = new Grid
					{
						Margin = new Thickness(0d),
						ColumnSpacing = 0d,
						RowSpacing = 0d,
						Padding = new Thickness(0d),
						BackgroundColor = Color.White
					};
					grid.Children.Add(label);

					// With zero padding on the border, the grid's white background fills right up
					// to the one-pixel edge.
					return new SfBorder
					{
						BorderColor = Color.FromHex("#D6E8DA"),
						BorderWidth = 1d,
						Padding = new Thickness(0d),
						Content = grid
					};
				});
			}
		}
	}
}
