/*
 * Composes a catalog of the assembly holding SharedReader and looks up two exports by contract
 * name. It checks that both share one display name, each has its own method identifier, and each
 * value works as an IGenericDataReader whose Streams opens the sample folder's one data file.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using WcfRawDataReaderClient;
using Xunit;

namespace BrukerFolderReaderClient.Tests
{
    public class PlugInTests
    {
        [Fact]
        public void ComposingThePlugInFindsBothReadersWithTheirMetadata()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(SharedReader).Assembly));
            var folder = TestData.Sample(TestData.NewFolder(), "A.d", "analysis.baf");
            foreach (var expected in new[]
                                         {
                                             new[] { "Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod5", "3E6B0392-976E-4739-81D4-7242A151FFA1" },
                                             new[] { "Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod5", "D18EDDBF-B274-4404-B7AB-CBE74D7E049B" },
                                         })
            {
                // Single fails if the contract name matches no export or more than one.
                var export = container.GetExports<object, IDictionary<string, object>>(expected[0]).Single();
                Assert.Equal("Bruker Daltonics (.d)", export.Metadata["Name"]);
                Assert.Equal(expected[1], export.Metadata["MethodIdentifier"]);

                // Each sample file holds its own name as content, so analysis.baf gives a 12-byte
                // stream.
                var stream = ((IGenericDataReader)export.Value).Streams(folder).Single();
                Assert.Equal(12, stream.Length);
                stream.Dispose();
            }
        }
    }
}
