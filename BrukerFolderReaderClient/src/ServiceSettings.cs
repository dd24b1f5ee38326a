/*
 * Holds the service executable's file name and a static, settable folder path shared across the
 * process, which starts as the relative current-directory path.
 */
namespace BrukerFolderReaderClient
{
    // This class contains service specific information.  
    public static class ServiceSettings
    {
        #region Fields

        public const string ServiceExecutable = "BrukerFolderReaderService.exe";

        private static string serviceFolder = ".\\";

        #endregion

        #region Properties
        public static string ServiceFolder
        {
            get { return serviceFolder; }
            set
            {
                // The value is stored unchanged, and every later read in the process sees it.
                serviceFolder = value;
            }
        }
        #endregion
    }
}
