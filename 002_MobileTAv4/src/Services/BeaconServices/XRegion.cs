/*
 * Describes a beacon region to watch: an identifier and a UUID, both of which must be non-blank,
 * plus an optional major and minor that narrow the match. Regions can be built directly or from an
 * employee device record. The two EventArgs types carry a region, and the beacons seen in it, to
 * event handlers.
 */
using CloudTAAPIv4.Models;
using System;

namespace MobileTAv4.Services.BeaconServices
{
    public class XRegion
    {
        public string UUID { get; private set; }

        public string Identifier { get; private set; }

        public ushort? Major { get; private set; }

        public ushort? Minor { get; private set; }


        public XRegion(string identifier, string uuid)
        {
            this.ValidateParameters(identifier, uuid);
            this.UUID = uuid;
            this.Identifier = identifier;
        }

        /// <summary>
        /// The identifier comes from the record's serial number. Major and minor are copied only
        /// when both are present and the text of each parses as a ushort (0 to 65535). If either is
        /// out of range, for example 70000, both stay null.
        /// </summary>
        public XRegion(EmployeeDeviceViewDTO employeeDeviceViewDTO)
        {
            this.ValidateParameters(employeeDeviceViewDTO.serialNo, employeeDeviceViewDTO.uuid);
            this.UUID = employeeDeviceViewDTO.uuid;
            this.Identifier = employeeDeviceViewDTO.serialNo;

            if (employeeDeviceViewDTO.major.HasValue && employeeDeviceViewDTO.minor.HasValue)
            {
                if (ushort.TryParse(employeeDeviceViewDTO.major.Value.ToString(), out ushort major))
                {
                    if (ushort.TryParse(employeeDeviceViewDTO.minor.Value.ToString(), out ushort minor))
                    {
                        this.Major = major;
                        this.Minor = minor;
                    }
                }
            }
            else
            {
                this.Major = null;
                this.Minor = null;
            }

        }

        public XRegion(string identifier, string uuid, ushort? major)
        {
            this.ValidateParameters(identifier, uuid);
            this.UUID = uuid;
            this.Identifier = identifier;
            this.Major = major;
        }

        public XRegion(string identifier, string uuid, ushort? major, ushort? minor)
        {
            this.ValidateParameters(identifier, uuid);
            this.UUID = uuid;
            this.Identifier = identifier;
            this.Major = major;
            this.Minor = minor;
        }


        public override string ToString()
        {
            return $"{this.Identifier}, {this.UUID}, {Major}, {Minor}";
        }

        /// <summary>
        /// Every constructor calls this first, so an invalid region throws before any property is
        /// set.
        /// </summary>
        private void ValidateParameters(string identifier, string uuid)
        {
            if (string.IsNullOrWhiteSpace(identifier) || string.IsNullOrWhiteSpace(uuid))
            {
                throw new ArgumentException("No identifier or uuid", "Identifier and uuid has to be set to construct a trigger.");
            }
        }



    }

    /// <summary>
    /// Throws if the region is null, so handlers can read Region without checking it.
    /// </summary>
    public class MonitoredRegionEventArgs : EventArgs
    {
        public MonitoredRegionEventArgs(XRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }

            Region = region;
        }

        public XRegion Region { get; private set; }
    }

    /// <summary>
    /// Only the region is checked for null; the beacon array is stored as given and may be null or
    /// empty.
    /// </summary>
    public class RangedRegionEventArgs : EventArgs
    {
        public RangedRegionEventArgs(XRegion region, XBeacon[] beacons)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }

            Region = region;
            Beacons = beacons;
        }

        public XRegion Region { get; private set; }
        public XBeacon[] Beacons { get; private set; }
    }
}
