/*
 * A DatePicker that keeps an optional date, NullableDate, alongside the non-nullable Date, and
 * also exposes bindable placeholder, button texts and a borderless flag. OnPropertyChanged keeps
 * the two in step: a Date change is copied into NullableDate, and a non-null NullableDate is
 * copied back into Date. The Format in effect when a binding context arrives is saved, and
 * UpdateDate puts it back whenever a date is present.
 */
namespace MobileTAv4.Views
{
    using System;
    using global::MobileTAv4.Resources;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.CommunityToolkit.Converters;
    using System.IO;

    #region Nullable picker wrapper

    public class ClearableDatePicker : DatePicker
    {
        /// <summary>
        /// Stays null until a non-null binding context arrives, so UpdateDate changes nothing
        /// before that.
        /// </summary>
        public string _originalFormat;

        #region Constructor

        public ClearableDatePicker()
        {
            // "d" is the current culture's short date pattern.
            this.Format = "d";
        }
        #endregion

        #region Properties

        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(ClearableDatePicker), defaultBindingMode: BindingMode.OneWay, defaultValue: "");
        public static readonly BindableProperty DoneTextProperty = BindableProperty.Create(nameof(DoneText), typeof(string), typeof(ClearableDatePicker), defaultBindingMode: BindingMode.OneWay, defaultValue: AppResource.Done);
        public static readonly BindableProperty ClearTextProperty = BindableProperty.Create(nameof(ClearText), typeof(string), typeof(ClearableDatePicker), defaultBindingMode: BindingMode.OneWay, defaultValue: AppResource.Clear);
        public static readonly BindableProperty IsBorderlessProperty = BindableProperty.Create(nameof(IsBorderless), typeof(bool), typeof(ClearableDatePicker), defaultBindingMode: BindingMode.OneWay, defaultValue: false);

        /// <summary>
        /// TwoWay so picking or clearing a date flows back to the bound source; with no default
        /// value it starts as null.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(ClearableDatePicker), defaultBindingMode: BindingMode.TwoWay);

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }

        public string DoneText
        {
            get { return (string)GetValue(DoneTextProperty); }
            set { SetValue(DoneTextProperty, value); }
        }

        public string ClearText
        {
            get { return (string)GetValue(ClearTextProperty); }
            set { SetValue(ClearTextProperty, value); }
        }

        public bool IsBorderless
        {
            get { return (bool)GetValue(IsBorderlessProperty); }
            set { SetValue(IsBorderlessProperty, value); }
        }

        public DateTime? NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set
            {
                SetValue(NullableDateProperty, value);
                // A binding sets the value through SetValue without this setter, so
                // OnPropertyChanged also handles NullableDate changes.
                UpdateDate();
            }
        }

        #endregion

        /// <summary>
        /// Puts the saved Format back only when both a date and a saved format exist; when
        /// NullableDate is null, Format stays as it is.
        /// </summary>
        private void UpdateDate()
        {

            if (this.NullableDate != null && this._originalFormat != null)
            {
                this.Format = this._originalFormat;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext != null)
            {
                this._originalFormat = this.Format;
                this.UpdateDate();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Closing the picker on the preselected value, today, leaves Date unchanged and raises
            // no Date change, so losing focus while Date still equals today's short date assigns
            // it explicitly.
            if (propertyName == DatePicker.DateProperty.PropertyName || (propertyName == IsFocusedProperty.PropertyName && !this.IsFocused && Date.ToString("d") == DateTime.Now.ToString("d")))
            {
                this.AssignValue();
                this.UpdateDate();
            }

            if (propertyName == NullableDateProperty.PropertyName)
            {
                // A null NullableDate leaves Date at its last value, since Date cannot hold null.
                if (NullableDate != null)
                {
                    this.Date = (DateTime)NullableDate;
                    {
                        this.UpdateDate();
                    }
                }
            }
        }

        /// <summary>
        /// Only the optional value is cleared; Date keeps its last value.
        /// </summary>
        public void CleanDate()
        {
            NullableDate = null;
            this.UpdateDate();
        }
        /// <summary>
        /// Copies the picker's current Date into NullableDate, which raises its change and the sync
        /// above.
        /// </summary>
        public void AssignValue()
        {
            NullableDate = this.Date;
            this.UpdateDate();
        }
    }
    #endregion
}
