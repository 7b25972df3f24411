using System;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.Model
{
    public static class GlobalUtil
    {
        /// <summary>
        /// async void: callers cannot await this method or catch what it raises, and the action
        /// runs synchronously.
        /// </summary>
        public static async void Execute(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (AggregateException)
            {
                await MessageBox.Show("Session has timed out.", false, true);
            }
            catch (Exception ex)
            {
                if (ex is PickingRemoteException || ex is AggregateException)
                {
                    await MessageBox.Show("Session has timed out.", false, true);
                }
                else
                {
                    await MessageBox.Show(ex.Message, false, true);
                }
            }
        }
    }
}
