/*
 * Builds the parameter settings view entirely in code. InitializeComponent assembles a header with
 * a save button, a scrolling list of label-and-control rows, and a busy indicator layered over
 * both. Each row comes from CreateParameterRow, and its numeric control comes from
 * CreateNumericUpDown or CreateNumericTextBox. Values, limits and enabled states are bindings
 * resolved against the view's binding context, and styles come through FindResource.
 */
using RenvoVo.Xamarin.CustomView;
using RenvoVo.Xamarin.ExtensionMethods;
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.SfNumericUpDown.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin.Helpers;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms.Internals;
using FormsView = Xamarin.Forms.View;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace RenvoVo.Xamarin.View
{
    public partial class ParametrosSistemaView : ContentView
    {
        /// <summary>
        /// Points at the view itself; it is set at the start of InitializeComponent and registered
        /// in the name scope under this same name, like the controls below.
        /// </summary>
        private ContentView ParamSistemaView;
        /// <summary>
        /// The value controls are kept in fields so that InitializeComponent can create and
        /// configure them before placing each one into its labelled row.
        /// </summary>
        private SfNumericUpDown txtHorasDescanso;
        private SfNumericUpDown txtDiasReuisiciones;
        private SfNumericUpDown txtMaxTurnos;
        private SfNumericUpDown txtMaxTurnosDiurnos;
        private SfNumericUpDown txtMaxTurnosMixtos;
        private SfNumericUpDown txtMaxTurnosNocturnos;
        private SfNumericUpDown txtMaxDiasFestivosContinuos;
        private SfNumericTextBox txtHrsExcObjetivo;
        private SfNumericTextBox txtDiasMaxReingresoHab;

        public ParametrosSistemaView()
        {
            // Builds the controls; the named fields stay null until this runs.
            InitializeComponent();
        }

        /// <summary>
        /// The indicator is added to the AbsoluteLayout after the main grid, so it draws on top of
        /// it; both fill the view through proportional bounds 0,0,1,1. Rest hours pass a null
        /// minimum so that their lower limit can come from a binding instead.
        /// </summary>
        private void InitializeComponent()
        {
            ParamSistemaView = this;

            var headerLabel = new Label
            {
                Text = "PARAMETROS",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontFamily = "OpenSansRegular",
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                CharacterSpacing = 2
            };
            Grid.SetColumnSpan(headerLabel, 2);

            var saveButton = new SfButton
            {
                Text = "Check",
                BackgroundColor = (Color)FindResource("PrimaryColor"),
                BorderWidth = 0,
                HeightRequest = 32,
                WidthRequest = 32,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 8, 0)
            };
            saveButton.SetBinding(SfButton.CommandProperty, "SaveCommand");
            saveButton.SetValue(SfButton.ContentProperty, new Image
            {
                Source = "baseline_save_white_24",
                HeightRequest = 24,
                WidthRequest = 24
            });
            Grid.SetColumn(saveButton, 1);

            var headerGrid = new Grid
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)FindResource("PrimaryColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(headerGrid, 0);
            headerGrid.Children.Add(headerLabel);
            headerGrid.Children.Add(saveButton);

            txtHorasDescanso = CreateNumericUpDown("HorasDescanso", null, 12, "PermisoEditar");
            txtHorasDescanso.SetBinding(SfNumericUpDown.MinimumProperty, "HorasDescansoValorMinimo");
            txtDiasReuisiciones = CreateNumericUpDown("MaxDiasRequisiciones", 0, 4, "PermisoEditarCapturaRequis");
            txtMaxTurnos = CreateNumericUpDown("MaxTurnos", 4, 10, "PermisoEditar");
            txtMaxTurnosDiurnos = CreateNumericUpDown("MaxTurnosDiurnos", 4, 7, "PermisoEditar");
            txtMaxTurnosMixtos = CreateNumericUpDown("MaxTurnosMixtos", 4, 7, "PermisoEditar");
            txtMaxTurnosNocturnos = CreateNumericUpDown("MaxTurnosNocturnos", 2, 7, "PermisoEditar");
            txtMaxDiasFestivosContinuos = CreateNumericUpDown("MaxDiasFestivosContinuos", 2, 12, "PermisoEditar");
            txtHrsExcObjetivo = CreateNumericTextBox("HrsExcObjetivo", "PropertyChanged");
            txtDiasMaxReingresoHab = CreateNumericTextBox("DiasMaxReingresoHab", "OnPropertyChanged");

            var liberarTurnosSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            liberarTurnosSwitch.SetBinding(Switch.IsToggledProperty, "PermiteLiberarTodosTurnos");
            liberarTurnosSwitch.SetBinding(IsEnabledProperty, "PermisoEditarLiberarTurnos");

            var parametersLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 8,
                Margin = new Thickness(0)
            };
            parametersLayout.Children.Add(CreateParameterRow("Horas de descanso", 120, txtHorasDescanso));
            parametersLayout.Children.Add(CreateParameterRow("Días para captura de requisiciones", 120, txtDiasReuisiciones));
            parametersLayout.Children.Add(CreateParameterRow("Turnos Continuos", 120, txtMaxTurnos));
            parametersLayout.Children.Add(CreateParameterRow("Turnos Diurnos continuos", 120, txtMaxTurnosDiurnos));
            parametersLayout.Children.Add(CreateParameterRow("Turnos Mixtos continuos", 120, txtMaxTurnosMixtos));
            parametersLayout.Children.Add(CreateParameterRow("Turnos Nocturnos continuos", 120, txtMaxTurnosNocturnos));
            parametersLayout.Children.Add(CreateParameterRow("Días festivos continuos", 120, txtMaxDiasFestivosContinuos));
            parametersLayout.Children.Add(CreateParameterRow("Porcentaje hrs para exec. objetivo", 100, txtHrsExcObjetivo));
            parametersLayout.Children.Add(CreateParameterRow("Días max. reingreso en habilidad", 100, txtDiasMaxReingresoHab));
            parametersLayout.Children.Add(CreateParameterRow("Permitir liberar todos los Turnos", 64, liberarTurnosSwitch));

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Content = parametersLayout
            };
            Grid.SetRow(scrollView, 1);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.Children.Add(headerGrid);
            mainGrid.Children.Add(scrollView);

            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("ActivityIndicatorStyle")
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowActivityIndicator");
            AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0, 0, 1, 1));

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(mainGrid);
            rootLayout.Children.Add(activityIndicator);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "ParamSistemaView", this);
            RegisterName(nameScope, "txtHorasDescanso", txtHorasDescanso);
            RegisterName(nameScope, "txtDiasReuisiciones", txtDiasReuisiciones);
            RegisterName(nameScope, "txtMaxTurnos", txtMaxTurnos);
            RegisterName(nameScope, "txtMaxTurnosDiurnos", txtMaxTurnosDiurnos);
            RegisterName(nameScope, "txtMaxTurnosMixtos", txtMaxTurnosMixtos);
            RegisterName(nameScope, "txtMaxTurnosNocturnos", txtMaxTurnosNocturnos);
            RegisterName(nameScope, "txtMaxDiasFestivosContinuos", txtMaxDiasFestivosContinuos);
            RegisterName(nameScope, "txtHrsExcObjetivo", txtHrsExcObjetivo);
            RegisterName(nameScope, "txtDiasMaxReingresoHab", txtDiasMaxReingresoHab);

            Content = rootLayout;
        }

        /// <summary>
        /// Builds one two-column row for the parameter list. The label takes the star column and
        /// the control gets a fixed width, which callers choose per control type: 120 for up-down
        /// controls, 100 for text boxes and 64 for the switch.
        /// </summary>
        private Grid CreateParameterRow(string text, double valueColumnWidth, FormsView valueControl)
        {
            // FontSize is set directly next to Style, and a value set directly takes precedence
            // over any font size the TextLabelStyle supplies.
            var label = new Label
            {
                Text = text,
                Style = (Style)FindResource("TextLabelStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 0, 8, 0)
            };
            Grid.SetColumn(label, 0);
            // Column indexes are attached properties that the row grid reads once the controls are
            // added below.
            Grid.SetColumn(valueControl, 1);

            // VerticalOptions Start keeps each row at its content height, so the rows stack at the
            // top of the scrolling list.
            var row = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(valueColumnWidth) }
                }
            };
            row.Children.Add(label);
            row.Children.Add(valueControl);
            return row;
        }

        /// <summary>
        /// A null minimum leaves MinimumProperty unset, which lets a caller bind it afterwards.
        /// Zero decimal digits keep entries to whole numbers.
        /// </summary>
        private static SfNumericUpDown CreateNumericUpDown(string valuePath, double? minimum, double maximum, string enabledPath)
        {
            // The value and enabled bindings are resolved against the binding context that the
            // control inherits once the row is placed inside the view.
            var upDown = new SfNumericUpDown();
            upDown.SetBinding(SfNumericUpDown.ValueProperty, valuePath);
            // For example, MaxTurnos passes 4 and 10 and so accepts 4 through 10, while
            // HorasDescanso passes null and gets its lower limit from a binding.
            if (minimum.HasValue)
                upDown.SetValue(SfNumericUpDown.MinimumProperty, minimum.Value);
            upDown.SetValue(SfNumericUpDown.MaximumProperty, maximum);
            // Each control names its own permission path, so requisition days can follow
            // PermisoEditarCapturaRequis while the other controls follow PermisoEditar.
            upDown.SetBinding(IsEnabledProperty, enabledPath);
            upDown.SetValue(SfNumericUpDown.SpinButtonAlignmentProperty, SpinButtonAlignment.Both);
            upDown.SetValue(SfNumericUpDown.TextAlignmentProperty, TextAlignment.Center);
            upDown.SetValue(SfNumericUpDown.MaximumDecimalDigitsProperty, 0);
            return upDown;
        }

        /// <summary>
        /// Unlike the up-down helper, this sets no minimum or maximum, and every text box it makes
        /// follows PermisoEditar for its enabled state.
        /// </summary>
        private static SfNumericTextBox CreateNumericTextBox(string valuePath, string updateSourceEventName)
        {
            var textBox = new SfNumericTextBox
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Going through BindingExtension lets UpdateSourceEventName choose the control event
            // that writes the value back to the source.
            var valueBinding = new BindingExtension { Path = valuePath, UpdateSourceEventName = updateSourceEventName };
            // ProvideValue is called with no service provider and returns the binding built from
            // the path and the update event name.
            textBox.SetBinding(SfNumericTextBox.ValueProperty, ((IMarkupExtension<BindingBase>)valueBinding).ProvideValue(null));
            textBox.SetBinding(IsEnabledProperty, "PermisoEditar");
            textBox.SetValue(SfNumericTextBox.TextAlignmentProperty, TextAlignment.Center);
            // Zero decimal digits keep these values whole, matching the up-down controls.
            textBox.SetValue(SfNumericTextBox.MaximumNumberDecimalDigitsProperty, 0);
            return textBox;
        }

        /// <summary>
        /// The returned object is cast by each caller, so the stored value must have the expected
        /// type, such as a Color for PrimaryColor or a Style for TextLabelStyle.
        /// </summary>
        private object FindResource(string key)
        {
            // Keys in the view's own Resources win; otherwise the application-wide dictionary is
            // used.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // A key that is missing from both dictionaries makes this indexer throw, because no
            // default value is supplied.
            return Application.Current.Resources[key];
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            // Registering the name makes the element findable by that name in the view's scope,
            // which InitializeComponent sets on this view.
            nameScope.RegisterName(name, element);
            // An existing StyleId is kept; only an empty one takes the registered name.
            if (element.StyleId == null)
                element.StyleId = name;
        }
    }
}
