/*
 * Keeps delivery data in a local SQLite database through an ILocalBase service taken from the
 * Xamarin.Forms DependencyService. The data covers order statuses, confirmation images and their
 * separately stored image bytes, order locations, notes, branches, and a mobile journey with its
 * lines, products, stops, transactions and journey notes. Most methods build SQL text and run it
 * on a pool thread through Task.Run, against the database name read from the running DeliveryApp
 * when the instance is built. SaveJourney writes a journey through SaveNew, which replaces rows by
 * primary key, and GetJourney rebuilds the first stored header with its children, images and
 * notes. Image rows point at DeliveryImage rows by DeliveryImageId, and CleanDeliveryImages
 * removes DeliveryImage rows that no image row refers to.
 */
#region

using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices.Interfaces;
using SQLite.Net.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

#endregion

namespace Brironix.VelroDex.Delivery.Data
{
    /// <summary>
    /// SqlliteLocal Service Agent
    /// </summary>
    public class VelroDexDeliveryLocalDB : IConfirmationDataManager, IJourneyService
    {
        public event EventHandler<MobileJourneyHeader> MobileJourneySourced;

        /// <summary>
        /// The database.
        /// </summary>
        private string database;
        /// <summary>
        /// Platform SQLite access shared by every method here. SaveNew also uses it as the lock
        /// object around its insert transaction.
        /// </summary>
        private ILocalBase localDB;
        /// <summary>
        /// Turns a document type name such as "Order" into the numeric DocumentType stored on
        /// ConfirmationImage rows. The orders-without-images queries compare against it.
        /// </summary>
        private IDocumentType documentTypeDepSvcImpl;

        /// <summary>
        /// Initializes a new instance of the <see cref="VelroDexDeliveryLocalDB" /> class.
        /// </summary>
        public VelroDexDeliveryLocalDB()
        {
            // The name is read once here. SaveNew and GetUnsentImagesAsync read
            // DeliveryApp.Instance.LocalDatabaseName on each call instead, so a later change to
            // that name only reaches those two.
            database = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>().LocalDatabaseName;
            // Both services are resolved once. DependencyService.Get returns null when no
            // implementation is registered, and the first database call would then fail.
            localDB = DependencyService.Get<ILocalBase>();
            documentTypeDepSvcImpl = DependencyService.Get<IDocumentType>();
            MobileJourneySourced += OnMobileJourneySourced; 
        }

        private void OnMobileJourneySourced(object sender, MobileJourneyHeader e)
        {

        }

        /// <summary>
        /// Inserts or updates the status for orderStatus.OrderNumber and returns the row count from
        /// Insert or Update. It works against the passed database, not the field.
        /// </summary>
        internal Task<int> SetOrderStatus(string database, OrderStatus orderStatus)
        {
            return Task.Run(() =>
            {
                // GetOrderStatus blocks on its query result, which only holds up this pool thread,
                // not the caller.
                OrderStatus match = GetOrderStatus(database, orderStatus.OrderNumber);

                if (match == null)
                {
                    return localDB.Insert(database, orderStatus);
                }
                else
                {
                    // An existing row is merged rather than overwritten; UpdateOrderStatus fills
                    // gaps in the new status from the stored one.
                    return UpdateOrderStatus(database, orderStatus, match);
                }
            });
        }

        /// <summary>
        /// Counts rows for the order number in the field's database and reports true for one or
        /// more. The number is placed into the SQL as text.
        /// </summary>
        private Task<bool> ExistsOrderStatus(OrderStatus orderStatus)
        {
            return Task.Run(() =>
            {
                string sqlCount = "SELECT COUNT(1) FROM " + typeof(OrderStatus).Name + " WHERE OrderNumber=" + orderStatus.OrderNumber;
                int count = localDB.ExecuteScalar<int>(database, sqlCount);

                return (count > 0);
            });
        }
        /// <summary>
        /// Compiles x =&gt; x.Key from the given parameter and property expressions and projects
        /// every item through it. The values are boxed to object so string and int keys take one
        /// path. A null collection yields null, and the lambda is compiled again on every call.
        /// </summary>
        private IEnumerable<object> GetLambda<TType, TStruct>(IEnumerable<TType> collection, Expression propertyExpression, ParameterExpression parameterExpression)
        {
            var values = collection?
                .Select(Expression.Lambda<Func<TType, TStruct>>(propertyExpression, parameterExpression).Compile());
             return values?.Cast<object>();
        }

        /// <summary>
        /// Writes the header, then lines, products, raw stops and all stop transactions. Each
        /// SaveNew call opens its own connection and transaction, so every table is committed
        /// separately. The returned flag only reflects whether the header insert wrote a row.
        /// </summary>
        internal Task<bool> SaveJourney(MobileJourneyHeader journey)
        {
            return Task.Run(() =>
            {
                bool mHResult = SaveNew(new List<MobileJourneyHeader>() { journey }) > 0;

                SaveNew(journey.JourneyDetails);

                // Runs after the lines are saved and before products and stops, so any values it
                // sets on those objects are included in the rows written next.
                journey.GenerateProductsIdentifer();

                SaveNew(journey.JourneyDropProducts);

                // The stops are stored from RawStops; JourneyStops is only walked to collect the
                // transactions below.
                SaveNew(journey.RawStops);

                List<MobileJourneyStopTransaction> journeyStopTransactions = new List<MobileJourneyStopTransaction>();

                // Collecting every stop's transactions into one list gives SaveNew a single delete
                // pass and a single insert transaction for the table.
                journey.JourneyStops.ForEach(s =>
                {
                    journeyStopTransactions.AddRange(s.Transactions);
                });

                SaveNew(journeyStopTransactions);
                // Save Journey Stop Transactions
                return mHResult;
            });
        }

        /// <summary>
        /// Loads the whole journey and picks the Skipped or Pending stop with the lowest
        /// DisplayStopNumber. For example, stops 1 Completed, 2 Skipped and 3 Pending give stop 2,
        /// so skipped stops are offered again ahead of later pending ones. Returns null when no
        /// journey is stored.
        /// </summary>
        internal Task<MobileJourneyStop> GetNextAvailableJourneyStop()
        {
            return Task.Run(async () =>
            {
                MobileJourneyStop mobileJourneyStop = null;
                MobileJourneyHeader journey = await GetJourney();
                
                if (journey != null)
                {                    
                    IEnumerable<MobileJourneyStop> stopsAvailable = journey.JourneyStops.Where(s =>
                        s.Status == JourneyStopStatus.Skipped || s.Status == JourneyStopStatus.Pending
                         );
                    mobileJourneyStop = stopsAvailable?.OrderBy(s => s.DisplayStopNumber).FirstOrDefault();
                    // If we couldn't find store in journey try to find any Return to Branch stop as last option
                    if (mobileJourneyStop == null)
                    {
                        // Reached when every stop is in another status or the journey has no
                        // stops.
                        mobileJourneyStop = journey.GetReturnToBranchStop();
                    }
                }
                return mobileJourneyStop;
            });
        }

        /// <summary>
        /// Rebuilds the stored journey from its tables. The header query has LIMIT 1 without ORDER
        /// BY, so when several headers exist the one returned is whichever SQLite yields first.
        /// Children are matched by the header's JourneyID.
        /// </summary>
        internal Task<MobileJourneyHeader> GetJourney()
        {
            return Task.Run(async () =>
            {
                // Stays null and is returned when the header table is empty.
                MobileJourneyHeader mobileJourneyHeader = null;
                MobileJourneyHeader journeyHeader = (await localDB.ExecuteQueryAsync<MobileJourneyHeader>(database, "SELECT * FROM MobileJourneyHeader LIMIT 1")).FirstOrDefault();
                if (journeyHeader != null)
                {
                    // Branches are loaded before the stops are formatted, so the header carries
                    // them while FormatJourneyStops runs.
                    journeyHeader.AvailableBranches = await GetBranches();                   
                    journeyHeader.JourneyDetails = await localDB.ExecuteQueryAsync<MobileJourneyLine>(database, "SELECT * FROM " + typeof(MobileJourneyLine).Name + " WHERE JourneyID=" + journeyHeader.JourneyID);
                   journeyHeader.JourneyDropProducts = await localDB.ExecuteQueryAsync<MobileJourneyProduct>(database, "SELECT * FROM " + typeof(MobileJourneyProduct).Name + " WHERE JourneyID=" + journeyHeader.JourneyID);
                   journeyHeader.RawStops = await localDB.ExecuteQueryAsync<MobileJourneyStop>(database, "SELECT * FROM " + typeof(MobileJourneyStop).Name + " WHERE JourneyID=" + journeyHeader.JourneyID);

                    journeyHeader.ExtermalDocumentName = DeliveryApp.Instance.ExternalDocumentName;
                    // Runs after all child lists and the document name are set. The loop then adds
                    // images, stop notes, transaction notes and stored enabled flags to each stop
                    // in JourneyStops.
                    journeyHeader.FormatJourneyStops();
                    foreach (var stop in journeyHeader.JourneyStops)
                    {
                        await LoadStopExtras(stop);
                        await LoadTransactionExtras(stop.Transactions);
                    }
                    return journeyHeader;

                }
                return mobileJourneyHeader;
            });
        }
        /// <summary>
        /// Collects the DocumentNumber of every transaction on the stop and loads the
        /// ConfirmationImage rows whose OrderNumber is in that list, adding them to
        /// ImagesFromLibrary. It then adds the stop's non-transaction notes.
        /// </summary>
        private async Task LoadStopExtras(MobileJourneyStop stop)
        {
            var orderNumbers = stop.Transactions.Select(s => s.DocumentNumber).ToList();
            // Load imageLibrary
            var orderImages = await GetFromOrders<ConfirmationImage>(orderNumbers);
            // GetFromOrders hands back whatever the query returned, so a null result simply adds
            // no images.
            if (orderImages != null)
            {
                orderImages.ForEach(f => stop.ImagesFromLibrary.Add(f));
            }

            // Load Notes
            string sqlNotes = "SELECT * FROM " + typeof(MobileJourneyNote).Name + " WHERE JourneyID=" + stop.JourneyID;
            // IsTransactionNote=0 keeps notes that belong to a document out of the stop's own
            // list; LoadTransactionExtras picks those up instead.
            sqlNotes += " AND JourneyStopId=" + stop.JourneyStopID + " AND IsTransactionNote=0 ";

            var journeyNotes = await localDB.ExecuteQueryAsync<MobileJourneyNote>(database, sqlNotes);
            if (journeyNotes != null)
            {
                journeyNotes.ForEach(n =>
                {
                    // Skips a note whose text exactly matches, case included, one already on the
                    // stop. Two rows both saying "Leave at rear" end up as one note.
                    if (!stop.NotesFromJourney.Where(w => w.NoteText.Equals(n.NoteText)).Any())
                    {
                        stop.NotesFromJourney.Add(n);
                    }
                }
                );
            }
        }
        /// <summary>
        /// Makes two queries per transaction. The first attaches the journey's transaction notes
        /// for its document, and the second rereads the stored transaction row to restore its
        /// IsEnabled flag.
        /// </summary>
        private async Task LoadTransactionExtras(IEnumerable<MobileJourneyStopTransaction> transactions)
        {
            foreach (var transaction in transactions)
            {
                string sqlNotes = "SELECT * FROM " + typeof(MobileJourneyNote).Name + " ";
                sqlNotes += " WHERE JourneyID=" + transaction.JourneyID + " ";
                sqlNotes += " AND IsTransactionNote=1 ";

                var noteParameters = new List<KeyValuePair<string, object>>();
                // With a null DocumentNumber the document filter is left out, so every transaction
                // note of the journey is attached to that transaction.
                if (transaction.DocumentNumber != null)
                {
                    sqlNotes += " AND DocumentID=@param1 ";
                    noteParameters.Add(new KeyValuePair<string, object>("@param1", transaction.DocumentNumber));
                }

                var journeyNotes = await localDB.ExecuteQueryAsync<MobileJourneyNote>(database, sqlNotes, noteParameters.ToArray());
                if (journeyNotes != null)
                {
                    journeyNotes.ForEach(n =>
                    {
                        transaction.TransactionMobileNotes.Add(n);
                    }
                    );
                }

                string transactionSql = "SELECT * FROM MobileJourneyStopTransaction WHERE PrimaryKey=@param1 ";

                var found = await localDB.ExecuteQueryAsync<MobileJourneyStopTransaction>(database, transactionSql, new KeyValuePair<string, object>("@param1", transaction.PrimaryKey));
                // Replaces the in-memory flag with the stored one that UpdateTransactionStatus
                // writes. When no row matches, or the row has no flag, the transaction counts as
                // enabled.
                transaction.IsEnabled = found?.FirstOrDefault()?.IsEnabled ?? true;
            }
        }

        /// <summary>
        /// True when at least one MobileJourneyHeader row exists in the field's database.
        /// </summary>
        internal Task<bool> HasJourneys()
        {
            return Task.Run(() =>
            {
                string sqlCount = "SELECT COUNT(1) FROM " + typeof(MobileJourneyHeader).Name + "";
                int count = localDB.ExecuteScalar<int>(database, sqlCount);
                return (count > 0);
            });
        }
        /// <summary>
        /// Clears every journey child table before the header table. Only the header delete decides
        /// the result, so it is false when there was no header to remove. Confirmation images are
        /// left alone; DeleteImagesFromJourney handles those.
        /// </summary>
        internal Task<bool> DeleteJourney()
        {
            return Task.Run(() =>
            {
                localDB.ExecuteScalar<int>(database, "DELETE FROM MobileJourneyNote");
                localDB.ExecuteScalar<int>(database, "DELETE FROM MobileJourneyStop");
                localDB.ExecuteScalar<int>(database, "DELETE FROM MobileJourneyProduct");
                localDB.ExecuteScalar<int>(database, "DELETE FROM MobileJourneyStopTransaction");
                localDB.ExecuteScalar<int>(database, "DELETE FROM MobileJourneyLine");

                // ExecuteSQL returns the number of header rows removed, so any positive count
                // reports success.
                return localDB.ExecuteSQL(database, "DELETE FROM MobileJourneyHeader")>0;
            });
        }
        /// <summary>
        /// Deletes the images from journey transactions.
        /// </summary>
        /// <param name="mobileJourneyHeader"></param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        internal Task<bool> DeleteImagesFromJourneyTransaction(MobileJourneyHeader mobileJourneyHeader)
        {
            // For each stop, deletes its camera, library and signature images one at a time.
            // Passing true limits each delete to rows flagged ActiveInJourney=1, and each delete
            // also runs CleanDeliveryImages. Returns true once all deletes finish.
            return Task.Run(() =>
            {
                mobileJourneyHeader.JourneyStops?.ForEach(s =>
                {
                    s.ImagesFromCamera?.ForEach(i => DeleteImageAsync(i.OrderNumber, i.ImageNumber, i.DocumentType, true).Wait());
                });
                mobileJourneyHeader.JourneyStops?.ForEach(s =>
                {
                    s.ImagesFromLibrary?.ForEach(i => DeleteImageAsync(i.OrderNumber, i.ImageNumber, i.DocumentType, true).Wait());
                });
                mobileJourneyHeader.JourneyStops?.ForEach(s =>
                {
                    s.ImagesFromSignature?.ForEach(i => DeleteImageAsync(i.OrderNumber, i.ImageNumber, i.DocumentType, true).Wait());
                });
                return true;
            });
        }

        internal Task<bool> DeleteImagesFromJourney()
        {
            return Task.Run(() =>
            {
                // Drops active journey images that had no error. Active images with an error
                // survive this step.
                localDB.ExecuteScalar<int>(database, "DELETE FROM ConfirmationImage Where ActiveInJourney=1 and HasJourneyError=0");
                // Runs after the delete, so the errored images that survived become inactive and
                // show up in GetAllImagesNotInJourneys. In the other order the flag would be
                // cleared first and the delete would match nothing.
                localDB.ExecuteScalar<int>(database, "UPDATE ConfirmationImage SET ActiveInJourney=0");
                // Removes the DeliveryImage bytes of the images deleted above.
                CleanDeliveryImages();
                return true;
            });
        }
        /// <summary>
        /// Saves the new.
        /// </summary>
        /// <typeparam name="TType">The type of the t type.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>System.Int32.</returns>
        private int SaveNew<TType>(IEnumerable<TType> collection, IDisposable connection = null) where TType : class, new()
        {
            // A null collection writes nothing and returns 0. An empty collection runs no deletes
            // and inserts nothing.
            if (collection == null)
            {
                return 0;
            }

            // Any connection passed in is replaced by a new one, which is disposed when the method
            // ends.
            using (connection = localDB.CreateConnection())
            {
                // TType must have a property marked with the PrimaryKey attribute; its name and
                // type drive the deletes below.
                var primaryKey = typeof(TType).GetProperties().Where(w => w.GetCustomAttributes(false)?.Where(a => a is PrimaryKeyAttribute)?.Any() ?? false).Select(s => s).FirstOrDefault();

                var parameterExpression = System.Linq.Expressions.Expression.Parameter(typeof(TType));
                var propertyExpression = System.Linq.Expressions.Expression.Property(parameterExpression, primaryKey.Name);
                // String keys are read as strings and every other key type as int.
                var primaryKeyValues = (primaryKey.PropertyType == typeof(string) ? this.GetLambda<TType, string>(collection, propertyExpression, parameterExpression) : this.GetLambda<TType, int>(collection, propertyExpression, parameterExpression))?.ToList();

                // Builds one equality clause per key. String values are quoted with embedded
                // quotes doubled, so key A'1 becomes Key='A''1', while an int key 7 becomes Key=7.
                var whereInClause = primaryKeyValues?.Select(s => primaryKey.Name + "=" + (primaryKey.PropertyType == typeof(string) ? "'" + s?.ToString()?.Replace("'", "''") + "'" : s?.ToString()));
                whereInClause = whereInClause ?? new List<string>();

                foreach (var clause in whereInClause)
                {
                    // Existing rows with the same keys are deleted one statement at a time before
                    // the insert, which makes saving a journey again replace its rows instead of
                    // duplicating them.
                    var sql = "DELETE FROM " + typeof(TType).Name + " WHERE " + clause + " ";
                    localDB.ExecuteScalar<int, IDisposable>(connection, DeliveryApp.Instance.LocalDatabaseName, sql);
                }

                IEnumerable<TType> tableCollection = new List<TType>(collection);

                // The insert transaction runs under a lock on the shared localDB object, so two
                // SaveNew calls cannot interleave their transactions on this instance. The deletes
                // above run outside both the lock and the transaction.
                lock (localDB)
                {
                    if (tableCollection == null)
                    {
                        return 0;
                    }

                    localDB.BeginTransaction(connection);
                    // Returns the number of rows inserted.
                    var numberOfRows = localDB.InsertAll(connection, tableCollection);
                    localDB.Commit(connection);
                    return numberOfRows;
                }
            }
        }

        internal Task<OrderStatus> GetOrderStatus(int orderNumber)
        {
            return Task.Run(() =>
            {
                // Runs the blocking lookup on a pool thread against the field's database.
                return GetOrderStatus(database, orderNumber);
            });
        }

        /// <summary>
        /// Gets the order status.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="orderNumber">The order number.</param>
        /// <returns>OrderStatus.</returns>
        internal OrderStatus GetOrderStatus(string database, int orderNumber)
        {
            // Looks the order up with a bound parameter and returns the first row, or null when
            // none exists. It blocks on Result, so calling it on the UI thread stalls that thread
            // until the query ends.
            OrderStatus orderStatus = new OrderStatus();
            List<OrderStatus> orders = new List<OrderStatus>();

            string sql = "SELECT * FROM " + typeof(OrderStatus).Name +
                " WHERE OrderNumber = @param1" +
                " ORDER BY OrderNumber";
            orders = localDB.ExecuteQueryAsync<OrderStatus>(database, sql, new KeyValuePair<string, object>("@param1", orderNumber)).Result.ToList();

            if (orders.Count > 0)
            {
                orderStatus = orders[0];
            }
            else
            {
                orderStatus = null;
            }

            return orderStatus;
        }

        /// <summary>
        /// Fills gaps in the new status from the stored row before updating. For example, a new
        /// MarkAsDelivered of null with a stored value of true saves true, and a new MobileNoteID
        /// of 0 with a stored 12 saves 12. Explicit values, false included, replace the stored
        /// ones.
        /// </summary>
        private int UpdateOrderStatus(string database, OrderStatus newOrderStatus, OrderStatus oldOrderStatus)
        {
            if (newOrderStatus.MarkAsDelivered == null)
            {
                newOrderStatus.MarkAsDelivered = oldOrderStatus.MarkAsDelivered;
            }

            if (newOrderStatus.MarkAsPodReturned == null)
            {
                newOrderStatus.MarkAsPodReturned = oldOrderStatus.MarkAsPodReturned;
            }

            if (newOrderStatus.MobileNoteID == 0)
            {
                newOrderStatus.MobileNoteID = oldOrderStatus.MobileNoteID;
            }

            return localDB.Update(database, newOrderStatus);
        }

        /// <summary>
        /// Gets the branches.
        /// </summary>
        /// <returns>Task&lt;IEnumerable&lt;Branch&gt;&gt;.</returns>
        internal Task<IEnumerable<Branch>> GetBranches()
        {
            // Loads all branches and all addresses, then attaches to each branch the first address
            // with the same BranchID. A branch with no address gets null.
            return Task.Run(async () =>
            {
                var branches = await localDB.ExecuteQueryAsync<Branch>(database, "SELECT * FROM " + typeof(Branch).Name + " ");
                IEnumerable<BranchAddress> branchAddresses = await localDB.ExecuteQueryAsync<BranchAddress>(database, "SELECT * FROM " + typeof(BranchAddress).Name + " ");
                //Set branches address
                foreach (Branch branch in branches)
                {
                    branch.BranchAddress = branchAddresses?.Where(b => b.BranchID == branch.BranchID).FirstOrDefault();
                }

                return branches;
            });
        }

        internal void DeleteOrderStatus(string database, OrderStatus orderStatus)
        {
            // A null status is ignored; otherwise every row with its order number is removed.
            if (orderStatus != null)
            {
                string sql = string.Format("DELETE FROM {0} WHERE OrderNumber = {1}", "OrderStatus", orderStatus.OrderNumber);
                localDB.ExecuteSQL(database, sql);
            }
        }

        internal void DeleteOrderStatus(string database, int orderNumber)
        {
            string sql = string.Format("DELETE FROM {0} WHERE OrderNumber = {1}", "OrderStatus", orderNumber);
            localDB.ExecuteSQL(database, sql);
        }

        internal async Task<IList<OrderStatus>> GetAllOrders(string database)
        {
            // Returns every order status from the given database, sorted by order number.
            string sql = "SELECT * FROM " + typeof(OrderStatus).Name + " ORDER BY OrderNumber";

            return (await localDB.ExecuteQueryAsync<OrderStatus>(database, sql)).ToList();
        }

        internal async Task<IList<MobileJourneyStop>> GetAllJourneyStops(string database)
        {
            string sql = "SELECT * FROM " + typeof(MobileJourneyStop).Name + "";

            return (await localDB.ExecuteQueryAsync<MobileJourneyStop>(database, sql)).ToList();
        }

        internal async Task<IList<MobileJourneyStop>> GetUnsentJourneyStops(string database)
        {
            // Stops still flagged Send=0; MarkStopAsSent sets the flag to 1 and so removes a stop
            // from this list.
            string sql = "SELECT * FROM " + typeof(MobileJourneyStop).Name + " WHERE Send=0";

            return (await localDB.ExecuteQueryAsync<MobileJourneyStop>(database, sql)).ToList();
        }

        internal List<OrderStatus> GetAllOrdersWithoutImages(string database)
        {
            // Returns the orders from the given database that have no image of the "Order"
            // document type. The images come from the field's database, limited to those with
            // JourneyCompleted=0. For example, orders 10 and 11 with one Order image for 10 return
            // only 11. An image for 11 under another document type does not count.
            List<OrderStatus> unsentList = new List<OrderStatus>();
            List<OrderStatus> orders = new List<OrderStatus>();
            List<ConfirmationImage> images = new List<ConfirmationImage>();

            // Get Orders
            orders = GetAllOrders(database).Result.ToList();
            // Get all images
            images = GetAllImages();
            // Set list of orders with Images
            bool hasImage = false;
            foreach (var order in orders)
            {
                hasImage = false;
                // Compares each order with each image and stops at the first match. The work grows
                // with orders times images, and the document type lookup runs on every comparison.
                foreach (var image in images)
                {
                    if (image.OrderNumber == order.OrderNumber && image.DocumentType == documentTypeDepSvcImpl.DocumentTypeEnum("Order"))
                    {
                        hasImage = true;
                        break;
                    }
                }

                if (!hasImage)
                {
                    unsentList.Add(order);
                }
            }

            return unsentList;
        }

        /// <summary>
        /// Returns all the orders that do not have associated images for the Journeys
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        internal List<OrderStatus> GetAllOrdersWithoutImagesJourneys(string database)
        {
            List<OrderStatus> unsentList = new List<OrderStatus>();
            List<OrderStatus> orders = new List<OrderStatus>();
            List<ConfirmationImage> images = new List<ConfirmationImage>();

            // Get Orders
            orders = GetAllOrders(database).Result?.Where(w=>w.IsJourneyActive==true)?.ToList();

            // Get all images
            images = GetAllImages()?.Where(w=>w.ActiveInJourney==true)?.ToList();

            // Set list of orders with Images
            bool hasImage = false;
            foreach (var order in orders)
            {
                hasImage = false;
                foreach (var image in images)
                {
                    if (image.OrderNumber == order.OrderNumber && image.DocumentType == documentTypeDepSvcImpl.DocumentTypeEnum("Order"))
                    {
                        hasImage = true;
                        break;
                    }
                }

                if (!hasImage)
                {
                    unsentList.Add(order);
                }
            }

            return unsentList;
        }

        internal void DeleteOrderStatuses(string database)
        {
            // Removes all order statuses from the given database.
            string sql = "DELETE FROM " + typeof(OrderStatus).Name;
            localDB.ExecuteSQL(database, sql);
        }

        internal void AddConfirmationImage(string database, ConfirmationImage image)
        {
            int imageNumber = 0;

            // An image already stored under the same order, number and type is removed first, and
            // that removal also runs CleanDeliveryImages.
            if (GetConfirmationImage(database, image.OrderNumber, image.ImageNumber, image.DocumentType) != null)
            {
                DeleteImage(database, image.OrderNumber, image.ImageNumber, image.DocumentType);
            }

            // The stored number is always MAX+1 for the order and type, so the passed ImageNumber
            // only chooses what to replace. With images 1 and 2 stored, adding number 2 deletes it
            // and saves the new one as 2. Adding number 5 deletes nothing and saves it as 3.
            imageNumber = GetNextAvailableImageNumber(database, image.OrderNumber, image.DocumentType);
            image.ImageNumber = imageNumber;

            localDB.Insert(database, image);
        }

        internal List<ConfirmationImage> GetAllImagesNotInJourneys(string database)
        {
            List<ConfirmationImage> images = new List<ConfirmationImage>();

            // Images outside any journey, plus journey images flagged with an error, sorted by
            // order and key.
            string sql = "SELECT * FROM " + typeof(ConfirmationImage).Name + " " +
            "WHERE ActiveInJourney = 0 OR (ActiveInJourney=1 AND HasJourneyError=1) " +
            "ORDER BY OrderNumber, Key";

            return localDB.ExecuteQuery<ConfirmationImage>(database, sql).ToList();
        }

        internal List<ConfirmationImage> GetAllImages()
        {
            // Images whose journey is not completed, read from the field's database.
            return localDB.ExecuteQuery<ConfirmationImage>(database, "SELECT * FROM " + typeof(ConfirmationImage).Name + " WHERE JourneyCompleted=0 ORDER BY OrderNumber, Key").ToList();
        }

        internal byte[] GetDeliveryImageData(int idDeliveryImage)
        {
            // Reads the bytes stored under a DeliveryImageId. First throws when the id has no row.
            return localDB.ExecuteQuery<DeliveryImage>(database, $"SELECT * FROM { typeof(DeliveryImage).Name } WHERE DeliveryImageId={idDeliveryImage}").First().ImageData;
        }

        internal Task<List<ConfirmationImage>> GetUnsentImagesAsync()
        {
            return Task.Run(() =>
            {
                // Reads the database name from DeliveryApp.Instance at call time rather than from
                // the field.
                return GetAllImagesNotInJourneys(DeliveryApp.Instance.LocalDatabaseName);
            });
        }

        internal Task<IEnumerable<TTable>> GetFromOrders<TTable>(IEnumerable<string> orderNumbers) where TTable : class, new()
        {
            return Task.Run(() =>
            {
                // Quotes every number as a text literal with embedded quotes doubled and joins
                // them with commas. For example, "10" and "O'1" give IN ('10','O''1'), and a null
                // entry becomes ''. TTable must have an OrderNumber column.
                string strNumbers = string.Join(",", orderNumbers.Select(n => "'" + n?.Replace("'", "''") + "'"));
                string sql = "SELECT * FROM " + typeof(TTable).Name + " WHERE OrderNumber IN (" + strNumbers + ")";

                return localDB.ExecuteQuery<TTable>(database, sql);

            });
        }

   

        internal ConfirmationImage GetConfirmationImage(string database, int orderNumber, int imageNumber, int documentType)
        {
            // Exact match on order, image number and document type; the first row wins.
            string sql = "SELECT * FROM " + typeof(ConfirmationImage).Name +
            " WHERE orderNumber = " + orderNumber +
            " AND ImageNumber = " + imageNumber +
            " AND DocumentType = " + documentType +
            " ORDER BY ImageNumber";

            List<ConfirmationImage> confirmationImages = localDB.ExecuteQuery<ConfirmationImage>(database, sql).ToList();
            if (confirmationImages.Any())
            {
                ConfirmationImage image = confirmationImages.First();
                // Bytes kept in DeliveryImage are copied into ImageData, so the returned image
                // carries its picture.
                if (image.DeliveryImageId > 0)
                {
                    image.ImageData = GetDeliveryImageData(image.DeliveryImageId);
                }
                return image;
            }
            else
            {
                return null;
            }
        }

        internal void DeleteImage(string database, int orderNumber, int imageNumber, int documentType,bool includeActiveInJourney=false)
        {
            // With includeActiveInJourney false the active flag is not checked and matching rows
            // are deleted whatever their journey state. True restricts the delete to
            // journey-active rows.
            string sql = "DELETE FROM " + typeof(ConfirmationImage).Name + " WHERE DocumentType = " + documentType + " " +
            " AND OrderNumber=" + orderNumber +
            " AND ImageNumber=" + imageNumber +
            $" {(includeActiveInJourney ? " AND ActiveInJourney=1 " : string.Empty) }";
            localDB.ExecuteSQL(database, sql);
            // Looking for DeliveryImage entries to delete
            CleanDeliveryImages();
        }

        internal Task<int> DeleteImageAsync(int orderNumber, int imageNumber, int documentType, bool activeInJourney=false)
        {
            return Task.Run(() =>
            {
                // Unlike DeleteImage, the flag is always part of the filter: false deletes only
                // inactive rows. A call with false therefore leaves a row flagged
                // ActiveInJourney=1 in place.
                string sql = $"DELETE FROM ConfirmationImage WHERE DocumentType = {documentType} AND OrderNumber={orderNumber} AND ImageNumber={imageNumber} AND ActiveInJourney={(activeInJourney?"1":"0")}";
                var rowsAffected= localDB.ExecuteSQL(database, sql);
                // Looking for DeliveryImage entries to delete
                CleanDeliveryImages();
                return rowsAffected;            
            });
        }

        internal int GetNextAvailableImageNumber(string database, int orderNumber, int documentType)
        {
            // Returns MAX+1 for the order and type, so images 1 and 3 give 4 and gaps are not
            // reused. With no rows MAX is NULL, and the result then depends on how ExecuteScalar
            // converts it; a conversion to 0 gives 1.
            string sql = "SELECT MAX(ImageNumber) FROM " + typeof(ConfirmationImage).Name +
            " WHERE OrderNumber = " + orderNumber +
            " AND DocumentType = " + documentType;

            return localDB.ExecuteScalar<int>(database, sql) + 1;
        }

        internal void DeleteImages(string database, int orderNumber, int documentType)
        {
            // Removes the order's images of that type. CleanDeliveryImages is not called here, so
            // their DeliveryImage rows stay until the next clean.
            string sql = "DELETE FROM " + typeof(ConfirmationImage).Name +
            " WHERE OrderNumber = " + orderNumber +
            " AND  DocumentType = " + documentType;

            localDB.ExecuteSQL(database, sql);
        }

        internal int IndexImage(ConfirmationImage image)
        {
            // Moves the image bytes into a new DeliveryImage row whose id is MAX+1; a maximum of 7
            // gives 8. The image's ImageData is then cleared and it is pointed at the new id.
            string sqlGetNext = $"SELECT MAX({nameof(DeliveryImage.DeliveryImageId)}) FROM {typeof(DeliveryImage).Name}";
            int nextDeliveryImageIndex = localDB.ExecuteScalar<int>(database, sqlGetNext) + 1;
            DeliveryImage deliveryImage = new DeliveryImage()
            {
                DeliveryImageId = nextDeliveryImageIndex,
                ImageData = image.ImageData
            };
            // The new row has no referring ConfirmationImage until the caller saves the image, and
            // a CleanDeliveryImages call before that would remove it.
            localDB.Insert(database, deliveryImage);
            image.ImageData = null;
            image.DeliveryImageId = nextDeliveryImageIndex;
            return nextDeliveryImageIndex;
        }

        internal void CleanDeliveryImages()
        {
            // Deletes every DeliveryImage row whose id appears in no ConfirmationImage row. The
            // image delete methods call it right after removing image rows.
            localDB.ExecuteSQL(database, $"DELETE FROM {typeof(DeliveryImage).Name} WHERE {nameof(DeliveryImage.DeliveryImageId)} NOT IN (SELECT DISTINCT {nameof(DeliveryImage.DeliveryImageId)} FROM {typeof(ConfirmationImage).Name})");
        }

        internal void DeleteImage(string database, ConfirmationImage image)
        {
            if (image != null)
            {
                // Deletes by Key through a bound parameter, then removes any bytes that are no
                // longer referenced.
                string sql = "DELETE FROM " + typeof(ConfirmationImage).Name + " WHERE Key = ?";
                localDB.ExecuteSQL(database, sql, image.Key);
                CleanDeliveryImages();
            }
        }

        internal void DeleteImages(string database)
        {
            // Clears both image tables; DeliveryImage goes second, after nothing can refer to it.
            string sql = "DELETE FROM " + typeof(ConfirmationImage).Name;
            localDB.ExecuteSQL(database, sql);
            sql = "DELETE FROM " + typeof(DeliveryImage).Name;
            localDB.ExecuteSQL(database, sql);
 
        }

        internal ConfirmationImage UpdateConfirmationImageOrderNumber(string database, int newOrderNumber, int newDocumentType, int oldOrderNumber, int oldImageNumber, int oldDocumentType)
        {
            // Moves an image to another order and type. When no stored image is found, one is
            // built from the old identifiers so the move still saves a row.
            ConfirmationImage confirmationImage = GetConfirmationImage(database, oldOrderNumber, oldImageNumber, oldDocumentType) ?? new ConfirmationImage(oldOrderNumber, oldImageNumber, oldDocumentType);
            // The next number for the target order is taken before the old row is removed.
            int next = GetNextAvailableImageNumber(database, newOrderNumber, newDocumentType);

            // Deleting the row also runs CleanDeliveryImages, which drops its DeliveryImage row;
            // the bytes survive only in the loaded ImageData.
            DeleteImage(database, confirmationImage);
            if (confirmationImage.DeliveryImageId > 0)
            {
                // Stores those loaded bytes again under a new DeliveryImageId before the image is
                // saved under its new order.
                IndexImage(confirmationImage);
            }

            confirmationImage.OrderNumber = newOrderNumber;
            confirmationImage.ImageNumber = next;
            confirmationImage.DocumentType = newDocumentType;
            // AddConfirmationImage assigns the image number again from the new order's current
            // maximum.
            AddConfirmationImage(database, confirmationImage);

            return confirmationImage;
        }

        internal void AddOrderLocation(string database, OrderLocation orderLocation)
        {
            // Only one location may exist per order. A second add throws InvalidOperationException
            // and writes nothing.
            if (localDB.ExecuteScalar<int>(database, "SELECT count(1) FROM " + typeof(OrderLocation).Name + " WHERE OrderNumber = " + orderLocation.OrderNumber) > 0)
            {
                throw new InvalidOperationException("Location information already exists for this order.");
            }
            localDB.Insert(database, orderLocation);
        }

        internal async Task<int> UpdateOrderLocation(OrderLocation orderLocation)
        {
            return await Task.Run(() =>
            {
                // Writes the location through localDB.Update and returns its row count.
                return localDB.Update(database, orderLocation);
            });
        }

        internal List<OrderLocation> GetAllOrderLocations(string database)
        {
            string sql = "SELECT * FROM " + typeof(OrderLocation).Name + " ORDER BY OrderNumber";
            // Blocks on the query result; returns all locations sorted by order number.
            return localDB.ExecuteQueryAsync<OrderLocation>(database, sql).Result.ToList();
        }

        internal Task<int> UpdateDBStopNumbersRawStops(IEnumerable<MobileJourneyStop> rawStops)
        {
            return Task.Run(() =>
            {
                int count = 0;
                // Writes each stop's DBStopNumber by JourneyStopID and adds up the rows changed,
                // so three stops that are all found return 3.
                foreach (var stop in rawStops)
                {
                    string sqlUpdate = "UPDATE MobileJourneyStop " +
                        $" SET DBStopNumber  = {stop.DBStopNumber} " +
                        $" WHERE JourneyStopID  = {stop.JourneyStopID} ";
                    count += localDB.ExecuteSQL(database, sqlUpdate);
                }
                return count;
            });
        }
        internal Task<bool> UpdateDeliveryStatus(string database, int documentNumber, bool deliveryStatus)
        {
            return Task.Run(() =>
            {
                // Sets the delivered flag on an existing status. Otherwise it inserts a new status
                // built from the number and flag. True when a row was written.
                OrderStatus order = GetOrderStatus(database, documentNumber);
                if (order != null)
                {
                    order.MarkAsDelivered = deliveryStatus;
                    return localDB.Update(database, order) > 0;
                }
                else
                {
                    order = new OrderStatus(documentNumber, deliveryStatus, false);
                    return localDB.Insert(database, order) > 0;
                }
            });
        }
        internal Task<bool> UpdateIsJourneyActive(string database, int documentNumber, bool IsJourneyActive)
        {
            return Task.Run(() =>
            {
                // Only an existing status is changed; a missing one returns false and nothing is
                // inserted.
                OrderStatus order = GetOrderStatus(database, documentNumber);
                if (order != null)
                {
                    order.IsJourneyActive = IsJourneyActive;
                    return localDB.Update(database, order) > 0;
                }
                else
                {
                    return false;
                }
            });
        }
        internal Task<bool> DeleteDeliveryStatusNumber(string database, int documentNumber)
        {
            return Task.Run(() =>
            {
                // Delete OrderStatus (order) with OrderNo == funcNumber only if exists (order)
                string sql = "SELECT COUNT(1) FROM OrderStatus WHERE ORDERNUMBER = ?";
                // Returns false without deleting when no status exists for the number.
                if (localDB.ExecuteScalar<int>(database, sql, documentNumber) == 0)
                {
                    return false;
                }

                sql = string.Format("DELETE FROM {0} WHERE orderNumber  = {1} ", "OrderStatus", documentNumber);
                return localDB.ExecuteSQL(database, sql) > 0;
            });
        }

        internal Task<bool> IsOrderStatusAvaiable(string database, int documentNumber)
        {
            return Task.Run(() =>
            {
                var result = GetOrderStatus(database, documentNumber);
                return result != null;
            });
        }


        internal Task<bool> UpdateOrderNumberAtConfImage(string database, int oldOrderNumber, int newOrderNumber, int docType, int imageNumber, int mobileNoteId)
        {
            return Task.Run(() =>
            {
                // searching if the key is already in use for the new doc number.
                string updCmd = string.Empty;
                // Image keys take the form type-order-number, so type 1, order 20, image 2 gives
                // "1-20-2".
                string key = docType.ToString() + "-" + newOrderNumber.ToString() + "-" + imageNumber.ToString();

                // When the target key is already taken, the image moves to the next free number of
                // the new order instead. With images 1 to 3 under order 20 it becomes "1-20-4".
                if (localDB.ExecuteScalar<int>(database, $" SELECT COUNT(1) FROM ConfirmationImage Where Key = '{key}' ") > 0)
                {
                    int newImageNumber = GetNextAvailableImageNumber(database, newOrderNumber, docType);
                    string newKey = docType.ToString() + "-" + newOrderNumber.ToString() + "-" + newImageNumber.ToString();
                    updCmd = "UPDATE ConfirmationImage " +
                                $"   SET orderNumber  = {newOrderNumber}," +
                                $"       imageNumber  = {newImageNumber}," +
                                $"       MobileNoteID = {mobileNoteId}," +
                                $"       Key = '{newKey}'" +
                                $" WHERE orderNumber  = {oldOrderNumber} " +
                                $"   AND documentType = {docType} " +
                                $"   AND imageNumber  = {imageNumber} ";
                }
                else
                {
                    // The free-key case keeps the image number and only rewrites order, note id
                    // and key. Both branches return true when a row matched the old order, type
                    // and number.
                    updCmd = "UPDATE ConfirmationImage " +
                                $"   SET orderNumber  = {newOrderNumber}," +
                                $"       MobileNoteID = {mobileNoteId}," +
                                $"       Key = '{key}'" +
                                $" WHERE orderNumber  = {oldOrderNumber} " +
                                $"   AND documentType = {docType} " +
                                $"   AND imageNumber  = {imageNumber} ";
                }

                return localDB.ExecuteSQL(database, updCmd) > 0;
            });
        }

        internal Task<bool> UpdateOrderNumberAtOrderStatus(string database, int oldOrderNumber, int newOrderNumber, int docType)
        {
            return Task.Run(() =>
            {
                bool resultMerge = true;
                // searching if the key is already in use for the new order number.
                if (localDB.ExecuteScalar<int>(database, "SELECT COUNT(1) FROM OrderStatus WHERE ORDERNUMBER = ?", newOrderNumber) > 0)
                {
                    resultMerge = false;
                }
                else
                {
                    string updCmd = "UPDATE OrderStatus      SET orderNumber = " + newOrderNumber.ToString() + " WHERE orderNumber = " + oldOrderNumber.ToString();
                    localDB.ExecuteSQL(database, updCmd);
                }

                return resultMerge;
            });
        }

        internal Task<bool> UpdateOrderNumberAtOrderLocation(string database, int oldOrderNumber, int newOrderNumber, int docType)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Renames the order's location; true when a row changed.
                    string updCmd = "UPDATE OrderLocation    SET orderNumber = " + newOrderNumber.ToString() + " WHERE orderNumber = " + oldOrderNumber.ToString();
                    return localDB.ExecuteSQL(database, updCmd) > 0;
                }
                catch (LocalDBException e)
                {
                    // A LocalDBException is reported with the same message AddOrderLocation uses
                    // for a duplicate, and the original is kept as the inner exception.
                    throw new InvalidOperationException("Location information already exists for this order.", e);
                }
            });
        }

        internal void DeleteLocation(string database, OrderLocation location)
        {
            // If ordernumber exists then delete:
            if (location != null)
            {
                // A null location is ignored; otherwise all locations for its order number are
                // removed.
                string sql = string.Format("DELETE FROM {0} WHERE OrderNumber = {1}", "OrderLocation", location.OrderNumber);
                localDB.ExecuteSQL(database, sql);
            }
        }

        internal void DeleteStopArrival(string database, MobileJourneyStop journey)
        {
            // If ordernumber exists then delete:
            if (journey != null)
            {
                // Removes the stop rows with the given journey's JourneyID and StopNumber.
                string sql = string.Format("DELETE FROM {0} WHERE JourneyID = {1} AND  StopNumber = {2}",
                                    "MobileJourneyStop", journey.JourneyID, journey.StopNumber);
                localDB.ExecuteSQL(database, sql);
            }
        }

        internal Task<bool> UpdateSigneeName(string database, int ordernumber, int documentType, int imageNumber, string signeName)
        {
            return Task.Run(() =>
            {
                // The image must exist, because a null result here makes the assignment throw. It
                // is loaded with its bytes and written back whole.
                ConfirmationImage conf = GetConfirmationImage(database, ordernumber, imageNumber, documentType);
                conf.SigneeName = signeName;
                return localDB.Update(database, conf) > 0;
            });
        }

        internal Task<bool> UpdateNoteNumberAtConfImage(string database, int orderNumber, int imageNumber, int documentType, int mobileNoteID)
        {
            return Task.Run(() =>
            {
                bool result;
                // The image must exist for the same reason. The note id is first saved through
                // Update on the loaded image.
                ConfirmationImage conf = GetConfirmationImage(database, orderNumber, imageNumber, documentType);
                conf.MobileNoteID = mobileNoteID;
                result = localDB.Update(database, conf) > 0;

                // Sets the note id again on every row with the image's Key. The result is true
                // when either write changed a row.
                string sql = $"UPDATE {typeof(ConfirmationImage).Name} SET MobileNoteID = {mobileNoteID} WHERE Key = ?";
                bool resultMO = localDB.ExecuteSQL(database, sql, conf.Key) > 0;
                return result || resultMO;
            });
        }

        internal ScanTrackDocumentType GetScanTrackDocumentTypeByPrefixCode(string database, string scannedPrefixBarcode)
        {
            ScanTrackDocumentType stdType = new ScanTrackDocumentType();
            List<ScanTrackDocumentType> prefixTypes = new List<ScanTrackDocumentType>();

            // Matches the scanned prefix without regard to case. Returns the first match or null,
            // and blocks on the query result.
            string sql = "SELECT * FROM " + typeof(ScanTrackDocumentType).Name + " WHERE BarcodePrefix = @param1 COLLATE NOCASE" + " ORDER BY BarcodePrefix";

            prefixTypes = localDB.ExecuteQueryAsync<ScanTrackDocumentType>(database, sql, new KeyValuePair<string, object>("@param1", scannedPrefixBarcode)).Result.ToList();

            if (prefixTypes.Count > 0)
            {
                return prefixTypes[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes all deliveries local data.
        /// </summary>
        /// <returns><c>true</c> if all local data was deleted, <c>false</c> otherwise.</returns>
        internal bool DeleteAllDeliveriesLocalData()
        {
            bool result = false;

            // The tables are cleared in order. Any exception stops the remaining deletes and
            // returns false, while the tables already cleared stay empty.
            try
            {
                // Order Status
                localDB.ExecuteSQL(database, "Delete From OrderStatus");

                // Confirmation Images
                localDB.ExecuteSQL(database, "Delete From ConfirmationImage");

                // Locations
                localDB.ExecuteSQL(database, "Delete From OrderLocation");

                // Note
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileNote).Name);

                // Journey Planner - db deletions
                localDB.ExecuteSQL(database, "Delete From " + typeof(ScanTrackDocumentType).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(Branch).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(BranchAddress).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyHeader).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyLine).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyProduct).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyStop).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyStopTransaction).Name);
                localDB.ExecuteSQL(database, "Delete From " + typeof(MobileJourneyNote).Name);

                // Images
                localDB.ExecuteSQL(database, "Delete From DeliveryImage");

                result = true;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Adds the note.
        /// </summary>
        /// <param name="mobile">The mobile.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        internal Task<bool> AddNote(MobileNote mobile)
        {
            // Stores the note in the MobileNote table through the generic overload.
            return AddNote<MobileNote>(mobile);
        }

        internal Task<bool> AddNote<TMobileNote>(TMobileNote mobile) where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                try
                {
                    // The row goes to the table Insert maps TMobileNote to. On a LocalDBException
                    // only the message is kept in the InvalidOperationException; the original
                    // exception is not attached.
                    return localDB.Insert(database, mobile) > 0;
                }
                catch (LocalDBException e)
                {
                    throw new InvalidOperationException(e.Message);
                }
            });
        }

        internal Task<bool> NoteExists(int mobileNoteID)
        {
            return NoteExists<MobileNote>(mobileNoteID);
        }

        internal Task<bool> NoteExists<TMobileNote>(int mobileNoteID) where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                // Counts rows with the id in the table named after TMobileNote; true for one or
                // more.
                return localDB.ExecuteScalar<int>(database, $"SELECT COUNT(1) FROM {typeof(TMobileNote).Name} WHERE MobileNoteID = {mobileNoteID}") > 0;
            });
        }
        internal Task<bool> UpdateNote(MobileNote mobileNote)
        {
            return UpdateNote<MobileNote>(mobileNote);
        }

        internal Task<bool> UpdateNote<TMobileNote>(TMobileNote mobileNote) where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                // True when Update changed at least one row.
                return localDB.Update(database, mobileNote) > 0;
            });
        }

        internal Task<MobileNote> GetNote(int mobileNoteID)
        {
            return GetNote<MobileNote>(mobileNoteID);
        }
        internal Task<TMobileNote> GetNote<TMobileNote>(int mobileNoteID) where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                // LastOrDefault returns the last of several rows sharing the id, or null when none
                // match.
                return localDB.ExecuteQuery<TMobileNote>(database, $"SELECT * from {typeof(TMobileNote).Name} Where MobileNoteID = {mobileNoteID} ").LastOrDefault();
            });
        }

        internal Task<int> GetNextAvailableMobileNoteID<TMobileNote>() where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                // Returns MAX+1 over the note table of that type, so a highest id of 5 gives 6.
                return localDB.ExecuteScalar<int>(database, "SELECT MAX(MobileNoteID) FROM " + typeof(TMobileNote).Name + " ") + 1;
            });
        }
        internal Task<int> GetNextAvailableMobileNoteID()
        {
            return GetNextAvailableMobileNoteID<MobileNote>();
        }

        internal Task<int> DeleteNote(MobileNote mobileNote)
        {
            return DeleteNote<MobileNote>(mobileNote);
        }

        internal Task<int> DeleteNote<TMobileNote>(TMobileNote mobileNote) where TMobileNote : MobileNote
        {
            return Task.Run(() =>
            {
                // Returns the row count reported by localDB.Delete.
                return localDB.Delete(database, mobileNote);
            });
        }

        internal Task<int> DropStop(int journeyStopID)
        {
            return Task.Run(() =>
            {
                // Marks every line of the stop as dropped and returns how many lines changed.
                string sql = $"UPDATE {typeof(MobileJourneyLine).Name} SET IsDropped = {1} WHERE JourneyStopID = {journeyStopID}";
                return localDB.ExecuteSQL(database, sql);
            });
        }

        internal Task<IEnumerable<MobileJourneyNote>> GetJourneyMobileNotes()
        {
            return Task.Run(() =>
            {
                // Journey notes still flagged Sent=0; UpdateMobileJourneyNote sets the flag on a
                // note.
                string sqlNotes = $" SELECT * FROM {typeof(MobileJourneyNote).Name} WHERE SENT=0 ";

                return localDB.ExecuteQuery<MobileJourneyNote>(database, sqlNotes);
            });
        }
        internal Task<IEnumerable<MobileJourneyLine>> GetJourneyLinesByStop(int journeyStopID)
        {
            return Task.Run(() =>
            {
                // Lines of one stop in their drop order, which UpdateStopsOrder keeps renumbered.
                string sqlLines = $" SELECT * FROM {typeof(MobileJourneyLine).Name} WHERE JourneyStopID={journeyStopID} ORDER BY DropNumber";
                return localDB.ExecuteQuery<MobileJourneyLine>(database, sqlLines);
            });
        }

        internal Task UpdateMobileJourneyNote(MobileNote mobileNote)
        {
            return Task.Run(() =>
            {
                // Flags every journey note with this MobileNoteID as sent, which removes it from
                // GetJourneyMobileNotes.
                string sqlNotes = $"UPDATE {typeof(MobileJourneyNote).Name} SET Sent=1 WHERE MobileNoteID={mobileNote.MobileNoteID} ";
                return localDB.ExecuteQuery<MobileJourneyNote>(database, sqlNotes);
            });

        }
        internal Task MarkStopAsSent(MobileJourneyStop mobileJourneyStop)
        {
            return Task.Run(() =>
            {
                // Flags the stop as sent by JourneyStopID, which removes it from
                // GetUnsentJourneyStops.
                string sqlNotes = $"UPDATE {typeof(MobileJourneyStop).Name} SET Send=1 WHERE JourneyStopID={mobileJourneyStop.JourneyStopID} ";
                return localDB.ExecuteQuery<MobileJourneyStop>(database, sqlNotes);
            });
        }
        internal Task UpdateJourneyImage(ConfirmationImage image)
        {
            return Task.Run(() =>
            {
                // Writes the image's journey flags to the row with its Key through a bound
                // parameter.
                string sql = $"UPDATE {typeof(ConfirmationImage).Name} SET ActiveInJourney={image.ActiveInJourney}, " +
                            $"HasJourneyError={image.HasJourneyError}, JourneyCompleted={image.JourneyCompleted} WHERE Key=? ";
                return localDB.ExecuteScalar<int>(database, sql, image.Key);
            });
        }
        #region Implementation of IConfirmationDataManager...

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public string DataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        public int Timeout
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether this instance is available.
        /// </summary>
        /// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
        public async Task<bool> IsAvailable()
        {
            await Task.Yield();
            // Always reports false; the yield only makes the method complete asynchronously.
            return false;
        }

        public async Task<MobileJourneyHeader> GetMobileJourneyByJourneyNumber(string journeyNumber, Func<Task<MobileJourneyHeader>> onFail, IEnumerable<Branch> branches = null, string externalDocumentsName = null)
        {
            // The stored journey is fully loaded before the number is parsed, even for input that
            // is not a number.
            MobileJourneyHeader journey = await GetJourney();
            if (int.TryParse(journeyNumber, out int jn))
            {
                // Returns the journey only when the text parses as an integer equal to its
                // JourneyNumber. For example, "123" against a stored 123 returns it, while "abc"
                // or "124" returns null.
                if (journey != null && journey.JourneyNumber == jn)
                {
                    return (journey);
                }
            }
            return (null);
        }


        public Task<MobileJourneyStop> UpdateMobileJourneyStopTimes(MobileJourneyStop mobileJourneyStop,Func<Task<MobileJourneyStop>> onFail)
        {
            return Task.Run(()=>
            {
                // Writes the whole stop row, not only its times, and returns the same object.
                localDB.Update(database, mobileJourneyStop);
                return mobileJourneyStop;
            });
        }

        public async Task<IEnumerable<MobileJourneyStop>> UpdateStopsOrder(IEnumerable<MobileJourneyStop> stopsToUpdate, Func<Task<IEnumerable<MobileJourneyStop>>> onFail)
        {
            foreach (var stop in stopsToUpdate)
            {
                // A NewStopNumber of -1 means no move: the SQL guard becomes -1 <> -1, so no row
                // matches. A real number writes it to both StopNumber and DBStopNumber.
                var sql = $"UPDATE {typeof(MobileJourneyStop).Name} SET StopNumber={stop.NewStopNumber}, DBStopNumber={stop.NewStopNumber} WHERE JourneyStopId={stop.JourneyStopID} AND {stop.NewStopNumber} <> -1";

                await localDB.ExecuteQueryAsync<MobileJourneyStop>(database, sql);
                if (stop.NewStopNumber != -1)
                {
                    stop.StopNumber = stop.NewStopNumber;
                }
                // Reset afterwards so the same stop passed in again makes no change.
                stop.NewStopNumber = -1;
            }
            // The shown order comes from the lines' drop numbers, so the journey's lines are numbered
            // again stop by stop in the new order.
            int dropNumber = 0;
            // Stops are read back in their new order, and each stop's lines keep their previous
            // relative order. The drop number runs on across stops, so two lines on the first stop
            // and one on the second become 1, 2 and 3.
            foreach (var stop in await localDB.ExecuteQueryAsync<MobileJourneyStop>(database, $"SELECT * FROM {typeof(MobileJourneyStop).Name} ORDER BY StopNumber"))
                foreach (var line in await localDB.ExecuteQueryAsync<MobileJourneyLine>(database, $"SELECT * FROM {typeof(MobileJourneyLine).Name} WHERE JourneyStopID=@stop ORDER BY DropNumber", new KeyValuePair<string, object>("@stop", stop.JourneyStopID)))
                    await UpdateMobileJourneyLineOrder(line.JourneyLineID, stop.StopNumber, ++dropNumber);
            // The passed stops are returned with their updated StopNumber and reset NewStopNumber.
            return stopsToUpdate;
        }

        internal Task<int> UpdateMobileJourneyLineOrder(int journeyLineID, int StopNumber, int DropNumber)
        {
            return Task.Run(() =>
            {
                // Sets the line's stop number and drop number by JourneyLineID and returns the
                // rows changed.
                return localDB.ExecuteSQL(database, $"UPDATE {typeof(MobileJourneyLine).Name} SET StopNumber= {StopNumber}, DropNumber={DropNumber} WHERE JourneyLineID={journeyLineID}");
            });
        }

        public async Task<bool> UpdateTransactionStatus(IEnumerable<MobileJourneyStopTransaction> transactionsToUpdate)
        {            
            foreach (var transaction in transactionsToUpdate)
            {
                // Stores each transaction's IsEnabled under its PrimaryKey, which
                // LoadTransactionExtras reads back when the journey is loaded again. Returns true
                // once all updates have run.
                string sql = $"UPDATE {typeof(MobileJourneyStopTransaction).Name} SET IsEnabled={transaction.IsEnabled} WHERE PrimaryKey=@param1; ";
                await localDB.ExecuteQueryAsync<MobileJourneyStopTransaction>(database, sql, new KeyValuePair<string, object>("@param1", transaction.PrimaryKey));
            }
            return true;
        }

        public Task<int> SaveOrderStatusForJourney(OrderStatus orderStatus)
        {
            return Task.Run(()=>
            {
                string sql = $" SELECT * FROM {typeof(OrderStatus).Name} WHERE OrderNumber={orderStatus.OrderNumber} ";
                var orders = localDB.ExecuteQuery<OrderStatus>(database, sql);

                // Inserts only when the query returns an empty list. An existing status is left
                // unchanged and 0 is returned, and a null query result also skips the insert.
                if (!(orders?.Any() ?? true))
                {
                    // Insert a new row
                    return localDB.Insert(database, orderStatus);
                }

                return 0;
            });
        }

        public Task<IEnumerable<MobileJourneyHeader>> GetMobileJourneyByUserId(int userID)
        {
            return Task.Run(() =>
            {
                // Journeys are not looked up by user here, so the result is always an empty list.
                return new List<MobileJourneyHeader>().AsEnumerable();

            });
        }

        public Task<bool> HeadStandaloneJourneyPlannerFunctionality()
        {
           // Always reports false.
           return Task.Run(()=>{return false;
            });
        }

        public Task<ScanTrackDocumentType> GetDocumentName()
        {
            return Task.Run(()=>
            {
                // Builds a document type that carries only the application's external document
                // name.
                return new ScanTrackDocumentType() { Name = DeliveryApp.Instance.ExternalDocumentName };
            });
        }


        #endregion Implementation of IConfirmationDataManager...
    }
}
