/*
 * Shows the six calibration numbers and a checkbox that turns calibration on, and copies each edit
 * straight into the MzCalibrationParameters object passed in, so the caller reads the results from
 * that object rather than from the page. Every edit also raises ValuesChanged, which a wizard uses
 * to refresh its buttons.
 */
using System;
using System.Windows.Forms;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    /// <summary>
    /// Wizard page for the lock mass calibration. Every change is written straight into the
    /// MzCalibrationParameters it was given.
    /// </summary>
    public class MzCalibrationPage : UserControl, IWizardPage
    {
        private readonly CheckBox calibrateCheckBox = new CheckBox { Text = "Perform lock mass calibration", Dock = DockStyle.Top };
        private readonly TableLayoutPanel inputPanel = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };

        public MzCalibrationPage(MzCalibrationParameters parameters)
        {
            // The order of these calls sets the order of the inputs in the panel: cutoff, m/z
            // window, m/z 1, charge 1, m/z 2, charge 2.
            AddInput("Intensity cutoff", parameters.IntensityCutoff, 2, value => parameters.IntensityCutoff = (double)value);
            AddInput("m/z window", parameters.MzWindow, 4, value => parameters.MzWindow = (double)value);
            AddInput("Calibrant m/z 1", parameters.CalibrationMz1, 4, value => parameters.CalibrationMz1 = (double)value);
            AddInput("Calibrant charge 1", parameters.CalibrationCharge1, 0, value => parameters.CalibrationCharge1 = (int)value);
            AddInput("Calibrant m/z 2", parameters.CalibrationMz2, 4, value => parameters.CalibrationMz2 = (double)value);
            AddInput("Calibrant charge 2", parameters.CalibrationCharge2, 0, value => parameters.CalibrationCharge2 = (int)value);

            // This is set before the CheckedChanged handler is attached, so building the page
            // neither writes back to the parameters nor raises ValuesChanged. The inputs stay
            // greyed out while calibration is off.
            calibrateCheckBox.Checked = inputPanel.Enabled = parameters.Calibrate;
            calibrateCheckBox.CheckedChanged += (sender, e) =>
            {
                parameters.Calibrate = inputPanel.Enabled = calibrateCheckBox.Checked;
                OnValuesChanged();
            };
            // Docking starts from the last control added, so the checkbox added after the panel
            // takes the top edge and the panel sits beneath it.
            Controls.Add(inputPanel);
            Controls.Add(calibrateCheckBox);
        }

        private void AddInput(string label, double value, int decimalPlaces, Action<decimal> store)
        {
            // Minimum stays at its default of 0, so a stored value below 0 or above 1000000000
            // makes this Value assignment throw. Value is set before the handler is attached, so
            // the starting value is not echoed back.
            var input = new NumericUpDown { DecimalPlaces = decimalPlaces, Maximum = 1000000000, Value = (decimal)value, Width = 120 };
            input.ValueChanged += (sender, e) =>
            {
                store(input.Value);
                OnValuesChanged();
            };
            inputPanel.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            inputPanel.Controls.Add(input);
        }

        private void OnValuesChanged()
        {
            if (ValuesChanged != null)
                ValuesChanged(this, EventArgs.Empty);
        }

        public event EventHandler ValuesChanged;

        public UserControl PageControl { get { return this; } }

        public string Title { get { return "Lock mass calibration"; } }

        public string Subtitle { get { return "Optionally correct m/z values against known calibrant masses"; } }

        public bool CanContinue { get { return true; } }

        public bool IsRelevant { get { return true; } }

        public bool Deactivate(WizardDirection direction)
        {
            return true;
        }

        public void Activate(WizardDirection direction) { }
    }
}
