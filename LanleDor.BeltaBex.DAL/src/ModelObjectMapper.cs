/*
 * Copies column values into the writable public instance properties of an existing object by
 * reflection. The reader overload snapshots the current row into a name-to-value dictionary and
 * hands it to the dictionary overload, which sets each property whose name equals a key and skips
 * keys with no match.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LanleDor.BeltaBex.DAL; 
public class ModelObjectMapper {
    public ModelObjectMapper() {}

    public TResult Map<TResult>(IDataReader reader, TResult modelObject) { 
        Dictionary<string, object> columnValuesDictionary = [];

        // Reads the current row, so Read() must already have returned true; two columns with the
        // same name make Dictionary.Add throw.
        for (int i = 0; i < reader.FieldCount; i++) 
        {
            columnValuesDictionary.Add(reader.GetName(i), reader[i]);
        }

        return Map(columnValuesDictionary, modelObject);
    }

    /// <summary>
    /// Using reflection this method maps the specified column dictionary to the specified model object.
    /// </summary>
    public TResult Map<TResult>(Dictionary<string, object> columnValuesDictionary, TResult modelObject) {
        // GetType() gives the runtime type, so properties declared by a subclass of TResult are
        // filled too.
        IEnumerable<System.Reflection.PropertyInfo> modelProperties = modelObject.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
            .Where(p => p.CanWrite);

        foreach (string columnName in columnValuesDictionary.Keys) {
            // Name match is ordinal and case-sensitive, so a column "id" does not fill a property
            // "Id".
            System.Reflection.PropertyInfo modelProperty = modelProperties.FirstOrDefault(p => p.Name.Equals(columnName));

            if (modelProperty != null) {
                // Values are set unconverted: a database NULL arrives as DBNull.Value, and a value
                // whose type the property can't take makes SetValue throw.
                modelProperty.SetValue(modelObject, columnValuesDictionary[columnName], null);
            }
        }

        return modelObject;
    }
}
