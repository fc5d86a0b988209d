/*
 * Paints an energy bar by replacing a rectangle's fill with a newly built gradient brush on each
 * UpdateEnergyLevel call. CreateBrush does the work and is static, so it can also be used without
 * a control instance. The gradient starts at the horizontal center and runs right for positive
 * polarity and left otherwise, so the bar grows outward from the middle.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using LanleDor.Sensors;

namespace LanleDor.UI
{
    /// <summary>
    /// Interaction logic for EnergyBar.xaml
    /// </summary>
    public partial class EnergyBar : UserControl
    {
        public EnergyBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Updates the energy level.
        /// </summary>
        /// <param name="energyLevel">The energy level (0-6500).</param>
        /// <param name="energyPolarity">The polarity.</param>
        public void UpdateEnergyLevel(int energyLevel, EnergyPolarity energyPolarity)
        {
            energyRectangle.Fill = CreateBrush(energyLevel, energyPolarity);
        }

        /// <summary>
        /// Creates a linear gradient brush.
        /// </summary>
        /// <param name="energyLevel">The energy level (0-6500).</param>
        /// <param name="polarity">The polarity.</param>
        public static LinearGradientBrush CreateBrush(int energyLevel, EnergyPolarity polarity)
        {
            var brush = new LinearGradientBrush();
            // The quotient becomes the gradient offset where the color ends: offset 0 is the
            // center and 1 is the bar's outer edge, so 0.5 would fill halfway from the center to
            // that edge.
            double percentage = energyLevel / Energy.Max;
            if (polarity == EnergyPolarity.Positive)
            {
                brush.StartPoint = new Point(0.5, 0.5);
                brush.EndPoint = new Point(1, 0.5);
                // The transparent and dark stops share offset 0, giving a hard edge at the center,
                // and the dark tone brightens toward yellow up to the offset.
                brush.GradientStops.Add(new GradientStop(Colors.Transparent, 0));
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 128, 128, 0), 0));
                brush.GradientStops.Add(new GradientStop(Colors.Yellow, percentage));
                // A transparent stop at the same offset cuts the color off sharply and leaves the
                // rest of the rectangle clear.
                brush.GradientStops.Add(new GradientStop(Colors.Transparent, percentage));
            }
            else
            {
                brush.StartPoint = new Point(0.5, 0.5);
                // Mirrors the positive branch, with the end point at the left edge and red tones.
                brush.EndPoint = new Point(0, 0.5);
                brush.GradientStops.Add(new GradientStop(Colors.Transparent, 0));
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 128, 0, 0), 0));
                brush.GradientStops.Add(new GradientStop(Colors.Red, percentage));
                brush.GradientStops.Add(new GradientStop(Colors.Transparent, percentage));
            }

            return brush;
        }
    }
}
