/*
 * Immutable snapshot of one detected beacon. It is built either from a measured distance estimate,
 * which is also turned into a proximity band, or from a numeric proximity code, which is turned
 * into a representative distance.
 */
namespace MobileTAv4.Services.BeaconServices
{
    public class XBeacon
    {
        public string UUID { get; private set; }

        public ushort Major { get; private set; }

        public ushort Minor { get; private set; }
        public XProximity Proximity { get; private set; }
        public double Accuracy { get; private set; }
        public double RSSI { get; private set; }

        public XBeacon(string uuid, ushort major, ushort minor, double accuracy, double rssi)
        {
            UUID = uuid;
            Major = major;
            Minor = minor;
            Proximity = FromAcc(accuracy);
            Accuracy = accuracy;
            RSSI = rssi;
        }

        /// <summary>
        /// Codes 1, 2 and 3 give Immediate, Near and Far with fixed accuracy values, and any other
        /// code gives Unknown with -1. RSSI is set to 0 because this constructor receives no signal
        /// reading.
        /// </summary>
        public XBeacon(string uuid, ushort major, ushort minor, int prox)
        {
            UUID = uuid;
            Major = major;
            Minor = minor;

            if (prox == 1)
            {
                Proximity = XProximity.Immediate;
                Accuracy = 0.5;
            }
            else if (prox == 2)
            {
                Proximity = XProximity.Near;
                Accuracy = 4;
            }
            else if (prox == 3)
            {
                Proximity = XProximity.Far;
                Accuracy = 7;
            }
            else
            {
                Proximity = XProximity.Unknown;
                Accuracy = -1;
            }

            RSSI = 0;
        }

        /// <summary>
        /// Bands: below 0 is Unknown, below 0.5 is Immediate, up to and including 4 is Near, and
        /// above 4 is Far. For example, 0.5 gives Near and 4.1 gives Far.
        /// </summary>
        public XProximity FromAcc(double accuracy)
        {
            if (accuracy < 0)
                return XProximity.Unknown;
            if (accuracy < 0.5)
                return XProximity.Immediate;
            if (accuracy <= 4)
                return XProximity.Near;
            return XProximity.Far;
        }


        public override string ToString()
        {
            return $"[Beacon: UUID={UUID}, Major={Major}, Minor={Minor}, Proximity={Proximity}, Accuracy={Accuracy}, RSSI={RSSI}]";
        }
    }
}
