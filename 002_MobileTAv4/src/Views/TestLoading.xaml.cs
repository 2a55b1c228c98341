/*
 * Holds the bindable state for a loading and face-detection screen: profile and check-in/out
 * images, busy flags, the text and three step colours of a detecting, comparing and verified
 * sequence, the placement and size of an activity indicator, and opacities for fading. Each
 * property setter first stores its backing field and then raises a property-changed notification
 * under the property's own name, so anything bound to it re-reads the new value. In this part of
 * the class, values change only through those setters.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestLoading : ContentPage
    {
        private ImageSource _ProfileImageSource = null;
        private ImageSource _CheckInOutImageSource = null;
        private bool _IsLoading = false;
        private bool _IsFaceDetecting = false;
        private string _faceDetectedText;

        /// <summary>
        /// Holds the default Rectangle until assigned. The flags on the next line default to
        /// position-proportional, where X and Y of 0.5 would centre the indicator.
        /// </summary>
        private Rectangle _IndicatiorLayoutBound;
        private AbsoluteLayoutFlags _IndicationLayoutFlags = AbsoluteLayoutFlags.PositionProportional;
        private int _IndicatorSize = 45;
        /// <summary>
        /// Five evenly spaced opacity steps, 0.25 apart, from fully transparent to fully opaque.
        /// </summary>
        private List<double> _OpacityList = new List<double> { 0, 0.25, 0.5, 0.75, 1 };
        private Color _FrameBackColor = Color.Transparent;
        /// <summary>
        /// All three step colours start as the same grey as _unprocessed below.
        /// </summary>
        private Color _state1Backcolor = Color.FromHex("#d9d9d9");
        private Color _state2Backcolor = Color.FromHex("#d9d9d9");
        private Color _state3Backcolor = Color.FromHex("#d9d9d9");

        // Face-detect stages: step colours, texts, and where the indicator sits while detecting
        // (under the steps in the card) and otherwise (the middle of the screen).
        readonly Color _processedColor = Color.FromHex("#92d050");
        readonly Color _unprocessed = Color.FromHex("#d9d9d9");
        readonly string _faceDetectState1Text = MobileTAv4.Resources.AppResource.FaceDetecting;
        readonly string _faceDetectState2Text = MobileTAv4.Resources.AppResource.FaceComparing;
        readonly string _faceDetectState3Text = MobileTAv4.Resources.AppResource.FaceVerifyComplete;
        readonly AbsoluteLayoutFlags _faceDetectIndicatiorLayoutFlag = AbsoluteLayoutFlags.XProportional;
        /// <summary>
        /// With XProportional, only X is proportional: 0.5 centres the indicator horizontally,
        /// while Y of 255 is an absolute offset from the top of the layout.
        /// </summary>
        readonly Rectangle _faceDetectIndicatiorLayoutBound = new Rectangle(0.5, 255, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);
        readonly AbsoluteLayoutFlags _unfaceDetectIndicatiorLayoutFlag = AbsoluteLayoutFlags.PositionProportional;
        /// <summary>
        /// With PositionProportional, both 0.5 values are proportional, so the indicator is centred
        /// on both axes.
        /// </summary>
        readonly Rectangle _unfaceDetectIndicatiorLayoutBound = new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);

        private double _ProfileOpacity;

        private double _ClockingOpacity;


        #region FADING_VARIABLE
        bool _IsFadingOn = false;
        const int _FadeInterval = 1000;
        bool _FadingFlag = false;
        #endregion

        #region BINDING_PROPERTY
        public ImageSource ProfileImageSource
        {
            set
            {
                _ProfileImageSource = value;
                // The field is set before the notification so listeners read the new value. The
                // name string must match the property exactly, or bindings to ProfileImageSource
                // will not refresh.
                OnPropertyChanged("ProfileImageSource");
            }
            get
            {
                return _ProfileImageSource;
            }
        }
        public ImageSource CheckInOutImageSource
        {
            set
            {
                _CheckInOutImageSource = value;
                OnPropertyChanged("CheckInOutImageSource");
            }
            get
            {
                return _CheckInOutImageSource;
            }
        }
        public bool IsLoading
        {
            set
            {
                _IsLoading = value;
                // Also sets the page's built-in IsBusy, so anything that follows IsBusy stays in
                // step with IsLoading. Only IsLoading itself is notified here.
                IsBusy = value;
                OnPropertyChanged("IsLoading");
            }
            get
            {
                return _IsLoading;
            }
        }
        public bool IsFaceDetecting
        {
            set
            {
                _IsFaceDetecting = value;
                OnPropertyChanged("IsFaceDetecting");
            }
            get
            {
                return _IsFaceDetecting;
            }
        }
        public string FaceDetectingText
        {
            set
            {
                // Backs FaceDetectingText and is null until first assigned.
                _faceDetectedText = value;
                OnPropertyChanged("FaceDetectingText");
            }
            get
            {
                return _faceDetectedText;
            }
        }
        public Color State1BackColor
        {
            get => _state1Backcolor;
            set
            {
                _state1Backcolor = value;
                OnPropertyChanged("State1BackColor");
            }
        }

        public Color State2BackColor
        {
            get => _state2Backcolor;
            set
            {
                _state2Backcolor = value;
                OnPropertyChanged("State2BackColor");
            }
        }

        public Color State3BackColor
        {
            get => _state3Backcolor;
            set
            {
                _state3Backcolor = value;
                OnPropertyChanged("State3BackColor");
            }
        }

        /// <summary>
        /// Starts transparent. Like the others, it notifies under its own property name.
        /// </summary>
        public Color FrameBackColor { get => _FrameBackColor; set { _FrameBackColor = value; OnPropertyChanged("FrameBackColor"); } }

        public AbsoluteLayoutFlags IndicationLayoutFlags
        {
            get => _IndicationLayoutFlags;
            set
            {
                _IndicationLayoutFlags = value;
                OnPropertyChanged("IndicationLayoutFlags");
            }
        }
        /// <summary>
        /// The notified string must match the property name exactly as spelled,
        /// IndicatiorLayoutBound, for bindings to update.
        /// </summary>
        public Rectangle IndicatiorLayoutBound
        {
            get => _IndicatiorLayoutBound;
            set { _IndicatiorLayoutBound = value; OnPropertyChanged("IndicatiorLayoutBound"); }
        }

        public int IndicatorSize { get => _IndicatorSize; set { _IndicatorSize = value; OnPropertyChanged("IndicatorSize"); } }

        /// <summary>
        /// Only replacing the whole list raises a notification. Adding or removing items in the
        /// existing List&lt;double&gt; does not, because a plain List reports no changes.
        /// </summary>
        public List<double> OpacityList { get => _OpacityList; set { _OpacityList = value; OnPropertyChanged("OpacityList"); } }
        /// <summary>
        /// This opacity and ClockingOpacity both start at 0, fully transparent, until assigned.
        /// </summary>
        public double ProfileOpacity
        {
            get => _ProfileOpacity;
            set
            {
                _ProfileOpacity = value;
                OnPropertyChanged("ProfileOpacity");
            }
        }
        public double ClockingOpacity
        {
            get => _ClockingOpacity;
            set
            {
                _ClockingOpacity = value;
                OnPropertyChanged("ClockingOpacity");
            }
        }
        #endregion
    }
}
