/*
 * Exposes through MEF a reader whose base class is given one centroid reader and one profile
 * reader. Both are set up from SharedSettings and this assembly.
 */
using System.ComponentModel.Composition;
using System.Reflection;

using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    /// <summary>
    /// Importers find this class by this exact contract string. Its Name metadata is the same as
    /// the metabolomics reader's, but its MethodIdentifier is different.
    /// </summary>
    [Export("Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod5")]
    [ExportMetadata ("Name", "Bruker Daltonics (.d)")]
    [ExportMetadata ("MethodIdentifier", "3E6B0392-976E-4739-81D4-7242A151FFA1")]
    public class LcmsNutrimatDataReader :
        InterleavedProfiledAndCentroidedDataReader<LcmsCentroidDataReader,LcmsProfileDataReader>,
        ILcmsDataReader
    {
        /// <summary>
        /// ServiceFolder is read here, so it must be set before this instance is created.
        /// </summary>
        public LcmsNutrimatDataReader() : base
            (
                new LcmsCentroidDataReader(SharedSettings.ServiceFolder, SharedSettings.ServiceExecutable, Assembly.GetExecutingAssembly(), SharedSettings.FilterStrengths),
                new LcmsProfileDataReader (SharedSettings.ServiceFolder, SharedSettings.ServiceExecutable, Assembly.GetExecutingAssembly(), SharedSettings.FilterStrengths)
            )
        {
        }
    }
}
