/*
 * Holds fixed area codes as public string constants. Each value is the constant's name with its
 * underscore turned into a hyphen, so TALLY_SEED holds "TALLY-SEED". Because they are const, the
 * values are copied into the calling code at compile time.
 */
namespace Brironix.LumberTrack.Common.Enums
{
    public class AppAreas
    {
        #region Consumables

        public const string TALLY_SEED = "TALLY-SEED";
        public const string TALLY_RWO = "TALLY-RWO";
        public const string TALLY_RCV = "TALLY-RCV";

        public const string PICKING_SEED = "PICKING-SEED";
        public const string PICKING_SHP = "PICKING-SHP";
        public const string PICKING_PHC = "PICKING-PHC";
        public const string PICKING_RWO = "PICKING-RWO";
        public const string PICKING_TCT = "PICKING-TCT";

        public const string FIBERTRACK_SCSP = "FIBERTRACK-SCSP";
        public const string FIBERTRACK_CONS = "FIBERTRACK-CONS";
        public const string FIBERTRACK_TRNF = "FIBERTRACK-TRNF";
        public const string FIBERTRACK_SCSL = "FIBERTRACK-SCSL";

        #endregion
    }
}
