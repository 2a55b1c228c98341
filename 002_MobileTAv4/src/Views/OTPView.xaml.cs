/*
 * Collects a six-digit code through one hidden Entry (invisEntry) and mirrors it into six boxes,
 * each a Frame with a Label. Text entered is reduced to digits and cut to six characters, each
 * character is copied into its box label, and the box after the last digit gets a highlighted
 * border. The bindable Code property and the entry's Text stay in step both ways: Code changes
 * pass through UpdateCode into the entry, and entry text changes are written back to Code. The
 * Focus1 to Focus6 flags act as a one-of-six highlight; setting one true clears the others and, if
 * needed, gives the hidden entry keyboard focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTPView : ContentView
    {
        /// <summary>
        /// Two-way bindable code with an empty default. The callback hands any new string to
        /// UpdateCode and turns a null into an empty string, so the hidden entry never receives
        /// null from here.
        /// </summary>
        public static BindableProperty CodeProperty = BindableProperty.Create("Code", typeof(string), typeof(OTPView), string.Empty, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate((bindable, oldvalue, newvalue) =>
        {
            if (newvalue != null && newvalue.GetType() == typeof(string))
            {
                (bindable as OTPView)?.UpdateCode((string)newvalue);
            }
            else if (newvalue == null)
            {
                (bindable as OTPView)?.UpdateCode(string.Empty);
            }
        }));

        /// <summary>
        /// Both accessors go through the bindable property, so setting Code from a binding or from
        /// code runs the callback above and then UpdateCode.
        /// </summary>
        public string Code
        {
            get => (string)GetValue(CodeProperty);
            set => SetValue(CodeProperty, value);
        }

        #region Properties

        /// <summary>
        /// The Border and Digit properties have no state of their own: they read and write the
        /// Frame and Label stored in _boxViews, so they must not be used before the constructor
        /// fills that list. Index 0 is box 1.
        /// </summary>
        public Color Border1
        {
            get
            {
                return _boxViews[0].Frame.BorderColor;
            }
            set
            {
                _boxViews[0].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        private Color _border2 = Color.LightGray;
        public Color Border2
        {
            get
            {
                return _boxViews[1].Frame.BorderColor;
            }
            set
            {
                _boxViews[1].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        public Color Border3
        {
            get
            {
                return _boxViews[2].Frame.BorderColor;
            }
            set
            {
                _boxViews[2].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        public Color Border4
        {
            get
            {
                return _boxViews[3].Frame.BorderColor;
            }
            set
            {
                _boxViews[3].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        public Color Border5
        {
            get
            {
                return _boxViews[4].Frame.BorderColor;
            }
            set
            {
                _boxViews[4].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        public Color Border6
        {
            get
            {
                return _boxViews[5].Frame.BorderColor;
            }
            set
            {
                _boxViews[5].Frame.BorderColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each Digit property shows one character of the code; SetLabel is their only writer in
        /// this class.
        /// </summary>
        public string Digit1
        {
            get
            {
                return _boxViews[0].Label.Text;
            }
            set
            {
                _boxViews[0].Label.Text = value;
                OnPropertyChanged();
            }
        }

        public string Digit2
        {
            get
            {
                return _boxViews[1].Label.Text;
            }
            set
            {
                _boxViews[1].Label.Text = value;
                OnPropertyChanged();
            }
        }

        public string Digit3
        {
            get
            {
                return _boxViews[2].Label.Text;
            }
            set
            {
                _boxViews[2].Label.Text = value;
                OnPropertyChanged();
            }
        }

        public string Digit4
        {
            get
            {
                return _boxViews[3].Label.Text;
            }
            set
            {
                _boxViews[3].Label.Text = value;
                OnPropertyChanged();
            }
        }

        public string Digit5
        {
            get
            {
                return _boxViews[4].Label.Text;
            }
            set
            {
                _boxViews[4].Label.Text = value;
                OnPropertyChanged();
            }
        }

        public string Digit6
        {
            get
            {
                return _boxViews[5].Label.Text;
            }
            set
            {
                _boxViews[5].Label.Text = value;
                OnPropertyChanged();
            }
        }

        private bool _focus1 = false;

        /// <summary>
        /// Setting a flag true highlights its box with the pixelBlue resource and sets the other
        /// five flags false. Setting it false only greys its own border, so the clearing stops
        /// after one level instead of recursing. Example: Focus3 = true makes Focus1, 2, 4, 5 and 6
        /// false and their borders LightGray.
        /// </summary>
        public bool Focus1
        {
            get
            {
                return _focus1;
            }
            set
            {
                _focus1 = value;

                // A highlight also brings up input by focusing the hidden entry, unless the entry
                // already has focus.
                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border1 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus2 = false;
                    Focus3 = false;
                    Focus4 = false;
                    Focus5 = false;
                    Focus6 = false;
                }

                OnPropertyChanged();
            }
        }

        private bool _focus2 = false;

        public bool Focus2
        {
            get
            {
                return _focus2;
            }
            set
            {
                _focus2 = value;

                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border2 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus1 = false;
                    Focus3 = false;
                    Focus4 = false;
                    Focus5 = false;
                    Focus6 = false;
                }

                OnPropertyChanged();
            }
        }

        private bool _focus3 = false;

        public bool Focus3
        {
            get
            {
                return _focus3;
            }
            set
            {
                _focus3 = value;

                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border3 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus1 = false;
                    Focus2 = false;
                    Focus4 = false;
                    Focus5 = false;
                    Focus6 = false;
                }

                OnPropertyChanged();
            }
        }

        private bool _focus4 = false;

        public bool Focus4
        {
            get
            {
                return _focus4;
            }
            set
            {
                _focus4 = value;

                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border4 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus1 = false;
                    Focus2 = false;
                    Focus3 = false;
                    Focus5 = false;
                    Focus6 = false;
                }

                OnPropertyChanged();
            }
        }

        private bool _focus5 = false;

        public bool Focus5
        {
            get
            {
                return _focus5;
            }
            set
            {
                _focus5 = value;

                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border5 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus1 = false;
                    Focus2 = false;
                    Focus3 = false;
                    Focus4 = false;
                    Focus6 = false;
                }

                OnPropertyChanged();
            }
        }

        private bool _focus6 = false;

        public bool Focus6
        {
            get
            {
                return _focus6;
            }
            set
            {
                _focus6 = value;

                if (value && !invisEntry.IsFocused)
                {
                    InvokeBoxFocus();
                }

                this.Border6 = value ? (Color)Application.Current.Resources["pixelBlue"] : Color.LightGray;

                if (value)
                {
                    Focus1 = false;
                    Focus2 = false;
                    Focus3 = false;
                    Focus4 = false;
                    Focus5 = false;
                }

                OnPropertyChanged();
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The six Frame and Label pairs in box order, built once in the constructor.
        /// </summary>
        private List<OTPBoxView> _boxViews;
        #endregion

        /// <summary>
        /// Returns a new Command on each read; running it highlights the box for the next digit.
        /// </summary>
        public ICommand FocusCommand => new Command(() =>
        {
            SetFocus();
        });

        /// <summary>
        /// Highlights the box where the next digit will go: with n digits entered, box n+1, so the
        /// text "12" gives Focus3. At six digits, a call from a text change removes focus from the
        /// entry because the code is complete, while a tap or the command keeps box 6 highlighted.
        /// Lengths above six change nothing here.
        /// </summary>
        private void SetFocus(bool fromTextChanged = false)
        {
            if (string.IsNullOrEmpty(invisEntry.Text))
            {
                Focus1 = true;
            }
            else
            {
                switch (invisEntry.Text.Length)
                {
                    case 1:
                        Focus2 = true;
                        break;
                    case 2:
                        Focus3 = true;
                        break;
                    case 3:
                        Focus4 = true;
                        break;
                    case 4:
                        Focus5 = true;
                        break;
                    case 5:
                        Focus6 = true;
                        break;
                    case 6:
                        if (fromTextChanged)
                        {
                            // Drops focus from the entry once the sixth digit arrives, since there
                            // is no seventh box to highlight.
                            invisEntry.Unfocus();
                        }
                        else
                        {
                            Focus6 = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Copies each character of the entry text into its box and blanks the boxes past the end.
        /// Example: "407" gives Digit1 "4", Digit2 "0", Digit3 "7", and empty Digit4 to Digit6.
        /// </summary>
        private void SetLabel()
        {
            Digit1 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 1 ? invisEntry.Text.Substring(0, 1) : string.Empty;
            Digit2 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 2 ? invisEntry.Text.Substring(1, 1) : string.Empty;
            Digit3 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 3 ? invisEntry.Text.Substring(2, 1) : string.Empty;
            Digit4 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 4 ? invisEntry.Text.Substring(3, 1) : string.Empty;
            Digit5 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 5 ? invisEntry.Text.Substring(4, 1) : string.Empty;
            Digit6 = !string.IsNullOrEmpty(invisEntry.Text) && invisEntry.Text.Length >= 6 ? invisEntry.Text.Substring(5, 1) : string.Empty;
        }

        public OTPView()
        {
            InitializeComponent();

            // Pairs the frames fr1 to fr6 with the labels dg1 to dg6. This order decides which box
            // each Border and Digit property controls.
            this._boxViews = new List<OTPBoxView>()
            {
                new OTPBoxView {Frame = fr1, Label = dg1},
                new OTPBoxView {Frame = fr2, Label = dg2},
                new OTPBoxView {Frame = fr3, Label = dg3},
                new OTPBoxView {Frame = fr4, Label = dg4},
                new OTPBoxView {Frame = fr5, Label = dg5},
                new OTPBoxView {Frame = fr6, Label = dg6}
            };

            // Watches the entry's Text so every change, whether typed or set in code, is written
            // back to Code.
            invisEntry.PropertyChanged += InvisEntry_PropertyChanged;
            // Starts with the entry unfocused, so no box is highlighted until a tap or the
            // command.
            invisEntry.Unfocus();
        }

        private void InvisEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                // Completes the two-way link. This assignment feeds the Code callback, which
                // writes the value back into the entry. When the text is already clean, that write
                // leaves it unchanged.
                Code = (sender as Entry).Text;
            }
        }

        /// <summary>
        /// Cleans a code that comes from the binding before it reaches the entry. Non-digit
        /// characters are dropped and the rest is cut to six. Example: "12-34 5678" becomes
        /// "12345678" and then "123456". An empty value, or one of six or fewer number characters,
        /// passes through as is. char.IsNumber also accepts Unicode number characters other than 0
        /// to 9.
        /// </summary>
        private void UpdateCode(string newvalue)
        {
            if (!string.IsNullOrEmpty(newvalue))
            {
                if (newvalue.Length > 6 || newvalue.Any(x => !char.IsNumber(x)))
                {
                    var newtext = string.Join("", newvalue.Where(x => char.IsNumber(x)));
                    if (newtext != null && newtext.Length > 6)
                    {
                        invisEntry.Text = newtext.Substring(0, 6);
                        return;
                    }
                    else
                    {
                        invisEntry.Text = newtext;
                        return;
                    }
                }
            }

            invisEntry.Text = newvalue;
        }

        /// <summary>
        /// Clears every box highlight when the hidden entry loses focus.
        /// </summary>
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            UnfocusBox();
        }

        /// <summary>
        /// Setting each flag false only greys its border, so clearing them makes no focus request.
        /// </summary>
        private void UnfocusBox()
        {
            Focus1 = false;
            Focus2 = false;
            Focus3 = false;
            Focus4 = false;
            Focus5 = false;
            Focus6 = false;
        }

        /// <summary>
        /// Focuses the hidden entry and puts the cursor after the last character so new digits are
        /// appended. Example: with "12" the cursor goes to position 2.
        /// </summary>
        private void InvokeBoxFocus()
        {
            if (!invisEntry.IsFocused)
            {
                invisEntry.Focus();

                if (string.IsNullOrEmpty(invisEntry.Text))
                {
                    invisEntry.CursorPosition = 0;
                }
                else
                {
                    invisEntry.CursorPosition = invisEntry.Text.Length;
                }
            }
        }

        /// <summary>
        /// Runs after each change to the entry text. Text that is too long or has non-number
        /// characters is replaced by its first six number characters. Assigning Text raises this
        /// handler again with the cleaned value.
        /// </summary>
        private void invisEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                if (e.NewTextValue.Length > 6 || e.NewTextValue.Any(x => !char.IsNumber(x)))
                {
                    var newtext = string.Join("", e.NewTextValue.Where(x => char.IsNumber(x)));
                    if (newtext != null && newtext.Length > 6)
                    {
                        invisEntry.Text = newtext.Substring(0, 6);
                    }
                    else
                    {
                        invisEntry.Text = newtext;
                    }
                }
            }

            // Moves the highlight only while the entry has focus. Text set through Code while the
            // entry is unfocused updates the labels without taking focus.
            if (invisEntry.IsFocused)
            {
                SetFocus(true);
            }

            // Rebuilds the labels from the entry's current text, which the cleaning above has
            // already fixed.
            SetLabel();
        }

        /// <summary>
        /// A tap calls SetFocus without the text-change flag, so a full code keeps box 6
        /// highlighted instead of dropping focus.
        /// </summary>
        private void OTPView_Tapped(object sender, EventArgs e)
        {
            SetFocus();
        }

        /// <summary>
        /// Holds one box: the Frame whose border shows the highlight and the Label that shows its
        /// digit.
        /// </summary>
        public class OTPBoxView
        {
            public Frame Frame { get; set; }

            public Label Label { get; set; }
        }
    }
}
