/*
 * Tag printing contract. CreatePrintHandler returns an untyped handler that TagIsPrinted and
 * PrintTag take back, so it is created first.
 */
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyTagPrinting
    {
        object CreatePrintHandler();
        string GetTagNumber();
        string GetTransNumber();
        bool TagIsPrinted(object printHandler, HHNavigationPage navPage);
        void PrintTag(object printHandler);
    }
}
