/*
 * Builds throwaway sample folders on disk and an in-memory scan source for the reader tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Nonlinear.RawDataReader.Interfaces;

namespace BrukerFolderReaderClient.Tests
{
    internal static class TestData
    {
        /// <summary>
        /// Each call makes a fresh folder under the temp path, named by a new Guid, so tests do not
        /// share files; nothing here deletes it.
        /// </summary>
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A sample folder in parent, holding the named data files.
        /// </summary>
        public static string Sample(string parent, string name, params string[] dataFiles)
        {
            var folder = Path.Combine(parent, name);
            Directory.CreateDirectory(folder);
            foreach (var file in dataFiles)
                File.WriteAllText(Path.Combine(folder, file), file);
            return folder;
        }
    }

    /// <summary>
    /// An in-process scan reader over a fixed list of scans.
    /// </summary>
    internal class ListScanReader : IScanReader<ISingleBinExportedScan>
    {
        private readonly string name;
        private readonly Queue<ISingleBinExportedScan> scans;

        public ListScanReader(string name, params ISingleBinExportedScan[] scans)
        {
            this.name = name;
            this.scans = new Queue<ISingleBinExportedScan>(scans);
        }

        public bool Disposed { get; private set; }

        public bool IsRawDataFormatBackgroundProcessable { get { return false; } }

        public IProcessedMsScan PostProcessMs(IProcessedMsScan scan) { return scan; }

        public IProcessedMsmsScan PostProcessMsms(IProcessedMsmsScan scan) { return scan; }

        public XElement GetConversionDetails() { return new XElement(name); }

        /// <summary>
        /// Returns scans in the order passed to the constructor, then null once the queue is empty.
        /// </summary>
        public ISingleBinExportedScan TryReadNext() { return scans.Count > 0 ? scans.Dequeue() : null; }

        /// <summary>
        /// Only records disposal, so tests can check that wrapping readers pass Dispose down.
        /// </summary>
        public void Dispose() { Disposed = true; }
    }
}
