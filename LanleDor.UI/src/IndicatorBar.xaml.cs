using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines a custom indicator bar user control.
    /// </summary>
    public partial class IndicatorBar : UserControl
    {
        /// <summary>
        /// All three properties share one callback, so any change resizes the bar. Each defaults to
        /// 0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(IndicatorBar), new FrameworkPropertyMetadata(new PropertyChangedCallback(AdjustIndicatorCallback)));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(IndicatorBar), new FrameworkPropertyMetadata(new PropertyChangedCallback(AdjustIndicatorCallback)));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(IndicatorBar), new FrameworkPropertyMetadata(new PropertyChangedCallback(AdjustIndicatorCallback)));

        /// <summary>
        /// Create a new indicator bar instance.
        /// </summary>
        public IndicatorBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle the indicatorBorder SizeChanged event to adjust the foreground indicator rectangle.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void indicatorBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The bar width is relative to the border's ActualWidth, so it is recomputed on every
            // resize.
            this.AdjustIndicator();
        }

        /// <summary>
        /// Defines the dependency property changed callback that is used
        /// to adjust the foreground indicator based on the changed value.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void AdjustIndicatorCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as IndicatorBar).AdjustIndicator();
        }

        /// <summary>
        /// Adjusts the foreground indicator based on the current indicator bar value.
        /// </summary>
        private void AdjustIndicator()
        {
            // Minimum plays no part here. For example, Value 30, Maximum 60 and a border 200 wide
            // give a width of 100. Keep Maximum above zero: 0/0 gives NaN, which WPF treats as
            // Auto width.
            this.foregroundRectangle.Width = ((this.Value / this.Maximum) * this.indicatorBorder.ActualWidth);
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        public Brush Foreground
        {
            get
            {
                return this.foregroundRectangle.Fill;
            }
            set
            {
                // This property hides the inherited Foreground and colours only the bar rectangle.
                this.foregroundRectangle.Fill = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the indicator.
        /// </summary>
        public double Minimum
        {
            get
            {
                return (double)base.GetValue(MinimumProperty);
            }
            // Clamping happens only in these CLR setters. XAML and bindings call SetValue directly
            // and skip it.
            set
            {
                // ensure the value is not a negative and less than the maximum value
                if (value < 0)
                    base.SetValue(MinimumProperty, (double)0);
                else if (value > this.Maximum)
                    base.SetValue(MinimumProperty, this.Maximum);
                else
                    base.SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the indicator.
        /// </summary>
        public double Maximum
        {
            get
            {
                return (double)base.GetValue(MaximumProperty);
            }
            // Set Maximum before Value. Value is clamped to the current Maximum, which defaults to
            // 0. For example, setting Value 30 first stores 0, and a later Maximum of 40 with
            // Value 50 stores 50.
            set
            {
                // ensure the value is greater than the minimum and current value
                if (value < this.Minimum)
                    base.SetValue(MaximumProperty, this.Minimum);
                else if (value < this.Value)
                    base.SetValue(MaximumProperty, this.Value);
                else
                    base.SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public double Value
        {
            get
            {
                return (double)base.GetValue(ValueProperty);
            }
            set
            {
                // ensure the value is between the minimum and maximum value
                if (value < this.Minimum)
                    base.SetValue(ValueProperty, this.Minimum);
                else if (value > this.Maximum)
                    base.SetValue(ValueProperty, this.Maximum);
                else
                    base.SetValue(ValueProperty, value);

            }
        }
    }
}
