/*
 * Pairs a ProgressBar with a text label defined in XAML. Each property reads and writes the inner
 * controls directly, and none stores a value of its own.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace LanleDor.UI
{
	public partial class TextProgressBar : UserControl
	{
		public TextProgressBar() {
			InitializeComponent();
		}

		#region Public Properties

		/// <summary>
		/// Browsable and Description expose these properties in a designer's property grid.
		/// </summary>
		[Browsable(true), Description("Indicates whether the progress bar displays a progress value or an indefinitelysliding value.")]
		public bool IsIndeterminate {
			get { return progressBar.IsIndeterminate; }
			set { progressBar.IsIndeterminate = value; }
		}

		[Browsable(true), Description("The minimum value that can be displays on the progress bar.")]
		public double Minimum {
			get { return progressBar.Minimum; }
			set { progressBar.Minimum = value; }
		}

		[Browsable(true), Description("The maximum value that can be displays on the progress bar.")]
		public double Maximum {
			get { return progressBar.Maximum; }
			set { progressBar.Maximum = value; }
		}

		/// <summary>
		/// The inner ProgressBar, as a RangeBase, coerces Value into the Minimum to Maximum range.
		/// </summary>
		[Browsable(true), Description("The value that is being displayed on the progress bar.")]
		public double Value {
			get { return progressBar.Value; }
			set { progressBar.Value = value; }
		}

		[Browsable(true), Description("The text to display on the progress bar.")]
		public string Text {
			// The getter casts label.Content back to a string.
			get { return (string)label.Content; }
			set { label.Content = value; }
		}

		#endregion
	}
}
