/*
 * Combines a profiled and a centroided scan source behind one reader.
 * InterleavedProfiledAndCentroidedDataReader uses its ProfiledOrCentroided setting to hand out
 * either reader alone, or both wrapped in InterleavedProfiledAndCentroidedScanReader. That wrapper
 * unwraps their single-scan readers and alternates their scans through a queue. The setting is
 * read only inside CreateReader, so SetProfiledOrCentroided must be called before a reader is
 * made. File selection, streams and conversion details come from the profiled side alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nonlinear.RawDataReader.Interfaces;
using System.Xml.Linq;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    /// <summary>
    /// Reads profiled and centroided scans and returns them in a single collection
    /// </summary>
    public class InterleavedProfiledAndCentroidedScanReader : IScanReader<ISingleBinExportedScan>
    {
        private readonly IScanReader<ISingleBinExportedScan> profiledReader;
        private readonly IScanReader<ISingleBinExportedScan> centroidedReader;
        /// <summary>
        /// Holds scans read in one refill but not yet returned; it is refilled only when empty.
        /// </summary>
        private readonly Queue<ISingleBinExportedScan> scanBuffer;

        public InterleavedProfiledAndCentroidedScanReader(IDisposable profiledReader, IDisposable centroidedReader)
        {
            // Both arguments must be ApplicationSideDictionaryScanReader instances, or the cast
            // throws InvalidCastException; only their inner single-scan readers are kept and later
            // disposed.
            this.profiledReader = ((ApplicationSideDictionaryScanReader)profiledReader).SingleScanReader;
            this.centroidedReader = ((ApplicationSideDictionaryScanReader)centroidedReader).SingleScanReader;
            scanBuffer = new Queue<ISingleBinExportedScan>();
        }

        ~InterleavedProfiledAndCentroidedScanReader()
        {
            // From the finalizer, disposing is false, so the inner readers are not touched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                profiledReader.Dispose();
                centroidedReader.Dispose();
            }
        }

        /// <summary>
        /// Nothing in this class assigns it, so it reads false.
        /// </summary>
        public bool IsRawDataFormatBackgroundProcessable { get; private set; }

        public IProcessedMsScan PostProcessMs(IProcessedMsScan scan)
        {
            throw new NotSupportedException();
        }

        public IProcessedMsmsScan PostProcessMsms(IProcessedMsmsScan scan)
        {
            throw new NotSupportedException();
        }

        public XElement GetConversionDetails()
        {
            // for the moment, just do profiled
            return profiledReader.GetConversionDetails();
        }

        private IEnumerable<ISingleBinExportedScan> ReadAll()
        {
            // Lazy sequence: each enumeration reads exactly one scan from the profiled reader,
            // then one from the centroided reader.
            yield return profiledReader.TryReadNext();
            yield return centroidedReader.TryReadNext();
        }

        public ISingleBinExportedScan TryReadNext()
        {
           // An empty queue gets two scans, so successive calls return profiled, centroided,
           // profiled, centroided; whatever each inner TryReadNext returns is enqueued as is.
           if (!scanBuffer.Any())
                foreach (var s in ReadAll())
                    scanBuffer.Enqueue(s);

            return scanBuffer.Dequeue();
        }
    }

    /// <summary>
    /// Interleaves two kinds of data reader to combine profiled and centroided data
    /// </summary>
    /// <typeparam name="TCentroidedReader">A SharedReader that hands back centroided data</typeparam>
    /// <typeparam name="TProfiledReader">A SharedReader that handles profiled data</typeparam>
    public abstract class InterleavedProfiledAndCentroidedDataReader<TCentroidedReader,TProfiledReader> : IGenericDataReader
        where TCentroidedReader : SharedReader, new()
        where TProfiledReader : SharedReader, new()
    {
        private readonly TCentroidedReader centroidedReader;
        private readonly TProfiledReader profiledReader;
        /// <summary>
        /// Selects the data kind for the next CreateReader call; it starts at Both.
        /// </summary>
        private ProfiledOrCentroided profiledOrCentroided;

        protected InterleavedProfiledAndCentroidedDataReader()
            : this(new TCentroidedReader(), new TProfiledReader())
        {
        }

        protected InterleavedProfiledAndCentroidedDataReader(TCentroidedReader centroidedReader, TProfiledReader profiledReader)
        {
            this.centroidedReader = centroidedReader;
            this.profiledReader = profiledReader;
            profiledOrCentroided = ProfiledOrCentroided.Both;
        }

        public IEnumerable<IDictionary<string, object>> OpenFiles(System.Windows.Forms.IWin32Window parent)
        {
            // Only the profiled reader's file selection is shown; the centroided reader
            // contributes nothing here.
            return profiledReader.OpenFiles(parent);
        }

        public IDisposable CreateReader(string fileName, byte[] parameters)
        {
            try
            {
                switch (profiledOrCentroided)
                {
                    case ProfiledOrCentroided.Profiled:
                        // only create profiled reader
                        return profiledReader.CreateReader(fileName, parameters);
                    case ProfiledOrCentroided.Centroided:
                        // only create centroided reader
                        return centroidedReader.CreateReader(fileName, parameters);
                    // Both, and any enum value not listed, reach this branch.
                    default:
                        // interleave both readers
                        return new ApplicationSideDictionaryScanReader(new InterleavedProfiledAndCentroidedScanReader(profiledReader.CreateReader(fileName, parameters), centroidedReader.CreateReader(fileName, parameters)));

                }
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException whose message contains this identifier is rewrapped
                // with an installation hint; any other is rethrown unchanged, keeping its stack
                // trace.
                if (ex.Message.Contains("012A4BEB-99EC-4A65-A4AF-7D09A20B5034"))
                    throw new InvalidOperationException("Unable to import selected runs. Please make sure CompassXtract 32-bit v3.1.2 or greater is installed on this PC.", ex);
                else
                    throw;
            }
        }

        /// <summary>
        /// Updates the data type to read when creating a reader
        /// </summary>
        /// <param name="dataType">Data type</param>
        public void SetProfiledOrCentroided(ProfiledOrCentroided dataType)
        {
            // Readers created earlier keep the kind they were built with.
            profiledOrCentroided = dataType;
        }

        public IEnumerable<System.IO.Stream> Streams(string fileName)
        {
            // Streams come from the profiled reader, which lists the folder's data files in name
            // order.
            return profiledReader.Streams(fileName);
        }

        public IDictionary<string, object> ReadNextScan(IDisposable reader)
        {
            // Every CreateReader branch returns an ApplicationSideDictionaryScanReader, because
            // SharedReader.CreateReader wraps its reader in one, so this cast holds for readers
            // made here.
            return ((ApplicationSideDictionaryScanReader)reader).TryReadNext();
        }

        public IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data)
        {
            // Scan data passes through untouched for both MS and MS/MS.
            return data;
        }

        public IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public XElement GetConversionDetails(IDisposable reader)
        {
            return ((ApplicationSideDictionaryScanReader)reader).GetConversionDetails();
        }
    }
}
