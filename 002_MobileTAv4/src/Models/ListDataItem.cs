/*
 * Holds small pairs of a value and a display label, used to fill pickers and lists. Each type
 * differs only in the type of its value: string, int, nullable int, decimal, optional date, or
 * clocking in/out mode.
 */
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace MobileTAv4.Models
{
    public class ListDataItem
    {
        public string ShowData { get; set; }
        public string Value { get; set; }
    }

    public class PickerDataStringItem
    {
        public String Value { get; set; }
        public String Name { get; set; }
    }

    public class PickerDataItem
    {
        public int Value { get; set; }
        public String Name { get; set; }
    }

    /// <summary>
    /// A null Value lets an entry show a label while carrying no number.
    /// </summary>
    public class PickerNullableDataItem
    {
        public int? Value { get; set; }
        public String Name { get; set; }
    }

    public class PickerDataDecimalItem
    {
        public decimal Value { get; set; }
        public String Name { get; set; }
    }


    public class DateSelectView
    {
        /// <summary>
        /// DateDisplay is the text shown for the date, and a null Value lets an entry carry no
        /// date.
        /// </summary>
        public DateTime? Value { get; set; }
        public string DateDisplay { get; set; }
    }

    public class InOutModeSelectView
    {
        public CloudTAAPIv4.Constant.InOutModes Value { get; set; }
        public string ModeDisplay { get; set; }
    }
}
