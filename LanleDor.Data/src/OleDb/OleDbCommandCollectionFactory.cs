/*
 * Splits a batch on semicolons into OleDbCommands that share the given connection and transaction,
 * skipping blank pieces.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;

namespace LanleDor.Data.OleDb {
	public class OleDbCommandCollectionFactory : IDbCommandCollectionFactory {
		public const char StatementDelimiter = ';';
		
		public DbCommandCollection Create(string statementBatch, DbConnection connection, DbTransaction transaction = null) {
			var results = new DbCommandCollection();
			var statements = statementBatch.Split(StatementDelimiter);
			
			foreach (var statement in statements) {
				// Trims only CR, LF and spaces, so tabs stay at the ends.
				var trimmed = statement.Trim(new char[] { '\r', '\n', ' ' });
				
				if (string.IsNullOrWhiteSpace(trimmed))continue;

				var command = new OleDbCommand();
				command.CommandText = trimmed;
				// The casts throw if a non-OleDb connection or transaction is passed; a null
				// transaction stays null.
				command.Connection = (OleDbConnection)connection;
				command.Transaction = (OleDbTransaction)transaction;

				results.Add(command);
			}

			return results;
		}
	}
}
