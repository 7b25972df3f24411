/*
 * Contract for a one-button alert whose task the caller can await.
 */
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface IUserDialogs
    {
        Task Alert(string message, string title, string okText);
    }
}
