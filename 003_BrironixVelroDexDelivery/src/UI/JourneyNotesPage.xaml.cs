/*
 * Notes page for one document that puts the document ID in its header. When created read-only, it
 * disables the editor and the add button and skips focusing the editor.
 */
using Brironix.VelroDex.Common.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
    public class JourneyNotesPage : NotesPage
    {
        public bool IsReadOnly { get; private set; }

        public JourneyNotesPage(MobileNote mobileNote, string documentID, bool readOnly = false) : base(mobileNote)
        {
            this.documentId.Text = "Notes for " + documentID;
            IsReadOnly = readOnly;

            velrodexEditor.IsEnabled = !readOnly;
            addButton.IsEnabled = !readOnly;
        }

        protected override void OnResolvingFocus()
        {
            // The editor takes focus with the cursor at the end only when the page is editable.
            if (!IsReadOnly)
            {
                velrodexEditor.RequestFocus();
                velrodexEditor.SetCursorAtTheEnd();
            }
        }
    }
}
