/*
 * Steps through pages that the caller adds with AddPage before the form loads, showing only pages
 * whose IsRelevant is true. Back and Next first ask the current page's Deactivate, then move to
 * the nearest relevant page in that direction. Moving past the last relevant page sets
 * DialogResult.OK. Pages raise ValuesChanged to have the buttons recomputed, because relevance and
 * CanContinue can change while a page is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// Shows its relevant pages one at a time, under a header with the page's title and subtitle.
    /// Next reads Finish on the last page, which closes the wizard with DialogResult.OK.
    /// </summary>
    public class ImportWizard : Form
    {
        private readonly List<IWizardPage> pages = new List<IWizardPage>();
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 22 };
        private readonly Label subtitleLabel = new Label { Dock = DockStyle.Top, Height = 22 };
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly Button backButton = new Button { Text = "< Back", Dock = DockStyle.Right };
        private readonly Button nextButton = new Button { Text = "Next >", Dock = DockStyle.Right };
        private readonly Button cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        /// <summary>
        /// Null until OnLoad shows the first page.
        /// </summary>
        private IWizardPage currentPage;

        public ImportWizard()
        {
            titleLabel.Font = new Font(Font, FontStyle.Bold);
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonPanel.Controls.Add(backButton);
            buttonPanel.Controls.Add(nextButton);
            buttonPanel.Controls.Add(cancelButton);
            // Docking starts from the last control added, so the button panel takes the bottom
            // first. The title and subtitle then stack at the top, and the page panel fills what
            // is left.
            Controls.Add(pagePanel);
            Controls.Add(subtitleLabel);
            Controls.Add(titleLabel);
            Controls.Add(buttonPanel);
            ClientSize = new Size(600, 530);
            // Escape presses this button, and its DialogResult of Cancel closes the wizard.
            CancelButton = cancelButton;

            backButton.Click += (sender, e) => LeavePage(WizardDirection.Back);
            nextButton.Click += (sender, e) => LeavePage(WizardDirection.Next);
        }

        public void AddPage(IWizardPage page)
        {
            pages.Add(page);
            page.ValuesChanged += (sender, e) => UpdateButtons();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowPage(RelevantPage(1), WizardDirection.Next);
        }

        /// <summary>
        /// The nearest relevant page after (step 1) or before (step -1) the current one, or null.
        /// </summary>
        private IWizardPage RelevantPage(int step)
        {
            // While currentPage is still null, IndexOf gives -1. Step 1 then starts at index 0,
            // the first page, while step -1 starts at -2 and returns null at once.
            for (var i = pages.IndexOf(currentPage) + step; i >= 0 && i < pages.Count; i += step)
            {
                if (pages[i].IsRelevant)
                    return pages[i];
            }
            return null;
        }

        private void LeavePage(WizardDirection direction)
        {
            if (!currentPage.Deactivate(direction))
                return;
            var page = RelevantPage(direction == WizardDirection.Next ? 1 : -1);
            if (page == null)
                DialogResult = DialogResult.OK;
            else
                ShowPage(page, direction);
        }

        private void ShowPage(IWizardPage page, WizardDirection direction)
        {
            currentPage = page;
            titleLabel.Text = page.Title;
            subtitleLabel.Text = page.Subtitle;
            // Cleared first so that exactly one page control sits in the panel.
            pagePanel.Controls.Clear();
            page.PageControl.Dock = DockStyle.Fill;
            pagePanel.Controls.Add(page.PageControl);
            // Activate runs after the page is in place and before UpdateButtons, so any change it
            // makes to CanContinue shows on the buttons.
            page.Activate(direction);
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            backButton.Enabled = RelevantPage(-1) != null;
            // Recomputed on every update because a later page's relevance can change while this
            // page is shown.
            nextButton.Text = RelevantPage(1) == null ? "Finish" : "Next >";
            nextButton.Enabled = currentPage.CanContinue;
        }
    }
}
