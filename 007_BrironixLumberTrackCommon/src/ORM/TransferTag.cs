/*
 * Tag row under an integer TransferID, with its own TransferTagID primary key and a Tag string.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the TransferTag.
    public class TransferTag : ITag
    {
        [PrimaryKey]
        public int TransferTagID { get; set; }

        public int TransferID { get; set; }

        public string Tag { get; set; }
    }
}
