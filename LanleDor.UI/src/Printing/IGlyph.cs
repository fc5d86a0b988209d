/*
 * Contract for an item that draws itself with System.Drawing inside a given rectangle.
 */
using System.Drawing;

namespace LanleDor.UI.Printing
{
    public interface IGlyph
    {
        void Draw(Graphics graphics, Rectangle bounds);
    }
}
