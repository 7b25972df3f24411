using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Picking;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.LocalServices
{
    /// <summary>
    /// The batch tag categories kept in the local TagCategories table of LumberTrackPicking.db.
    /// </summary>
    public class WIPTransLocalService
    {
        public static WIPTransLocalService Instance { get; } = new WIPTransLocalService();

        ILocalBase LocalDB => DependencyService.Get<ILocalBase>();

        public Task<IEnumerable<TagCategories>> GetAllBatchTagCategories() =>
            LocalDB.ExecuteQueryAsync<TagCategories>(App.LOCAL_DATABASE_NAME, "SELECT * FROM TagCategories");

        public Task<int> DropBackTagCategories() => Task.Run(() => LocalDB.DeleteAll<TagCategories>(App.LOCAL_DATABASE_NAME));

        public Task<int> DeleteFromBatchTagCategories(string tagNum) =>
            Task.Run(() => LocalDB.ExecuteSQL(App.LOCAL_DATABASE_NAME, "DELETE FROM TagCategories WHERE TagNum = ?", tagNum));

        // Marks the rows at the given status (every row for none or "ALL") as sent; returns how many.
        public Task<int> UpdateBatchTagCategoriesStatus(string status) =>
            Task.Run(() => LocalDB.ExecuteSQL(App.LOCAL_DATABASE_NAME, "UPDATE TagCategories SET Status = 'S' WHERE ? IN ('', 'ALL') OR Status = ?", status ?? "", status));
    }
}
