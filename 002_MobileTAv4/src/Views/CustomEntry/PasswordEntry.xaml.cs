/*
 * Builds a framed password field in code: a three-column grid with a leading icon, a stretching
 * borderless entry and a trailing eye icon that toggles masking. Each public bindable property
 * reaches the inner controls through a binding whose source is the control itself, so values set
 * later from markup, styles or bindings still reach the children. Text typed into the inner entry
 * flows back out through Password. Tapping the trailing icon flips IsPassword, which unmasks the
 * entry through its binding and swaps the glyph through UpdateIsPassword.
 */
using System;

using Xamarin.Forms;

namespace MobileTAv4.Views.CustomEntry
{
    public class PasswordEntry : ContentView
    {
        public static readonly BindableProperty PlaceHolderProperty =
            BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(PasswordEntry), string.Empty, defaultBindingMode: BindingMode.OneWay);

        public string PlaceHolder
        {
            get => (string)GetValue(PlaceHolderProperty);
            set => SetValue(PlaceHolderProperty, value);
        }

        public static readonly BindableProperty PlaceHolderColorProperty =
            BindableProperty.Create(nameof(PlaceHolderColor), typeof(Color), typeof(PasswordEntry), Color.Gray, defaultBindingMode: BindingMode.OneWay);

        public Color PlaceHolderColor
        {
            get => (Color)GetValue(PlaceHolderColorProperty);
            set => SetValue(PlaceHolderColorProperty, value);
        }

        /// <summary>
        /// Defaults to true, so the field starts masked and the Eye glyph set in the constructor
        /// already matches. A binding or style sets the value with SetValue and never runs the CLR
        /// setter, so the change callback is what updates the glyph in that case; when the setter
        /// is used, UpdateIsPassword runs twice, which is harmless because it only assigns text.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(PasswordEntry), true, defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) => ((PasswordEntry)bindable).UpdateIsPassword((bool)newValue));

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set 
            {
                SetValue(IsPasswordProperty, value);
                // The eye glyph has no binding; it follows IsPassword through this setter and the
                // property's change callback, so markup and bindings update it as well.
                UpdateIsPassword(value);
            } 
        }

        /// <summary>
        /// Shows Eye while the text is masked and EyeSlash while it is revealed; it does nothing
        /// while _lastIcon has not been created.
        /// </summary>
        void UpdateIsPassword(bool newValue)
        {
            if (_lastIcon != null)
            {
                _lastIcon.Text = newValue ? FontAwesome.FontAwesomeSolidIcon.Eye : FontAwesome.FontAwesomeSolidIcon.EyeSlash;
            }
        }

        /// <summary>
        /// Bound to the leading container's IsVisible, so hiding it removes the lock icon together
        /// with its tinted background block.
        /// </summary>
        public static readonly BindableProperty FirstIconVisibleProperty =
            BindableProperty.Create(nameof(FirstIconVisible), typeof(bool), typeof(PasswordEntry), true, defaultBindingMode: BindingMode.OneWay);

        public bool FirstIconVisible
        {
            get => (bool)GetValue(FirstIconVisibleProperty);
            set => SetValue(FirstIconVisibleProperty, value);
        }

        /// <summary>
        /// Bound to the trailing container, which also carries the tap recognizer; hiding it leaves
        /// no on-screen way to toggle masking.
        /// </summary>
        public static readonly BindableProperty LastIconVisibleProperty =
            BindableProperty.Create(nameof(LastIconVisible), typeof(bool), typeof(PasswordEntry), true, defaultBindingMode: BindingMode.OneWay);

        public bool LastIconVisible
        {
            get => (bool)GetValue(LastIconVisibleProperty);
            set => SetValue(LastIconVisibleProperty, value);
        }

        /// <summary>
        /// TwoWay by default, so a view model bound to Password receives typed text without naming
        /// a binding mode.
        /// </summary>
        public static readonly BindableProperty PasswordProperty =
            BindableProperty.Create(nameof(Password), typeof(string), typeof(PasswordEntry), string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        public static readonly BindableProperty PasswordColorProperty =
            BindableProperty.Create(nameof(PasswordColor), typeof(Color), typeof(PasswordEntry), Color.Black, defaultBindingMode: BindingMode.OneWay);

        public Color PasswordColor
        {
            get => (Color)GetValue(PasswordColorProperty);
            set => SetValue(PasswordColorProperty, value);
        }

        /// <summary>
        /// The default glyph is paired with the solid family default of FirstIconFontFamily; a
        /// glyph from another font family needs both properties set.
        /// </summary>
        public static readonly BindableProperty FirstIconProperty =
            BindableProperty.Create(nameof(FirstIcon), typeof(string), typeof(PasswordEntry), FontAwesome.FontAwesomeSolidIcon.Lock, defaultBindingMode: BindingMode.OneWay);

        public string FirstIcon
        {
            get => (string)GetValue(FirstIconProperty);
            set => SetValue(FirstIconProperty, value);
        }

        public static readonly BindableProperty FirstIconFontFamilyProperty =
            BindableProperty.Create(nameof(FirstIconFontFamily), typeof(string), typeof(PasswordEntry), FontAwesome.FontAwesomeFamily.Solid, defaultBindingMode: BindingMode.OneWay);

        public string FirstIconFontFamily
        {
            get => (string)GetValue(FirstIconFontFamilyProperty);
            set => SetValue(FirstIconFontFamilyProperty, value);
        }

        public static readonly BindableProperty FirstIconColorProperty =
            BindableProperty.Create(nameof(FirstIconColor), typeof(Color), typeof(PasswordEntry), Color.Gray, defaultBindingMode: BindingMode.OneWay);

        public Color FirstIconColor
        {
            get => (Color)GetValue(FirstIconColorProperty);
            set => SetValue(FirstIconColorProperty, value);
        }

        /// <summary>
        /// Only the trailing icon's colour is configurable; its font family is fixed and its glyph
        /// is driven by IsPassword.
        /// </summary>
        public static readonly BindableProperty LastIconColorProperty =
            BindableProperty.Create(nameof(LastIconColor), typeof(Color), typeof(PasswordEntry), Color.Gray, defaultBindingMode: BindingMode.OneWay);

        public Color LastIconColor
        {
            get => (Color)GetValue(LastIconColorProperty);
            set => SetValue(LastIconColorProperty, value);
        }

        /// <summary>
        /// Used for the frame border and for the background of both icon containers, so the icons
        /// sit on blocks tinted like the border.
        /// </summary>
        public static readonly BindableProperty FrameColorProperty =
            BindableProperty.Create(nameof(FrameColor), typeof(Color), typeof(PasswordEntry), Color.FromHex("#E1E1E1"), defaultBindingMode: BindingMode.OneWay);

        public Color FrameColor
        {
            get => (Color)GetValue(FrameColorProperty);
            set => SetValue(FrameColorProperty, value);
        }

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(PasswordEntry), Keyboard.Default, defaultBindingMode: BindingMode.OneWay);

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        /// <summary>
        /// The containers hold the icons and carry visibility, background and, for the last one,
        /// the tap target; _lastIcon is also written outside the constructor by UpdateIsPassword.
        /// </summary>
        ContentView _firstIconContainer;
        ContentView _lastIconContainer;

        Label _firstIcon;
        Label _lastIcon;

        BorderlessEntry _entry;

        public PasswordEntry()
        {
            // IsClippedToBounds with a corner radius clips the tinted icon blocks to the rounded
            // corners; the initial BorderColor is only the default until the binding below takes
            // over.
            var frame = new Frame
            {
                IsClippedToBounds = true,
                CornerRadius = 5,
                BorderColor = this.FrameColor,
                HasShadow = false,
                Padding = 0
            };

            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(FrameColor), source: this));

            var grid = new Grid();
            // Auto, Star, Auto: each icon column sizes to its 35-wide container and the entry
            // takes the remaining width, for example 300 total leaves 230 for the entry.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            frame.Content = grid;

            Content = frame;

            // Initial values are the property defaults at this point; the bindings set right after
            // keep them current.
            _firstIconContainer = new ContentView
            {
                BackgroundColor = this.FrameColor,
                IsVisible = FirstIconVisible,
                WidthRequest = 35
            };

            _firstIconContainer.SetBinding(BackgroundColorProperty, new Binding(nameof(FrameColor), source: this));
            _firstIconContainer.SetBinding(IsVisibleProperty, new Binding(nameof(FirstIconVisible), source: this));

            // These literal values match the property defaults, and the three bindings below
            // replace Text, FontFamily and TextColor with the current property values.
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

            _firstIcon.SetBinding(Label.TextProperty, new Binding(nameof(FirstIcon), source: this));
            _firstIcon.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FirstIconFontFamily), source: this));
            _firstIcon.SetBinding(Label.TextColorProperty, new Binding(nameof(FirstIconColor), source: this));

            _firstIconContainer.Content = _firstIcon;

            grid.Children.Add(_firstIconContainer, 0, 0);

            // Initializer values read the properties while they still hold their defaults; the
            // bindings below keep the entry in step afterwards. Prediction and spell check are off
            // so the keyboard does not suggest or autocorrect the typed text.
            _entry = new BorderlessEntry
            {
                Keyboard = this.Keyboard,       
                Text = Password,
                TextColor = PasswordColor,
                IsPassword = IsPassword,
                Placeholder = PlaceHolder,        
                PlaceholderColor = PlaceHolderColor,                
                FontSize = 16,                           
                VerticalOptions = LayoutOptions.Center,
                IsTextPredictionEnabled = false,
                IsSpellCheckEnabled = false
            };

            // Entry.Text binds two-way by default, so typing writes back into Password and on to
            // anything bound to it.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Password), source: this));
            _entry.SetBinding(Entry.TextColorProperty, new Binding(nameof(PasswordColor), source: this));
            _entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(PlaceHolder), source: this));
            _entry.SetBinding(Entry.PlaceholderColorProperty, new Binding(nameof(PlaceHolderColor), source: this));
            _entry.SetBinding(Entry.KeyboardProperty, new Binding(nameof(Keyboard), source: this));

            grid.Children.Add(_entry, 1, 0);

            // IsVisible starts true here and is then driven by the LastIconVisible binding.
            _lastIconContainer = new ContentView
            {
                BackgroundColor = this.FrameColor,
                IsVisible = true,
                WidthRequest = 35
            };

            _lastIconContainer.SetBinding(BackgroundColorProperty, new Binding(nameof(FrameColor), source: this));
            _lastIconContainer.SetBinding(IsVisibleProperty, new Binding(nameof(LastIconVisible), source: this));

            // Eye matches the default IsPassword of true; the glyph has no binding and changes
            // only through UpdateIsPassword.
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

            _lastIcon.SetBinding(Label.TextColorProperty, new Binding(nameof(LastIconColor), source: this));
           
            _lastIconContainer.Content = _lastIcon;

            // The recognizer sits on the container rather than the label, so the whole 35-wide
            // block is the touch target.
            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += TapRecognizer_Tapped;
            _lastIconContainer.GestureRecognizers.Add(tapRecognizer);

            grid.Children.Add(_lastIconContainer, 2, 0);
        }

        /// <summary>
        /// Goes through the CLR setter, so the entry's masking changes through its binding and the
        /// glyph changes through UpdateIsPassword.
        /// </summary>
        private void TapRecognizer_Tapped(object sender, EventArgs e)
        {
            IsPassword = !IsPassword;
        }
       
    }
}
