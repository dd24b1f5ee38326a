using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WcfRawDataReaderClient
{
    public class IsASampleFolderArgs : EventArgs
    {
        public IsASampleFolderArgs(DirectoryInfo folder)
        {
            Folder = folder;
            IsASampleFolder = true;
        }

        public DirectoryInfo Folder { get; private set; }

        public bool IsASampleFolder { get; set; }
    }

    /// <summary>
    /// A folder path with a Browse button, and a checked list of the sample folders inside it: the
    /// sub-folders whose names end with the folder extension and that IsASampleFolder accepts.
    /// </summary>
    public class DataFolderSelector : UserControl
    {
        private readonly TextBox folderTextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Button browseButton = new Button { Text = "Browse...", Dock = DockStyle.Right };
        private readonly CheckedListBox sampleList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };
        private string folderExtension = string.Empty;

        public DataFolderSelector()
        {
            var pathPanel = new Panel { Dock = DockStyle.Top, Height = 24 };
            pathPanel.Controls.Add(folderTextBox);
            pathPanel.Controls.Add(browseButton);
            Controls.Add(sampleList);
            Controls.Add(pathPanel);

            folderTextBox.TextChanged += (sender, e) => RefreshSamples();
            browseButton.Click += browseButton_Click;
            // ItemCheck comes before the check state changes, so the selection is announced
            // once the change has been made.
            sampleList.ItemCheck += (sender, e) => BeginInvoke((Action)(() =>
            {
                if (FolderSelectionChanged != null)
                    FolderSelectionChanged(this, EventArgs.Empty);
            }));
        }

        public event EventHandler<IsASampleFolderArgs> IsASampleFolder;

        public event EventHandler FolderSelectionChanged;

        public string FolderPath
        {
            get { return folderTextBox.Text; }
            set { folderTextBox.Text = value; }
        }

        public IEnumerable<FileSystemInfo> SelectedSamples
        {
            get { return sampleList.CheckedItems.Cast<FileSystemInfo>(); }
        }

        public void SetFolderExtension(string extension)
        {
            folderExtension = extension;
            RefreshSamples();
        }

        /// <summary>
        /// The list is first filled when the control loads, once its owner has set the path, the
        /// extension and the IsASampleFolder handler.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillSamples();
        }

        private void RefreshSamples()
        {
            if (Created)
                FillSamples();
        }

        private void FillSamples()
        {
            sampleList.Items.Clear();
            if (!Directory.Exists(FolderPath))
                return;
            foreach (var folder in new DirectoryInfo(FolderPath).GetDirectories())
            {
                if (!folder.Name.EndsWith(folderExtension, StringComparison.OrdinalIgnoreCase))
                    continue;
                var args = new IsASampleFolderArgs(folder);
                if (IsASampleFolder != null)
                    IsASampleFolder(this, args);
                if (args.IsASampleFolder)
                    sampleList.Items.Add(folder);
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = FolderPath })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    FolderPath = dialog.SelectedPath;
            }
        }
    }
}
