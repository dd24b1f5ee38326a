/*
 * Provides a wizard page for choosing sample folders with a ".D" extension. A folder counts as a
 * sample when it holds exactly one analysis.baf or analysis.yep file. Each change in the embedded
 * folder selector copies the selection into the shared ImportParameters and raises ValuesChanged.
 * Moving Next stores the browsed folder in StartingFolderPath, which GenericOpenFiles compares
 * with the saved path after the wizard closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    public class BrukerFolderSelector : UserControl, IWizardPage
    {
        private readonly ImportParameters parameters;
        private IContainer components;
        private DataFolderSelector dataFolderSelector;

        public string StartingFolderPath { get; private set; }

        public BrukerFolderSelector(ImportParameters parameters, string startingFolderPath)
        {
            StartingFolderPath = startingFolderPath;
            // InitializeComponent creates dataFolderSelector, so it must run before the lines
            // below touch that field.
            InitializeComponent();
            this.parameters = parameters;
            dataFolderSelector.FolderPath = StartingFolderPath;

            dataFolderSelector.SetFolderExtension(".D");

            dataFolderSelector.IsASampleFolder += dataFolderSelector_IsASampleFolder;
            dataFolderSelector.FolderSelectionChanged += dataFolderSelector_FolderSelectionChanged;
        }

        private void dataFolderSelector_FolderSelectionChanged(object sender, EventArgs e)
        {
            // The list is copied at each change, so ImportParameters.Samples holds the selection
            // as it stood when the wizard closed.
            parameters.Samples = SelectedSamples.ToList();
            if (ValuesChanged != null)
            {
                ValuesChanged(this, new EventArgs());
            }
        }

        private static void dataFolderSelector_IsASampleFolder(object sender, IsASampleFolderArgs e)
        {
            // A folder holding both analysis.baf and analysis.yep counts 2 and is not a sample,
            // and a folder with neither counts 0.
            e.IsASampleFolder = DataFiles(e.Folder).Count() == 1;
        }

        public static IEnumerable<FileInfo> DataFiles(DirectoryInfo topFolder)
        {
            var list = new List<FileInfo>();
            // These are exact file names, so the list has at most one of each, baf before yep;
            // SharedReader.CreateReader also requires exactly one entry.
            list.AddRange(topFolder.GetFiles("analysis.baf"));
            list.AddRange(topFolder.GetFiles("analysis.yep"));
            return list;
        }

        public IEnumerable<FileSystemInfo> SelectedSamples { get { return dataFolderSelector.SelectedSamples; } }

        public event EventHandler ValuesChanged;

        public UserControl PageControl { get { return this; } }

        public string Title { get { return "Select samples"; } }

        public string Subtitle { get { return "Select folders containing .baf or .yep files"; } }

        /// <summary>
        /// Next is allowed only once at least one sample folder is selected.
        /// </summary>
        public bool CanContinue { get { return SelectedSamples.Any(); } }

        public bool IsRelevant { get { return true; } }

        public bool Deactivate(WizardDirection direction)
        {
            // Only moving forward records the folder; going Back leaves the original starting path
            // in place.
            if (direction == WizardDirection.Next)
                StartingFolderPath = dataFolderSelector.FolderPath;
            return true;
        }

        public void Activate(WizardDirection direction) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dataFolderSelector = new DataFolderSelector();
            SuspendLayout();
            // 
            // dataFolderSelector
            // 
            dataFolderSelector.Dock = DockStyle.Fill;
            dataFolderSelector.Location = new Point(0, 0);
            dataFolderSelector.Name = "dataFolderSelector";
            dataFolderSelector.Size = new Size(592, 451);
            dataFolderSelector.TabIndex = 1;
            // 
            // BrukerFolderSelector
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataFolderSelector);
            Name = "BrukerFolderSelector";
            Size = new Size(592, 451);
            ResumeLayout(false);
        }
    }
}
