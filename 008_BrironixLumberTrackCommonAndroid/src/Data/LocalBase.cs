/*
 * Implements local database access for Android on top of SQLite, with database files kept in the
 * personal documents folder. Each synchronous query opens a connection through DatabaseConnection,
 * reads a table, then joins, filters and sorts it in memory with LINQ. All of this happens under
 * one static lock, so only one synchronous query touches a database at a time. The async
 * ExecuteQueryAsync overloads instead open a Mono.Data.Sqlite connection directly and run raw SQL
 * with named parameters. They map each result row onto a new TRow by matching column names to
 * property names through reflection, and they take no lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SQLite.Net.Platform.XamarinAndroid;

using Brironix.LumberTrack.Common.Abstract;
using Android.Content;
using Mono.Data.Sqlite;
using System.Data.Common;
using System.Reflection;
using System.Data.SqlClient;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.Data.LocalBase))]
namespace Brironix.LumberTrack.Common.Android.Data
{
	public class LocalBase : AbstractLocalDatabase<SQLitePlatformAndroidN>
	{
        /// <summary>
        /// Static, so the lock is shared by every LocalBase instance and serializes the synchronous
        /// queries across threads.
        /// </summary>
        private static object collisionLock = new object();

        /// <summary>
        /// Base folder for database files; the async queries combine it with the database name to
        /// build the file path.
        /// </summary>
        protected override string FolderPath
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.Personal);	
			}		
		}

        #region Queries

        /// <summary>
        /// Because where is a delegate rather than an expression, the filter and sort run in memory
        /// over every row read from the table. Results come back in descending orderBy order, while
        /// the join variants sort ascending.
        /// </summary>
        public override List<TRow> ExecuteQuery<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
		{
			lock (collisionLock)
			{
				var list = new List<TRow>();

				using (var connection = DatabaseConnection(databaseName))
				{
					list = connection.Table<TRow>().Where<TRow>(where).OrderByDescending(orderBy).ToList();

					connection.Close();
				}

				return list;
			}
		}

        /// <summary>
        /// Inner-joins each table row with joinTable on equal keys and lets result merge the pair
        /// into one TRow. A row with no match is dropped and a row with two matches appears twice,
        /// before where and the ascending orderBy are applied.
        /// </summary>
        public override List<TRow> ExecuteQueryWithJoin<TRow, TValue, TInner, TKey>(string databaseName, IEnumerable<TInner> joinTable, Func<TRow, TKey> condition, Func<TInner, TKey> joinCondition, Func<TRow, TInner, TRow> result, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
        {
            lock (collisionLock)
            {
                List<TRow> list = new List<TRow>();

                using (var connection = DatabaseConnection(databaseName))
                {
                    list = connection.Table<TRow>().Join(joinTable, condition, joinCondition, result).Where(where).OrderBy(orderBy).ToList();

                    connection.Close();
                }

                return list;
            }
        }

        public override List<TRow> ExecuteQueryWithDoubleJoin<TRow, TValue, TInner1, TKey, TInner2>(string databaseName, IEnumerable<TInner1> joinTable, IEnumerable<TInner2> joinTable2, Func<TRow, TKey> condition, Func<TRow, TKey> condition2, Func<TInner1, TKey> joinCondition, Func<TInner2, TKey> joinCondition2, Func<TRow, TInner1, TRow> result, Func<TRow, TInner2, TRow> result2, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
        {
            lock (collisionLock)
            {
                List<TRow> list = new List<TRow>();

                using (var connection = DatabaseConnection(databaseName))
                {
                    // Both joins are inner joins applied in sequence, so a row survives only if it
                    // matches in joinTable and also in joinTable2.
                    list = connection.Table<TRow>().Join(joinTable, condition, joinCondition, result).Join(joinTable2, condition2, joinCondition2, result2).Where(where).OrderBy(orderBy).ToList();

                    connection.Close();
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the row with the largest orderBy value among those that pass where, or
        /// default(TRow) when none pass; the freshly constructed TRow is always replaced by that
        /// result.
        /// </summary>
        public override TRow ExecuteQueryMaxValue<TRow, TValue>(string databaseName, Func<TRow, bool> where, Func<TRow, TValue> orderBy)
        {
            lock (collisionLock)
            {
                TRow result = new TRow();

                using (var connection = DatabaseConnection(databaseName))
                {
                    result = connection.Table<TRow>().Where<TRow>(where).OrderByDescending(orderBy).FirstOrDefault();

                    connection.Close();
                }
                return result;
            }
        }

        /// <summary>
        /// Runs qry as raw SQL mapped to T and reports true when it returns at least one row; the
        /// using block disposes the connection as the method returns from inside it.
        /// </summary>
        public override bool Exists<T>(string databaseName, string qry)
        {
            lock (collisionLock)
            {
                using (var connection = DatabaseConnection(databaseName))
                {
                    return connection.Query<T>(qry).Count != 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// When lockDB is true the file is opened without a mode, which allows writes; when it is
        /// false the URI adds mode=ro, so the connection is read-only.
        /// </summary>
        public override async Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, bool lockDB = true, params KeyValuePair<string, object>[] parameters)
        {   
            var list = new List<TRow>();
            var attributes = typeof(TRow).GetRuntimeProperties();
            var path = System.IO.Path.Combine(FolderPath, database);
            // Fails with a plain Exception before any connection is opened when the file is
            // missing.
            if (!System.IO.File.Exists(path))
            {
                throw new Exception("Database does not exist.");
            }

            string dbUrl = string.Empty;
            if(lockDB)
                dbUrl = "URI=" + path;
            else
                dbUrl = "URI=" + path + ";mode=ro";

            using (var connection = new SqliteConnection(dbUrl))
            {
                await connection.OpenAsync();
                using (var cmd = connection.CreateCommand())
                {
                   cmd.CommandText = query;
                   AddParameters(cmd.Parameters, parameters.ToArray());
                   var reader = await cmd.ExecuteReaderAsync();
                    
                    while(await reader.ReadAsync()) 
                    {
                        var entity = new TRow();

                        // A column is copied only into a readable and writable property whose name
                        // matches exactly, case included. Columns with no such property, and NULL
                        // values, leave the property at its default.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            var columnName = reader.GetName(i);
                            var columnValue = Convert.IsDBNull(reader[i]) ? null : reader[i];

                            PropertyInfo propertyInfo = attributes.Where(w => w.CanWrite && w.CanRead && w.Name.Equals(columnName) && columnValue != null).FirstOrDefault();

                            // DateTime and DateTime? properties take the stored value as a tick
                            // count, so the column must hold an integer; a stored 0 becomes
                            // DateTime.MinValue.
                            if (propertyInfo != null && (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?)))
                            {
                                propertyInfo?.SetValue(entity, new DateTime((long)columnValue), null);
                                continue;
                            }

                            // Other properties get the value converted with Convert.ChangeType to
                            // the property type, or to its underlying type for nullables, so an
                            // int? property receives an Int64 column as an int.
                            propertyInfo?.SetValue(entity, Convert.ChangeType(columnValue, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType), null);
                        }

                        list.Add(entity);
                    }
                    reader = null;
                }
            }
            return list;
        }

        public override async Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(string database, string query, params KeyValuePair<string, object>[] parameters)
        {
            var list = new List<TRow>();
            var attributes = typeof(TRow).GetRuntimeProperties();
            var path = System.IO.Path.Combine(FolderPath, database);
            if (!System.IO.File.Exists(path))
            {
                throw new Exception("Database does not exist.");
            }

            // This overload always opens the database read-only; otherwise it maps rows exactly as
            // the overload with lockDB does.
            string dbUrl = "URI=" + path + ";mode=ro";

            using (var connection = new SqliteConnection(dbUrl))
            {
                await connection.OpenAsync();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = query;
                    AddParameters(cmd.Parameters, parameters.ToArray());
                    var reader = await cmd.ExecuteReaderAsync();

                    while (await reader.ReadAsync())
                    {
                        var entity = new TRow();

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            var columnName = reader.GetName(i);
                            var columnValue = Convert.IsDBNull(reader[i]) ? null : reader[i];

                            PropertyInfo propertyInfo = attributes.Where(w => w.CanWrite && w.CanRead && w.Name.Equals(columnName) && columnValue != null).FirstOrDefault();

                            if (propertyInfo != null && (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?)))
                            {
                                propertyInfo?.SetValue(entity, new DateTime((long)columnValue), null);
                                continue;
                            }

                            propertyInfo?.SetValue(entity, Convert.ChangeType(columnValue, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType), null);
                        }

                        list.Add(entity);
                    }
                    reader = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Adds each key/value pair as a named SqliteParameter; an empty array adds nothing.
        /// </summary>
        void AddParameters(SqliteParameterCollection collection, KeyValuePair<string, object>[] parameters)
        {
            if (parameters.Any())
            {
                foreach (var pair in parameters)
                {
                    collection.Add(new SqliteParameter(pair.Key, pair.Value));
                }
            }
        }
    }
}
