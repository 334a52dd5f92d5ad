/*
 * Builds the shift-lookup screen in code: a PIN card and a result card, both toggled by
 * Consultado, plus a spinner overlaid on top, all bound to the binding context. The shift list gets
 * a header row and one card per shift (TurnoPeriodoView), whose changes list gets a "Cambio" header
 * and rows binding Habilidad, Horas and Area. Keeps the view model's landscape flag matching the
 * view's shape, with width above height meaning landscape, and sets it when a binding context
 * arrives and on each resize.
 */
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Xamarin.Converters;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.TextInputLayout;
using RenvoVo.Models.Helpers;
using RenvoVo.Models.Models;
using RenvoVo.Models.Resources;
using RenvoVo.Models.Processes;
using RenvoVo.Models.Request;
using RenvoVo.Xamarin.Resources;

namespace RenvoVo.Xamarin.View
{
    public partial class ConsultaTurnosView : ContentView
    {
        /// <summary>
        /// Points back at this view; it is set at the start of InitializeComponent.
        /// </summary>
        private ConsultaTurnosView ConsultaTurnosPage;
        /// <summary>
        /// Holds the password-style numeric PIN entry built in InitializeComponent, whose Completed
        /// event runs ConsultarCommand.
        /// </summary>
        private Entry txtNip;
        private SfButton btnConsultar;
        private SfButton btnAceptar;
        /// <summary>
        /// The shift list; scrolling is turned off so the outer ScrollView does all scrolling.
        /// </summary>
        private SfListView listviewTurnos;

        /// <summary>
        /// The whole layout is built in code by the private InitializeComponent below.
        /// </summary>
        public ConsultaTurnosView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Before the first layout, Width and Height are both -1, so this gives portrait.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only a ContentViewModel context gets the flag; any other context, or null, is left
            // untouched.
            if (BindingContext is ContentViewModel viewModel)
                viewModel.Landscape_Orientation = Width > Height;
        }

        /// <summary>
        /// Width and height are the newly allocated size, so the flag follows rotation and window
        /// resizes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The keyboard check needs ConsultaTurnosViewModel, so here only that view model type
            // is updated.
            if (BindingContext is ConsultaTurnosViewModel viewModel)
            {
                // Skipped while the keyboard shows, since a 400 by 700 view squeezed to 400 by 350
                // would otherwise read as landscape.
                if (viewModel.IsKeyboardVisible == true) { return; }
                // An 800 by 480 allocation sets true, and 480 by 800 sets false; equal sides give
                // false.
                viewModel.Landscape_Orientation = width > height;
            }
        }

        /// <summary>
        /// Resolves the colours, styles and converters used while building the layout.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // Local resources win; otherwise the application dictionary is used, whose indexer
            // throws if the key is absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the whole view tree once, from the constructor. The local converter is registered
        /// first so that the later lookup of "itemTappedCnv" finds it locally; every other resource
        /// key falls through to the application dictionary. The PIN card and the result card both
        /// sit in row 1 of mainGrid. Their IsVisible bindings read Consultado, with the PIN card's
        /// going through the BooleanNegationConverter resource. The spinner is added to rootLayout
        /// after the scroll view, so it is drawn above it over the same full (0, 0, 1, 1)
        /// proportional bounds.
        /// </summary>
        private void InitializeComponent()
        {
            ConsultaTurnosPage = this;
            Resources.Add("itemTappedCnv", new ItemTappedEventArgsToItemConverter());

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Header bar
            var headerGrid = new Grid
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)GetStaticResource("PrimaryColor")
            };
            Grid.SetRow(headerGrid, 0);

            var headerLabel = new Label
            {
                Text = "CONSULTA DE TURNO",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontFamily = "OpenSansRegular",
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                CharacterSpacing = 2
            };
            headerGrid.Children.Add(headerLabel);
            mainGrid.Children.Add(headerGrid);

            // PIN entry card
            var consultaFlex = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.Center,
                AlignContent = FlexAlignContent.Center,
                AlignItems = FlexAlignItems.Center
            };
            Grid.SetRow(consultaFlex, 1);
            consultaFlex.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Consultado", converter: (IValueConverter)GetStaticResource("BooleanNegationConverter")));

            var consultaFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                BorderColor = (Color)GetStaticResource("PrimaryColorLight"),
                CornerRadius = 8,
                Margin = new Thickness(25),
                BackgroundColor = Color.White,
                WidthRequest = 450
            };

            var consultaGrid = new Grid();
            consultaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            consultaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var consultarTitle = new Label
            {
                Text = "CONSULTAR",
                Style = (Style)GetStaticResource("TitleLabelBoldStyle"),
                Margin = new Thickness(10, 5, 10, 10),
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                CharacterSpacing = 2
            };
            Grid.SetRow(consultarTitle, 0);
            Grid.SetColumnSpan(consultarTitle, 2);
            consultaGrid.Children.Add(consultarTitle);

            var nipImage = new Image
            {
                Source = ImageSource.FromFile("NIP.png"),
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nipImage, 1);
            Grid.SetColumn(nipImage, 0);
            consultaGrid.Children.Add(nipImage);

            var nipInputLayout = new SfTextInputLayout
            {
                Hint = "NIP",
                IsHintAlwaysFloated = true,
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                ContainerType = ContainerType.None,
                ShowCharCount = true,
                CharMaxLength = 6,
                FocusedColor = (Color)GetStaticResource("PrimaryColorDark")
            };
            nipInputLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, new Binding("IsNipEnabled"));
            Grid.SetColumn(nipInputLayout, 1);
            Grid.SetRow(nipInputLayout, 1);

            var hintStyle = new LabelStyle();
            hintStyle.SetValue(LabelStyle.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Label)));
            nipInputLayout.HintLabelStyle = hintStyle;

            txtNip = new Entry
            {
                ReturnType = ReturnType.Done,
                IsPassword = true,
                Keyboard = Keyboard.Numeric,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                Style = (Style)GetStaticResource("EntryStyle"),
                MaxLength = 6
            };
            txtNip.SetBinding(Entry.TextProperty, new Binding("Nip"));
            txtNip.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNipEnabled"));

            var completedBehavior = new EventToCommandBehavior { EventName = "Completed" };
            completedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("ConsultarCommand"));
            txtNip.Behaviors.Add(completedBehavior);

            var focusedBehavior = new EventToCommandBehavior { EventName = "Focused" };
            focusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("TxtNipFocused"));
            txtNip.Behaviors.Add(focusedBehavior);

            var unfocusedBehavior = new EventToCommandBehavior { EventName = "Unfocused" };
            unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("TxtNipUnfocused"));
            txtNip.Behaviors.Add(unfocusedBehavior);

            nipInputLayout.InputView = txtNip;
            consultaGrid.Children.Add(nipInputLayout);

            btnConsultar = new SfButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            };
            btnConsultar.SetBinding(SfButton.CommandProperty, new Binding("ConsultarCommand"));
            Grid.SetRow(btnConsultar, 2);
            Grid.SetColumnSpan(btnConsultar, 2);

            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.FromHex("#006600") });
            normalState.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.FromHex("#006600") });
            normalState.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 1d });
            normalState.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(5) });
            normalState.Setters.Add(new Setter
            {
                Property = SfButton.ContentProperty,
                Value = new Label
                {
                    Text = "CONSULTAR",
                    CharacterSpacing = 1,
                    Margin = new Thickness(15, 10, 15, 10),
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    FontFamily = "OpenSansRegular",
                    TextColor = Color.White
                }
            });

            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.White });
            disabledState.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.FromHex("#006600") });
            disabledState.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 1d });
            disabledState.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(5) });
            disabledState.Setters.Add(new Setter
            {
                Property = SfButton.ContentProperty,
                Value = new Label
                {
                    Text = "CONSULTAR",
                    CharacterSpacing = 1,
                    Margin = new Thickness(15, 10, 15, 10),
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    FontFamily = "OpenSansRegular",
                    TextColor = Color.Gray
                }
            });

            var stateGroup = new VisualStateGroup();
            stateGroup.States.Add(normalState);
            stateGroup.States.Add(disabledState);
            VisualStateManager.GetVisualStateGroups(btnConsultar).Add(stateGroup);
            consultaGrid.Children.Add(btnConsultar);

            consultaFrame.Content = consultaGrid;
            consultaFlex.Children.Add(consultaFrame);
            mainGrid.Children.Add(consultaFlex);

            // Result card
            var turnosFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                BorderColor = (Color)GetStaticResource("PrimaryColorLight"),
                CornerRadius = 8,
                Margin = new Thickness(15),
                BackgroundColor = Color.White
            };
            FlexLayout.SetAlignSelf(turnosFrame, FlexAlignSelf.Center);
            turnosFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Consultado"));
            Grid.SetRow(turnosFrame, 1);

            var turnosGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            turnosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            turnosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            turnosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            turnosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var nombreLabel = new Label
            {
                Style = (Style)GetStaticResource("TitleLabelBoldItalicStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10)
            };
            nombreLabel.SetBinding(Label.TextProperty, new Binding("Nombre"));
            Grid.SetRow(nombreLabel, 0);
            turnosGrid.Children.Add(nombreLabel);

            var tituloLabel = new Label
            {
                Style = (Style)GetStaticResource("TextLabelItalicStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10)
            };
            tituloLabel.SetBinding(Label.TextProperty, new Binding("Titulo"));
            Grid.SetRow(tituloLabel, 1);
            tituloLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTituloVisible"));
            turnosGrid.Children.Add(tituloLabel);

            listviewTurnos = new SfListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight,
                IsScrollingEnabled = false,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
            };
            listviewTurnos.SetBinding(SfListView.ItemsSourceProperty, new Binding("SourceTurnos"));
            Grid.SetRow(listviewTurnos, 2);
            listviewTurnos.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTurnosVisible"));

            var itemTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped" };
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("ItemTappedCommand"));
            itemTappedBehavior.Converter = (IValueConverter)GetStaticResource("itemTappedCnv");
            listviewTurnos.Behaviors.Add(itemTappedBehavior);

            var headerTemplateLoader = new TurnosHeaderTemplate();
            var headerTemplate = new DataTemplate(headerTemplateLoader.LoadDataTemplate);
            headerTemplateLoader.parentValues = new object[] { headerTemplate, listviewTurnos, turnosGrid, turnosFrame, mainGrid, scrollView, rootLayout, this };
            headerTemplateLoader.root = this;
            listviewTurnos.HeaderTemplate = headerTemplate;

            var itemTemplateLoader = new TurnosItemTemplate();
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, listviewTurnos, turnosGrid, turnosFrame, mainGrid, scrollView, rootLayout, this };
            itemTemplateLoader.root = this;
            listviewTurnos.ItemTemplate = itemTemplate;

            turnosGrid.Children.Add(listviewTurnos);

            var mensajeLabel = new Label
            {
                Style = (Style)GetStaticResource("TextLabelItalicStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10)
            };
            mensajeLabel.SetBinding(Label.TextProperty, new Binding("Mensaje"));
            Grid.SetRow(mensajeLabel, 2);
            mensajeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMensajeVisible"));
            turnosGrid.Children.Add(mensajeLabel);

            btnAceptar = new SfButton
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 5)
            };
            btnAceptar.SetBinding(SfButton.CommandProperty, new Binding("AceptarCommand"));
            Grid.SetRow(btnAceptar, 3);
            btnAceptar.Style = (Style)GetStaticResource("PrimarySfButtonStyle");
            btnAceptar.SetValue(SfButton.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(SfButton)));
            btnAceptar.SetValue(SfButton.ContentProperty, new Label
            {
                Text = "ACEPTAR",
                CharacterSpacing = 1,
                Margin = new Thickness(15, 10, 15, 10),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontFamily = "OpenSansRegular",
                TextColor = Color.White
            });
            turnosGrid.Children.Add(btnAceptar);

            turnosFrame.Content = turnosGrid;
            mainGrid.Children.Add(turnosFrame);

            scrollView.Content = mainGrid;
            rootLayout.Children.Add(scrollView);

            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("ShowActivityIndicator"));
            AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0, 0, 1, 1));
            activityIndicator.Style = (Style)GetStaticResource("ActivityIndicatorStyle");
            rootLayout.Children.Add(activityIndicator);

            Content = rootLayout;
        }

		/// <summary>
		/// Each read constructs a new DataTemplate, so two reads never return the same instance.
		/// </summary>
		private DataTemplate CambioHeaderTemplate
		{
			// Read once per shift card from TurnosItemTemplate, so each card's change list gets
			// its own header template object.
			get
			{
				// The lambda runs each time a change list creates its header.
				return new DataTemplate(() =>
				{
					// The text is fixed rather than bound, so every card shows the same "Cambio"
					// header.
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

					// Zero margin, spacing and padding keep the label centred within the white
					// area with no extra gaps.
					var grid = new Grid
					{
						Margin = new Thickness(0d),
						ColumnSpacing = 0d,
						RowSpacing = 0d,
						Padding = new Thickness(0d),
						BackgroundColor = Color.White
					};
					// With no row or column definitions, the label sits in the single implicit
					// cell and is centred there by its options.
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

        /// <summary>
        /// Builds the shift list's header row: three green columns titled CATEGORIA, FECHA and HORAS.
        /// </summary>
        private sealed class TurnosHeaderTemplate
        {
            /// <summary>
            /// Filled in InitializeComponent with the template, the list view, its containers and
            /// the page. LoadDataTemplate does not read it.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Set to the page in InitializeComponent; the header builder itself does not use it.
            /// </summary>
            internal ConsultaTurnosView root;

            /// <summary>
            /// The DataTemplate calls this whenever the list needs a header view, so each call
            /// returns new controls. The RGBA background 92, 138, 94 is the same green as the
            /// "Cambio" text colour #5C8A5E.
            /// </summary>
            internal object LoadDataTemplate()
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

                // Same settings as the CATEGORIA label, so all three headings match in size and
                // wrapping.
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

                // The narrowest, one-star column holds the shortest heading.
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
            }
        }

        /// <summary>
        /// Builds one shift card, whose list of changes gets the "Cambio" header and the change rows.
        /// </summary>
        private sealed class TurnosItemTemplate
        {
            /// <summary>
            /// Filled in InitializeComponent like the header loader's array; it is not read here.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Must be set before the list creates its first item, because LoadDataTemplate reads
            /// root.CambioHeaderTemplate and would throw on a null root.
            /// </summary>
            internal ConsultaTurnosView root;

            /// <summary>
            /// Runs once for every shift card the list creates and returns a TurnoPeriodoView as
            /// that card's content.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new TurnoPeriodoView();
                // Each read of the property builds a new template, so header templates are not
                // shared between cards.
                card.listviewReprogramacion.HeaderTemplate = root.CambioHeaderTemplate;
                // CreateTurnoItemTemplate also returns a new template on every call, so each card
                // gets its own change-row template.
                card.listviewReprogramacion.ItemTemplate = CreateTurnoItemTemplate();
                return card;
            }
        }

        /// <summary>
        /// Lays out a change row as a two-row grid. Category and hours share the top row, and area
        /// fills the bottom row. The grid sits inside a light green border.
        /// </summary>
        private static DataTemplate CreateTurnoItemTemplate()
        {
            // The lambda runs once for every cell the list creates, so each cell gets its own
            // controls, because a Xamarin.Forms view can belong to only one parent.
            return new DataTemplate(() =>
            {
                // One dark grey value is shared by all three labels of the cell.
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
                // The hours column is sized to its text; the category column is star-sized and
                // takes the rest.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Two rows with default definitions hold the top line and the area line.
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());

                // The 8-point left margin matches the area label below it, so both lines start at
                // the same indent.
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

                // The 8-point right margin keeps the hours text off the border, mirroring the
                // category's left margin.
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
                // Row 0, column 1 puts the hours on the same line as the category, at its right
                // end.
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
                // An item whose Area is "B" shows "Area: B".
                areaLabel.SetBinding(Label.TextProperty, "Area", stringFormat: "Area: {0}");
                Grid.SetRow(areaLabel, 1);
                // Spanning both columns lets the area line use the whole card width below the
                // category and hours.
                Grid.SetColumnSpan(areaLabel, 2);
                grid.Children.Add(areaLabel);

                // RGB 214, 232, 218 is the same light green as #D6E8DA around the "Cambio" header,
                // so header and rows share one edge colour.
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
