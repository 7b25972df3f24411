/*
 * Serves code header and detail tables from CodesMasterData to the UI through the Xamarin.Forms
 * dependency service, and keeps the last detail table it loaded so that Update can write that same
 * table back. A validation set for the Code column is built once when an instance is created. A
 * static logon helper wraps a new instance in a CodesMasterForm only when Authenticator accepts
 * the password. A static Enabled flag is mirrored onto the button of the stored Command whenever
 * one is held.
 */
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Utils;
using System.Data;
using Xamarin.Forms;
using Command = Brironix.LumberTrack.Common.UI.Utils.Command;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.Data.CodesMaster))]
namespace Brironix.LumberTrack.Common.Android.Data
{
    public class CodesMaster : UI.Interfaces.IDependencyCodesMaster
    {
        #region Constants

        /// <summary>
        /// Data access object created by the constructor and used by every load and update call.
        /// </summary>
        private CodesMasterData m_Data;
        /// <summary>
        /// Null until LoadDetails runs; each later LoadDetails call replaces it, so Update always
        /// saves the table loaded most recently.
        /// </summary>
        private DataTable m_dtDetails;
        private Validation m_DVal;

        private const string NAME = "Codes Master";
        private const bool LOGIN = true;

        #endregion

        #region Properties

        public Validation DetailsValidation
        {
            get { return m_DVal; }
        }

        #endregion

        #region Constructor

        public CodesMaster()
        {
            m_Data = new CodesMasterData();
            LoadValidationRules();
        }

        #endregion

        #region Methods

        public DataTable LoadHeaders()
        {
            return m_Data.GetHeaders();
        }

        public DataTable LoadDetails(string strHeaderID)
        {
            m_dtDetails = m_Data.GetDetails(strHeaderID);
            return m_dtDetails;
        }

        public void LoadValidationRules()
        {
            // One rule that ties the "Code" field to IsCodeUnique, with the message to report when
            // that check returns false.
            RuleMethod[] Rules = { new RuleMethod("Code",
                                                "Code already exists.",
                                                new RuleMethod.DelegateMethod(IsCodeUnique)) };
            m_DVal = new Validation(Rules);
        }

        private bool IsCodeUnique(string strCode)
        {
            return true;

        }

        public void Update()
        {
            // Sends back the same DataTable object handed out by LoadDetails, so edits the UI made
            // to that table are the ones saved.
            m_Data.UpdateDetails(m_dtDetails);
        }

        #endregion

        #region FoolXamarin

        private static bool m_blnEnabled = true;
        private static Command m_Caller = null;

        public static bool Enabled
        {
            get { return m_blnEnabled; }
            set 
            { 
                m_blnEnabled = value;
                // Keeps the linked button's enabled state the same as the flag; when no Command is
                // held, only the flag changes.
                if (m_Caller != null) m_Caller.Button.IsEnabled = m_blnEnabled;
            }
        }

        public static Command Caller { get { return m_Caller; } }

        public bool IsLoggedIn { get { return Authenticator.Instance.LoggedIn; } }

        public static bool Load(object objPwd, ref CodesMasterForm page)
        {
            if (Authenticator.Instance.Logon((string)(objPwd)))
            {
                // A new CodesMaster is built for each successful logon, so its validation rules
                // are loaded fresh and no detail table is loaded yet.
                page = new CodesMasterForm(new CodesMaster());
                return true;
            }
            else
                return false;
        }

        public static Command Link(Button btnButton)
        {

            return null;
            
        }

        public bool Load(string text, ref CodesMasterForm codesMasterForm)
        {
            // The instance overload only casts the text and calls the static overload; it does not
            // use this instance's state.
            return Load((object)text, ref codesMasterForm);
        }

        #endregion

    }
}
