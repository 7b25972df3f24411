/*
 * Builds a request Uri for a view model through reflection. At construction it reads the
 * class-level UrlAttribute and wraps each property marked with QueryStringAttribute, binding it to
 * this instance. QueryString later reads those properties' current values, encodes them and joins
 * them into a query, and Uri appends that query to the attribute's base Uri. Two helpers run work
 * on a background task: one creates a view model, the other blocks until an action ends.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model;
using System.Net;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public abstract class BaseViewModel
    {
        protected class QueryStringClass
        {
            public PropertyInfo Property { get; private set; }

            public string PropertyValue
            {
                get
                {
                    if (!Property.CanRead)
                        throw new Exception("Unable to read property Property");
                    // The value is read from the bound object at each call, so it reflects the
                    // property's current state; a null value yields null.
                    return Property.GetValue(objToExplore, null)?.ToString();
                }
            }

            public void SetProperty(PropertyInfo property, object obj)
            {
                Property = property;
                objToExplore = obj;
            }

            public string Name { get; set; }

            object objToExplore;
        }

        UrlAttribute urlAttribute;

        protected List<QueryStringClass> queryString;

        public BaseViewModel()
        {
            queryString = new List<QueryStringClass> ();
            ReadCustomAttributes();
        }

        void ReadCustomAttributes()
        {
            var typeInfo = GetType().GetTypeInfo();

            // Stays null when the runtime type carries no UrlAttribute.
            urlAttribute = typeInfo.GetCustomAttributes(true).Where(x => x is UrlAttribute).FirstOrDefault() as UrlAttribute;

            // Only properties declared on the runtime type itself are scanned; inherited ones are
            // skipped.
            foreach (PropertyInfo prop in typeInfo.DeclaredProperties)
            {
                var attr = prop.GetCustomAttributes(true).Where(w => w is QueryStringAttribute).FirstOrDefault() as QueryStringAttribute;
                if (attr == null)
                    continue;

                var query = new QueryStringClass();
                query.SetProperty(prop, this);
                query.Name = attr.Name;
                queryString.Add(query);
            }
        }

        public Uri Uri => new Uri(urlAttribute.Uri, QueryString);

        public virtual string QueryString
        {
            get
            {
                if (queryString.Count == 0)
                    return string.Empty;

                string query = string.Empty;
                // Entries with null or empty values are dropped. For example, Name "loc" with
                // value "A 1" encodes to "loc=A+1", and the final Replace turns it into
                // "loc=A%201".
                string[] strings = queryString.Where(w => !string.IsNullOrEmpty(w.PropertyValue)).Select(s => WebUtility.UrlEncode(s.Name) + "=" + WebUtility.UrlEncode(s.PropertyValue)).ToArray();

                if (strings != null && strings.Any())
                    query = "?" + string.Join("&", strings);

                // HACK:  Xamarin UWP has automatically encoded this + in to a %2B is the data itself has spaces.
                return query?.Replace("+", "%20") ?? "";
            }
        }

        public static Task<TClass> CreateViewModel<TClass> () where TClass : new ()
        {
            var completion = new TaskCompletionSource<TClass> ();
            // The lambda returns a Task, which Task.Run unwraps, so the caller's task yields the
            // new instance or faults with the constructor's exception.
            return Task<TClass>.Run (() => {
                TClass viewModel = default(TClass);
                try
                {
                    viewModel = new TClass ();
                    completion.SetResult (viewModel);
                }
                catch (Exception ex)
                {
                    completion.SetException (ex);
                }
                return completion.Task;
            });
        }

        public void RunSynchronoslyInBackground(Action @delegate)
        {
            var transaction = new TaskCompletionSource<bool>();
            // The continuation runs whether or not the action throws, so an exception from the
            // action never reaches this caller.
            Task.Run(@delegate).ContinueWith(result => transaction.SetResult(true)); // Delegate.BeginInvoke is not supported on .NET
            transaction.Task.Wait();
        }
    }
}
