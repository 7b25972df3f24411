using Brironix.VelroDex.Common.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyAndroidTargetPlatformHelperImpl))]

namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
    public class DependencyAndroidTargetPlatformHelperImpl : ITargetPlatformHelper
    {

        private INavigationPage navigationPage;

        /// <summary>
        /// Resolves INavigationPage once and caches it. A null result is not cached, so the lookup
        /// repeats on the next call.
        /// </summary>
        private INavigationPage GetNavigationDependency()
        {
            if (navigationPage == null)
            {
                navigationPage = DependencyService.Get<INavigationPage>();
            }
            return navigationPage;
        }

        #region Properties

        /// <summary>
        /// Gets the current detail.
        /// </summary>
        /// <value>The current detail.</value>
        public Page CurrentDetail => MasterDetailPage.Detail;

        /// <summary>
        /// Gets the master detail page.
        /// </summary>
        /// <value>The master detail page.</value>
        public MasterDetailPage MasterDetailPage => (MasterDetailPage)NavigationPage.CurrentPage;


        /// <summary>
        /// Gets the navigation page.
        /// </summary>
        /// <value>The navigation page.</value>
        public NavigationPage NavigationPage => (NavigationPage)Xamarin.Forms.Application.Current.MainPage;

        #endregion

        #region Methods

        /// <summary>
        /// Pushes on master detail navigation.
        /// </summary>
        /// <returns>The on master detail navigation.</returns>
        /// <param name="page">Page.</param>
        /// <param name="pushedPage">Pushed page.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public Task PushOnMasterDetailNavigation(Page page, Page pushedPage, bool animated)
        {
            // Task.Run unwraps the inner task, so the returned task completes only after the push
            // and the title update have run on the UI thread.
            return Task.Run(() =>
            {
                var completion = new TaskCompletionSource<bool>();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await page.Navigation.PushAsync(pushedPage, animated);
                        GetNavigationDependency().SetNavigationTitle(pushedPage.Title);

                        completion.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        completion.SetException(ex);
                    }
                });

                return completion.Task;
            });
        }

        /// <summary>
        /// Pops the on master detail navigation.
        /// </summary>
        /// <returns>The on master detail navigation.</returns>
        /// <param name="page">Page.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public Task PopOnMasterDetailNavigation(Page page, bool animated)
        {
            // Same thread hop as the push. Failures in the pop or the title update fault the
            // returned task through SetException.
            return Task.Run(() =>
            {
                var completion = new TaskCompletionSource<bool>();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await page.Navigation.PopAsync(animated);

                        // The title comes from the current page of the main NavigationPage after
                        // the pop. A main page of any other type makes the cast throw, and the
                        // task faults.
                        var pagePopped = ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage;
                        GetNavigationDependency().SetNavigationTitle(pagePopped.Title);

                        completion.SetResult(true);
                        //If page pushed is disposable will be disposed after poped
                        if(page is IDisposable)
                        {
                            ((IDisposable)page).Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        completion.SetException(ex);
                    }
                });

                return completion.Task;
            });

        }

    }
    #endregion
}
