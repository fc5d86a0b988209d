/*
 * Builds a named parameter through the command's own CreateParameter, so its type fits the
 * command's provider; the parameter is only returned and is not added to command.Parameters.
 */
using System.Data;

namespace LanleDor.BeltaBex.DAL; 
public static class IDbCommandExtensions {
    public static IDbDataParameter CreateParameter(this IDbCommand command, string name, object value) {
        IDbDataParameter dataParameter = command.CreateParameter();

        dataParameter.ParameterName = name;
        dataParameter.Value = value;

        return dataParameter;
    }
}
