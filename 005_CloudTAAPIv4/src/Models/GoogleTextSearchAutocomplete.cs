/*
 * Mirrors the JSON of Google geocoding and Places autocomplete responses. Property names keep the
 * wire's snake_case so a deserializer can map them by name. The autocomplete result holds matched
 * substrings, structured formatting and terms. It exposes mainText as a shortcut into
 * structured_formatting.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    /// <summary>
    /// Location, Northeast and Southwest share one lat/lng shape but are distinct types, so a value
    /// of one cannot be assigned to another.
    /// </summary>
    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }


    /// <summary>
    /// Northeast2 and Southwest2 duplicate Northeast and Southwest field for field; Viewport uses
    /// these copies while Bounds uses the originals.
    /// </summary>
    public class Northeast2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Viewport
    {
        public Northeast2 northeast { get; set; }
        public Southwest2 southwest { get; set; }
    }

    public class GoogleTextSearchAutoCompleteGeocodeResult
    {
        public string description { get; set; }
        public string id { get; set; }
        public List<matched_substrings> matched_substrings { get; set; }
        public string place_id { get; set; }
        public string reference { get; set; }
        public structured_formatting structured_formatting { get; set; }
        public List<terms> terms { get; set; }
        public string[] types { get; set; }

        /// <summary>
        /// Read-only and worked out on each get: it returns structured_formatting.main_text, or ""
        /// when structured_formatting is null. A present structured_formatting with a null
        /// main_text still yields null.
        /// </summary>
        public string mainText
        {
            get
            {
                if (structured_formatting != null)
                {
                    return structured_formatting.main_text;
                }
                else
                {
                    return "";
                }
            }
        }
    }

    public class terms
    {
        public string value { get; set; }
        public int offset { get; set; }
    }

    public class structured_formatting
    {
        public string main_text { get; set; }
        public string secondary_text { get; set; }

        public List<matched_substrings> main_text_matched_substrings { get; set; }
    }

    /// <summary>
    /// offset and length mark a span of the matched text; for example, offset 0 and length 3 cover
    /// its first three characters.
    /// </summary>
    public class matched_substrings
    {
        public int length { get; set; }
        public int offset { get; set; }
    }
}
