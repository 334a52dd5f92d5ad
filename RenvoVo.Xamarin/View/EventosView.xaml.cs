/*
 * The events screen. Loads its layout from its XAML, then binds three named ContentView areas to
 * members so the rest of the class can reach them. Builds, in code, the item template for the list
 * of events: each item is a ViewCell holding a bordered card, and inside the card a two-row grid
 * puts the event title above its description. CreateEventoTemplate wraps CreateEventoCell in a
 * DataTemplate, so each list item gets its own cell. FindResource supplies the styles and colours,
 * looking in this view's resources before the application's.
 */
namespace RenvoVo.Xamarin.View {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    using RenvoVo.Common;
    using RenvoVo.Models.LogicaModel;
    using RenvoVo.Xamarin.ViewModel;
    using global::Newtonsoft.Json;
    using System.ComponentModel;
    using Syncfusion.XForms.Border;
    using Syncfusion.XForms.Buttons;
    using Syncfusion.XForms.TextInputLayout;
    using Syncfusion.SfNumericUpDown.XForms;
    using RenvoVo.Models.Interfaces;
    using RenvoVo.Models.EventosModels;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class EventosView : global::Xamarin.Forms.ContentView {
        
        private void __InitComponentRuntime() {
            // This must run first, because the element names are registered while the XAML loads,
            // so the lookups below would find nothing before it.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EventosView));
            // Each lookup uses the element's name string and the ContentView type, so renaming or
            // retyping that element in the XAML must be matched here.
            ViewEventos = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "ViewEventos");
            EventoSelectedView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "EventoSelectedView");
            ActivityIndicatorView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "ActivityIndicatorView");
        }
        EventosViewModel ViewModel;
        QuestionsEvents _eventosModel;
        QuestionClass _newQuestion;
        public EventosView()
        {
            InitializeComponent();
            listEventos.ItemTemplate = CreateEventoTemplate();
        }

        private DataTemplate CreateEventoTemplate()
        {
            // The method itself is passed rather than a built cell, so the list can create a new
            // cell each time it needs one.
            return new DataTemplate(CreateEventoCell);
        }

        private ViewCell CreateEventoCell()
        {
            var tituloLabel = new Label
            {
                Style = (Style)FindResource("TextLabelItalicStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };
            // The binding path is resolved against each item's BindingContext, so the item must
            // expose a property with exactly this name or the label stays empty.
            tituloLabel.SetBinding(Label.TextProperty, "Titulo_Evento");
            Grid.SetRow(tituloLabel, 0);

            var descripcionLabel = new Label
            {
                Style = (Style)FindResource("TextLabelItalicStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            descripcionLabel.SetBinding(Label.TextProperty, "Descripcion_Evento");
            Grid.SetRow(descripcionLabel, 1);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // Both rows are Auto, so each row sizes to its label's text; the labels were placed in
            // rows 0 and 1 by Grid.SetRow above.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(tituloLabel);
            grid.Children.Add(descripcionLabel);

            // Both colour keys must resolve, because FindResource returns null for a missing key
            // and casting null to Color throws.
            var border = new SfBorder
            {
                BorderColor = (Color)FindResource("PrimaryColorDark"),
                BackgroundColor = (Color)FindResource("TransparentWhite"),
                BorderWidth = 1,
                Padding = new Thickness(0),
                Margin = new Thickness(4),
                Content = grid
            };

            return new ViewCell { View = border };
        }

        private object FindResource(string key)
        {
            // The view's own resources are checked first, so a key defined here and in the
            // application takes the view's value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A null result leaves the Style casts above with no style applied.
            return null;
        }
    }
}
