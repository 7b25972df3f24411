namespace Brironix.LumberTrack.Common.Beans
{
    // A codes-master source: names the property of its rows that holds the prefix.
    public class CodesMasterBean
    {
        public string PrefixField { get; set; }
    }
}
