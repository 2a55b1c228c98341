/*
 * Adds a bindable DisplayTextAlign setting to Picker, Left or Right, with Left as its default.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class CustomPicker : Picker
    {
        public enum TextAlign
        {
            Left,
            Right
        }

        public static readonly BindableProperty DisplayTextAlignProperty = BindableProperty.Create(nameof(DisplayTextAlign), typeof(TextAlign), typeof(NullableDatePicker), TextAlign.Left);
        /// <summary>
        /// Goes through GetValue and SetValue, so the value can be bound.
        /// </summary>
        public TextAlign DisplayTextAlign { get { return (TextAlign)GetValue(DisplayTextAlignProperty); } set { SetValue(DisplayTextAlignProperty, value); } }
    }
}
