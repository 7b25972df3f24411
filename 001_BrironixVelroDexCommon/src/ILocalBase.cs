/*
 * Declares local database access: table setup, raw SQL, row insert, update and delete, typed
 * queries, and explicit connection and transaction calls. ILocalLiteTableConnection is the type
 * OpenTable returns. Most members take a database name on each call. The connection overloads
 * instead take a connection object, which CreateConnection returns as an IDisposable, and Close
 * and the transaction calls also take a connection argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common
{
    public interface ILocalBase
    {
        /// <summary>
        /// EnsureTableExists and the connection-only members take no database name argument of
        /// their own.
        /// </summary>
        string LocalDatabaseName { get; set; }

        void EnsureTableExists<TTable>() where TTable : class;

        int ExecuteSQL(string databaseName, string query, params object[] parameters);

        /// <summary>
        /// item is typed object rather than TRow, so the compiler does not check it against the row
        /// type.
        /// </summary>
        bool DoesExist<TRow>(string databaseName, object item)
            where TRow : class;

        int Insert<TRow>(string databaseName, TRow item);

        int InsertAll<TRow>(string databaseName, IEnumerable<TRow> items);

        /// <summary>
        /// TConnection is only constrained to IDisposable, so the IDisposable returned by
        /// CreateConnection type-checks here.
        /// </summary>
        int InsertAll<TRow, TConnection>(TConnection connection, IEnumerable<TRow> items)
            where TConnection : IDisposable;

        int Update<TRow>(string databaseName, TRow item);

        int UpdateAll<TRow>(string databaseName, IEnumerable<TRow> items);

        int Delete<TRow>(string databaseName, TRow item);

        int DeleteAll<TRow>(string databaseName);

        /// <summary>
        /// This overload takes an IList of rows, while the one above takes only a database name.
        /// </summary>
        int DeleteAll<TRow>(string databaseName, IList<TRow> items);

        /// <summary>
        /// Parameters here are name and value pairs, unlike the positional object arrays of
        /// ExecuteSQL and ExecuteScalar; TRow needs a parameterless constructor.
        /// </summary>
        Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, params KeyValuePair<string, object>[] parameters)
            where TRow : new();

        TRow ExecuteScalar<TRow>(string database, string query, params object[] parameters);

        /// <summary>
        /// Takes the query as SQL text and returns IEnumerable, while the obsolete overloads below
        /// take delegates and return List.
        /// </summary>
        IEnumerable<TRow> ExecuteQuery<TRow>(string databaseName, string sqlQuery)
            where TRow : class;

        /// <summary>
        /// Func delegates are compiled code, not expression trees, so where and orderBy cannot be
        /// turned into SQL and can only run on rows already read into memory.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQuery<TRow>(string databaseName, Func<TRow, bool> where)
            where TRow : class;

        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQuery<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class;

        /// <summary>
        /// result returns TRow, so each joined pair is folded back into the row type rather than a
        /// new type.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQueryWithJoin<TRow, TValue, TInner, TKey>(string databaseName, IEnumerable<TInner> joinTable, Func<TRow, TKey> condition,
            Func<TInner, TKey> joinCondition, Func<TRow, TInner, TRow> result, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class;

        /// <summary>
        /// Both joins key on the same TKey type, so both key pairs must produce comparable values
        /// of one type.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQueryWithDoubleJoin<TRow, TValue, TInner1, TKey, TInner2>(string databaseName, IEnumerable<TInner1> joinTable, IEnumerable<TInner2> joinTable2, Func<TRow, TKey> condition, Func<TRow, TKey> condition2
            , Func<TInner1, TKey> joinCondition, Func<TInner2, TKey> joinCondition2, Func<TRow, TInner1, TRow> result, Func<TRow, TInner2, TRow> result2
            , Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class;

        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        TRow ExecuteQueryMaxValue<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
            where TRow : class, new();

        bool TableExists<T>(string databaseName, string tableName)
            where T : class;

        void CreateTable<T>(string databaseName);

        /// <summary>
        /// The returned table connection is IDisposable, so it can be used in a using block.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        ILocalLiteTableConnection<TSqlLiteTable> OpenTable<TSqlLiteTable>(string database)
            where TSqlLiteTable : class;

        TRow ExecuteScalar<TRow, TConnection>(TConnection connection, string database, string query, params object[] parameters);

        IDisposable CreateConnection();

        void Close<TConnection>(TConnection connection)
            where TConnection : IDisposable;

        void Rollback<TConnection>(TConnection connection)
            where TConnection : IDisposable;

        void Commit<TConnection>(TConnection connection)
            where TConnection : IDisposable;

        /// <summary>
        /// BeginTransaction, Commit and Rollback each take the connection, but the interface itself
        /// does not enforce their order.
        /// </summary>
        void BeginTransaction<TConnection>(TConnection connection)
            where TConnection : IDisposable;
    }

    public interface ILocalLiteTableConnection<TSqlLiteTable>
        : IDisposable
        where TSqlLiteTable : class
    {
        IEnumerable<TSqlLiteTable> Table { get; }

        string PrimaryKeyColumnName { get; }

        void Close();
    }
}
