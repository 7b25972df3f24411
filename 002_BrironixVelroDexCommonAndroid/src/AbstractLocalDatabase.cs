/*
 * Adapts the base local database to ILocalBase. Methods that take a database name open a
 * connection, do one operation and dispose it. Methods that take a TConnection cast it back to
 * SQLiteConnection, so that argument must come from CreateConnection. The caller owns those
 * connections and drives transactions on them with raw BEGIN TRANSACTION, then COMMIT or ROLLBACK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite.Net;
using SQLite.Net.Interop;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>
    /// VelroDex's local store: LumberTrack's AbstractLocalDatabase (one connection per call under FolderPath)
    /// with the members VelroDex's ILocalBase adds.
    /// </summary>
    public abstract class AbstractLocalDatabase<TSQLitePlatform> : Brironix.LumberTrack.Common.Abstract.AbstractLocalDatabase<TSQLitePlatform>, ILocalBase
        where TSQLitePlatform : ISQLitePlatform, new()
    {
        /// <summary>
        /// Keeps its connection open until Close or Dispose, so the caller of OpenTable owns it and
        /// must dispose it.
        /// </summary>
        class TableConnection<T> : ILocalLiteTableConnection<T> where T : class
        {
            readonly SQLiteConnection connection;
            public TableConnection(SQLiteConnection connection) { this.connection = connection; }
            public IEnumerable<T> Table => connection.Table<T>();
            /// <summary>
            /// Returns the name of the first property marked [PrimaryKey], counting inherited
            /// attributes; it is null when no property has the attribute.
            /// </summary>
            public string PrimaryKeyColumnName => typeof(T).GetProperties().FirstOrDefault(p => p.IsDefined(typeof(SQLite.Net.Attributes.PrimaryKeyAttribute), true))?.Name;
            public void Close() => connection.Close();
            public void Dispose() => connection.Dispose();
        }

        /// <summary>
        /// T is not used: qry runs as a scalar, so it should return a count. For example, a count
        /// of 3 gives true and a count of 0 gives false.
        /// </summary>
        public override bool Exists<T>(string qry, string databaseName) => ExecuteScalar<int>(databaseName, qry) > 0;
        int ILocalBase.Insert<TRow>(string databaseName, TRow item) { using var c = DatabaseConnection(databaseName); return c.Insert(item); }
        int ILocalBase.Update<TRow>(string databaseName, TRow item) { using var c = DatabaseConnection(databaseName); return c.Update(item); }
        int ILocalBase.UpdateAll<TRow>(string databaseName, IEnumerable<TRow> items) { using var c = DatabaseConnection(databaseName); return c.UpdateAll(items); }
        /// <summary>
        /// Passes runInTransaction false, so the insert opens no transaction of its own. Wrap it in
        /// BeginTransaction and Commit to make it atomic. A connection that is not an
        /// SQLiteConnection fails the cast.
        /// </summary>
        public int InsertAll<TRow, TConnection>(TConnection connection, IEnumerable<TRow> items) where TConnection : IDisposable
            => ((SQLiteConnection)(object)connection).InsertAll(items, typeof(TRow), false);
        public IEnumerable<TRow> ExecuteQuery<TRow>(string databaseName, string sqlQuery) where TRow : class
        {
            using var c = DatabaseConnection(databaseName);
            // Query returns a materialized list, so the rows remain usable after the using block
            // disposes the connection.
            return c.Query<TRow>(sqlQuery);
        }
        public ILocalLiteTableConnection<T> OpenTable<T>(string database) where T : class => new TableConnection<T>(DatabaseConnection(database));
        public TRow ExecuteScalar<TRow, TConnection>(TConnection connection, string database, string query, params object[] parameters)
            => ((SQLiteConnection)(object)connection).ExecuteScalar<TRow>(query, parameters);
        public IDisposable CreateConnection() => DatabaseConnection(LocalDatabaseName);
        public void Close<TConnection>(TConnection connection) where TConnection : IDisposable => ((SQLiteConnection)(object)connection).Close();
        /// <summary>
        /// Call Begin, the work, then Commit or Rollback on the same connection; a different
        /// connection is outside the transaction.
        /// </summary>
        public void BeginTransaction<TConnection>(TConnection connection) where TConnection : IDisposable => ((SQLiteConnection)(object)connection).Execute("BEGIN TRANSACTION");
        public void Commit<TConnection>(TConnection connection) where TConnection : IDisposable => ((SQLiteConnection)(object)connection).Execute("COMMIT");
        public void Rollback<TConnection>(TConnection connection) where TConnection : IDisposable => ((SQLiteConnection)(object)connection).Execute("ROLLBACK");
    }
}
