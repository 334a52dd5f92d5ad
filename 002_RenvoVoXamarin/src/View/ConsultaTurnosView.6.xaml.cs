/*
 * Provides the shift-lookup view. The constructor loads the layout declared in XAML, and a static
 * factory builds the item template for the shift list. Each time the template is used, it creates
 * a new cell: a bordered two-row grid whose labels bind to the item's Habilidad, Horas and Area
 * properties.
 */
using System;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaTurnosView : ContentView
    {
        public ConsultaTurnosView()
        {
            try
            {
                // Creates the controls declared in the XAML markup, which is compiled at build
                // time because of the XamlCompilation attribute.
                InitializeComponent();
            }
            catch (Exception ex)
            {

                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }

        private static DataTemplate CreateTurnoItemTemplate()
        {
            // The lambda runs once for every cell the list creates, so each cell gets its own
            // controls, because a Xamarin.Forms view can belong to only one parent.
            return new DataTemplate(() =>
            {
                var textColor = Color.FromRgb(51, 51, 51);

                var grid = new Grid
                {
                    Margin = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Padding = new Thickness(0)
                };
                // The star column takes whatever width the auto-sized hours column leaves, so the
                // hours text keeps its full width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());

                var categoriaLabel = new Label
                {
                    TextColor = textColor,
                    FontSize = 14,
                    Margin = new Thickness(8, 0, 4, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // The binding path is read from each cell's binding context, and the format adds a
                // prefix, so a Habilidad value of "X" shows "Categoría: X".
                categoriaLabel.SetBinding(Label.TextProperty, "Habilidad", stringFormat: "Categoría: {0}");
                Grid.SetRow(categoriaLabel, 0);
                Grid.SetColumn(categoriaLabel, 0);
                grid.Children.Add(categoriaLabel);

                var horasLabel = new Label
                {
                    TextColor = textColor,
                    FontSize = 14,
                    Margin = new Thickness(0, 0, 8, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // An item whose Horas is 8 displays "Horas: 8".
                horasLabel.SetBinding(Label.TextProperty, "Horas", stringFormat: "Horas: {0}");
                Grid.SetRow(horasLabel, 0);
                Grid.SetColumn(horasLabel, 1);
                grid.Children.Add(horasLabel);

                var areaLabel = new Label
                {
                    TextColor = textColor,
                    FontSize = 14,
                    Margin = new Thickness(8, 0, 4, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                areaLabel.SetBinding(Label.TextProperty, "Area", stringFormat: "Area: {0}");
                Grid.SetRow(areaLabel, 1);
                // Spanning both columns lets the area line use the whole card width below the
                // category and hours.
                Grid.SetColumnSpan(areaLabel, 2);
                grid.Children.Add(areaLabel);

                var border = new SfBorder
                {
                    BorderColor = Color.FromRgb(214, 232, 218),
                    BackgroundColor = Color.White,
                    BorderWidth = 1,
                    Padding = new Thickness(0),
                    Content = grid
                };

                // Wraps the border in a ViewCell because list templates must produce cells rather
                // than plain views.
                return new ViewCell { View = border };
            });
        }
    }
}
