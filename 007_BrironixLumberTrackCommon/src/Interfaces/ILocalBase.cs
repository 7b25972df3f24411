/*
 * Declares a local database store in which most members take the target database by name and pick
 * the table through a row type argument. Members cover table setup, raw SQL with positional
 * parameters, row writes and reads. The async queries take named key-value parameters. The
 * obsolete ExecuteQuery variants take delegates for filtering, ordering and joining.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface ILocalBase
    {
        string LocalDatabaseName { get; set; }

        /// <summary>
        /// Unlike most members, this takes no database name, only the table type.
        /// </summary>
        void EnsureTableExists<TTable>() where TTable : class;
        /// <summary>
        /// Parameters are positional objects, unlike ExecuteQueryAsync, which takes named key-value
        /// pairs.
        /// </summary>
        int ExecuteSQL(string databaseName, string query, params object[] parameters);
        /// <summary>
        /// item is typed object, not TRow, so the row type comes only from the type argument.
        /// </summary>
        bool DoesExist<TRow>(string databaseName, object item) where TRow : class;
        void Insert<TRow>(string databaseName, TRow item);
        /// <summary>
        /// Returns an int, while the single-row Insert returns nothing.
        /// </summary>
        int InsertAll<TRow>(string databaseName, IEnumerable<TRow> items);
        void Update<TRow>(string databaseName, TRow item);
        void UpdateAll<TRow>(string databaseName, IEnumerable<TRow> items);
        int Delete<TRow>(string databaseName, TRow item);
        int DeleteAll<TRow>(string databaseName);
        /// <summary>
        /// This overload takes an IList of rows, while the other takes only the database name.
        /// </summary>
        int DeleteAll<TRow>(string databaseName, IList<TRow> items);
        /// <summary>
        /// TRow needs a public parameterless constructor here, while most other generic members
        /// only require a class.
        /// </summary>
        Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, params KeyValuePair<string, object>[] parameters) where TRow : new();
        /// <summary>
        /// Adds a lockDB flag that defaults to true, placed before the params array.
        /// </summary>
        Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, bool lockDB = true, params KeyValuePair<string, object>[] parameters) where TRow : new();
        /// <summary>
        /// The filters are Func delegates rather than expression trees, so they run as code over
        /// rows, not as query text.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQuery<TRow>(string databaseName, Func<TRow, bool> where) where TRow : class;
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQuery<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy) where TRow : class;
        /// <summary>
        /// condition keys each TRow and joinCondition keys each TInner, and result merges a matched
        /// pair back into a TRow.
        /// </summary>
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQueryWithJoin<TRow, TValue, TInner, TKey>(string databaseName, IEnumerable<TInner> joinTable, Func<TRow, TKey> condition, Func<TInner, TKey> joinCondition, Func<TRow, TInner, TRow> result, Func<TRow, bool> where, Func<TRow, TValue> orderBy) where TRow : class;
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        List<TRow> ExecuteQueryWithDoubleJoin<TRow, TValue, TInner1, TKey, TInner2>(string databaseName, IEnumerable<TInner1> joinTable, IEnumerable<TInner2> joinTable2, Func<TRow, TKey> condition, Func<TRow, TKey> condition2, Func<TInner1, TKey> joinCondition, Func<TInner2, TKey> joinCondition2, Func<TRow, TInner1, TRow> result, Func<TRow, TInner2, TRow> result2, Func<TRow, bool> where, Func<TRow, TValue> orderBy) where TRow : class;
        [Obsolete("This Method has a big impact in performance when a lot of Info is displayed, use a not deprecated overload or ExecuteQueryAsync")]
        TRow ExecuteQueryMaxValue<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy) where TRow : class, new();
        /// <summary>
        /// Takes both a type argument and an explicit table name.
        /// </summary>
        bool TableExists<T>(string databaseName, string tableName) where T : class;
        void CreateTable<T>(string databaseName);
        void DeleteObject<TRow>(string databaseName, object item);
        /// <summary>
        /// The query comes first and the database name second, the reverse of the other members.
        /// </summary>
        bool Exists<T>(string qry, string databaseName) where T : class;
        IEnumerable<TRow> GetAllRows<TRow>(string databaseName) where TRow : class;
        TRow ExecuteScalar<TRow>(string database, string query, params object[] parameters);
    }
}
