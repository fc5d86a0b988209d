/*
 * Shows one sensor readout as a lightning-threat indicator, a sidebar of weather values and a
 * block of unit details. UpdateReadout stores the readout and then calls EnsureDataOld. If the
 * data is not old, it refreshes the unit details, the main indicator and the sidebar, in that
 * order. A 500 ms timer flashes the emergency label between yellow and red while the unit reports
 * an alert. previousFCC keeps the last FCC count so the "fccFlash" storyboard plays only when the
 * count rises.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LanleDor.Sensors;
using LanleDor.Sensors.Hardware;
using LanleDor.UI.Configuration;
using Timers = System.Timers;

namespace LanleDor.UI {
	/// <summary>
	/// Provides the UI for viewing the level of lightning threat as reported by a sensor.
	/// </summary>
	public partial class SensorReadingDisplayPanel : UserControl {
		/// <summary>
		/// Elapsed fires on a thread-pool thread, so the handler marshals to the Dispatcher before
		/// it touches the label.
		/// </summary>
		private Timers.Timer emergencyToggleTimer = new Timers.Timer(500.0D);
		/// <summary>
		/// Starts at 0, so the first readout with a positive FCC triggers the flash.
		/// </summary>
		private int previousFCC;
		private Storyboard fccFlashStoryBoard;

		/// <summary>
		/// Initializes a new instance of the SensorReadingDisplayPanel class.
		/// </summary>
		public SensorReadingDisplayPanel() {
			InitializeComponent();
			emergencyToggleTimer.Elapsed += new Timers.ElapsedEventHandler(emergencyToggleTimer_Elapsed);
			// The XAML resources exist only after InitializeComponent, which is why this lookup
			// comes after it.
			fccFlashStoryBoard = (Storyboard)this.Resources["fccFlash"];
		}

		/// <summary>
		/// Gets the most recent readout shown by the panel.
		/// </summary>
		public SensorReadout Readout { get; private set; }

		private void emergencyToggleTimer_Elapsed(object sender, Timers.ElapsedEventArgs e) {
			Dispatcher.Invoke(new Action(() => { ToggleEmergencyForegroundColor(); }));
		}

		void testFailInfoHyperlink_Click(object sender, RoutedEventArgs e) {
			// UseShellExecute lets the configured URL open in its default handler, and failures go
			// to ErrorReporting.
			try { Process.Start(new ProcessStartInfo(AppConfiguration.TestFailCodesDocumentURL) { UseShellExecute = true }); }
			catch (Exception exception) { LanleDor.Diagnostics.ErrorReporting.GetResponse(exception); }
		}

		private void ToggleEmergencyForegroundColor() {
			// Any colour other than yellow becomes yellow, so the 500 ms ticks alternate yellow
			// and red, one full cycle per second.
			if (((SolidColorBrush)emergencyValueLabel.Foreground).Color == Colors.Yellow)
				emergencyValueLabel.Foreground = Brushes.Red;
			else
				emergencyValueLabel.Foreground = Brushes.Yellow;
		}

		/// <summary>
		/// Gets a value indicating whether the most recent data read from the external data source
		/// has expired.
		/// </summary>
		public bool EnsureDataOld() {
			// This returns true only for an expired readout whose test is not running, and it also
			// writes DATA OLD on the indicator; a null readout returns false.
			if ((Readout != null) && (Readout.IsExpired)) {
				if (Readout.UnitReadout.TestResult.Status != TestStatus.Testing) {
					lightningThreatTextBlock.Text = "DATA OLD";
					lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.DataOld;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Updates the values, bars, and warning display of the user interface.
		/// </summary>
		/// <param name="readout">A class containing all of the information returned by the sensor when it
		/// is read from the external data source.</param>
		public void UpdateReadout(SensorReadout readout) {
			Readout = readout;
			// When the data is old, everything except the DATA OLD indicator keeps its previous
			// contents.
			if (!EnsureDataOld()) {
				UpdateUnitDetails();
				UpdateMainIndicator();
				UpdateMainIndicatorSidebar();
			}
		}

		private void UpdateMainIndicator() {
			// A null readout shows the waiting state and hides both the times and the support
			// link.
			if (Readout == null) {
				timesGrid.Visibility = Visibility.Hidden;
				lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.Waiting;
				lightningThreatTextBlock.Text = "WAITING...";
				contactSupportTextBlock.Visibility = Visibility.Collapsed;
			}
			else {
				timesGrid.Visibility = Visibility.Visible;
				serverTimeLabel.Content = Readout.ServerTime.ToLongTimeString();
				localTimeLabel.Content = Readout.LocalTime.ToLongTimeString();
				if (Readout.WeatherReadout.LightningAlert == LightningAlert.Unknown) {
					if (Readout.UnitReadout.TestResult.IsInFailureMode) {
						contactSupportTextBlock.Visibility = Visibility.Visible;
						lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.TestFailed;
						// e.g. a result code of 7 reads "TEST FAIL (7)".
						lightningThreatTextBlock.Text = string.Format("TEST FAIL ({0})", Readout.UnitReadout.TestResult.Code);
					}
					else {
						switch (Readout.UnitReadout.TestResult.Status) {
							// Pass and NotPerformed only hide the support link, so the indicator
							// keeps the fill and text it had before; statuses not listed change
							// nothing.
							case TestStatus.Pass:
							case TestStatus.NotPerformed:
								contactSupportTextBlock.Visibility = Visibility.Collapsed;
								break;
							case TestStatus.Testing:
								contactSupportTextBlock.Visibility = Visibility.Collapsed;
								lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.Testing;
								lightningThreatTextBlock.Text = "TESTING";
								break;
						}
					}
				}
				else {
					// A known alert hides the support link that a failure showed; alert values not
					// listed leave the indicator as it was.
					contactSupportTextBlock.Visibility = Visibility.Collapsed;
					switch (Readout.WeatherReadout.LightningAlert) {
						case LightningAlert.AllClear:
							lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.AllClear;
							lightningThreatTextBlock.Text = "ALL CLEAR";
							break;
						case LightningAlert.Caution:
							lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.Caution;
							lightningThreatTextBlock.Text = "CAUTION";
							break;
						case LightningAlert.RedAlert:
							lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.RedAlert;
							lightningThreatTextBlock.Text = "RED ALERT";
							break;
						case LightningAlert.Warning:
							lightningThreatColorRectangle.Fill = LanleDorBrushes.Gradient.Warning;
							lightningThreatTextBlock.Text = "WARNING";
							break;
					}
				}
			}
		}

		private void UpdateMainIndicatorSidebar() {
			// previousFCC is not reset here, so after a null readout the flash needs a count above
			// the last one shown.
			if (Readout == null) {
				lhlValueLabel.Content = "-";
				lhlLevelRectangle.Fill = Brushes.Transparent;
				diValueLabel.Content = "-";
				diLevelRectangle.Fill = Brushes.Transparent;
				adValueLabel.Content = "-";
				adLevelRectangle.Fill = Brushes.Transparent;
				fccValueLabel.Content = "-";
				energyBar.UpdateEnergyLevel(0, EnergyPolarity.Positive);
			}
			else {
				lhlValueLabel.Content = Readout.WeatherReadout.LHL.ToString();
				lhlLevelRectangle.Fill = LanleDorBrushes.Gradient.CreateLHLBrush(Readout.WeatherReadout.LHL);
				// DI shows one decimal, e.g. 3.14 reads "3.1".
				diValueLabel.Content = Readout.WeatherReadout.DI.ToString("0.0");
				diLevelRectangle.Fill = LanleDorBrushes.Gradient.CreateDIBrush(Readout.WeatherReadout.DI);
				adValueLabel.Content = Readout.WeatherReadout.AD.ToString();
				adLevelRectangle.Fill = LanleDorBrushes.Gradient.CreateADBrush(Readout.WeatherReadout.AD);
				// The flash starts before the label and previousFCC change, comparing the new
				// count with the last one shown.
				if (Readout.WeatherReadout.FCC > previousFCC) fccFlashStoryBoard.Begin();
				fccValueLabel.Content = Readout.WeatherReadout.FCC.ToString();
				previousFCC = Readout.WeatherReadout.FCC;
				energyBar.UpdateEnergyLevel(Readout.WeatherReadout.Energy.Level,
					Readout.WeatherReadout.Energy.Polarity);
			}
		}

		private void UpdateUnitDetails() {
			if (Readout == null) {
				modelValueLabel.Content = "-";
				formatValueLabel.Content = "-";
				rangeValueLabel.Content = "-";
				settingValueLabel.Content = "-";
				testValueLabel.Content = "-";
				// A null readout stops the flashing and restores the yellow label.
				emergencyToggleTimer.Stop();
				emergencyValueLabel.Content = "-";
				emergencyValueLabel.Foreground = Brushes.Yellow;
			}
			else {
				modelValueLabel.Content = Readout.UnitReadout.Name;
				// The format reads revision:S:MET or revision:S:PVC for Metal and Pvc, revision:L
				// or R:chip revision for a left or right side, and otherwise revision:revision
				// field.
				switch (Readout.UnitReadout.SensorType) {
					case SensorType.Metal:
						formatValueLabel.Content = string.Format("{0}:{1}:{2}",
							Readout.UnitReadout.Revision.StringRevision.ToString(),
							"S",
							"MET");
						break;
					case SensorType.Pvc:
						formatValueLabel.Content = string.Format("{0}:{1}:{2}",
							Readout.UnitReadout.Revision.StringRevision.ToString(),
							"S",
							"PVC");
						break;
					default:
						switch (Readout.UnitReadout.Side) {
							case SensorSide.Left:
								formatValueLabel.Content = string.Format("{0}:{1}:{2}",
									Readout.UnitReadout.Revision.StringRevision.ToString(),
									"L",
									Readout.UnitReadout.Revision.ChipRevision);
								break;
							case SensorSide.Right:
								formatValueLabel.Content = string.Format("{0}:{1}:{2}",
									Readout.UnitReadout.Revision.StringRevision.ToString(),
									"R",
									Readout.UnitReadout.Revision.ChipRevision);
								break;
							default:
								formatValueLabel.Content = string.Format("{0}:{1}",
									Readout.UnitReadout.Revision.StringRevision.ToString(),
									Readout.UnitReadout.Revision.RevisionField);
								break;
						}
						break;
				}
				rangeValueLabel.Content = Readout.UnitReadout.Range.ToString();
				settingValueLabel.Content = Readout.UnitReadout.Setting.ToString();
				// A NotPerformed status leaves the previous test text in place.
				if (Readout.UnitReadout.TestResult.Status != TestStatus.NotPerformed)
					testValueLabel.Content = Readout.UnitReadout.TestResult.ToString();
				// Alerts start the timer without resetting the colour, so the flashing goes on
				// from the current colour; other states change nothing.
				switch (Readout.UnitReadout.EmergencyState) {
					case EmergencyState.None:
						emergencyToggleTimer.Stop();
						emergencyValueLabel.Content = "None";
						emergencyValueLabel.Foreground = Brushes.Yellow;
						break;
					case EmergencyState.ForcedAlert:
						emergencyToggleTimer.Start();
						emergencyValueLabel.Content = "Forced Alert";
						break;
					case EmergencyState.UnitAlert:
						emergencyToggleTimer.Start();
						emergencyValueLabel.Content = "Unit Alert";
						break;
				}
			}
		}
	}
}
