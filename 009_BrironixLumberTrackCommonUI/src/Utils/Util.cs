using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Pages;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public static class Util
    {
        #region Debugging
        internal static void Debug(string devMessage, [CallerLineNumber] int lineNumber = 0,
        [CallerMemberName] string caller = "", [CallerFilePath] string path = "")
        {
        }
        #endregion

        #region Exception - Logging and overriding exception names
        /// <summary>
        /// Gets the exception message.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        internal static string GetExceptionMessage(this Exception exception)
        {
            string exceptionMessage = exception.Message;

            return exceptionMessage;
        }
        #endregion

        #region Screen size
        /// <summary>
        /// Lower numbers mean wider screens.
        /// </summary>
        public enum ScreenMagnitude { TABLET = 0, BIG = 1, REGULAR = 2, SMALL = 3, MEDIUM = 4, IPHONE6 = 5, S4 = 6 };

        /// <summary>
        /// Classifies by physical width in inches: 7 and up is TABLET, 6 to 7 BIG, 4 to 6 REGULAR,
        /// under 4 SMALL. Example: 720 pixels at 240 dpi is 3 inches, so SMALL.
        /// </summary>
        public static ScreenMagnitude GetScreenMagnitude()
        {
            ScreenMagnitude screenMagnitude = ScreenMagnitude.REGULAR;

            var display = XLabs.Ioc.Resolver.Resolve<XLabs.Platform.Device.IDisplay>();
            var fontManager = XLabs.Ioc.Resolver.Resolve<XLabs.Forms.Services.IFontManager>();
            var heightN = display.Height / display.Ydpi;
            var widthN = display.Width / display.Xdpi;
            if (widthN >= 7.0)
            {
                screenMagnitude = ScreenMagnitude.TABLET;
            }
            if (widthN >= 6.0 && widthN < 7.0)
            {
                screenMagnitude = ScreenMagnitude.BIG;
            }
            if (widthN >= 4.0 && widthN < 6.0)
            {
                screenMagnitude = ScreenMagnitude.REGULAR;
            }
            if (widthN < 4.0)
            {
                screenMagnitude = ScreenMagnitude.SMALL;
            }

            return screenMagnitude;
        }
        #endregion



        /// <summary>
        /// Helps us to execute asynchronous code from within a method that is currently synchronous
        /// </summary>
        /// <param name="method"></param>
        public static Task<T> InvokeOnMainThreadAndWait<T>(Func<T> method)
        {
            return Task.Run(() =>
            {
                var completion = new System.Threading.Tasks.TaskCompletionSource<T>();



                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        completion.SetResult(method.Invoke());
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
        /// A null action is allowed and still completes the task.
        /// </summary>
        public static Task InvokeOnMainThreadAndWait(System.Action method)
        {
            return Task.Run(() =>
            {
                var completion = new System.Threading.Tasks.TaskCompletionSource<bool>();



                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        method?.Invoke();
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
        /// Gets the current page or the status bar content page.
        /// 
        /// Used when we have different page types.
        /// </summary>
        /// <returns>The current page.</returns>
        public static Page GetCurrentPage()
        {
            HHNavigationPage navigationPage = Application.Current.MainPage as HHNavigationPage;
            if (navigationPage != null)
            {
                Page testPage = navigationPage.CurrentPage;

                if (testPage is HHContentPage)
                {
                    return (ContentPage)testPage;
                }
                else if (testPage is MasterDetailPage)
                {
                    MasterDetailPage masterDetail = (MasterDetailPage)testPage;
                    // Hard casts assume Detail and Master are ContentPages; another page type
                    // throws.
                    if (masterDetail.IsPresented == false)
                        return (ContentPage)masterDetail.Detail;
                    else
                        return (ContentPage)masterDetail.Master;
                }
                else if (testPage is HHTabbedPage)
                {
                    return ((HHTabbedPage)testPage).CurrentPage;
                }
            }
            else
            {
                MasterDetailPage masterDetail = Application.Current.MainPage as MasterDetailPage;
                if (masterDetail != null)
                {
                    // Without a navigation root, Detail must be a NavigationPage.
                    if (masterDetail.IsPresented == false)
                        return ((NavigationPage)masterDetail.Detail).CurrentPage;
                    else
                        return (ContentPage)masterDetail.Master;
                }
            }
            return Application.Current.MainPage;
        }

        /// <summary>
        /// Keeps a copy taken at construction for later equality checks.
        /// </summary>
        public class Comparator
        {
            /// <summary>
            /// Gets the object to compare.
            /// </summary>
            /// <value>The object to compare.</value>
            public Object ObjectToCompare { get { return comparator; } }

            /// <summary>
            /// The comparator CLASS 
            /// </summary>
            private Object comparator;

            /// <summary>
            /// EXTEND
            /// This is a circular reference problem....
            /// We cannot pass in an EF Object because of the circular reference
            /// EF Objects all create a circular reference because of how Navigation works.
            /// We must convert to an object that doesn't pass this
            /// example
            /// LK to Master BO is 1 to 1.
            /// Master BO to LK is
            /// 1 to Many (use code to pull in relations data)
            /// LK has FK to Parent Main BO (use Script to pull back down the FK Parent Reference)
            /// 
            /// 
            /// </summary>
            /// <param name="comparator">The comparator.</param>
            public Comparator(Object comparator)
            {
                this.comparator = comparator;
                // Only fields holding Comparator objects are cloned; the wrapped object is shared
                // by reference, so later changes to it are seen by the copy.
                leftSide = this.DeepClone();
            }

            private Comparator leftSide;

            /// <summary>
            /// dynamically determines if our object is equal
            /// If we pass in somethign that is not equal
            /// well the data will never be the same
            /// </summary>
            /// <param name="comparator">The comparator.</param>
            /// <returns></returns>
            public bool IsEqualTo(Object comparator)
            {
                // Uses the wrapped object's own Equals, which for most classes is reference
                // equality.
                return leftSide.ObjectToCompare.Equals(comparator);
            }


            /// <summary>
            /// CLONE
            /// This allows us to copy an Object in order to track it... we are going to be pasting off this original and putting it towards our new one.
            /// </summary>
            /// <returns></returns>
            Comparator DeepClone()
            {
                // Clone self at top level

                var me = (Comparator)this.MemberwiseClone();
                // Then check each field, clone when possible
                foreach (var field in me.GetType().GetRuntimeFields().ToArray())
                {
                    var value = field.GetValue(this);

                    if (value is Comparator)
                    {
                        var clonedFieldValue = ((Comparator)value).DeepClone();

                        field.SetValue(me, clonedFieldValue);
                    }
                }

                return me;
            }

        }
    }
}
