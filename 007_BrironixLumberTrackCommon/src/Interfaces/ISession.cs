/*
 * Declares a disposable server session. Connect and SignOut report success asynchronously,
 * Disconnect is synchronous, and ConnectionChange notifies listeners. The cookie can only be set.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface ISession : IDisposable
    {
        event EventHandler ConnectionChange;
        bool IsConnected { get; }
        Cookie Cookie { set; }
        string Username { get; }
        bool IsFirstTimeAuthorized { get; }
        Task<bool> Connect(string user, string password);
        Task<bool> SignOut();
        void Disconnect();

        string BaseUrl { get; }

        void SetSessionValues();

        bool IsWifiConnected { get; set; }

        bool ErrorStop { get; set; }
    }
}
