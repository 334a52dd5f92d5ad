/*
 * Builds the content view that gives the list view listviewTurnos an item template in code, after
 * InitializeComponent has created the controls defined in the markup. Each call to the template's
 * factory builds a new green grid with three columns, each holding one centred white label with
 * fixed text. Because every call makes fresh controls, no label or grid is shared between rows.
 */
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using RenvoVo.Models;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaTurnosView : ContentView
    {
        public ConsultaTurnosView()
        {
            InitializeComponent();
            // This assignment must come after InitializeComponent, because listviewTurnos is only
            // set once the markup is loaded. It replaces any ItemTemplate given in the markup.
            this.listviewTurnos.ItemTemplate = new DataTemplate(() =>
            {
                // Star widths 2, 2 and 1 split a 300-point row into 120, 120 and 60 points. Zero
                // spacing, margin and padding let the background colour fill the row edge to edge.
                Grid grid = new Grid
                {
                    Margin = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromRgba(92, 138, 94, 255),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)}
                    }
                };

                // new Color(1,1,1,1) is opaque white in 0–1 RGBA. The 8-point vertical margin and
                // word wrapping let the auto-height row grow to fit the tallest wrapped label.
                Label labelCategoria = new Label
                {
                    Text = "CATEGORIA",
                    TextColor = new Color(1,1,1,1),
                    FontSize = 17,
                    FontFamily = "OpenSansRegular",
                    Margin = new Thickness(0,8),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                Label labelFecha = new Label
                {
                    Text = "FECHA",
                    TextColor = new Color(1, 1, 1, 1),
                    FontSize = 17,
                    FontFamily = "OpenSansRegular",
                    Margin = new Thickness(0, 8),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                Label labelHora = new Label
                {
                    Text = "HORAS",
                    TextColor = new Color(1, 1, 1, 1),
                    FontSize = 17,
                    FontFamily = "OpenSansRegular",
                    Margin = new Thickness(0, 8),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                // Add(view, column, row) puts the labels left to right in columns 0, 1 and 2 of
                // the single row 0.
                grid.Children.Add(labelCategoria, 0, 0);
                grid.Children.Add(labelFecha, 1, 0);
                grid.Children.Add(labelHora, 2, 0);

                // The returned grid becomes the content of the row that the list view is creating.
                return grid;
            });
        }
    }
}
