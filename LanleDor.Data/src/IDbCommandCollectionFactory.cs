/*
 * Turns a statement batch into commands on one connection and an optional transaction.
 */
using System.Data.Common;

namespace LanleDor.Data {
	public interface IDbCommandCollectionFactory {
		DbCommandCollection Create(string statementBatch, DbConnection connection, DbTransaction transaction = null);
	}
}
