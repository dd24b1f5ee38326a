using System;
using System.Windows.Forms;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// One page of an ImportWizard.
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>
        /// Raised when CanContinue or IsRelevant may have changed.
        /// </summary>
        event EventHandler ValuesChanged;

        UserControl PageControl { get; }

        string Title { get; }

        string Subtitle { get; }

        bool CanContinue { get; }

        /// <summary>
        /// The wizard skips a page that is not relevant.
        /// </summary>
        bool IsRelevant { get; }

        /// <summary>
        /// Returning false keeps the wizard on this page.
        /// </summary>
        bool Deactivate(WizardDirection direction);

        void Activate(WizardDirection direction);
    }

    public enum WizardDirection
    {
        Back,
        Next
    }
}
