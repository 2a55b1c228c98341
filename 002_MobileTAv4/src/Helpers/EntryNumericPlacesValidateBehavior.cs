/*
 * An Entry behavior that, on each text change, cuts the typed number to at most MaxDigits integer
 * digits and MaxPlaces decimal places, then writes the corrected text back to the entry. Attaching
 * subscribes to TextChanged and detaching unsubscribes. Writing Text raises TextChanged again, so
 * the handler runs a second time on its own output.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    public class EntryNumericPlacesValidateBehavior : Behavior<Entry>
    {
        public static BindableProperty MaxDigitsProperty =
            BindableProperty.Create("MaxDigits", typeof(int?), typeof(EntryNumericPlacesValidateBehavior));
        public static BindableProperty MaxPlacesProperty =
            BindableProperty.Create("MaxPlaces", typeof(int?), typeof(EntryNumericPlacesValidateBehavior));

        public int? MaxPlaces
        {
            get { return (int?)GetValue(MaxPlacesProperty); }
            set
            { SetValue(MaxPlacesProperty, value); }
        }

        public int? MaxDigits
        {
            get { return (int?)GetValue(MaxDigitsProperty); }
            set
            { SetValue(MaxDigitsProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;
            if (entry != null && !string.IsNullOrEmpty(args.NewTextValue))
            {
                // A leading dot gets a zero put in front. The resulting text change re-enters this
                // handler, which then applies the digit and place limits.
                if (args.NewTextValue.StartsWith("."))
                {
                    entry.Text = "0" + args.NewTextValue;
                }
                else
                {
                    // Only the parts before the first and second dot are kept, so "1.2.3" becomes
                    // "1.2".
                    string[] strList = args.NewTextValue.Split('.');
                    string ipart = strList[0];
                    string dpart = strList.Length > 1 ? strList[1] : null;
                    if (!string.IsNullOrEmpty(ipart))
                    {
                        // Parsing drops leading zeros, so "007" becomes "7". Text that is not
                        // numeric or too large for an int is left as typed.
                        if (int.TryParse(ipart, out int iValue))
                            ipart = iValue.ToString();
                        if (MaxDigits != null && !string.IsNullOrEmpty(ipart))
                        {
                            // With MaxDigits 3, "12345" is cut to "123", keeping the leftmost
                            // digits.
                            if (ipart.Length > MaxDigits)
                                ipart = ipart.Substring(0, (int)MaxDigits);
                        }
                    }

                    if (MaxPlaces != null && !string.IsNullOrEmpty(dpart))
                    {
                        if (dpart.Length > MaxPlaces)
                            dpart = dpart.Substring(0, (int)MaxPlaces);
                    }

                    // A trailing dot is kept while typing, so "12." stays "12.".
                    string str = args.NewTextValue.Contains(".") ? $"{ipart}.{dpart}" : ipart;
                    // Assigning only when the text differs stops the re-raised TextChanged from
                    // looping.
                    if (str != entry.Text)
                    {
                        entry.Text = str;
                    }
                }
                
            }
        }

    }
}
