namespace Brironix.LumberTrack.Common.UI
{
    // Screen height the codes-master list sizes itself to; 0 until the app sets it.
    public static class HHPrismApp
    {
        public static double RatioHeight { get; set; }
    }
}
