/*
 * Holds one tally row: Id, width, grade, length and volume as strings, a piece count, and a
 * TallyBy value.
 */
using System;
using Brironix.LumberTrack.Common.Enums;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class TallyDetail
    {
        public Int32 Id { get; set; }
        public string Width { get; set; }
        public string Grade { get; set; }
        public string Length { get; set; }
        public string Volume { get; set; }
        public Int32 Pieces { get; set; }
        public TallyBy TallyBy { get; set; }
    }
}
