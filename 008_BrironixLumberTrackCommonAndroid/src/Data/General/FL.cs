/*
 * Defines string constants in which each value is spelled exactly like its constant's name, so
 * code can use FL.X in place of the literal "X".
 */
namespace Brironix.LumberTrack.Common.Android.Data.General
{
    /// <summary>
    /// Only const members, so it is used through the type name and never needs an instance.
    /// </summary>
    public struct FL
    {
        public const string TransType = "TransType";
        public const string TransNum = "TransNum";
        public const string TagNum = "TagNum";
        public const string LoadNum = "LoadNum";
        public const string ProType = "ProType";
        public const string Loc = "Loc";
        public const string SubLoc = "SubLoc";
        /// <summary>
        /// Desc1–Desc7 and InvDesc1–InvDesc5 are numbered series with one constant per number; a
        /// further number needs its own constant.
        /// </summary>
        public const string Desc1 = "Desc1";
        public const string Desc2 = "Desc2";
        public const string Desc3 = "Desc3";
        public const string Desc4 = "Desc4";
        public const string Desc5 = "Desc5";
        public const string Desc6 = "Desc6";
        public const string Desc7 = "Desc7";
        public const string InvDesc1 = "InvDesc1";
        public const string InvDesc2 = "InvDesc2";
        public const string InvDesc3 = "InvDesc3";
        public const string InvDesc4 = "InvDesc4";
        public const string InvDesc5 = "InvDesc5";
        public const string Height = "Height";
        public const string Layers = "Layers";
        public const string Shrinkage = "Shrinkage";
        public const string Status = "Status";
        public const string ExpVolume = "ExpVolume";
        public const string LoadStatus = "LoadStatus";
        public const string HotKey = "HotKey";
        public const string CurrVolume = "CurrVolume";
        public const string CurrPcs = "CurrPcs";
        public const string BoardID = "BoardID";
        public const string SurfaceMeasure = "SurfaceMeasure";
        public const string Volume = "Volume";
        public const string Grade = "Grade";
        public const string Shift = "Shift";
        /// <summary>
        /// Date, Sent and Code are plain strings like the rest, with no type or format attached to
        /// them.
        /// </summary>
        public const string Date = "Date";
        public const string Sent = "Sent";
        public const string Code = "Code";
    }
}
