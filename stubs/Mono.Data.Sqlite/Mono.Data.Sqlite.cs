// Stand-in for Mono.Data.Sqlite: connection, command, reader, parameters, transaction, data adapter and command builder, handing the work on to Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using M = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteException : DbException
    {
        /// <summary>
        /// Only a message and the inner exception are kept. Unlike Mono's SqliteException, this
        /// class sets no SQLite result code of its own, so a caller that needs the code has to read
        /// it from the Microsoft.Data.Sqlite exception held in InnerException.
        /// </summary>
        public SqliteException(string message, Exception inner) : base(message, inner) { }
    }

    public class SqliteConnection : DbConnection
    {
        internal readonly M.SqliteConnection Inner = new M.SqliteConnection();
        internal SqliteTransaction Current;
        private string connectionString;

        public SqliteConnection() { }

        public SqliteConnection(string connectionString) { ConnectionString = connectionString; }

        // Mono keys (Data Source / URI=file:, Version, mode=ro) are read into Microsoft.Data.Sqlite's form.
        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                connectionString = value;
                var source = new DbConnectionStringBuilder { ConnectionString = value ?? "" };
                var target = new M.SqliteConnectionStringBuilder { Pooling = false };
                // Keys other than data source, uri, mode, read only and password are dropped. Mono
                // settings such as Journal Mode, Synchronous or Default Timeout therefore have no
                // effect here, while Mono's connection applies them when it opens.
                foreach (string key in source.Keys)
                {
                    var v = Convert.ToString(source[key]);
                    switch (key.ToLowerInvariant())
                    {
                        case "data source": case "uri":
                            target.DataSource = v.StartsWith("file:") ? v.Substring(5) : v; break;
                        case "mode": case "read only":
                            if (v == "ro" || v.Equals("true", StringComparison.OrdinalIgnoreCase)) target.Mode = M.SqliteOpenMode.ReadOnly; break;
                        case "password":
                            target.Password = v; break;
                    }
                }
                Inner.ConnectionString = target.ToString();
            }
        }

        public static void CreateFile(string databaseFileName)
        {
            File.WriteAllBytes(databaseFileName, new byte[0]);
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override void Close() { Current = null; Inner.Close(); }

        public new SqliteCommand CreateCommand() => new SqliteCommand(null, this);
        protected override DbCommand CreateDbCommand() => CreateCommand();

        public new SqliteTransaction BeginTransaction() => (SqliteTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        public new SqliteTransaction BeginTransaction(IsolationLevel level) => (SqliteTransaction)BeginDbTransaction(level);
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Current = new SqliteTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqliteTransaction : DbTransaction
    {
        internal readonly M.SqliteTransaction Inner;
        private readonly SqliteConnection connection;

        internal SqliteTransaction(SqliteConnection connection, M.SqliteTransaction inner) { this.connection = connection; Inner = inner; }

        public new SqliteConnection Connection => connection;
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() { Inner.Commit(); End(); }
        public override void Rollback() { Inner.Rollback(); End(); }
        private void End() { if (connection.Current == this) connection.Current = null; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Inner.Dispose(); End(); }
            base.Dispose(disposing);
        }
    }

    public class SqliteParameter : DbParameter
    {
        public SqliteParameter() { }
        public SqliteParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        public SqliteParameter(string parameterName, DbType dbType) { ParameterName = parameterName; DbType = dbType; }

        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() => DbType = DbType.String;
    }

    public class SqliteParameterCollection : DbParameterCollection
    {
        internal readonly List<SqliteParameter> Items = new List<SqliteParameter>();

        public SqliteParameter Add(SqliteParameter parameter) { Items.Add(parameter); return parameter; }
        public SqliteParameter Add(string parameterName, DbType type) => Add(new SqliteParameter(parameterName, type));
        public SqliteParameter AddWithValue(string parameterName, object value) => Add(new SqliteParameter(parameterName, value));

        public override int Add(object value) { Items.Add((SqliteParameter)value); return Items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => Items.Clear();
        public override bool Contains(object value) => Items.Contains(value as SqliteParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);
        public override int Count => Items.Count;
        public override IEnumerator GetEnumerator() => Items.GetEnumerator();
        public override int IndexOf(object value) => Items.IndexOf(value as SqliteParameter);
        public override int IndexOf(string parameterName) => Items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => Items.Insert(index, (SqliteParameter)value);
        public override void Remove(object value) => Items.Remove(value as SqliteParameter);
        public override void RemoveAt(int index) => Items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => Items.RemoveAt(IndexOf(parameterName));
        public override object SyncRoot => Items;
        protected override DbParameter GetParameter(int index) => Items[index];
        protected override DbParameter GetParameter(string parameterName) => Items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => Items[index] = (SqliteParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => Items[IndexOf(parameterName)] = (SqliteParameter)value;
        public new SqliteParameter this[int index] { get => Items[index]; set => Items[index] = value; }
        public new SqliteParameter this[string name] { get => Items[IndexOf(name)]; set => Items[IndexOf(name)] = value; }
    }

    public class SqliteCommand : DbCommand
    {
        private SqliteConnection connection;
        private SqliteTransaction transaction;
        private readonly SqliteParameterCollection parameters = new SqliteParameterCollection();

        public SqliteCommand() { }
        public SqliteCommand(string commandText) { CommandText = commandText; }
        public SqliteCommand(string commandText, SqliteConnection connection) { CommandText = commandText; this.connection = connection; }
        public SqliteCommand(string commandText, SqliteConnection connection, SqliteTransaction transaction) : this(commandText, connection) { this.transaction = transaction; }

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout is stored but never handed on to the command that runs, so setting it
        /// changes nothing here. In Mono, it bounds how long a command keeps retrying on a busy or
        /// locked database.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqliteConnection Connection { get => connection; set => connection = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = (SqliteConnection)value; }
        public new SqliteParameterCollection Parameters => parameters;
        protected override DbParameterCollection DbParameterCollection => parameters;
        public new SqliteTransaction Transaction { get => transaction; set => transaction = value; }
        protected override DbTransaction DbTransaction { get => transaction; set => transaction = (SqliteTransaction)value; }
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new SqliteParameter();
        public new SqliteParameter CreateParameter() => new SqliteParameter();

        // Builds the Microsoft command: a pending transaction of the connection is joined, and
        // unnamed "?" placeholders take, in order, the parameters the text names nowhere else.
        private M.SqliteCommand Build()
        {
            var cmd = connection.Inner.CreateCommand();
            var tx = connection.Current;
            if (tx != null) cmd.Transaction = tx.Inner;
            var text = CommandText ?? "";
            var unnamed = parameters.Items.Where(p => string.IsNullOrEmpty(p.ParameterName) || !Regex.IsMatch(text, "[@:$]" + Regex.Escape(p.ParameterName.TrimStart('@', ':', '$')) + "\\b")).ToList();
            var sb = new StringBuilder(); int n = 0; char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '[') quote = ']';
                else if (c == '?' && (i + 1 >= text.Length || !char.IsDigit(text[i + 1]))) { sb.Append('?').Append(++n); continue; }
                sb.Append(c);
            }
            cmd.CommandText = sb.ToString();
            foreach (var p in parameters.Items)
            {
                int u = unnamed.IndexOf(p);
                var name = u >= 0 && u < n ? "?" + (u + 1) : p.ParameterName;
                if (string.IsNullOrEmpty(name)) continue;
                // Only the name and the value reach the Microsoft command, so DbType, Size and
                // Direction set on a parameter change nothing here. Mono binds a value by the
                // parameter's DbType when one is set, so a number in a DbType.String parameter is
                // bound as text there but as a number here.
                cmd.Parameters.Add(new M.SqliteParameter(name, p.Value ?? DBNull.Value));
            }
            return cmd;
        }

        private static T Run<T>(Func<T> f)
        {
            try { return f(); }
            catch (M.SqliteException e) { throw new SqliteException(e.Message, e); }
        }

        public override int ExecuteNonQuery()
        {
            using (var cmd = Build()) return Run(() => cmd.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            using (var cmd = Build()) return Run(() => cmd.ExecuteScalar());
        }

        public new SqliteDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            var cmd = Build();
            return new SqliteDataReader(Run(() => cmd.ExecuteReader(behavior)), cmd);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);
    }

    public class SqliteDataReader : DbDataReader
    {
        private readonly M.SqliteDataReader inner;
        private readonly M.SqliteCommand command;

        internal SqliteDataReader(M.SqliteDataReader inner, M.SqliteCommand command) { this.inner = inner; this.command = command; }

        public override object this[int ordinal] => inner[ordinal];
        public override object this[string name] => inner[name];
        public override int Depth => inner.Depth;
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override bool GetBoolean(int ordinal) => inner.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => inner.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override Type GetFieldType(int ordinal) => inner.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetString(int ordinal) => inner.GetString(ordinal);
        public override object GetValue(int ordinal) => inner.GetValue(ordinal);
        public override int GetValues(object[] values) => inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override bool NextResult() => inner.NextResult();
        public override bool Read() => inner.Read();
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();
        public override void Close() => inner.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing) { inner.Dispose(); command.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public class SqliteDataAdapter : DbDataAdapter
    {
        public SqliteDataAdapter() { }
        public SqliteDataAdapter(SqliteCommand selectCommand) { SelectCommand = selectCommand; }
        public SqliteDataAdapter(string selectCommandText, SqliteConnection connection) : this(new SqliteCommand(selectCommandText, connection)) { }

        /// <summary>
        /// Only RowUpdating is declared here. Mono's adapter also offers a RowUpdated event, which
        /// this stub lacks.
        /// </summary>
        public event EventHandler<RowUpdatingEventArgs> RowUpdating;

        protected override void OnRowUpdating(RowUpdatingEventArgs value) => RowUpdating?.Invoke(this, value);
    }

    public class SqliteCommandBuilder : DbCommandBuilder
    {
        public SqliteCommandBuilder() { QuotePrefix = "["; QuoteSuffix = "]"; }
        public SqliteCommandBuilder(SqliteDataAdapter adapter) : this() { DataAdapter = adapter; }

        /// <summary>
        /// This body is empty. Mono's builder copies each column's provider type from the schema
        /// row onto the generated parameter, but this stub would not hand that DbType on in any
        /// case.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) => "@param" + parameterOrdinal;
        protected override string GetParameterName(string parameterName) => "@" + parameterName;
        protected override string GetParameterPlaceholder(int parameterOrdinal) => "@param" + parameterOrdinal;

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            var a = (SqliteDataAdapter)adapter;
            if (a == DataAdapter) a.RowUpdating += Handler; else a.RowUpdating -= Handler;
        }

        private void Handler(object sender, RowUpdatingEventArgs e) => RowUpdatingHandler(e);
    }
}
