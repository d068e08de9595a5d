/*
 * Edits the sample point range, time quanta count range and synchronization jump width filters of
 * a BitrateSeeker that is shared between pages. On construction it loads the SJA1000 limits and
 * fills each checkbox and text box from the seeker's current FilterBy flags and values. While the
 * user types, handlers block pasting and any keystroke that would not leave an integer. When a box
 * loses focus, its value is clamped and a reversed From/To pair is swapped. Back and Calculate
 * rebuild the seeker's filter flags and values from the controls, then pass the same seeker to the
 * next page.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Peak.Can.Bitrate;
using static Peak.Can.Bitrate.CalculationLimits;
using BitrateTool.Controls;
using BitrateTool.Properties;

namespace BitrateTool
{
	/// <summary>
	/// Interaction logic for Page4_SJA1000_CONFIG.xaml
	/// </summary>
	public partial class Page4_SJA1000_Config : System.Windows.Controls.Page
	{
		/// <summary>
		/// Seeker received from the previous page and handed on unchanged by reference, so edits
		/// made here carry to whichever page comes next.
		/// </summary>
		private readonly BitrateSeeker m_Calculator;
		/// <summary>
		/// SJA1000 limits, used to clamp the time quanta boxes and the SJW box on load and on focus
		/// loss.
		/// </summary>
		private readonly DataRanges m_dataRanges;

		#region Contructor
		public Page4_SJA1000_Config(BitrateSeeker seekerObject)
		{
			InitializeComponent();

			this.m_Calculator = seekerObject;
			this.m_dataRanges = CalculationLimits.GetLimits(Peak.Can.Bitrate.BitrateType.Sja1000);
			// Must follow InitializeComponent, because it writes into the controls that the XAML
			// creates.
			AdjustInformation();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Adjusts the information.
		/// </summary>
		private void AdjustInformation()
		{
			txtDescriptionSamplePoint.Text = Properties.Resources.EN_SJA1000_SamplePoint;
			txtDescriptionTimeQuanta.Text = Properties.Resources.EN_SJA1000_TimeQuanta;
			txtDescriptionSjw.Text = Properties.Resources.EN_SJA1000_SynchronisationJumpWidth;

			CheckSamplePointValues();
			CheckBitDurationValues();
			CheckSjwValues();
		}

		private void CheckSamplePointValues()
		{
			this.chbSamplePoint.isCheckboxChecked = this.m_Calculator.FilterBy.HasFlag(Peak.Can.Bitrate.FilterOptions.SamplePoint);

			this.txtSamplePointFrom.Text = this.m_Calculator.MinimumSamplePoint.ToString();
			this.txtSamplePointTo.Text = this.m_Calculator.MaximumSamplePoint.ToString();
		}

		private void CheckBitDurationValues()
		{
			this.chbTimeQuanta.isCheckboxChecked = this.m_Calculator.FilterBy.HasFlag(Peak.Can.Bitrate.FilterOptions.TimeQuanta);

			this.txtTimeQuantaFrom.Text = this.m_Calculator.MinimumTimeQuantumCount.ToString();
			this.txtTimeQuantaTo.Text = this.m_Calculator.MaximumTimeQuantumCount.ToString();
		}

		private void CheckSjwValues()
		{

			this.chbSjw.isCheckboxChecked = this.m_Calculator.FilterBy.HasFlag(Peak.Can.Bitrate.FilterOptions.SynchronizationJumpWidth);

			// A stored SJW above the SJA1000 maximum is shown as the maximum; for example, a
			// stored 6 with a maximum of 4 displays 4.
			this.txtSJW.Text = this.m_Calculator.SynchronizationJumpWidth <= m_dataRanges.MaximumSynchronizationJumpWidth
							 ? this.m_Calculator.SynchronizationJumpWidth.ToString()
							 : m_dataRanges.MaximumSynchronizationJumpWidth.ToString();
		}

		/// <summary>
		/// Compiles the values.
		/// </summary>
		/// <returns>true/false</returns>
		private bool CompileValues()
		{
			//---hardwired to 8 MHz
			this.m_Calculator.FilterBy = FilterOptions.Frequency;
			// FilterBy was assigned rather than ORed just above, so flags from earlier visits are
			// cleared and only the checkboxes below can add them back. The frequency list holds a
			// single 8 MHz entry.
			this.m_Calculator.RequiredFrequencies = new ClockFrequency[] { ClockFrequency.Mhz_08 };

			// Each step ORs in its flag and overwrites its values only when its checkbox is set.
			// An unchecked filter loses its flag but keeps its previous minimum and maximum in the
			// seeker.
			CheckSamplePoint();
			CheckBitDuration();
			CheckSjw();

			return true;
		}

		private void CheckSamplePoint()
		{
			if (this.chbSamplePoint.isCheckboxChecked == true)
			{
				this.m_Calculator.FilterBy |= Peak.Can.Bitrate.FilterOptions.SamplePoint;

				this.m_Calculator.MinimumSamplePoint = Convert.ToDouble(this.txtSamplePointFrom.Text);
				this.m_Calculator.MaximumSamplePoint = Convert.ToDouble(this.txtSamplePointTo.Text);
			}
		}

		private void CheckBitDuration()
		{
			if (this.chbTimeQuanta.isCheckboxChecked == true)
			{
				this.m_Calculator.FilterBy |= Peak.Can.Bitrate.FilterOptions.TimeQuanta;

				// Parsed as unsigned; the focus-loss handler has already kept these boxes between
				// the SJA1000 minimum and maximum time quanta.
				this.m_Calculator.MinimumTimeQuantumCount = Convert.ToUInt32(this.txtTimeQuantaFrom.Text);
				this.m_Calculator.MaximumTimeQuantumCount = Convert.ToUInt32(this.txtTimeQuantaTo.Text);
			}
		}

		private void CheckSjw()
		{
			if (this.chbSjw.isCheckboxChecked == true)
			{
				this.m_Calculator.FilterBy |= Peak.Can.Bitrate.FilterOptions.SynchronizationJumpWidth;

				this.m_Calculator.SynchronizationJumpWidth = Convert.ToUInt32(this.txtSJW.Text);
			}
		}
		#endregion

		#region Event Handling
		/// <summary>
		/// Only Paste is marked handled, so pasted text cannot bypass the per-keystroke integer
		/// check, while other commands still run.
		/// </summary>
		private void txtInput_PreviewExecuted(Object sender, ExecutedRoutedEventArgs e)
		{
			//Pasting must be prevented
			e.Handled = e.Command == ApplicationCommands.Paste;
		}

		private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			//Only integer can be added
			// Checks the existing text with the new characters appended, so a keystroke is
			// rejected when the result would not parse as an int.
			e.Handled = !int.TryParse((sender as TextBox)?.Text + e.Text, out _);
		}

		private void txtTimeQuanta_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox senderTextBox = sender as TextBox;

			// Empty text or a value below the minimum becomes the minimum; the next check then
			// caps the value at the maximum.
			if ((senderTextBox.Text == string.Empty) ||
				(int.Parse(senderTextBox.Text) < m_dataRanges.MinimumTimeQuanta))
			{
				senderTextBox.Text = m_dataRanges.MinimumTimeQuanta.ToString();
			}

			if (int.Parse(senderTextBox.Text) > m_dataRanges.MaximumTimeQuanta)
			{
				senderTextBox.Text = m_dataRanges.MaximumTimeQuanta.ToString();
			}

			// Keeps From at or below To. For example, From 20 and To 10 become From 10 and To 20.
			if (int.Parse(this.txtTimeQuantaFrom.Text) > int.Parse(this.txtTimeQuantaTo.Text))
			{
				string oldValue = this.txtTimeQuantaFrom.Text;

				this.txtTimeQuantaFrom.Text = this.txtTimeQuantaTo.Text;
				this.txtTimeQuantaTo.Text = oldValue;
			}
		}

		private void txtSamplePoint_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox senderTextBox = sender as TextBox;

			// Sample point is limited to percentages from 1 to 100 (a loaded one may hold a
			// fraction), empty counting as too low.
			if ((senderTextBox.Text == string.Empty) ||
				(double.Parse(senderTextBox.Text) < 1))
			{
				senderTextBox.Text = "1";
			}

			if (double.Parse(senderTextBox.Text) > 100)
			{
				senderTextBox.Text = "100";
			}

			// Swapping keeps From at or below To; both boxes hold numbers from 1 to 100 at
			// this point only if each was clamped on its own focus loss.
			if (double.Parse(this.txtSamplePointFrom.Text) > double.Parse(this.txtSamplePointTo.Text))
			{
				string oldValue = this.txtSamplePointFrom.Text;

				this.txtSamplePointFrom.Text = this.txtSamplePointTo.Text;
				this.txtSamplePointTo.Text = oldValue;
			}
		}

		private void txtSJW_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox senderTextBox = sender as TextBox;

			// Same clamping as the other boxes, with 1 as the floor and the SJA1000 maximum as the
			// ceiling.
			if ((senderTextBox.Text == string.Empty) ||
				(uint.Parse(senderTextBox.Text) < 1))
			{
				senderTextBox.Text = "1";
			}

			if (uint.Parse(senderTextBox.Text) > m_dataRanges.MaximumSynchronizationJumpWidth)
			{
				senderTextBox.Text = m_dataRanges.MaximumSynchronizationJumpWidth.ToString();
			}
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			// Sets the shared header each time the page loads.
			PageSwitcher.Header = Properties.Resources.EN_Title;
		}

		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			if (CompileValues() == true)
			{
				// The previous page receives the same seeker, now holding the values compiled
				// here.
				PageSwitcher.Switch(new Page3_SJA1000(m_Calculator));
			}
		}

		private void btnCalculate_Click(object sender, RoutedEventArgs e)
		{
			if (CompileValues())
			{
				// The calculation page runs with the filters and the 8 MHz frequency set by
				// CompileValues.
				PageSwitcher.Switch(new Page5_Calculation(this.m_Calculator));
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// Closes the application without compiling the values on this page.
			Utility.closeApp();
		}

		private void btnAbout_Click(object sender, RoutedEventArgs e)
		{
			Utility.ShowAboutPage();
		}
		#endregion
	}
}
