/*
 * Builds the PIN lookup screen in code, showing the PIN form or the result panel depending on
 * Consultado, and keeps the bound ContentViewModel's landscape flag matching the view's shape,
 * setting it when the binding context changes and again whenever layout assigns a size; any other
 * binding context is ignored.
 */
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin.Behaviors;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;

namespace RenvoVo.Xamarin.View
{
    public partial class ConsultaNombramientoView : ContentView
    {
        /// <summary>
        /// Set to this view itself inside InitializeComponent.
        /// </summary>
        private ConsultaNombramientoView ConsultaNombramientoPage;
        /// <summary>
        /// txtNip and btnConsultar are created by InitializeComponent and stay null until the
        /// constructor has run it.
        /// </summary>
        private Entry txtNip;
        private SfButton btnConsultar;

        public ConsultaNombramientoView()
        {
            // Builds every child in code, sets Content, and attaches the bindings. They resolve
            // once a BindingContext is assigned.
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // For any BindingContext that is not a ContentViewModel, `as` gives null and no flag
            // is set.
            var vm = BindingContext as ContentViewModel;

            if (vm != null)
            {
                // Before the first layout, Width and Height are both -1, so this gives false until
                // OnSizeAllocated runs.
                vm.Landscape_Orientation = Width > Height;
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called
            // The binding context is read again at each allocation, so a context replaced after
            // the first layout is updated on the next size change.
            var vm = BindingContext as ContentViewModel;

            if (vm != null)
            {
                // A square view counts as portrait, so 500 by 500 gives false and 800 by 400 gives
                // true.
                vm.Landscape_Orientation = width > height;
            }
        }

		/// <summary>
		/// Style DataTriggers on Landscape_Orientation move the result sections between grid cells.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = Application.Current.Resources;

			ConsultaNombramientoPage = this;

			var root = new AbsoluteLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var scroll = new ScrollView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));

			var mainGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			// Header
			var header = new Grid
			{
				HeightRequest = 50,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = (Color)resources["PrimaryColor"]
			};
			Grid.SetRow(header, 0);
			header.Children.Add(new Label
			{
				Text = "NOMBRAMIENTO",
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				TextColor = Color.White,
				FontFamily = "OpenSansRegular",
				FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
				CharacterSpacing = 2
			});
			mainGrid.Children.Add(header);

			// Query form
			var consultaFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HasShadow = false,
				Margin = new Thickness(25),
				Style = (Style)resources["FrameStyle"],
				WidthRequest = 450
			};
			Grid.SetRow(consultaFrame, 1);
			consultaFrame.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("Consultado", converter: (IValueConverter)resources["BooleanNegationConverter"]));

			var consultaGrid = new Grid();
			consultaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			consultaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			consultaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var titleLabel = new Label
			{
				Text = "CONSULTAR",
				Style = (Style)resources["TitleLabelBoldStyle"],
				Margin = new Thickness(10, 5, 10, 10),
				FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				CharacterSpacing = 2
			};
			Grid.SetRow(titleLabel, 0);
			Grid.SetColumnSpan(titleLabel, 2);
			consultaGrid.Children.Add(titleLabel);

			var nipImage = new Image
			{
				Source = "NIP.png",
				HeightRequest = 24,
				WidthRequest = 24,
				Margin = new Thickness(5),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetRow(nipImage, 1);
			Grid.SetColumn(nipImage, 0);
			consultaGrid.Children.Add(nipImage);

			var nipLayout = new SfTextInputLayout
			{
				Hint = "NIP",
				IsHintAlwaysFloated = true,
				Margin = new Thickness(5),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				ContainerType = ContainerType.None,
				ShowCharCount = true,
				CharMaxLength = 6,
				FocusedColor = (Color)resources["PrimaryColorDark"],
				HintLabelStyle = new LabelStyle { FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) }
			};
			nipLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, "IsNipEnabled");
			Grid.SetColumn(nipLayout, 1);
			Grid.SetRow(nipLayout, 1);

			txtNip = new Entry
			{
				ReturnType = ReturnType.Done,
				IsPassword = true,
				Keyboard = Keyboard.Numeric,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
				Style = (Style)resources["EntryStyle"],
				MaxLength = 6
			};
			txtNip.SetBinding(Entry.TextProperty, "Nip");
			txtNip.SetBinding(VisualElement.IsEnabledProperty, "IsNipEnabled");

			var completedBehavior = new EventToCommandBehavior();
			completedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Completed");
			completedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ConsultarCommand");
			txtNip.Behaviors.Add(completedBehavior);

			nipLayout.InputView = txtNip;
			consultaGrid.Children.Add(nipLayout);

			btnConsultar = new SfButton
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5)
			};
			btnConsultar.SetBinding(SfButton.CommandProperty, "ConsultarCommand");
			Grid.SetRow(btnConsultar, 2);
			Grid.SetColumnSpan(btnConsultar, 2);

			var buttonStates = new VisualStateGroup();

			var normalState = new VisualState { Name = "Normal" };
			normalState.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.FromHex("#006600") });
			normalState.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.FromHex("#006600") });
			normalState.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 1d });
			normalState.Setters.Add(new Setter { Property = Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(5) });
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
			buttonStates.States.Add(normalState);

			var disabledState = new VisualState { Name = "Disabled" };
			disabledState.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.White });
			disabledState.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.FromHex("#006600") });
			disabledState.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 1d });
			disabledState.Setters.Add(new Setter { Property = Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(5) });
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
			buttonStates.States.Add(disabledState);

			VisualStateManager.GetVisualStateGroups(btnConsultar).Add(buttonStates);
			consultaGrid.Children.Add(btnConsultar);

			consultaFrame.Content = consultaGrid;
			mainGrid.Children.Add(consultaFrame);

			// Result
			var resultadoFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HasShadow = true,
				BorderColor = (Color)resources["PrimaryColorDark"],
				CornerRadius = 8,
				Margin = new Thickness(15),
				Padding = new Thickness(0),
				BackgroundColor = Color.White
			};
			resultadoFrame.SetBinding(VisualElement.IsVisibleProperty, "Consultado");
			Grid.SetRow(resultadoFrame, 1);

			var resultadoStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};

			var resultadoGrid = new Grid
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			resultadoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			resultadoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			resultadoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			resultadoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			resultadoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			resultadoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			// Date and name
			var datosStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var datosTrigger = new DataTrigger(typeof(StackLayout))
			{
				Binding = new Binding("Landscape_Orientation"),
				Value = "True"
			};
			datosTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 1 });
			datosTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 1 });
			datosTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 1 });
			var datosStyle = new Style(typeof(StackLayout));
			datosStyle.Triggers.Add(datosTrigger);
			datosStyle.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 0 });
			datosStyle.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
			datosStyle.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 2 });
			datosStack.Style = datosStyle;

			var fechaLabel = new Label
			{
				Style = (Style)resources["TitleLabelBoldItalicStyle"],
				FontSize = 30,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 20, 0, 0),
				CharacterSpacing = 1
			};
			fechaLabel.SetBinding(Label.TextProperty, "FechaNombrado");
			fechaLabel.SetBinding(VisualElement.IsVisibleProperty, "FechaNombradoVisible");
			Grid.SetRow(fechaLabel, 0);
			datosStack.Children.Add(fechaLabel);

			var nombreLabel = new Label
			{
				Style = (Style)resources["TextLabelItalicStyle"],
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 10),
				TextTransform = TextTransform.Uppercase
			};
			nombreLabel.SetBinding(Label.TextProperty, "Nombre");
			nombreLabel.SetBinding(VisualElement.IsVisibleProperty, "NombreVisible");
			Grid.SetRow(nombreLabel, 1);
			datosStack.Children.Add(nombreLabel);

			resultadoGrid.Children.Add(datosStack);

			// Images
			var imagenesStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var imagenesTrigger = new DataTrigger(typeof(StackLayout))
			{
				Binding = new Binding("Landscape_Orientation"),
				Value = "True"
			};
			imagenesTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 1 });
			imagenesTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
			imagenesTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 2 });
			imagenesTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 1 });
			var imagenesStyle = new Style(typeof(StackLayout));
			imagenesStyle.Triggers.Add(imagenesTrigger);
			imagenesStyle.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 1 });
			imagenesStyle.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
			imagenesStyle.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 2 });
			imagenesStyle.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 1 });
			imagenesStack.Style = imagenesStyle;

			var categoriaImage = new Image
			{
				HeightRequest = 230,
				Aspect = Aspect.AspectFit,
				Margin = new Thickness(10, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			categoriaImage.SetBinding(Image.SourceProperty, "ImgCategoria");
			categoriaImage.SetBinding(VisualElement.IsVisibleProperty, "ImgCategoriaVisible");
			Grid.SetRow(categoriaImage, 2);
			imagenesStack.Children.Add(categoriaImage);

			var avisoImage = new Image
			{
				HeightRequest = 120,
				Aspect = Aspect.AspectFit,
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			avisoImage.SetBinding(Image.SourceProperty, "ImgAviso");
			avisoImage.SetBinding(VisualElement.IsVisibleProperty, "ImgAvisoVisible");
			Grid.SetRow(avisoImage, 2);
			imagenesStack.Children.Add(avisoImage);

			resultadoGrid.Children.Add(imagenesStack);

			// Notice and result text
			var avisoStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var avisoTrigger = new DataTrigger(typeof(StackLayout))
			{
				Binding = new Binding("Landscape_Orientation"),
				Value = "True"
			};
			avisoTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 2 });
			avisoTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 1 });
			avisoTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 1 });
			avisoTrigger.Setters.Add(new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new Thickness(15, 0) });
			var avisoStyle = new Style(typeof(StackLayout));
			avisoStyle.Triggers.Add(avisoTrigger);
			avisoStyle.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 2 });
			avisoStyle.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
			avisoStyle.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 2 });
			avisoStyle.Setters.Add(new Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new Thickness(8, 0) });
			avisoStack.Style = avisoStyle;

			var avisoGrid = new Grid
			{
				BackgroundColor = (Color)resources["PrimaryColorDark"],
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(0, 10, 0, 0),
				Padding = new Thickness(0)
			};
			avisoGrid.SetBinding(VisualElement.IsVisibleProperty, "AvisoVisible");

			var avisoLabel = new Label
			{
				Style = (Style)resources["TextLabelItalicStyle"],
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.White,
				Margin = new Thickness(5),
				TextTransform = TextTransform.Uppercase,
				LineBreakMode = LineBreakMode.WordWrap
			};
			avisoLabel.SetBinding(Label.TextProperty, "Aviso");
			avisoGrid.Children.Add(avisoLabel);
			avisoStack.Children.Add(avisoGrid);

			var resultadoLabel = new Label
			{
				Style = (Style)resources["TextLabelItalicStyle"],
				FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 10),
				LineBreakMode = LineBreakMode.WordWrap
			};
			resultadoLabel.SetBinding(Label.TextProperty, "Resultado");
			resultadoLabel.SetBinding(VisualElement.IsVisibleProperty, "ResultadoVisible");
			avisoStack.Children.Add(resultadoLabel);

			resultadoGrid.Children.Add(avisoStack);

			// Accept button
			var aceptarButton = new SfButton
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(0, 10, 0, 20),
				Style = (Style)resources["PrimarySfButtonStyle"],
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SfButton)),
				Content = new Label
				{
					Text = "ACEPTAR",
					CharacterSpacing = 1,
					Margin = new Thickness(15, 10, 15, 10),
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					FontFamily = "OpenSansRegular",
					TextColor = Color.White
				}
			};
			aceptarButton.SetBinding(SfButton.CommandProperty, "AceptarCommand");
			Grid.SetRow(aceptarButton, 3);
			Grid.SetColumn(aceptarButton, 0);
			Grid.SetColumnSpan(aceptarButton, 2);
			resultadoGrid.Children.Add(aceptarButton);

			resultadoStack.Children.Add(resultadoGrid);
			resultadoFrame.Content = resultadoStack;
			mainGrid.Children.Add(resultadoFrame);

			scroll.Content = mainGrid;
			root.Children.Add(scroll);

			var activityIndicator = new ActivityIndicator
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Style = (Style)resources["ActivityIndicatorStyle"]
			};
			activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "ShowActivityIndicator");
			AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0, 0, 1, 1));
			root.Children.Add(activityIndicator);

			Content = root;
		}
    }
}
