/*
 * Navigation page with three untyped slots that code holding the page can set and read back. Each
 * slot is stored as object, so the getters cast to whatever type the caller asks for, and a
 * mismatched type throws InvalidCastException.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public class HHNavigationPage : NavigationPage
    {
        public HHNavigationPage(Page root) : base(root)
        {
            Style = new Style(typeof (NavigationPage));
        }

        public HHNavigationPage() 
        {
            Style = new Style(typeof(NavigationPage));
        }

        /// <summary>
        /// Holds only the last value set; a later SetTagDataSource call replaces it.
        /// </summary>
        private object tagDataSource;

        public void SetTagDataSource<T>(T tagDataSource) where T : class
        {
            this.tagDataSource = tagDataSource;
        }

        public T GetTagDataSource<T>() where T : class
        {
            return (T)this.tagDataSource;
        }

        private object eAction;

        public void SeteAction<T>(T eAction) where T : class
        {
            this.eAction = eAction;
        }

        /// <summary>
        /// Lets callers check before calling GeteAction, whose cast has no class constraint and
        /// throws NullReferenceException when T is a value type and nothing is stored.
        /// </summary>
        public bool IsEActionNull()
        {
            if (this.eAction != null)
            {
                return false;
            }

            return true;
        }

        public T GeteAction<T>()
        {
            return (T) this.eAction;
        }

        private object tagData;

        public void SetTagData<T>(T tagData) where T : class
        {
            this.tagData = tagData;
        }

        public T GetTagData<T>() where T : class
        {
            return (T)this.tagData;
        }
    }
}
