/*
 * Declares device queries for model, chip type and version, plus a chip comparison.
 */
namespace MobileTAv4.Services
{
    public interface IOSModel
    {
        bool ChipHigherThanA10();
        string GetModel();
        string GetChipType();

        string GetVersion();
    }
}
