// Stand-in for the OleDb provider and the Access (Jet) engine, which run on Windows only. It
// offers just the OleDb classes and members that LanleDor.Data and the BeltaBex DAL call and hands
// the work on to SQLite (Microsoft.Data.Sqlite): the "Data Source" of the connection string names
// the database file, '?' parameters bind by position, column values come back typed as Jet gives
// them (Yes/No as bool, Long as int, Double as double, text as string), and errors come back as
// OleDbException worded as Jet words a missing table, a duplicate value, a missing related record
// and a record that others still refer to.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception innerException)
            : base(message, innerException) { }
    }

    public sealed class OleDbConnection : DbConnection
    {
        private readonly SqliteConnection connection;
        private string connectionString;

        public OleDbConnection(string connectionString)
        {
            this.ConnectionString = connectionString;
            // Only the Data Source key of the connection string reaches SQLite, with pooling off.
            // A real OleDbConnection hands the whole string, Provider and all, to the OLE DB
            // provider, so other keys have no effect here.
            this.connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = this.DataSource, Pooling = false }.ToString());
        }

        [Diagnostics.CodeAnalysis.AllowNull]
        public override string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        public override string DataSource
        {
            get { return new DbConnectionStringBuilder { ConnectionString = this.connectionString }["Data Source"] as string; }
        }

        public override string Database { get { return string.Empty; } }
        /// <summary>
        /// Gives the SQLite library's version, not the Jet engine version that a real
        /// OleDbConnection reports.
        /// </summary>
        public override string ServerVersion { get { return this.connection.ServerVersion; } }
        public override ConnectionState State { get { return this.connection.State; } }
        internal SqliteConnection Sqlite { get { return this.connection; } }
        internal OleDbTransaction Transaction { get; set; }

        public override void Open()
        {
            this.connection.Open();
            using (var pragma = this.connection.CreateCommand())
            {
                pragma.CommandText = "PRAGMA foreign_keys = ON";
                pragma.ExecuteNonQuery();
            }
            this.OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (this.connection.State == ConnectionState.Closed)
                return;
            this.connection.Close();
            this.Transaction = null;
            this.OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        public new OleDbTransaction BeginTransaction()
        {
            return (OleDbTransaction)this.BeginDbTransaction(IsolationLevel.Unspecified);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level argument is dropped and SQLite's default is used, whereas the
            // real OleDbConnection passes the requested level to the provider.
            this.Transaction = new OleDbTransaction(this, this.connection.BeginTransaction());
            return this.Transaction;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OleDbCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
                this.connection.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection connection;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction transaction)
        {
            this.connection = connection;
            this.Sqlite = transaction;
        }

        internal SqliteTransaction Sqlite { get; }
        public override IsolationLevel IsolationLevel { get { return this.Sqlite.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return this.connection; } }

        public override void Commit()
        {
            this.Sqlite.Commit();
            this.connection.Transaction = null;
        }

        public override void Rollback()
        {
            this.Sqlite.Rollback();
            this.connection.Transaction = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.Sqlite.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }

        public OleDbCommand(string commandText)
        {
            this.CommandText = commandText;
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.CommandText = commandText;
            this.Connection = connection;
        }

        [Diagnostics.CodeAnalysis.AllowNull]
        public override string CommandText { get; set; }
        /// <summary>
        /// Stored but never applied, and it starts at 0; the real OleDbCommand defaults to 30
        /// seconds.
        /// </summary>
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// Only plain text is run: StoredProcedure and TableDirect are kept but ignored, while the
        /// real OleDbCommand supports both.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return this.parameters; } }

        protected override DbConnection DbConnection
        {
            get { return this.Connection; }
            set { this.Connection = (OleDbConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return this.Transaction; }
            set { this.Transaction = (OleDbTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return this.parameters; } }

        /// <summary>
        /// Cancel and Prepare do nothing here; the real OleDbCommand asks the provider to stop a
        /// running command or to prepare the statement.
        /// </summary>
        public override void Cancel() { }

        public override void Prepare() { }

        protected override DbParameter CreateDbParameter()
        {
            return new OleDbParameter();
        }

        public override int ExecuteNonQuery()
        {
            return this.Run(c => c.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            using (var reader = this.ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader()
        {
            return this.ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(this.Run(c => c.ExecuteReader(behavior), false));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return this.ExecuteReader(behavior);
        }

        /// <summary>
        /// A reader keeps its command until the reader is disposed.
        /// </summary>
        private T Run<T>(Func<SqliteCommand, T> execute, bool dispose = true)
        {
            var command = this.CreateSqliteCommand(this.CommandText);
            try
            {
                return execute(command);
            }
            catch (SqliteException ex)
            {
                dispose = true;
                throw new OleDbException(this.JetMessage(ex), ex);
            }
            finally
            {
                if (dispose)
                    command.Dispose();
            }
        }

        /// <summary>
        /// Jet's statements turned into SQLite's: each '?' outside a quoted literal becomes a
        /// numbered parameter, bound in the order the parameters were added, and the AutoNumber
        /// type COUNTER becomes SQLite's INTEGER key.
        /// </summary>
        private SqliteCommand CreateSqliteCommand(string text)
        {
            var command = this.Connection.Sqlite.CreateCommand();
            // A command without its own transaction borrows the connection's open one. The real
            // OleDbCommand instead throws InvalidOperationException when its connection has a
            // pending transaction that the command was not given.
            command.Transaction = this.Transaction?.Sqlite ?? this.Connection.Transaction?.Sqlite;
            var sql = new StringBuilder();
            char quote = '\0';
            int index = 0;
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    if (index >= this.parameters.Count || this.parameters[index].Value == null)
                        throw new OleDbException("No value given for one or more required parameters.", null);
                    sql.Append("@p").Append(++index);
                    command.Parameters.AddWithValue("@p" + index, this.parameters[index - 1].Value);
                    continue;
                }
                sql.Append(c);
            }
            command.CommandText = System.Text.RegularExpressions.Regex.Replace(sql.ToString(), @"\bCOUNTER\b", "INTEGER");
            return command;
        }

        private string JetMessage(SqliteException ex)
        {
            const string missingTable = "no such table: ";
            if (ex.Message.Contains(missingTable))
            {
                string table = ex.Message.Substring(ex.Message.IndexOf(missingTable) + missingTable.Length).TrimEnd('.', '\'');
                return $"The Microsoft Jet database engine cannot find the input table or query '{table}'.  Make sure it exists and that its name is spelled correctly.";
            }
            if (ex.SqliteExtendedErrorCode == 1555 || ex.SqliteExtendedErrorCode == 2067)
                return "The changes you requested to the table were not successful because they would create duplicate values in the index, primary key, or relationship.  Change the data in the field or fields that contain duplicate data, remove the index, or redefine the index to permit duplicate entries and try again.";
            if (ex.SqliteExtendedErrorCode == 787)
            {
                string[] violation = this.FindForeignKeyViolation();
                if (violation != null && violation[1] != null)
                    return $"You cannot add or change a record because a related record is required in table '{violation[1]}'.";
                if (violation != null)
                    return $"The record cannot be deleted or changed because table '{violation[0]}' includes related records.";
            }
            return ex.Message;
        }

        /// <summary>
        /// SQLite does not say which key failed, so the statement is run again with the keys
        /// checked only at the end, the broken reference is read, and the run is undone. Gives
        /// the table holding it and, when the statement wrote that table, its parent table.
        /// </summary>
        private string[] FindForeignKeyViolation()
        {
            var statements = new List<string> { "SAVEPOINT jet_fk", "PRAGMA defer_foreign_keys = ON" };
            string[] violation = null;
            try
            {
                foreach (var text in statements)
                    using (var command = this.CreateSqliteCommand(text))
                        command.ExecuteNonQuery();
                string written;
                using (var command = this.CreateSqliteCommand(this.CommandText))
                {
                    command.ExecuteNonQuery();
                    written = command.CommandText;
                }
                using (var check = this.CreateSqliteCommand("PRAGMA foreign_key_check"))
                using (var reader = check.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        string table = reader.GetString(0);
                        bool isWritten = System.Text.RegularExpressions.Regex.IsMatch(written, $@"^\s*(INSERT\s+INTO|UPDATE)\s+\[?{System.Text.RegularExpressions.Regex.Escape(table)}\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        violation = new[] { table, isWritten ? reader.GetString(2) : null };
                    }
                }
            }
            catch (SqliteException) { }
            finally
            {
                foreach (var text in new[] { "ROLLBACK TO jet_fk", "RELEASE jet_fk" })
                    using (var command = this.CreateSqliteCommand(text))
                        try { command.ExecuteNonQuery(); } catch (SqliteException) { }
            }
            return violation;
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        /// <summary>
        /// DbType, Size and the other settings are only stored, and each value is bound to SQLite
        /// by its .NET type. The real OleDbParameter binds by the declared type.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        [Diagnostics.CodeAnalysis.AllowNull]
        public override string ParameterName { get; set; } = string.Empty;
        public override int Size { get; set; }
        [Diagnostics.CodeAnalysis.AllowNull]
        public override string SourceColumn { get; set; } = string.Empty;
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public override int Count { get { return this.items.Count; } }
        public override object SyncRoot { get { return this.items; } }
        public new OleDbParameter this[int index] { get { return this.items[index]; } }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new OleDbParameter { ParameterName = parameterName, Value = value };
            this.items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            this.items.Add((OleDbParameter)value);
            return this.items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
                this.Add(value);
        }

        public override void Clear() { this.items.Clear(); }
        public override bool Contains(object value) { return this.items.Contains(value); }
        public override bool Contains(string value) { return this.IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)this.items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return this.items.GetEnumerator(); }
        public override int IndexOf(object value) { return this.items.IndexOf((OleDbParameter)value); }
        public override int IndexOf(string parameterName) { return this.items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { this.items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { this.items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { this.items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { this.RemoveAt(this.IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return this.items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this.items[this.IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { this.items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { this.items[this.IndexOf(parameterName)] = (OleDbParameter)value; }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        private static readonly string[] YesNoTypes = { "BIT", "YESNO", "LOGICAL", "BOOLEAN" };
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public override object this[int ordinal] { get { return this.GetValue(ordinal); } }
        public override object this[string name] { get { return this.GetValue(this.GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return this.reader.FieldCount; } }
        public override bool HasRows { get { return this.reader.HasRows; } }
        public override bool IsClosed { get { return this.reader.IsClosed; } }
        public override int RecordsAffected { get { return this.reader.RecordsAffected; } }

        /// <summary>
        /// The value as Jet types it: Yes/No columns as bool, whole numbers as int (Long).
        /// </summary>
        public override object GetValue(int ordinal)
        {
            object value = this.reader.GetValue(ordinal);
            if (value is long number)
            {
                if (YesNoTypes.Contains(this.reader.GetDataTypeName(ordinal).ToUpperInvariant()))
                    return number != 0;
                return checked((int)number);
            }
            return value;
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, this.FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = this.GetValue(i);
            return count;
        }

        /// <summary>
        /// The typed getters convert through Convert, so GetInt32 on a Double column rounds instead
        /// of failing; a real OleDbDataReader throws InvalidCastException when the column's type
        /// differs.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(this.GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(this.GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return this.reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return this.reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return this.reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return this.reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return this.reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return this.reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(this.GetValue(ordinal)); }
        /// <summary>
        /// Reports SQLite's field type, so an integer column gives Int64 here although GetValue
        /// returns int or bool; a real OleDbDataReader reports the type that GetValue returns.
        /// </summary>
        public override Type GetFieldType(int ordinal) { return this.reader.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(this.GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return this.reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(this.GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(this.GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(this.GetValue(ordinal)); }
        public override string GetName(int ordinal) { return this.reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return this.reader.GetOrdinal(name); }
        public override string GetString(int ordinal) { return this.reader.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return this.reader.IsDBNull(ordinal); }
        public override bool NextResult() { return this.reader.NextResult(); }
        public override bool Read() { return this.reader.Read(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.reader.Dispose();
            base.Dispose(disposing);
        }
    }
}
