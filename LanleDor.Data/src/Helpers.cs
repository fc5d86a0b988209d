/*
 * Reads typed values from an IDataReader by column name, and converts byte counts to and from
 * binary units (KB to TB, powers of 1024) for data binding. Every typed reader helper goes through
 * GetValue, a plain cast, so the column's stored type must match exactly. The converter takes its
 * unit from the binding parameter, and both directions share one static unit table.
 */
using System;
using System.Data;
using System.Windows.Data;
using System.Collections.Generic;
using System.Globalization;

namespace LanleDor.Data {
	public static class IDataReaderExtensions {
		/// <summary>
		/// The cast unboxes the column value, so a DBNull value or a different boxed type (an Int64
		/// column read as Int32) throws InvalidCastException; check IsDBNull first for nullable
		/// columns.
		/// </summary>
		public static T GetValue<T>(this IDataReader reader, string columnName) {
			return (T)reader[columnName];
		}

		public static string GetString(this IDataReader reader, string columnName) {
			return reader.GetValue<string>(columnName);
		}

		public static Int32 GetInt32(this IDataReader reader, string columnName) {
			return reader.GetValue<Int32>(columnName);
		}

		public static double GetDouble(this IDataReader reader, string columnName) {
			return reader.GetValue<double>(columnName);
		}

		public static Guid GetGuid(this IDataReader reader, string columnName) {
			return reader.GetValue<Guid>(columnName);
		}

		public static DateTime GetDateTime(this IDataReader reader, string columnName) {
			return reader.GetValue<DateTime>(columnName);
		}

		public static bool GetBoolean(this IDataReader reader, string columnName) {
			return reader.GetValue<bool>(columnName);
		}

		/// <summary>
		/// Resolves the name to an ordinal first, so an unknown column name throws before any null
		/// check happens.
		/// </summary>
		public static bool IsDBNull(this IDataReader reader, string columnName) {
			return reader.IsDBNull(reader.GetOrdinal(columnName));
		}
	}

	public class FileLengthConverter : IValueConverter {
		/// <summary>
		/// Maps a unit name to its size in bytes; the lookups are case-sensitive, so "kb" is
		/// rejected.
		/// </summary>
		private static readonly Dictionary<string, double> Conversions;

		static FileLengthConverter() {
			Conversions = new Dictionary<string, double>();
			Conversions.Add("KB", 1024);			// 1 KB = 1024 bytes
			Conversions.Add("MB", 1048576);			// 1 MB = 1024 * 1024 bytes
			Conversions.Add("GB", 1073741824);		// 1 GB = 1024 * 1024 * 1024 bytes
			Conversions.Add("TB", 1099511627776);	// 1 TB = 1024 * 1024 * 1024 * 1024 bytes
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var bytes = System.Convert.ToDouble(value);
			var unit = System.Convert.ToString(parameter);

			if (!Conversions.ContainsKey(unit)) {
				throw new ArgumentException(
					string.Format("The target unit '{0}' is not recognized. A unit value of KB, MB, GB, or TB should be used.", unit)
				);
			}
			
			// The result is rounded to two decimals and raised to at least 1: 512 bytes as KB
			// gives 0.5, shown as 1, while 1536 bytes gives 1.5.
			var length = Math.Round(bytes / Conversions[unit], 2);
			var result = (length < 1) ? 1 : length;
			
			return System.Convert.ChangeType(result, targetType);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// Fractional lengths are rounded to a whole number before scaling, so 1.5 KB becomes 2
			// and then 2048 bytes.
			var length = System.Convert.ToInt64(value);
			var unit = System.Convert.ToString(parameter);

			if (!Conversions.ContainsKey(unit)) {
				throw new ArgumentException(
					string.Format("The target unit '{0}' is not recognized. A unit value of KB, MB, GB, or TB should be used.", unit)
				);
			}

			return System.Convert.ChangeType(length * Conversions[unit], targetType);
		}
	}
}
