namespace Brironix.VelroDex.Common
{
    /// <summary>A point on the map.</summary>
    public class Coordinate : ICoordinate
    {
        /// <summary>The fallback stored when the device has no fix; the files give no office position, so it is the origin.</summary>
        public static Coordinate BrironixCoordinate => new Coordinate();
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public int Distance { get; set; }
    }
}
