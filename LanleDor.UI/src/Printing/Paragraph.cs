/*
 * A block of text with the font, brush and StringFormat for drawing it with System.Drawing,
 * defaulting to 10-point Arial in black.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace LanleDor.UI.Printing
{
    public class Paragraph
    {
        #region Properties

        public string Text { get; set; } = string.Empty;

        public Font Font { get; set; } = new Font("Arial", 10);

        public Brush Brush { get; set; } = Brushes.Black;

        public StringFormat Format { get; set; } = new StringFormat();

        #endregion

        #region Public Methods

        /// <summary>
        /// Measures with Font only; Format is not passed to MeasureString.
        /// </summary>
        public SizeF GetSize(Graphics graphics)
        {
            return graphics.MeasureString(Text, Font);
        }

        #endregion
    }
}
