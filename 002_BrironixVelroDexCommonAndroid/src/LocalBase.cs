[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.LocalBase))]
namespace Brironix.VelroDex.Common.Android
{
  using System;
  using System.Data;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Threading.Tasks;

  using Mono.Data.Sqlite;
  using SQLite.Net;
  using SQLite.Net.Platform.XamarinAndroid;

  /// <summary>
  /// Represents a facade for all database operations.
  /// </summary>
  public class LocalBase : AbstractLocalDatabase<SQLitePlatformAndroidN>
  {
    /// <summary>
    /// Gets the folder path.
    /// </summary>
    /// <value>The folder path.</value>
    protected override string FolderPath
    {
      get
      {
        // Personal maps to the app's private files directory on Android, so every database name is
        // resolved under that one folder.
        return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      }
    }

    /// <summary>
    /// Executes the query.
    /// </summary>
    /// <returns>Returns a list of rows.</returns>
    /// <param name="databaseName">Database name.</param>
    /// <param name="where">Where condition.</param>
    /// <param name="orderBy">Orderby condition.</param>
    /// <typeparam name="TRow">Type of rows.</typeparam>
    /// <typeparam name="TValue">Type of value.</typeparam>
    public override List<TRow> ExecuteQuery<TRow, TValue>(
      string databaseName,
      Func<TRow, bool> where,
      Func<TRow, TValue> orderBy)
    {
      // The empty list is always replaced inside the using block; it is what the caller would see
      // if that assignment were skipped.
      var rows = new List<TRow>();
      using (var connection = this.DatabaseConnection(databaseName))
      {
        // Where and OrderBy take Func delegates rather than expressions, so the whole table is
        // loaded and then filtered and sorted in memory.
        rows = connection.Table<TRow>().Where(where).OrderBy(orderBy).ToList();
        // The using block also disposes the connection, so this explicit close only makes the
        // release visible.
        connection.Close();
      }

      return rows;
    }

    /// <summary>
    /// Executes the query with join.
    /// </summary>
    /// <returns>Returns a list of rows.</returns>
    /// <param name="databaseName">Database name.</param>
    /// <param name="joinTable">Join table.</param>
    /// <param name="condition">Condition.</param>
    /// <param name="joinCondition">Joindondition.</param>
    /// <param name="result">Result.</param>
    /// <param name="where">Where condition.</param>
    /// <param name="orderBy">Order condition.</param>
    /// <typeparam name="TRow">Type of row.</typeparam>
    /// <typeparam name="TValue">Type of order.</typeparam>
    /// <typeparam name="TInner">Type of join.</typeparam>
    /// <typeparam name="TKey">Type of condition.</typeparam>
    public override List<TRow> ExecuteQueryWithJoin<TRow, TValue, TInner, TKey>(
      string databaseName,
      IEnumerable<TInner> joinTable,
      Func<TRow, TKey> condition,
      Func<TInner, TKey> joinCondition,
      Func<TRow, TInner, TRow> result,
      Func<TRow, bool> where,
      Func<TRow, TValue> orderBy)
    {
      var rows = new List<TRow>();
      using (var connection = this.DatabaseConnection(databaseName))
      {
        // The join runs in memory against the supplied sequence; rows with no matching key are
        // dropped, as in an inner join.
        rows = connection
          .Table<TRow>()
          .Join(joinTable, condition, joinCondition, result)
          .Where(where)
          .OrderBy(orderBy)
          .ToList();
        connection.Close();
      }

      return rows;
    }

    /// <summary>
    /// Executes the double query with join.
    /// </summary>
    /// <returns>Returns a list of rows.</returns>
    /// <param name="databaseName">Database name.</param>
    /// <param name="joinTable">Join table.</param>
    /// <param name="joinTable2">Join table 2.</param>
    /// <param name="condition">Condition.</param>
    /// <param name="condition2">Condition 2.</param>
    /// <param name="joinCondition">Joindondition.</param>
    /// <param name="joinCondition2">Joindondition 2.</param>
    /// <param name="result">Result.</param>
    /// <param name="result2">Result 2.</param>
    /// <param name="where">Where condition.</param>
    /// <param name="orderBy">Order condition.</param>
    /// <typeparam name="TRow">Type of row.</typeparam>
    /// <typeparam name="TValue">Type of order.</typeparam>
    /// <typeparam name="TInner1">Type of join.</typeparam>
    /// <typeparam name="TKey">Type of condition.</typeparam>
    /// <typeparam name="TInner2">Type of join2.</typeparam>
    public override List<TRow> ExecuteQueryWithDoubleJoin<TRow, TValue, TInner1, TKey, TInner2>(
      string databaseName,
      IEnumerable<TInner1> joinTable,
      IEnumerable<TInner2> joinTable2,
      Func<TRow, TKey> condition,
      Func<TRow, TKey> condition2,
      Func<TInner1, TKey> joinCondition,
      Func<TInner2, TKey> joinCondition2,
      Func<TRow, TInner1, TRow> result,
      Func<TRow, TInner2, TRow> result2,
      Func<TRow, bool> where,
      Func<TRow, TValue> orderBy)
    {
      var rows = new List<TRow>();
      using (var connection = this.DatabaseConnection(databaseName))
      {
        // The second join runs on the output of the first, so condition2 sees the rows already
        // shaped by result.
        rows = connection
          .Table<TRow>()
          .Join(joinTable, condition, joinCondition, result)
          .Join(joinTable2, condition2, joinCondition2, result2)
          .Where(where)
          .OrderBy(orderBy)
          .ToList();
        connection.Close();
      }

      return rows;
    }

    /// <summary>
    /// Executes the query max value.
    /// </summary>
    /// <returns>Returns a list of rows.</returns>
    /// <param name="databaseName">Database name.</param>
    /// <param name="where">Where condition.</param>
    /// <param name="orderBy">Order condition.</param>
    /// <typeparam name="TRow">Type of row.</typeparam>
    /// <typeparam name="TValue">Type of order.</typeparam>
    public override TRow ExecuteQueryMaxValue<TRow, TValue>(
      string databaseName,
      Func<TRow, bool> where,
      Func<TRow, TValue> orderBy)
    {
      // This instance is always overwritten by the query result, so the method never returns it.
      TRow row = new TRow();
      using (var connection = this.DatabaseConnection(databaseName))
      {
        // Sorting descending and taking the first row gives the row with the largest key; an empty
        // or fully filtered table yields the default of TRow.
        row = connection.Table<TRow>().Where(where).OrderByDescending(orderBy).FirstOrDefault();
        connection.Close();
      }

      return row;
    }

    /// <summary>
    /// Executes the query.
    /// </summary>
    /// <returns>Returns a list of rows.</returns>
    /// <param name="database">Database name.</param>
    /// <param name="query">Query.</param>
    /// <param name="parameters">Parameters.</param>
    /// <typeparam name="TRow">Type of row.</typeparam>
    public override async Task<IEnumerable<TRow>> ExecuteQueryAsync<TRow>(
      string database,
      string query,
      params KeyValuePair<string, object>[] parameters)
    {
      IList<TRow> result = new List<TRow>();
      var properties = typeof(TRow).GetRuntimeProperties();
      var databasePath = Path.Combine(this.FolderPath, database);

      // Checked first so that a wrong name fails with an exception instead of opening a new empty
      // database file at that path.
      if (!File.Exists(databasePath))
      {
        throw new Exception("Database does not exist.");
      }

      // Mono.Data.Sqlite takes the file path through a URI= connection string.
      using (var connection = new SqliteConnection("URI=" + databasePath))
      {
        await connection.OpenAsync();
        using (SqliteCommand command = connection.CreateCommand())
        {
          command.CommandText = query;
          // Parameters are bound by name, so the query text must use the same keys as the pairs
          // passed in.
          this.AddParameters(command.Parameters, parameters.ToArray());

          var reader = await command.ExecuteReaderAsync();
          while (await reader.ReadAsync())
          {
            var row = new TRow();
            for (var i = 0; i < reader.FieldCount; i++)
            {
              var columnName = reader.GetName(i);

              // DBNull is turned into null so the property lookup below skips the column and the
              // property keeps its default.
              var columnValue = Convert.IsDBNull(reader[i]) ? null : reader[i];

              // Columns are matched to properties by exact, case-sensitive name; columns with no
              // readable and writable property of that name are ignored.
              var property = properties.Where(w => w.CanWrite && w.CanRead && w.Name.Equals(columnName) && columnValue != null).FirstOrDefault();

              if (property != null && (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?)))
              {
                // Date columns are expected to hold a 64-bit integer, which is passed to the
                // DateTime ticks constructor; for example 10,000,000 becomes one second after
                // 0001-01-01.
                long milliseconds = (long)columnValue;
                property?.SetValue(row, new DateTime(milliseconds));
              }
              else
              {
                // Nullable properties are converted to their underlying type, since
                // Convert.ChangeType cannot target Nullable<T> directly.
                property?.SetValue(row, Convert.ChangeType(columnValue, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
              }
            }

            result.Add(row);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Adds the paramaters.
    /// </summary>
    /// <param name="collection">Collection.</param>
    /// <param name="parameters">Parameters.</param>
    private void AddParameters(
      SqliteParameterCollection collection,
      KeyValuePair<string, object>[] parameters)
    {
      // An empty array adds nothing, so queries without placeholders need no parameters.
      if (parameters.Any())
      {
        foreach (var parameter in parameters)
        {
          collection.Add(new SqliteParameter(parameter.Key, parameter.Value));
        }
      }
    }
  }
}
