/*
 * Holds the service location and filter strengths that both exported readers pass to their
 * centroid and profile readers.
 */
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    public static class SharedSettings
    {
        /// <summary>
        /// A relative default; assign ServiceFolder before any reader is constructed.
        /// </summary>
        private static string serviceFolder = @".\";

        public static string ServiceFolder
        {
            get { return serviceFolder; }
            set { serviceFolder = value; }
        }

        public const string ServiceExecutable = @"BrukerFolderReaderService.exe";

        public static readonly FilterStrengths FilterStrengths =
            new FilterStrengths()
            {
                Centroided = 0.01
            };
    }
}
