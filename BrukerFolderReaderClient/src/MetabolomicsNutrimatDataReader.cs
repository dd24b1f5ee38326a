/*
 * Exposes through MEF the metabolomics counterpart of the Lcms reader. It has the same display
 * name, service folder, executable and filter strengths, but its own contract string, method
 * identifier and centroid and profile reader types.
 */
using System.ComponentModel.Composition;
using System.Reflection;

using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    [Export("Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod5")]
    [ExportMetadata ("Name", "Bruker Daltonics (.d)")]
    [ExportMetadata ("MethodIdentifier", "D18EDDBF-B274-4404-B7AB-CBE74D7E049B")]
    public class MetabolomicsNutrimatDataReader :
        InterleavedProfiledAndCentroidedDataReader<MetabolomicsCentroidDataReader,MetabolomicsProfileDataReader>,
        ILcmsDataReader
    {
        /// <summary>
        /// Each reader gets the ServiceFolder string as it is at construction. Later assignments to
        /// SharedSettings do not reach readers that already exist.
        /// </summary>
        public MetabolomicsNutrimatDataReader () : base
            (
                new MetabolomicsCentroidDataReader (SharedSettings.ServiceFolder, SharedSettings.ServiceExecutable, Assembly.GetExecutingAssembly (), SharedSettings.FilterStrengths),
                new MetabolomicsProfileDataReader (SharedSettings.ServiceFolder, SharedSettings.ServiceExecutable, Assembly.GetExecutingAssembly (), SharedSettings.FilterStrengths)
            )
        {
        }
    }
}
