/*
 * Contract for documents that can be sent to a printer or shown in a print preview.
 */
namespace LanleDor.UI.Printing
{
    public interface IPrintDocument
    {
        void Print();
        void PrintPreview();
    }
}
