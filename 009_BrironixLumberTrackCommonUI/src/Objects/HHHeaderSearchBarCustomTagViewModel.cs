/*
 * Search bar view model with an added settable sub-location, which raises no change notice.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class HHHeaderSearchBarCustomTagViewModel : HHHeaderSearchBarViewModel
    {
        #region ***** properties *****
        public string SubLocation { get; set; }
        #endregion

        #region ***** constructors *****
        public HHHeaderSearchBarCustomTagViewModel() {}
        #endregion
    }
}
