/*
 * Singleton password gate. The password lives in the local Code table under prefix CONFIG and code
 * PASSWORD, and is cached along with a logged-on flag. Logon checks a candidate once and then
 * stays logged on until Logoff. LoggedIn also treats an empty or unreadable password as logged on.
 */
using System;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace Brironix.LumberTrack.Common.Android.Data
{
    public class Authenticator
    {
        private static readonly object s_mutex = new object();
        private string m_cachedPassword;

        private bool m_loggedOn;
        private static Authenticator s_instance;

        public static Authenticator Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed it from each creating an
                // instance.
                if (s_instance == null)
                {
                    lock (s_mutex)
                    {
                        if (s_instance == null) s_instance = new Authenticator();

                    }
                }
                return s_instance;
            }
        }

        private Authenticator()
        {
        }

        public void Logoff()
        {
            // The password is set to null, so LoggedIn or CheckPassword reloads it on next use.
            m_cachedPassword = null;
            m_loggedOn = false;
        }

        //returns true if already logged on
        public bool Logon(string passwordToTest)
        {
            // Once logged on, the argument is ignored and true is returned without another check.
            if (!m_loggedOn) m_loggedOn = CheckPassword(passwordToTest);

            return m_loggedOn;
        }

        //returns true if already logged on
        public bool LoggedIn
        {
            get
            {

                if (m_cachedPassword == null) m_cachedPassword = GetPassword();

                // GetPassword yields an empty string when nothing is stored, so having no password
                // means open access.
                if (m_cachedPassword == null || m_cachedPassword.Length == 0) m_loggedOn = true;

                return m_loggedOn;

            }
        }

        private bool CheckPassword(string passwordToTest)
        {

            if (m_cachedPassword == null || m_cachedPassword.Length == 0)
                m_cachedPassword = GetPassword();

            // Case-insensitive match, e.g. "pass" matches a stored "PASS". A null candidate never
            // matches.
            if (passwordToTest?.ToUpper() == m_cachedPassword.ToUpper())
            {
                return true;
            }
            else
            {
                // The message box is not awaited, so false returns before the user dismisses it.
                Task.Run(async () =>
                {
                    await
                        MessageBox.Show("Invalid password.", "Not authorized", MessageBoxButtons.OK,
                            (Application.Current.MainPage));
                });
                
                return false;
            }
        }

        private string GetPassword()
        {

            try
            {

                // When no row exists, GetField returns null and ToString throws. The catch then
                // falls through to the empty string, so this method never returns null.
                return LocalData.GetField("SELECT val FROM code WHERE prefix = 'CONFIG' AND code = 'PASSWORD'").ToString();
            }
            catch
            {
                //we don't want to display an error message, since the app theoretically should work without ever
                //setting the password.
            }

            return String.Empty;
        }

    }
}
