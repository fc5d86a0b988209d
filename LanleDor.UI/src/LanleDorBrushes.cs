/*
 * Shared brushes for display states: flat ones in Solid, and vertically shaded ones in Gradient
 * that run light at the top to dark at the bottom (angle 90). Factories build horizontal bar fills
 * sized to a reading. Each bar runs left to right (angle 0) from a dark tint to full colour at the
 * fill fraction. There a transparent stop at the same offset makes a hard edge, so colour covers
 * that fraction and the rest shows through.
 */
using System.Windows;
using System.Windows.Media;
using LanleDor.Sensors;

namespace LanleDor.UI
{
    public static class LanleDorBrushes
    {
        public static class Solid
        {
            public static readonly Brush Waiting = Brushes.Gray;
            public static readonly Brush DataOld = Brushes.Blue;
            public static readonly Brush AllClear = Brushes.LightGreen;
            public static readonly Brush Caution = Brushes.White;
            public static readonly Brush Warning = Brushes.Yellow;
            public static readonly Brush RedAlert = Brushes.Red;
            public static readonly Brush TestFailed = Brushes.Orange;
            public static readonly Brush Testing = Brushes.LightBlue;
        }

        public static class Gradient
        {
            public static readonly Brush Waiting = new LinearGradientBrush(Colors.LightGray, Colors.Gray, 90);
            public static readonly Brush DataOld = new LinearGradientBrush(Colors.Blue, Colors.DarkBlue, 90);
            public static readonly Brush Testing = new LinearGradientBrush(Colors.LightBlue, Color.FromArgb(255, 86, 108, 115), 90);
            public static readonly Brush TestFailed = new LinearGradientBrush(Colors.Orange, Color.FromArgb(255,127,82,0), 90);
            public static readonly Brush AllClear = new LinearGradientBrush(Colors.LightGreen, Color.FromArgb(255, 72, 119, 72), 90);
            public static readonly Brush Caution = new LinearGradientBrush(Colors.White, Colors.Gray, 90);
            public static readonly Brush Warning = new LinearGradientBrush(Colors.Yellow, Color.FromArgb(255,128,128,0), 90);
            public static readonly Brush RedAlert = new LinearGradientBrush(Colors.Red, Color.FromArgb(255,128,0,0), 90);

            /// <summary>
            /// The fraction is lhl/12.0, so 12 fills the whole width. For example, 6 gives 0.5,
            /// with red reaching full strength at the middle and the right half transparent. The
            /// 12.0 keeps the division in floating point.
            /// </summary>
            public static Brush CreateLHLBrush(int lhl)
            {
                return new LinearGradientBrush(
                    new GradientStopCollection()
                    {
                        new GradientStop(Color.FromRgb(51, 0, 0), 0),
                        new GradientStop(Color.FromRgb(255, 0, 0), lhl/12.0),
                        new GradientStop(Colors.Transparent, lhl/12.0)
                    }, 0);
            }

            /// <summary>
            /// di is already a double, so the fraction is fractional. A di equal to half of
            /// MaximumDi fills half the width in yellow.
            /// </summary>
            public static Brush CreateDIBrush(double di)
            {
                return new LinearGradientBrush(
                    new GradientStopCollection()
                    {
                        new GradientStop(Color.FromRgb(51, 51, 0), 0),
                        new GradientStop(Color.FromRgb(255, 255, 0), di / WeatherReadout.MaximumDi),
                        new GradientStop(Colors.Transparent, di / WeatherReadout.MaximumDi)
                    }, 0);
            }

            /// <summary>
            /// The cast to double matters: integer division would give 0 for every ad below
            /// MaximumAd. With the cast, ad at half of MaximumAd fills half the width in orange.
            /// </summary>
            public static Brush CreateADBrush(int ad)
            {
                return new LinearGradientBrush(
                    new GradientStopCollection()
                    {
                        new GradientStop(Color.FromRgb(51, 17, 0), 0),
                        new GradientStop(Color.FromRgb(255, 102, 0), ad / (double)WeatherReadout.MaximumAd),
                        new GradientStop(Colors.Transparent, ad / (double)WeatherReadout.MaximumAd)
                    }, 0);
            }
        }
    }
}
