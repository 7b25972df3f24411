/*
 * Holds a user id, client id and token, and reports them as authenticated only when the token
 * exists, the user id is positive and the token accepts both ids.
 */
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices
{
    public class VelroDexAuthenticationHeader
    {
        public VelroDexAuthenticationHeader(int userID, string clientID, IDependencyAuthenticationToken token)
        {
            UserID = userID;
            ClientID = clientID;
            Token = token;
        }

        public int UserID { get; set; }

        public string ClientID { get; set; }

        public IDependencyAuthenticationToken Token { get; set; }

        public bool Authenticated()
        {
            return Token != null && UserID > 0 && Token.IsValid(UserID, ClientID);
        }
    }
}
