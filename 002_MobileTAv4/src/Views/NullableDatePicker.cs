/*
 * Wraps the date picker so a bound DateTime? can mean "no date", keeping NullableDate and the base
 * Date in step in both directions. Setting NullableDate pushes its value into Date. A Date change,
 * or leaving the picker on today, copies Date back through AssignValue. UpdateDate runs after each
 * change: it mirrors the null state into _isNullDate and switches Format between the pattern saved
 * in _originalFormat and "d". The callbacks for the min and max properties are empty, so the base
 * range comes from the constructor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class NullableDatePicker : DatePicker
    {
        public enum TextAlign
        {
            Left = 0,
            Right = 1
        }

        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(NullableDatePicker), "", BindingMode.TwoWay);

        public static readonly BindableProperty DisplayTextAlignProperty = BindableProperty.Create(nameof(DisplayTextAlign), typeof(TextAlign), typeof(NullableDatePicker), TextAlign.Left, BindingMode.TwoWay);

        public string PlaceHolder
        {
            get => (string)GetValue(PlaceHolderProperty);
            set => SetValue(PlaceHolderProperty, value);
        }

        public TextAlign DisplayTextAlign
        {
            get => (TextAlign)GetValue(DisplayTextAlignProperty);
            set => SetValue(DisplayTextAlignProperty, value);
        }

        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.OneWay);

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set
            {
                SetValue(NullableDateProperty, value);
                UpdateDate();
            }
        }

        /// <summary>
        /// The change callback does nothing, so a bound value is only stored. MinimumDate is not
        /// touched; only the CLR setter below reacts, and only by refreshing the null state.
        /// </summary>
        public static readonly BindableProperty NullableMinDateProperty = BindableProperty.Create(nameof(NullableMinDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.OneWay, null,
        (bindable, oldvalue, newvalue) =>
        {
        });

        /// <summary>
        /// A missing value, or one earlier than _defaultMinDate, leaves the default floor in place.
        /// A later value is used as is.
        /// </summary>
        private void SetMinimunDate(DateTime? newvalue)
        {
            this.MinimumDate = newvalue.HasValue && newvalue.Value >= _defaultMinDate ? newvalue.Value : _defaultMinDate;
        }

        public DateTime? NullableMinDate
        {
            get => (DateTime?)GetValue(NullableMinDateProperty);
            set
            {
                SetValue(NullableMinDateProperty, value);
                UpdateDate();
            }
        }

        public static readonly BindableProperty NullableMaxDateProperty = BindableProperty.Create(nameof(NullableMaxDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.OneWay, null,
        (bindable, oldvalue, newvalue) =>
        {
        });

        /// <summary>
        /// This mirrors SetMinimunDate. A missing value, or one later than _defaultMaxDate, falls
        /// back to the default ceiling.
        /// </summary>
        private void SetMaximumDate(DateTime? newvalue)
        {
            this.MaximumDate = newvalue.HasValue && newvalue.Value <= _defaultMaxDate ? newvalue.Value : _defaultMaxDate;
        }

        public DateTime? NullableMaxDate
        {
            get => (DateTime?)GetValue(NullableMaxDateProperty);
            set
            {
                SetValue(NullableMaxDateProperty, value);
                UpdateDate();
            }
        }


        /// <summary>
        /// True while NullableDate has no value. UpdateDate recomputes it, so a value set through
        /// SetNullState lasts only until the next update.
        /// </summary>
        public bool _isNullDate { get; internal set; }

        private DateTime _defaultMinDate = new DateTime(1900, 1, 1);
        private DateTime _defaultMaxDate = new DateTime(2100, 12, 31);


        /// <summary>
        /// The pattern shown when a date exists. UpdateDate restores it after "d" was used for the
        /// empty state.
        /// </summary>
        public string _originalFormat;

        public NullableDatePicker()
        {
            MinimumDate = _defaultMinDate;
            MaximumDate = _defaultMaxDate;

            // App.GetLang() names the culture. If the name is rejected, the CultureInfo
            // constructor throws. The catch then uses the standard short-date specifier and leaves
            // PlaceHolder at its empty default.
            try
            {
                CultureInfo _ci = new CultureInfo(App.GetLang());
                Format = _ci.DateTimeFormat.ShortDatePattern;
                PlaceHolder = Format;
                _originalFormat = Format;
            }
            catch
            {
                Format = "d";
                _originalFormat = Format;
            }

        }

        public void SetNullState(bool isNull)
        {
            _isNullDate = isNull;
        }

        private void UpdateDate()
        {
            _isNullDate = !NullableDate.HasValue;

            if (NullableDate.HasValue)
            {
                // A null _originalFormat leaves Format as it currently is.
                if (_originalFormat != null)
                {
                    Format = _originalFormat;

                }
            }
            else
            {
                Format = "d";
            }

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                // Captures Format as it stands now, so a Format changed after construction
                // replaces the culture pattern restored for non-null dates.
                _originalFormat = Format;
                UpdateDate();
            }

        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A picked date is copied into NullableDate. Date defaults to today, so picking today
            // raises no Date change: when the picker is left showing today, it is copied too.
            if (propertyName == DateProperty.PropertyName
                     || (propertyName == IsFocusedProperty.PropertyName && !IsFocused && Date.ToString("d") == DateTime.Now.ToString("d")))
            {
                AssignValue();
            }

            // Bindings write the property directly and skip the CLR setter, so the value is
            // mirrored into Date here.
            if (propertyName == NullableDateProperty.PropertyName)
            {
                if (NullableDate.HasValue)
                {
                    Date = NullableDate.Value;
                    // Date may already hold today, so assigning today raises no Date change and
                    // AssignValue never runs. UpdateDate is therefore called directly. Comparing
                    // strings in _originalFormat ignores the time of day.
                    if (Date.ToString(_originalFormat) == DateTime.Now.ToString(_originalFormat))
                    {
                        UpdateDate();
                    }
                }

            }
        }

        public void CleanDate()
        {
            // Goes through the setter, so _isNullDate becomes true and Format becomes "d". Date
            // keeps its last value, because only non-null values are pushed into it.
            NullableDate = null;
            UpdateDate();
        }

        public void AssignValue()
        {
            // Rebuilding from Ticks with Kind Unspecified drops any Local or Utc marking from
            // Date.
            NullableDate = new DateTime(Date.Ticks, DateTimeKind.Unspecified);
            UpdateDate();
        }
    }
}
