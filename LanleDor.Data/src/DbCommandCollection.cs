using System.Collections.ObjectModel;
using System.Data.Common;

namespace LanleDor.Data {
	/// <summary>
	/// The commands made from one statement batch, in batch order.
	/// </summary>
	public class DbCommandCollection : Collection<DbCommand> {
	}
}
