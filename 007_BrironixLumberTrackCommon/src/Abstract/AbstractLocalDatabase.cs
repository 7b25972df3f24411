using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Interop;
using Brironix.LumberTrack.Common.Interfaces;
using System.IO;

namespace Brironix.LumberTrack.Common.Abstract
{
    /// <summary>
    /// Base for the on-device SQLite store; every call opens its own connection to a file under
    /// FolderPath and closes it before returning.
    /// </summary>
    public abstract class AbstractLocalDatabase<TSQLitePlatform> : ILocalBase
        where TSQLitePlatform : ISQLitePlatform, new()
    {
        #region Properties

        protected abstract string FolderPath { get; }
        #endregion Properties

        #region Class Methods

        // Database scan
        public abstract bool Exists<T>(string qry, string databaseName) where T : class;

        public string LocalDatabaseName { get; set; }
        #endregion Class Methods

        /// <summary>
        /// Static, so every database file and every instance of every subclass with the same
        /// platform type share one lock, and all access is serialized.
        /// </summary>
        private static readonly object collisionLock = new object();

        // Local database actions

        public void CreateTable<T>(string databaseName)
        {
            lock (collisionLock)
            {
                // A connection is opened per call, so no connection outlives the lock and no
                // caller shares one.
                using (var conn = DatabaseConnection(databaseName))
                {
                    conn.CreateTable<T>();
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the specified item row.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="item">Item row.</param>
        public int Delete<TRow>(string databaseName, TRow item)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    var result = conn.Delete(item);
                    conn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public int DeleteAll<TRow>(string databaseName)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Removes every row of the table mapped to TRow, and returns the count the
                    // library reports.
                    var result = conn.DeleteAll(typeof(TRow));
                    conn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="items">Items.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public int DeleteAll<TRow>(string databaseName, IList<TRow> items)
        {
            lock (collisionLock)
            {
                // Counts the items looped over, not rows actually removed, so items that match no
                // row are still counted.
                int result = 0;
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Each delete commits alone with no wrapping transaction, so a failure partway
                    // leaves earlier items deleted.
                    foreach (var item in items)
                    {
                        conn.Delete(item);
                        result++;
                    }
                    conn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="item">Item.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public void DeleteObject<TRow>(string databaseName, object item)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Item is the primary key value, not a row object.
                    conn.Delete<TRow>(item);
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Determines whether this instance does exist the specified databaseName item.
        /// </summary>
        /// <returns><c>true</c> if this instance does exist the specified databaseName item; otherwise, <c>false</c>.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="item">Item primary key(s).</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public bool DoesExist<TRow>(string databaseName, object item) where TRow : class
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Find looks up by primary key and returns null when no row matches.
                    return conn.Find<TRow>(item) != null;
                }
            }
        }

		protected SQLiteConnection DatabaseConnection(string databaseName)
		{
            string pathString = FolderPath;
            // The file name is joined onto the platform folder, so the same name always points at
            // the same file.
            return new SQLiteConnection(new TSQLitePlatform(), Path.Combine(pathString, databaseName));
		}

        /// <summary>
        /// Ensures the table exists.
        /// </summary>
        /// <typeparam name="TTable">The 1st type parameter.</typeparam>
        public void EnsureTableExists<TTable>() where TTable : class
        {
            // Uses the class name as the table name, which holds only while the type carries no
            // different table mapping.
            var tableName = typeof(TTable).Name;
            // The check and the create take the lock separately, so two callers can both see the
            // table missing; CreateTable on an existing table adds no second copy.
            if (!TableExists<TTable>(LocalDatabaseName, tableName))
            {
                CreateTable<TTable>(LocalDatabaseName);
            }
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <returns>The query.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="where">Where.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        [Obsolete("Use ExecuteQueryAsync instead")]
        public virtual List<TRow> ExecuteQuery<TRow>(string databaseName, Func<TRow, bool> where)
            where TRow : class
        {
            // Passes an order that always returns true, so the result is the filter alone; the
            // overload it calls throws unless a subclass overrides it.
            return ExecuteQuery(databaseName, where, x => true);
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <returns>The query.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="where">Where.</param>
        /// <param name="orderBy">Order by.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
        [Obsolete("Use ExecuteQueryAsync instead")]
        public virtual List<TRow> ExecuteQuery<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes the query maximum value.
        /// </summary>
        /// <returns>The query maximum value.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="where">Where.</param>
        /// <param name="orderBy">Order by.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
        [Obsolete("Use ExecuteQueryAsync instead")]
        public virtual TRow ExecuteQueryMaxValue<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class, new()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes the query with double join.
        /// </summary>
        /// <returns>The query with double join.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="joinTable">Join table.</param>
        /// <param name="joinTable2">Join table2.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="condition2">Condition2.</param>
        /// <param name="joinCondition">Join condition.</param>
        /// <param name="joinCondition2">Join condition2.</param>
        /// <param name="result">Result.</param>
        /// <param name="result2">Result2.</param>
        /// <param name="where">Where.</param>
        /// <param name="orderBy">Order by.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
        /// <typeparam name="TInner1">The 3rd type parameter.</typeparam>
        /// <typeparam name="TKey">The 4th type parameter.</typeparam>
        /// <typeparam name="TInner2">The 5th type parameter.</typeparam>
        [Obsolete("Use ExecuteQueryAsync instead")]
        public virtual List<TRow> ExecuteQueryWithDoubleJoin<TRow, TValue, TInner1, TKey, TInner2>(string databaseName, IEnumerable<TInner1> joinTable, IEnumerable<TInner2> joinTable2, Func<TRow, TKey> condition, Func<TRow, TKey> condition2, Func<TInner1, TKey> joinCondition, Func<TInner2, TKey> joinCondition2, Func<TRow, TInner1, TRow> result, Func<TRow, TInner2, TRow> result2, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes the query with join.
        /// </summary>
        /// <returns>The query with join.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="joinTable">Join table.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="joinCondition">Join condition.</param>
        /// <param name="result">Result.</param>
        /// <param name="where">Where.</param>
        /// <param name="orderBy">Order by.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        /// <typeparam name="TValue">The 2nd type parameter.</typeparam>
        /// <typeparam name="TInner">The 3rd type parameter.</typeparam>
        /// <typeparam name="TKey">The 4th type parameter.</typeparam>
        [Obsolete("Use ExecuteQueryAsync instead")]
        public virtual List<TRow> ExecuteQueryWithJoin<TRow, TValue, TInner, TKey>(string databaseName, IEnumerable<TInner> joinTable, Func<TRow, TKey> condition, Func<TInner, TKey> joinCondition, Func<TRow, TInner, TRow> result, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes the SQL with specified query.
        /// </summary>
        /// <returns>The Number of affected records in database.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="query">Query.</param>
        /// <param name="parameters">Parameters.</param>
        public int ExecuteSQL(string databaseName, string query, params object[] parameters)
        {
            lock (collisionLock)
            {
                int result = 0;
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Parameters bind to the "?" placeholders in order; returns the number of rows
                    // changed.
                    result = conn.Execute(query, parameters);
                    conn.Close();
                }
                return result;
            }
        }

        /// <summary>
        /// Inserts the specified item row.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="item">Item row.</param>
        public void Insert<TRow>(string databaseName, TRow item)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    conn.Insert(item);
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Inserts all.
        /// </summary>
        /// <returns>The all.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="items">Items.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public int InsertAll<TRow>(string databaseName, IEnumerable<TRow> items)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // The third argument runs the inserts in one transaction, so a failure leaves
                    // none of the items inserted.
                    var result = conn.InsertAll(items, typeof(TRow), true);
                    conn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Tables the exists.
        /// </summary>
        /// <returns><c>true</c>, if exists was tabled, <c>false</c> otherwise.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="tableName">Table name.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public bool TableExists<T>(string databaseName, string tableName) where T : class
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // A match returns one row per table name, so a non-zero count means the table
                    // is present; T only shapes the rows read back.
                    return conn.Query<T>("SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = ?", tableName).Count != 0;
                }
            }
        }

        /// <summary>
        /// Updates the specified item row.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="item">Item row.</param>
        public void Update<TRow>(string databaseName, TRow item)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    conn.Update(item);
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Updates all.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="items">Items.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public void UpdateAll<TRow>(string databaseName, IEnumerable<TRow> items)
        {
            lock (collisionLock)
            {
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Rows are matched by primary key; items whose key is in no row change
                    // nothing.
                    conn.UpdateAll(items);
                    conn.Close();
                }
            }
        }

        //Query Method


        /// <summary>
        /// Gets all rows.
        /// </summary>
        /// <returns>The all rows.</returns>
        /// <param name="databaseName">Database name.</param>
        public virtual IEnumerable<TRow> GetAllRows<TRow>(string databaseName) where TRow : class
        {
            lock (collisionLock)
            {
                IList<TRow> result = new List<TRow>();
                using (var conn = DatabaseConnection(databaseName))
                {
                    // The table name is the type's class name joined straight into the SQL; an
                    // empty table gives an empty list.
                    result = conn.Query<TRow>("SELECT * FROM " + typeof(TRow).Name);
                }
                return result;
            }
        }

        #region FTBusinessLib Methods

        /// <summary>
        /// Executes the scalar.
        /// </summary>
        /// <returns>The scalar.</returns>
        /// <param name="databaseName">Database name.</param>
        /// <param name="query">Query.</param>
        /// <param name="parameters">Parameters.</param>
        /// <typeparam name="TData">The 1st type parameter.</typeparam>
        public virtual TData ExecuteScalar<TData>(string databaseName, string query, params object[] parameters)
        {
            lock (collisionLock)
            {
                TData result = default(TData);
                using (var conn = DatabaseConnection(databaseName))
                {
                    // Returns default(TData) when the query yields no value.
                    result = conn.ExecuteScalar<TData>(query, parameters);
                    conn.Close();
                }

                return result;
            }
        }
        /// <summary>
        /// Executes the query async.
        /// </summary>
        /// <returns>The query async.</returns>
        /// <param name="database">Database.</param>
        /// <param name="query">Query.</param>
        /// <param name="parameters">Parameters.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public virtual Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, params KeyValuePair<string, object>[] parameters) where TRow : new()
        {
            // Subclasses must override this; the base throws.
            throw new NotImplementedException("This method needs to be overriden in platform specific.");
        }

        /// <summary>
        /// Executes the query async.
        /// </summary>
        /// <returns>The query async.</returns>
        /// <param name="database">Database.</param>
        /// <param name="query">Query.</param>
        /// <param name="lockDB">If set to <c>true</c> lock db.</param>
        /// <param name="parameters">Parameters.</param>
        /// <typeparam name="TRow">The 1st type parameter.</typeparam>
        public virtual Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, bool lockDB = true, params KeyValuePair<string, object>[] parameters)
            where TRow : new()
        {
            throw new NotImplementedException("This method needs to be overriden in platform specific.");
        }
        #endregion
    }
}
