/*
 * A Xamarin.Forms view that shows a random six-digit number in a tilted, struck-through label,
 * with a numeric entry and a refresh icon beside it, and reports through IsValid whether the typed
 * text equals that number. The constructor builds a framed three-column grid and binds its colors
 * and placeholder to the view's own bindable properties. Each text change recomputes IsValid. A
 * tap on the refresh panel draws a new number and tilt, recomputes IsValid against the text
 * already typed, and then updates the label on the main thread. The expected number lives in one
 * private field that both paths read and write.
 */
using System;
using System.Security.Cryptography;
using FontAwesome;
using MobileTAv4.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views.CustomEntry
{
    public class CaptchaEntry : ContentView
    {
        /// <summary>
        /// Two-way, so a bound view model receives the match result; it stays false until the first
        /// text change or refresh recomputes it.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            propertyName: nameof(IsValid),
            returnType: typeof(bool),
            declaringType: typeof(CaptchaEntry),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(
            propertyName: nameof(PlaceHolder),
            returnType: typeof(string),
            declaringType: typeof(CaptchaEntry),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PlaceHolderColorProperty = BindableProperty.Create(
            propertyName: nameof(PlaceHolderColor),
            returnType: typeof(Color),
            declaringType: typeof(CaptchaEntry),
            defaultValue: Color.Gray,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// One color drives the frame border and the background of both side panels through the
        /// bindings set in the constructor.
        /// </summary>
        public static readonly BindableProperty FrameColorProperty = BindableProperty.Create(
            propertyName: nameof(FrameColor),
            returnType: typeof(Color),
            declaringType: typeof(CaptchaEntry),
            defaultValue: Color.FromHex("#E1E1E1"),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty RefreshIconColorProperty = BindableProperty.Create(
            propertyName: nameof(RefreshIconColor),
            returnType: typeof(Color),
            declaringType: typeof(CaptchaEntry),
            defaultValue: Color.Gray,
            defaultBindingMode: BindingMode.OneWay);

        private Label _label;
        private BorderlessEntry _entry;
        /// <summary>
        /// Holds the expected answer. The constructor and each refresh set it, and UpdateIsValid
        /// compares the entry text against it.
        /// </summary>
        private string _currentCapthCha = string.Empty;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public string PlaceHolder
        {
            get => (string)GetValue(PlaceHolderProperty);
            set => SetValue(PlaceHolderProperty, value);
        }

        public Color PlaceHolderColor
        {
            get => (Color)GetValue(PlaceHolderColorProperty);
            set => SetValue(PlaceHolderColorProperty, value);
        }

        public Color FrameColor
        {
            get => (Color)GetValue(FrameColorProperty);
            set => SetValue(FrameColorProperty, value);
        }

        public Color RefreshIconColor
        {
            get => (Color)GetValue(RefreshIconColorProperty);
            set => SetValue(RefreshIconColorProperty, value);
        }

        public CaptchaEntry()
        {
            // The initializer only reads FrameColor's value at construction time; the binding set
            // just below keeps the border in step with later changes.
            var frame = new Frame()
            {
                IsClippedToBounds = true,
                BorderColor = FrameColor,
                CornerRadius = 5,
                HasShadow = false,
                Padding = 0
            };

            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(FrameColor), BindingMode.Default, source: this));

            var gr = new Grid();
            // The auto column sizes to the captcha panel's 80-unit width request, the star column
            // gives the entry the remaining width, and the last column is a fixed 35 units for the
            // refresh icon.
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gr.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(35) });

            frame.Content = gr;

            Content = frame;

            var leftContentView = new ContentView
            {
                BackgroundColor = FrameColor,
                WidthRequest = 80
            };

            leftContentView.SetBinding(ContentView.BackgroundColorProperty, new Binding(nameof(FrameColor), BindingMode.Default, source: this));

            Random rand = new Random();

            // The upper bound of Random.Next is exclusive, so the value falls in 100000 to 999999
            // and always has six digits, which matches the entry's MaxLength of 6.
            int nextValue = rand.Next(100000, 1000000);

            _currentCapthCha = nextValue.ToString();

            int signValue = rand.Next(0, 2);
            // The initial 5 or 355 is always overwritten by the branch below. For example,
            // signValue 0 with Next returning 3 tilts the label 3 degrees clockwise, and signValue
            // 1 with 357 tilts it 3 degrees the other way.
            float degree = signValue == 0 ? 5 : 355;

            if (signValue == 0)
            {
                degree = rand.Next(1, 5);
            }
            else
            {
                degree = rand.Next(355, 359);
            }

            _label = new Label()
            {
                Text = _currentCapthCha,
                TextColor = Color.Black,
                Rotation = degree,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextDecorations = TextDecorations.Strikethrough
            };

            _label.Effects.Add(new ShadowEffect
            {
                Radius = 5,
                DistanceX = 5,
                DistanceY = 5,
                Color = Color.Gray
            });

            leftContentView.Content = _label;

            //add components
            gr.Children.Add(leftContentView, 0, 0);

            // The numeric keyboard and the six-character limit fit the generated number.
            // Prediction and spell check are off so the typed digits are left unchanged.
            _entry = new BorderlessEntry()
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 6,
                FontSize = 16,
                Placeholder = PlaceHolder,
                PlaceholderColor = PlaceHolderColor,
                VerticalOptions = LayoutOptions.Center,
                IsTextPredictionEnabled = false,
                IsSpellCheckEnabled = false
            };

            _entry.SetBinding(BorderlessEntry.PlaceholderProperty, new Binding(nameof(PlaceHolder), BindingMode.Default, source: this));

            _entry.SetBinding(BorderlessEntry.PlaceholderColorProperty, new Binding(nameof(PlaceHolderColor), BindingMode.Default, source: this));

            // Subscribed after the entry is fully configured, so each edit, including deletions,
            // goes through UpdateIsValid.
            _entry.TextChanged += _entry_TextChanged;

            gr.Children.Add(_entry, 1, 0);

            var iconLabel = new Label()
            {
                Text = FontAwesomeSolidIcon.Sync,
                TextColor = Color.Gray,
                FontFamily = FontAwesomeFamily.Solid,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            iconLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(RefreshIconColor), BindingMode.Default, source: this));

            var rightContentView = new ContentView
            {
                BackgroundColor = FrameColor,
                Content = iconLabel
            };

            rightContentView.SetBinding(ContentView.BackgroundColorProperty, new Binding(nameof(FrameColor), BindingMode.Default, source: this));

            //handle tap refresh
            var tapRecognizer = new TapGestureRecognizer();
            // The recognizer is attached to the whole right panel, so a tap anywhere in the
            // 35-unit column refreshes, not just a tap on the glyph.
            tapRecognizer.Tapped += TapRecognizer_Tapped;
            rightContentView.GestureRecognizers.Add(tapRecognizer);

            gr.Children.Add(rightContentView, 2, 0);
        }

        private void _entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateIsValid();
        }

        void UpdateIsValid()
        {
            // Valid only when the texts match exactly as strings. With the number 482913, the text
            // "48291" gives false and "482913" gives true. An empty or null entry text gives
            // false, and so would any extra character such as a space.
            IsValid = !string.IsNullOrEmpty(_currentCapthCha) && _entry != null && !string.IsNullOrEmpty(_entry.Text) && _currentCapthCha == _entry.Text;
        }

        void TapRecognizer_Tapped(object sender, EventArgs e)
        {
            //refresh click
            if (_label != null)
            {
                // Repeats the constructor's steps for the number and the tilt, with the same
                // ranges.
                Random rand = new Random();

                int nextValue = rand.Next(100000, 1000000);

                _currentCapthCha = nextValue.ToString();

                int signValue = rand.Next(0, 2);
                float degree = signValue == 0 ? 5 : 355;

                if (signValue == 0)
                {
                    degree = rand.Next(1, 5);
                }
                else
                {
                    degree = rand.Next(355, 359);
                }

                // Runs before the label changes and leaves the entry text in place. Text that
                // matched the old number becomes invalid at once, unless the new number happens to
                // be the same.
                UpdateIsValid();

                // Only the label changes are posted to the main thread. The field and IsValid have
                // already been updated on the thread that raised the tap.
                Device.BeginInvokeOnMainThread(() =>
                {
                    //change text and degree
                    _label.Text = _currentCapthCha;
                    _label.Rotation = degree;
                });
            }
        }
    }
}
