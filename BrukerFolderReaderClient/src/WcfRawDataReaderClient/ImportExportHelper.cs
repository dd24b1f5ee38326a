using System.Collections.Generic;

namespace WcfRawDataReaderClient
{
    public static class ImportExportHelper
    {
        /// <summary>
        /// The entry OpenFiles returns for one imported run. The host hands FileName and Parameters
        /// back to CreateReader, and FileName to Streams.
        /// </summary>
        public static Dictionary<string, object> ImportedFile(string fileName, string tag, byte[] parameters)
        {
            return new Dictionary<string, object>
                       {
                           { "FileName", fileName },
                           { "ImportTag", tag },
                           { "Parameters", parameters },
                       };
        }
    }
}
