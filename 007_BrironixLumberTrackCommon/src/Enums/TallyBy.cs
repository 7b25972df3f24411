namespace Brironix.LumberTrack.Common.Enums
{
    // Available options for Tally By .
    public enum TallyBy
    {
        // By Pieces
        ByPieces,

        // By Volume
        ByVolume,

        // By each piece
        EACH
    }
}
