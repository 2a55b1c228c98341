/*
 * Builds a rounded, bordered text input that can show an icon on either side. Each bindable
 * property declared below is passed to an inner control through a binding whose source is this
 * view, so values set in XAML or code after construction still reach the border, the icon labels
 * and the inner entry. The constructor places a Frame around a three-column Grid holding the first
 * icon, the entry and the last icon. A tap on the last icon's area goes through LastIconTap to
 * Execute, which reads LastIconCommand at that moment.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.Views.CustomEntry
{
    public class NormalEntry : ContentView
    {
        #region Fields
        /// <summary>
        /// Inner views created and wired once in the constructor; the public properties reach them
        /// only through bindings, never by direct assignment.
        /// </summary>
        private ContentView _firstIconContainer;
        private ContentView _lastIconContainer;
        private Label _firstIcon;
        private Label _lastIcon;
        private BorderlessEntry _entry;

        #region PlaceHolder
        /// <summary>
        /// Bound to the inner entry's Placeholder; the empty default shows no hint text.
        /// </summary>
        public static readonly BindableProperty PlaceHolderProperty =
            BindableProperty.Create(
                propertyName: "PlaceHolder",
                returnType: typeof(string),
                declaringType: typeof(NormalEntry),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);
        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }
        #endregion

        #region PlaceHolderColor
        /// <summary>
        /// Bound to the inner entry's PlaceholderColor, so the hint text uses this color.
        /// </summary>
        public static readonly BindableProperty PlaceHolderColorProperty =
            BindableProperty.Create(
                propertyName: "PlaceHolderColor",
                returnType: typeof(Color),
                declaringType: typeof(NormalEntry),
                defaultValue: Color.Gray,
                defaultBindingMode: BindingMode.OneWay);
        public Color PlaceHolderColor
        {
            get { return (Color)GetValue(PlaceHolderColorProperty); }
            set { SetValue(PlaceHolderColorProperty, value); }
        }
        #endregion

        #region FirstIconVisible 
        /// <summary>
        /// Bound to the first icon container's IsVisible; with the default false the left column
        /// shows nothing unless a consumer turns it on.
        /// </summary>
        public static readonly BindableProperty FirstIconVisibleProperty =
           BindableProperty.Create(
               propertyName: "FirstIconVisible",
               returnType: typeof(bool),
               declaringType: typeof(NormalEntry),
               defaultValue: false,
               defaultBindingMode: BindingMode.OneWay);
        public bool FirstIconVisible
        {
            get { return (bool)GetValue(FirstIconVisibleProperty); }
            set { SetValue(FirstIconVisibleProperty, value); }
        }
        #endregion

        #region Text
        /// <summary>
        /// Defaults to TwoWay, so a consumer binding such as Text="{Binding Name}" gets edits back
        /// without naming a mode. The inner entry's Text binding uses Entry.TextProperty's own
        /// TwoWay default, so typing flows entry -&gt; this property -&gt; the consumer's source.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(NormalEntry),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region TextColor
        /// <summary>
        /// Bound to the inner entry's TextColor.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(
                propertyName: "TextColor",
                returnType: typeof(Color),
                declaringType: typeof(NormalEntry),
                defaultValue: Color.Black,
                defaultBindingMode: BindingMode.OneWay);
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        #endregion

        #region FirstIcon
        /// <summary>
        /// Glyph text for the left label, drawn with FirstIconFontFamily; the empty default leaves
        /// the label blank even when the container is visible.
        /// </summary>
        public static readonly BindableProperty FirstIconProperty =
            BindableProperty.Create(
                propertyName: "FirstIcon",
                returnType: typeof(string),
                declaringType: typeof(NormalEntry),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);
        public string FirstIcon
        {
            get { return (string)GetValue(FirstIconProperty); }
            set { SetValue(FirstIconProperty, value); }
        }
        #endregion

        #region FirstIconFontFamily
        /// <summary>
        /// Font family for the left glyph; a FirstIcon glyph only draws as intended when it belongs
        /// to this family.
        /// </summary>
        public static readonly BindableProperty FirstIconFontFamilyProperty =
           BindableProperty.Create(
               propertyName: "FirstIconFontFamily",
               returnType: typeof(string),
               declaringType: typeof(NormalEntry),
               defaultValue: FontAwesome.FontAwesomeFamily.Solid,
               defaultBindingMode: BindingMode.OneWay);
        public string FirstIconFontFamily
        {
            get { return (string)GetValue(FirstIconFontFamilyProperty); }
            set { SetValue(FirstIconFontFamilyProperty, value); }
        }
        #endregion

        #region FirstIconColor
        /// <summary>
        /// Bound to the left label's TextColor.
        /// </summary>
        public static readonly BindableProperty FirstIconColorProperty =
            BindableProperty.Create(
                propertyName: "FirstIconColor",
                returnType: typeof(Color),
                declaringType: typeof(NormalEntry),
                defaultValue: Color.Gray,
                defaultBindingMode: BindingMode.OneWay);
        public Color FirstIconColor
        {
            get { return (Color)GetValue(FirstIconColorProperty); }
            set { SetValue(FirstIconColorProperty, value); }
        }
        #endregion

        #region LastIconVisible 
        /// <summary>
        /// Bound to the last icon container's IsVisible; the default false hides the right column
        /// and its tap area.
        /// </summary>
        public static readonly BindableProperty LastIconVisibleProperty =
           BindableProperty.Create(
               propertyName: "LastIconVisible",
               returnType: typeof(bool),
               declaringType: typeof(NormalEntry),
               defaultValue: false,
               defaultBindingMode: BindingMode.OneWay);
        public bool LastIconVisible
        {
            get { return (bool)GetValue(LastIconVisibleProperty); }
            set { SetValue(LastIconVisibleProperty, value); }
        }
        #endregion

        #region LastIcon
        /// <summary>
        /// Glyph text for the right label, drawn with LastIconFontFamily.
        /// </summary>
        public static readonly BindableProperty LastIconProperty =
           BindableProperty.Create(
               propertyName: "LastIcon",
               returnType: typeof(string),
               declaringType: typeof(NormalEntry),
               defaultValue: string.Empty,
               defaultBindingMode: BindingMode.OneWay);
        public string LastIcon
        {
            get { return (string)GetValue(LastIconProperty); }
            set { SetValue(LastIconProperty, value); }
        }
        #endregion

        #region LastIconFontFamily
        public static readonly BindableProperty LastIconFontFamilyProperty =
           BindableProperty.Create(
               propertyName: "LastIconFontFamily",
               returnType: typeof(string),
               declaringType: typeof(NormalEntry),
               defaultValue: FontAwesome.FontAwesomeFamily.Solid,
               defaultBindingMode: BindingMode.OneWay);
        public string LastIconFontFamily
        {
            get { return (string)GetValue(LastIconFontFamilyProperty); }
            set { SetValue(LastIconFontFamilyProperty, value); }
        }
        #endregion

        #region LastIconColor
        /// <summary>
        /// Bound to the right label's TextColor.
        /// </summary>
        public static readonly BindableProperty LastIconColorProperty =
            BindableProperty.Create(
                propertyName: "LastIconColor",
                returnType: typeof(Color),
                declaringType: typeof(NormalEntry),
                defaultValue: Color.Gray,
                defaultBindingMode: BindingMode.OneWay);
        public Color LastIconColor
        {
            get { return (Color)GetValue(LastIconColorProperty); }
            set { SetValue(LastIconColorProperty, value); }
        }
        #endregion

        #region FrameColor
        /// <summary>
        /// Used three times: as the Frame's border color and as the background of both icon
        /// containers, so the icon columns match the border.
        /// </summary>
        public static readonly BindableProperty FrameColorProperty =
            BindableProperty.Create(
                propertyName: "FrameColor",
                returnType: typeof(Color),
                declaringType: typeof(NormalEntry),
                defaultValue: Color.FromHex("#E1E1E1"),
                defaultBindingMode: BindingMode.OneWay);
        public Color FrameColor
        {
            get { return (Color)GetValue(FrameColorProperty); }
            set { SetValue(FrameColorProperty, value); }
        }
        #endregion

        #region Keyboard
        /// <summary>
        /// Bound to the inner entry's Keyboard, choosing the on-screen keyboard layout.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(
                propertyName: "Keyboard",
                returnType: typeof(Keyboard),
                declaringType: typeof(NormalEntry),
                defaultValue: Keyboard.Default,
                defaultBindingMode: BindingMode.OneWay);
        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
        #endregion

        #region LastIconCommand
        /// <summary>
        /// Run when the right icon area is tapped; with the default null a tap does nothing.
        /// </summary>
        public static readonly BindableProperty LastIconCommandProperty =
            BindableProperty.Create(
                propertyName: "LastIconCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(NormalEntry),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);
        public ICommand LastIconCommand
        {
            get { return (ICommand)GetValue(LastIconCommandProperty); }
            set { SetValue(LastIconCommandProperty, value); }
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Creates a new Command on every read, but the constructor reads it only once. The lambda
        /// reads LastIconCommand when the tap happens, so a command bound or replaced after
        /// construction is still the one that runs.
        /// </summary>
        public Command LastIconTap => new Command(() => Execute(LastIconCommand));
        /// <summary>
        /// Runs a command with a null parameter. A null command does nothing, and so does one whose
        /// CanExecute(null) returns false, so callers need no checks of their own.
        /// </summary>
        public static void Execute(ICommand command)
        {
            if (command == null)
                return;
            if (command.CanExecute(null))
                command.Execute(null);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the whole visual tree at once. Properties read in the object initializers still
        /// hold their defaults here; the SetBinding calls after each initializer keep the inner
        /// views in step with later changes.
        /// </summary>
        public NormalEntry()
        {
            // Padding 0 puts the icon containers flush against the border. IsClippedToBounds clips
            // their backgrounds to the 5-unit rounded corners.
            var border = new Frame()
            {
                CornerRadius = 5,
                IsClippedToBounds = true,
                BorderColor = FrameColor,
                HasShadow = false,
                Padding = 0
            };

            // Without this binding the border would keep the default FrameColor read above and
            // ignore any later value.
            border.SetBinding(Frame.BorderColorProperty, new Binding("FrameColor", source: this));

            // The icon columns size to their content and the middle column takes the rest, so the
            // entry grows with the control's width.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto}
                }
            };

            // Grid first into the Frame, then the Frame as this view's content; children added to
            // the grid afterwards appear inside the border.
            border.Content = grid;
            this.Content = border;

            // Fixed width of 35 for the left icon area. Its background and visibility follow
            // FrameColor and FirstIconVisible through the two bindings below.
            _firstIconContainer = new ContentView
            { 
                BackgroundColor = FrameColor,
                IsVisible = FirstIconVisible,
                WidthRequest = 35
            };
            _firstIconContainer.SetBinding(BackgroundColorProperty, new Binding("FrameColor", source: this));
            _firstIconContainer.SetBinding(IsVisibleProperty, new Binding("FirstIconVisible", source: this));
            // Glyph centered both ways inside the 35-wide container. The bindings that follow
            // replace its text, font family and color with the FirstIcon properties.
            _firstIcon = new Label
            {
                Text = FontAwesome.FontAwesomeSolidIcon.Lock,
                TextColor = Color.Gray,
                FontFamily = FontAwesome.FontAwesomeFamily.Solid,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            _firstIcon.SetBinding(Label.TextProperty, new Binding("FirstIcon", source: this));
            _firstIcon.SetBinding(Label.FontFamilyProperty, new Binding("FirstIconFontFamily", source: this));
            _firstIcon.SetBinding(Label.TextColorProperty, new Binding("FirstIconColor", source: this));
            // Each glyph label sits in its own ContentView so the container can carry the
            // background color and the fixed width.
            _firstIconContainer.Content = _firstIcon;
            // Column 0, row 0: left of the entry.
            grid.Children.Add(_firstIconContainer, 0, 0);


            // Text prediction and spell checking are turned off for this input. The values read
            // here are the bindable properties' defaults at construction; the bindings below keep
            // them current.
            _entry = new BorderlessEntry
            {
                Keyboard = Keyboard,
                Text = Text,
                TextColor = TextColor,
                FontSize = 16,
                Placeholder = PlaceHolder,
                PlaceholderColor = PlaceHolderColor,
                VerticalOptions = LayoutOptions.Center,
                IsTextPredictionEnabled = false,
                IsSpellCheckEnabled = false
            };
            // Five bindings link the entry to this view's Text, TextColor, PlaceHolder,
            // PlaceHolderColor and Keyboard; only Text goes both ways.
            _entry.SetBinding(Entry.TextProperty, new Binding("Text", source: this));
            _entry.SetBinding(Entry.TextColorProperty, new Binding("TextColor", source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding("PlaceHolder", source: this));
            _entry.SetBinding(Entry.PlaceholderColorProperty, new Binding("PlaceHolderColor", source: this));
            _entry.SetBinding(Entry.KeyboardProperty, new Binding("Keyboard", source: this));
            // Column 1, row 0: the star-sized middle column.
            grid.Children.Add(_entry, 1, 0);

            // Mirrors the left container. Its visibility comes from the LastIconVisible binding on
            // the next lines, which replaces the initializer value as soon as it is set.
            _lastIconContainer = new ContentView
            {
                BackgroundColor = FrameColor,
                IsVisible = true,
                WidthRequest = 35
            };
            _lastIconContainer.SetBinding(BackgroundColorProperty, new Binding("FrameColor", source: this));
            _lastIconContainer.SetBinding(IsVisibleProperty, new Binding("LastIconVisible", source: this));
            // Same layout as the left glyph; its text, font family and color come from the
            // LastIcon properties through the bindings below.
            _lastIcon = new Label
            {
                Text = FontAwesome.FontAwesomeSolidIcon.Eye,
                TextColor = Color.Gray,
                FontFamily = FontAwesome.FontAwesomeFamily.Solid,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            _lastIcon.SetBinding(Label.TextProperty, new Binding("LastIcon", source: this));
            _lastIcon.SetBinding(Label.FontFamilyProperty, new Binding("LastIconFontFamily", source: this));
            _lastIcon.SetBinding(Label.TextColorProperty, new Binding("LastIconColor", source: this));
            _lastIconContainer.Content = _lastIcon;
            // The recognizer sits on the container rather than the label, so the full 35-wide area
            // responds to taps, not only the glyph. A hidden container cannot be tapped.
            _lastIconContainer.GestureRecognizers.Add(new TapGestureRecognizer 
            { 
                Command = LastIconTap 
            });
            // Column 2, row 0: right of the entry.
            grid.Children.Add(_lastIconContainer, 2, 0);
        }
        #endregion
    }
}
