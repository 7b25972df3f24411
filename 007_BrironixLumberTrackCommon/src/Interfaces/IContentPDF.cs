namespace Brironix.LumberTrack.Common.Interfaces
{
    // Marks a page whose content a platform renderer shows as a PDF.
    public interface IContentPDF
    {
    }
}
