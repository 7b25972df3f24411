using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Threading.Tasks;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// The extensions to use for the web services
    /// </summary>
    public static class ServicesExtensions
    {
        /// <summary>
        /// Whether the IMobileNote instance can be added
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool CanAddNote(this IMobileNote instance)
        {
            // The cast assumes the running Xamarin.Forms application implements IApplication; any
            // other application type makes it throw InvalidCastException.
            var app = (IApplication)Xamarin.Forms.Application.Current;

            // A satisfied compatibility condition blocks adding notes, so the result is negated.
            return !app.CheckWebTrackCompatibilityCondition(WebTrackCompatibilityVersions.MobileNotes);
        }

        /// <summary>
        /// Adds note to VelroDex 
        /// </summary>
        /// <param name="instance"></param>
        /// <returns>whether the note was added</returns>
        public static async Task<ServiceResponse<bool>> AddNote(this IMobileNote instance, MobileNote mobileNote)
        {
            var app = (IApplication)Xamarin.Forms.Application.Current;
            var session = app.GetSession();
            var service = session.GetService<IUserService>();

            if (service == null)
            {
                throw new System.NullReferenceException($"{app.ApplicationName} does not have an instance or reference to {nameof(IUserService)}");
            }
            // When the server can't take notes, no request is made and a default response is
            // returned instead of throwing.
            if (instance.CanAddNote())
            {
                return await service.AddNote(session.UserID, mobileNote);
            }
            else
            {
                return await Task.Run(() =>
                {
                    return new ServiceResponse<bool>();
                });
            }
        }
    }
}
