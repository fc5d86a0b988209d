/*
 * Returns the full text of an embedded resource in this class's own assembly, named in the form
 * QueryResourcePaths builds.
 */
using System.IO;
using System.Reflection;

namespace LanleDor.BeltaBex.DAL.Queries; 
public static class QueryResources {
    public static string GetQuery(string queryFilePath) {
        // An unknown name makes GetManifestResourceStream return null, and the StreamReader
        // constructor then throws ArgumentNullException.
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(queryFilePath))
        using (StreamReader reader = new StreamReader(stream)) {
            return reader.ReadToEnd();
        }
    }
}
