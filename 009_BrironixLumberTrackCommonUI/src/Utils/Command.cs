/*
 * Pairs a Button with a handler delegate and a login-required flag; each constructor puts the
 * given name on the button as its text.
 */
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class Command
    {
        public delegate void DelegateFunction();
        public delegate void DelegateFunctionParam(object Object);

        private Button m_btnButton;
        private bool m_blnLoginRequired;

        /// <summary>
        /// Only one of Function and FunctionParam is set, depending on which constructor ran; the
        /// other stays null.
        /// </summary>
        public DelegateFunction Function;
        public DelegateFunctionParam FunctionParam;

        public bool LoginRequired
        {
            get { return m_blnLoginRequired; }
            set { m_blnLoginRequired = value; }
        }

        public Button Button
        {
            get { return m_btnButton; }
            set { m_btnButton = value; }
        }
        /// <summary>
        /// btnButton must not be null, because its Text is set right away.
        /// </summary>
        public Command(Button btnButton, String strName, DelegateFunction Function)
        {
            Button = btnButton;
            Button.Text = strName;
            this.Function = Function;
        }
        public Command(Button btnButton, String strName, DelegateFunctionParam FunctionParam)
        {
            Button = btnButton;
            Button.Text = strName;
            this.FunctionParam = FunctionParam;
        }
    }
}
