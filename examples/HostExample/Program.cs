/*
 * Picks the LC-MS or metabolomics export contract from the first argument, loads the plug-in
 * assembly from the program's own folder through MEF, and runs the import wizard through
 * OpenFiles. For each imported run it prints the size of every stream. It then reads all scans
 * through CreateReader and ReadNextScan, printing the first scan's values, the scan count and the
 * conversion details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using WcfRawDataReaderClient;

namespace HostExample
{
    /// <summary>
    /// Does the host application's part: composes the plug-in, imports runs through its wizard and
    /// reads them. Arguments: lcms or metabolomics, then optionally profiled, centroided or both.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var contract = args.Length > 0 && args[0] == "metabolomics"
                               ? "Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod5"
                               : "Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod5";
            var plugIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrukerFolderReaderClient.dll");
            var container = new CompositionContainer(new AssemblyCatalog(plugIn));
            // Single throws unless the plug-in exports exactly one part under this contract; the
            // part's metadata arrives as a dictionary.
            var export = container.GetExports<object, IDictionary<string, object>>(contract).Single();
            Console.WriteLine("{0} {1}", export.Metadata["Name"], export.Metadata["MethodIdentifier"]);

            var reader = (IGenericDataReader)export.Value;
            if (args.Length > 1)
            {
                var dataType = Enum.Parse(typeof(ProfiledOrCentroided), args[1], true);
                // SetProfiledOrCentroided is not on IGenericDataReader, so it is found by
                // reflection. Enum.Parse ignores case and throws on any word that is not profiled,
                // centroided or both.
                reader.GetType().GetMethod("SetProfiledOrCentroided").Invoke(reader, new[] { dataType });
            }

            foreach (var file in reader.OpenFiles(null))
            {
                var fileName = (string)file["FileName"];
                Console.WriteLine("{0} tag '{1}'", fileName, file["ImportTag"]);
                try
                {
                    foreach (var stream in reader.Streams(fileName))
                    {
                        // Each stream is disposed after printing, and the cast expects a
                        // FileStream.
                        using (stream)
                            Console.WriteLine("  stream {0}: {1} bytes", ((FileStream)stream).Name, stream.Length);
                    }
                    // The object CreateReader returns is handed back to ReadNextScan and
                    // GetConversionDetails, and is disposed when this block ends.
                    using (var scans = reader.CreateReader(fileName, (byte[])file["Parameters"]))
                    {
                        var count = 0;
                        IDictionary<string, object> scan;
                        while ((scan = reader.ReadNextScan(scans)) != null)
                        {
                            // count++ == 0 is true only for the first scan, whose double arrays
                            // are printed space-separated.
                            if (count++ == 0)
                            {
                                foreach (var value in scan)
                                    Console.WriteLine("  first scan {0}: {1}", value.Key, value.Value is double[] ? string.Join(" ", (double[])value.Value) : value.Value);
                            }
                        }
                        Console.WriteLine("  {0} scans", count);
                        Console.WriteLine(reader.GetConversionDetails(scans));
                    }
                }
                catch (Exception ex)
                {
                    // Failures are caught per run so the remaining runs are still read.
                    Console.WriteLine("  error: {0}", ex.Message);
                }
            }
        }
    }
}
