/*
 * Declares a page that adds dialog, navigation and orientation handling to IInteractivePage.
 * Dialogs go through PushDialogAsync and PopDialogAsync, with DialogPushed and DialogPoped events
 * alongside. PreviousWidth, PreviousHeight and LastOrientation are settable and sit next to the
 * orientation calls.
 */
using Brironix.VelroDex.Common.Objects.Enumerations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IVelroDexPage :
        IInteractivePage
    {
        event EventHandler FocusOnFirstEntryRequested;

        /// <summary>
        /// DialogPushed carries the dialog View paired with an Action, while DialogPoped carries
        /// only the View.
        /// </summary>
        event EventHandler<Tuple<View, Action>> DialogPushed;

        event EventHandler<View> DialogPoped;

        event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        bool IsDialogOpen { get; }

        bool IsDirty { get; }

        double PreviousWidth { get; set; }

        double PreviousHeight { get; set; }

        StackOrientation LastOrientation { get; set; }

        void InvalidateDialogOrientation();

        void OnOrientationChangedEx(object sender, OrientationChangedEventArgs args);

        void PressBackButton();

        Task PopOnNavigation(bool animated = true);

        Task PushOnNavigation(Page pushedPage, bool animated = true);

        Task PushOnNavigationAndRemoveLast(Page pushedPage, bool animated = true);

        Task PopDialogAsync(Action<View> popAnimation = null);

        /// <summary>
        /// Every parameter but dialogView has a default: appearing, pushAnimation and dissapearing
        /// are null and dialogMode is Alert.
        /// </summary>
        Task PushDialogAsync(View dialogView,
            Action appearing = null,
            DialogMode dialogMode = DialogMode.Alert,
            Action<View> pushAnimation = null,
            Action dissapearing = null);

        /// <summary>
        /// HasEntries is write-only, so the page can be told it has entries but callers cannot read
        /// it back here.
        /// </summary>
        bool HasEntries { set; }

        View PushedDialogView { get; }

        IList<ToolbarItem> ToolbarItems { get; }
    }
}
