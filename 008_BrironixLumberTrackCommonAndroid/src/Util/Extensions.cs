/*
 * Conversion helpers for data tables and resource dictionaries.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Android.Data;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Android.Util
{
    public static class Extensions
    {
        /// <summary>
        /// Builds one anonymous object per row: setKey comes from the Prefix column, and Code, Val
        /// and Sequence are copied as strings. The loop runs on a pool thread, but the caller
        /// blocks on Result until it finishes.
        /// </summary>
        public static ObservableCollection<object> GetCodesMasterObservable(this DataTable dataTable)
        {
            return Task.Run(() =>
            {
                ObservableCollection<object> collection = new ObservableCollection<object>();

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    collection.Add(new { setKey = dataRow["Prefix"].ToString(), Code = dataRow["Code"].ToString(), Val = dataRow["Val"].ToString(), Sequence = dataRow["Sequence"].ToString() });
                }

                return collection;
            }).Result;
        }

        /// <summary>
        /// Resolves a key indirectly: the value stored under key names a second key, and that
        /// second key's value is returned. It reads Application.Current.Resources, not the resource
        /// argument.
        /// </summary>
        public static string GetValueFromCustomKey(this ResourceDictionary resource, string key)
        {
            var valDictionaryKey = Application.Current.Resources[key].ToString();
            return Application.Current.Resources[valDictionaryKey].ToString();           
        }
    }
}
