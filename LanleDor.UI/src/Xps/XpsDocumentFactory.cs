/*
 * Loads XPS content from a byte array by opening it as an in-memory package registered in
 * PackageStore under a new GUID-based URI. Dispose must later receive the same document to
 * unregister and close it.
 */
using System;
using System.IO;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.IO.Packaging;

namespace LanleDor.UI.Xps
{
    public static class XpsDocumentFactory
    {
        public static XpsDocument Create(byte[] bytes)
        {
            var package = Package.Open(new MemoryStream(bytes));
            var uri = new Uri("memorystream://" + Guid.NewGuid());

            PackageStore.AddPackage(uri, package);

            return new XpsDocument(package, CompressionOption.Normal, uri.ToString());
        }

        public static void Dispose(XpsDocument document)
        {
            PackageStore.RemovePackage(document.Uri);
            document.Close();
        }
    }
}
