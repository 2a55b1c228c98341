/*
 * Beacon proximity categories; Unknown is zero, so it is the default value.
 */
namespace MobileTAv4.Services.BeaconServices
{
    public enum XProximity
    {
        Unknown = 0,
        Immediate = 1,
        Near = 2,
        Far = 3
    }
}
