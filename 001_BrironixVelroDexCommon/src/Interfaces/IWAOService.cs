/*
 * Declares a data manager with string send, receive and post calls, and an async ProcessScript
 * whose clearVariables defaults to true.
 */
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IWAOService : IConfirmationDataManager
    {
        void Send(string data);

        string Receive();

        string SendPost(string data);

        Task<bool> ProcessScript<TScript>(TScript script, bool clearVariables = true)
            where TScript : IWAOScript;
    }
}
