/*
 * Gathers sixteen lists of EnumViewDTO entries into one object, one list per lookup category, so
 * every list can travel in a single payload. Each entry carries an id, a name and a value.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class EnumBundleViewDTO
    {
        public List<EnumViewDTO> deviceTypes { get; set; }
        public List<EnumViewDTO> privilege { get; set; }
        public List<EnumViewDTO> timeUnits { get; set; }
        public List<EnumViewDTO> timeStepUnits { get; set; }
        public List<EnumViewDTO> leaveQuotaTypes { get; set; }
        public List<EnumViewDTO> dayTypes { get; set; }
        public List<EnumViewDTO> weeklyShiftDays { get; set; }
        public List<EnumViewDTO> flowTypes { get; set; }
        public List<EnumViewDTO> flowActivityTypes { get; set; }
        public List<EnumViewDTO> flowActorTypes { get; set; }
        public List<EnumViewDTO> settingTypes { get; set; }
        public List<EnumViewDTO> genders { get; set; }
        /// <summary>
        /// Kept apart from genders, so the two lists are filled independently and need not hold the
        /// same entries.
        /// </summary>
        public List<EnumViewDTO> gendersFilter { get; set; }
        public List<EnumViewDTO> clockingTypes { get; set; }
        /// <summary>
        /// Kept apart from clockingTypes in the same way, so the filter list may differ from the
        /// plain one.
        /// </summary>
        public List<EnumViewDTO> clockingTypesFilter { get; set; }
        public List<EnumViewDTO> inOutModes { get; set; }
    }
}
