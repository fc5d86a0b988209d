/*
 * Holds one shared OleDbConnection for the whole process and hands out commands bound to it.
 * GetConnection creates the connection lazily from the configured connection string, checks that
 * its data source file exists and opens it on demand. The CreateCommand overloads look up query
 * text by resource path and attach it to that connection, or to a caller's connection and
 * transaction. Repositories call CloseConnection after each command, and BeginCommandBatch and
 * EndCommandBatch suspend those closes so a run of calls reuses one open connection, closed once
 * at the end.
 */
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;

using LanleDor.BeltaBex.DAL.Configuration;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public static class DbHelper
    {
        static readonly System.Diagnostics.TraceSource Trace = new System.Diagnostics.TraceSource("LanleDor.BeltaBex.DAL");
        static OleDbConnection Connection = null;
        static int OpenCounter = 0;
        static int CloseCounter = 0;
        /// <summary>
        /// Counts opens and closes from the connection's own state events, so the totals include
        /// opens and closes made by any code holding this connection; other states are ignored.
        /// </summary>
        static void Connection_StateChange(object sender, StateChangeEventArgs e)
        {
            switch (e.CurrentState)
            {
                case ConnectionState.Closed:
                    ++CloseCounter;
                    Trace.TraceEvent(TraceEventType.Information, 0, $"Connection Closed. Total Opens: {OpenCounter} Total Closes: {CloseCounter}");
                    break;

                case ConnectionState.Open:
                    ++OpenCounter;
                    Trace.TraceEvent(TraceEventType.Information, 0, $"Connection Opened. Total Opens: {OpenCounter} Total Closes: {CloseCounter}");
                    break;
            }
        }

        public static OleDbConnection GetConnection(bool open = true)
        {
            if (Connection == null)
            {
                Connection = new OleDbConnection(AppConfiguration.ConnectionStrings.SitesConnectionString);
                Connection.StateChange += Connection_StateChange;
            }
            // Checked on every call, not only at creation, so a database file removed after
            // startup fails here with FileNotFoundException before any open attempt.
            if (!System.IO.File.Exists(Connection.DataSource))
            {
                throw new System.IO.FileNotFoundException($"Unable to find the database file at '{Connection.DataSource}'. Please contact LanleDor for assistance.");
            }
            // With open false, a closed connection is returned still closed; an already open
            // connection is returned as it is.
            if (open && Connection.State == ConnectionState.Closed)
            {
                Connection.Open();
            }
            return Connection;
        }

        public static OleDbCommand CreateCommand(string queryResourcePath)
        {
            return CreateCommand(queryResourcePath, GetConnection(true));
        }

        public static OleDbCommand CreateCommand(string queryResourcePath, OleDbConnection connection)
        {
            return CreateCommand(queryResourcePath, connection, null);
        }

        public static OleDbCommand CreateCommand(string queryResourcePath, OleDbConnection connection, OleDbTransaction transaction)
        {
            var query = QueryResources.GetQuery(queryResourcePath);
            var result = new OleDbCommand(query);
            Trace.TraceEvent(TraceEventType.Information, 0, "\r\nGenerated command '{0}' from query text '{1}': ", queryResourcePath, query);
            // A null connection falls back to the shared one, opened; the transaction is set only
            // when one is given.
            result.Connection = connection == null ? GetConnection(true) : connection;
            if (transaction != null)
            {
                result.Transaction = transaction;
            }
            return result;
        }

        public static void BeginCommandBatch()
        {
            _isBatching = true;
        }

        public static void EndCommandBatch()
        {
            _isBatching = false;
            CloseConnection();
        }

        /// <summary>
        /// While true, CloseConnection does nothing, so repository calls between BeginCommandBatch
        /// and EndCommandBatch share one open connection.
        /// </summary>
        static bool _isBatching = false;
        public static void CloseConnection()
        {
            if (!_isBatching)
            {
                Connection.Close();
            }
        }
    }
}
