/*
 * Adds a Graphics extension that draws a Paragraph's text with its own font, brush and format,
 * wrapped inside the given rectangle.
 */
using System.Drawing;
using System.Windows.Media;
using LanleDor.UI.Printing;
using System.Windows.Interop;
using System.Windows;

namespace LanleDor.UI
{
    public static class GraphicsExtensions
    {
        public static void DrawParagraph(this Graphics graphics, Paragraph paragraph, RectangleF bounds)
        {
            graphics.DrawString(paragraph.Text, paragraph.Font, paragraph.Brush, bounds, paragraph.Format);
        }
    }
}
