/*
 * Stores a Dialog and an Action value in a struct and exposes boolean tests for Add and Mod on the
 * action and Header and Details on the dialog.
 */
using System;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public struct DialogAction
    {
        public DialogAction(Dialog enmDialog, Action enmAct)
        {
            m_enmAct = enmAct;
            m_enmDialog = enmDialog;
        }
        private Dialog m_enmDialog;
        private Action m_enmAct;

        public bool Add { get { return (m_enmAct == Action.Add); } }
        public bool Mod { get { return (m_enmAct == Action.Mod); } }
        public bool Header { get { return (m_enmDialog == Dialog.Header); } }
        public bool Details { get { return (m_enmDialog == Dialog.Details); } }
    }
}
