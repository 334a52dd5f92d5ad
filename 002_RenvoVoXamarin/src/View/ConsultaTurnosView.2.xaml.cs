/*
 * Builds the shift-lookup screen in code: a PIN card and a result card, both toggled by
 * Consultado, plus a spinner overlaid on top, all bound to the binding context.
 */
using System;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Xamarin.Converters;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;


namespace RenvoVo.Xamarin.View
{
    public partial class ConsultaTurnosView : ContentView
    {
        private object GetStaticResource(string key)
        {
            // Local resources win; otherwise the application dictionary is used, whose indexer
            // throws if the key is absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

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
    }
}
