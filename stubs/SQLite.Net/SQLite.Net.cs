// Stand-in for SQLite.Net-PCL (SQLite.Net, SQLite.Net.Attributes, SQLite.Net.Interop, SQLite.Net.Platform.XamarinAndroid): maps classes to tables and hands the SQL to Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullAttribute : Attribute { }
}

namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform { }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : ISQLitePlatform { }

    public class SQLitePlatformAndroidN : ISQLitePlatform { }
}

namespace SQLite.Net
{
    /// <summary>
    /// Only the message and the inner exception are kept, while the real SQLiteException also
    /// carries the SQLite result code as Result.
    /// </summary>
    public class SQLiteException : Exception
    {
        public SQLiteException(string message, Exception inner) : base(message, inner) { }
    }

    public class TableQuery<T> : IEnumerable<T>
    {
        private readonly List<T> rows;
        internal TableQuery(List<T> rows) { this.rows = rows; }
        public IEnumerator<T> GetEnumerator() => rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => rows.GetEnumerator();
    }

    internal class TableMapping
    {
        public readonly string Name;
        public readonly PropertyInfo[] Columns;
        public readonly PropertyInfo PK;

        private static readonly Dictionary<Type, TableMapping> cache = new Dictionary<Type, TableMapping>();

        private TableMapping(Type type)
        {
            Name = type.Name;
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<IgnoreAttribute>(true) == null).ToArray();
            PK = Columns.FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>(true) != null);
        }

        public static TableMapping Get(Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out var m)) cache[type] = m = new TableMapping(type);
                return m;
            }
        }

        public static string SqlType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string) || t == typeof(Guid) || t == typeof(char)) return "varchar";
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return "float";
            if (t == typeof(byte[])) return "blob";
            return "integer";
        }

        public static object ToDb(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DateTime d: return d.Ticks;
                case Enum e: return Convert.ToInt64(e);
                case Guid g: return g.ToString();
                case char c: return c.ToString();
                default: return v;
            }
        }

        public static object FromDb(object v, Type t)
        {
            if (v == null || v is DBNull) return null;
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u.IsInstanceOfType(v)) return v;
            if (u == typeof(DateTime)) return new DateTime(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (u.IsEnum) return Enum.ToObject(u, Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (u == typeof(bool)) return Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0;
            if (u == typeof(Guid)) return Guid.Parse(v.ToString());
            return Convert.ChangeType(v, u, CultureInfo.InvariantCulture);
        }
    }

    public class SQLiteConnection : IDisposable
    {
        private readonly SqliteConnection connection;

        public string DatabasePath { get; }

        /// <summary>
        /// The platform argument is ignored here and the file is opened through
        /// Microsoft.Data.Sqlite, whereas SQLite.Net-PCL makes its native calls through the
        /// platform it is given.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform platform, string databasePath)
        {
            DatabasePath = databasePath;
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false }.ToString());
            connection.Open();
        }

        // "?" placeholders are numbered so Microsoft.Data.Sqlite can bind them by name.
        internal static string NumberPlaceholders(string sql)
        {
            var sb = new StringBuilder();
            int n = 0; char quote = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '[') quote = ']';
                else if (c == '?' && (i + 1 >= sql.Length || !char.IsDigit(sql[i + 1]))) { sb.Append('?').Append(++n); continue; }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = connection.CreateCommand();
            cmd.CommandText = NumberPlaceholders(sql);
            for (int i = 0; i < (args?.Length ?? 0); i++)
                cmd.Parameters.AddWithValue("?" + (i + 1), TableMapping.ToDb(args[i]));
            return cmd;
        }

        public int Execute(string query, params object[] args)
        {
            using (var cmd = Command(query, args)) return Run(() => cmd.ExecuteNonQuery());
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            using (var cmd = Command(query, args))
            {
                var v = Run(() => cmd.ExecuteScalar());
                return v == null || v is DBNull ? default(T) : (T)TableMapping.FromDb(v, typeof(T));
            }
        }

        public List<T> Query<T>(string query, params object[] args)
        {
            var map = TableMapping.Get(typeof(T));
            var list = new List<T>();
            using (var cmd = Command(query, args))
            using (var reader = Run(() => cmd.ExecuteReader()))
            {
                while (reader.Read())
                {
                    var row = (T)Activator.CreateInstance(typeof(T));
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var prop = map.Columns.FirstOrDefault(p => string.Equals(p.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                        if (prop != null && !reader.IsDBNull(i)) prop.SetValue(row, TableMapping.FromDb(reader.GetValue(i), prop.PropertyType));
                    }
                    list.Add(row);
                }
            }
            return list;
        }

        public int CreateTable<T>()
        {
            var map = TableMapping.Get(typeof(T));
            var cols = map.Columns.Select(p => "\"" + p.Name + "\" " + TableMapping.SqlType(p.PropertyType) + (p == map.PK ? " primary key not null" : ""));
            int r = Execute("create table if not exists \"" + map.Name + "\" (" + string.Join(", ", cols) + ")");
            // Columns added to the class since the table was made are added to the table.
            var have = new HashSet<string>(Query<ColumnInfo>("pragma table_info(\"" + map.Name + "\")").Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
            foreach (var p in map.Columns.Where(p => !have.Contains(p.Name)))
                Execute("alter table \"" + map.Name + "\" add column \"" + p.Name + "\" " + TableMapping.SqlType(p.PropertyType));
            return r;
        }

        private class ColumnInfo { public string Name { get; set; } }

        public TableQuery<T> Table<T>()
        {
            // The query runs at once and the returned TableQuery only walks a fixed list of the
            // rows read then, whereas the real TableQuery runs when it is enumerated and also
            // takes Where, OrderBy and similar clauses.
            return new TableQuery<T>(Query<T>("select * from \"" + TableMapping.Get(typeof(T)).Name + "\""));
        }

        public int Insert(object obj)
        {
            if (obj == null) return 0;
            var map = TableMapping.Get(obj.GetType());
            var sql = "insert into \"" + map.Name + "\" (" + string.Join(", ", map.Columns.Select(c => "\"" + c.Name + "\"")) + ") values (" + string.Join(", ", map.Columns.Select(c => "?")) + ")";
            return Execute(sql, map.Columns.Select(c => c.GetValue(obj)).ToArray());
        }

        /// <summary>
        /// objType is ignored and each object is mapped by its own runtime type, whereas the real
        /// InsertAll maps every object by objType.
        /// </summary>
        public int InsertAll(IEnumerable objects, Type objType, bool runInTransaction = true)
        {
            return InTransaction(runInTransaction, () => objects.Cast<object>().Sum(o => Insert(o)));
        }

        public int Update(object obj)
        {
            if (obj == null) return 0;
            var map = TableMapping.Get(obj.GetType());
            if (map.PK == null) throw new NotSupportedException("Cannot update " + map.Name + ": it has no PK");
            var cols = map.Columns.Where(c => c != map.PK).ToArray();
            var sql = "update \"" + map.Name + "\" set " + string.Join(", ", cols.Select(c => "\"" + c.Name + "\" = ?")) + " where \"" + map.PK.Name + "\" = ?";
            return Execute(sql, cols.Select(c => c.GetValue(obj)).Concat(new[] { map.PK.GetValue(obj) }).ToArray());
        }

        public int UpdateAll(IEnumerable objects, bool runInTransaction = true)
        {
            return InTransaction(runInTransaction, () => objects.Cast<object>().Sum(o => Update(o)));
        }

        public int Delete(object objectToDelete)
        {
            var map = TableMapping.Get(objectToDelete.GetType());
            if (map.PK == null) throw new NotSupportedException("Cannot delete " + map.Name + ": it has no PK");
            return Delete(map, map.PK.GetValue(objectToDelete));
        }

        public int Delete<T>(object primaryKey) => Delete(TableMapping.Get(typeof(T)), primaryKey);

        private int Delete(TableMapping map, object pk)
        {
            if (map.PK == null) throw new NotSupportedException("Cannot delete " + map.Name + ": it has no PK");
            return Execute("delete from \"" + map.Name + "\" where \"" + map.PK.Name + "\" = ?", pk);
        }

        public int DeleteAll(Type type) => Execute("delete from \"" + TableMapping.Get(type).Name + "\"");

        public T Find<T>(object pk)
        {
            var map = TableMapping.Get(typeof(T));
            if (map.PK == null) throw new NotSupportedException("Cannot find " + map.Name + ": it has no PK");
            return Query<T>("select * from \"" + map.Name + "\" where \"" + map.PK.Name + "\" = ?", pk).FirstOrDefault();
        }

        private int InTransaction(bool run, Func<int> work)
        {
            if (!run) return work();
            Execute("begin transaction");
            try { int r = work(); Execute("commit"); return r; }
            catch { Execute("rollback"); throw; }
        }

        private static TR Run<TR>(Func<TR> f)
        {
            try { return f(); }
            catch (SqliteException e) { throw new SQLiteException(e.Message, e); }
        }

        public void Close() => connection.Close();

        public void Dispose() => connection.Dispose();
    }
}
