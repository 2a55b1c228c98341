/*
 * Organisation record with code, Thai and English names and abbreviation, shown in the app's
 * current language, plus a value-name pair for divisions.
 */
using System;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPOrganization
    {
        public int Id { get; set; }
        public string OrganizationCode { get; set; }
        public string NameThai { get; set; }
        public string NameEnglish { get; set; }
        public string Abbreviation { get; set; }

        /// <summary>
        /// True only when the lower-cased abbreviation equals the fixed Thai literal, trailing
        /// period included.
        /// </summary>
        public bool HasDivision => !string.IsNullOrEmpty(Abbreviation) && Abbreviation.ToLower() == "สก.";

        public string ShowOrganizationDisplay
        {
            get { return $"{OrganizationCode} {(App.IsTH ? NameThai : NameEnglish)}"; }
        }

        public string OrganizationNameWithAbbv
        {
            get 
            {
                return $"{Abbreviation} - {(App.IsTH ? NameThai : NameEnglish)}";
            }
        }
    }
    public class ERPOrganizationDivision
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
