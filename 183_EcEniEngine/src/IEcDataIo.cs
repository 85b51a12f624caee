using System.Collections.Generic;
using System.IO;

namespace EcEniEngine
{
    /// <summary>
    /// Provides access to the files and streams used by the engine.
    /// </summary>
    public interface IEcDataIo
    {
        /// <summary>
        /// Gets a stream to read the ESI cache.
        /// </summary>
        Stream GetReadEsiCacheStream();

        /// <summary>
        /// Gets a stream to write the ESI cache.
        /// </summary>
        Stream GetWriteEsiCacheStream();

        /// <summary>
        /// Gets a stream to read an ESI binary file.
        /// </summary>
        Stream GetReadEsiBinStream(string binFileName);

        /// <summary>
        /// Gets a stream to write an ESI binary file.
        /// </summary>
        Stream GetWriteEsiBinStream(string binFileName);

        /// <summary>
        /// Gets a stream to read an ESI file.
        /// </summary>
        Stream GetReadEsiStream(string esiName);

        /// <summary>
        /// Gets a stream to read a file referenced relative to a referring file.
        /// </summary>
        Stream GetReadRelativeFileStream(string reference, string referrer);

        /// <summary>
        /// Gets the set of available ESI files.
        /// </summary>
        HashSet<string> GetEsiSet();

        /// <summary>
        /// Adds an ESI file.
        /// </summary>
        bool AddEsi(string esiName);

        /// <summary>
        /// Adds a reference to an ESI file.
        /// </summary>
        bool AddEsiReference(string esiName, string reference);

        /// <summary>
        /// Deletes an ESI file.
        /// </summary>
        bool DeleteEsi(string esiName);

        /// <summary>
        /// Finds an ESI file by name.
        /// </summary>
        string FindEsi(string esiName);

        /// <summary>
        /// Exports an ESI file to the given destination.
        /// </summary>
        bool ExportEsi(string esiName, string destFileName);

        /// <summary>
        /// Gets a stream to read an XML schema.
        /// </summary>
        Stream GetReadSchemaStream(string schemaName);

        /// <summary>
        /// Deletes the folder holding the EtherCAT binary files.
        /// </summary>
        bool DeleteEtherCatBinFolder();

        /// <summary>
        /// Releases a stream obtained from this instance.
        /// </summary>
        void ReleaseStream(Stream stream);

        /// <summary>
        /// Gets a stream to read an EMI file.
        /// </summary>
        Stream GetReadEmiStream(string emiName);

        /// <summary>
        /// Gets the set of available EMI files.
        /// </summary>
        HashSet<string> GetEmiSet();

        /// <summary>
        /// Creates an EMI file.
        /// </summary>
        Stream CreateEmi(string emiName);

        /// <summary>
        /// Deletes an EMI file.
        /// </summary>
        bool DeleteEmi(string path);

        /// <summary>
        /// Gets the name of the log file.
        /// </summary>
        string GetLogFileName();

        /// <summary>
        /// Gets the name of the user manual file.
        /// </summary>
        string GetUserManualFileName();

        /// <summary>
        /// Gets the name of the user configuration file.
        /// </summary>
        string GetUserConfigFileName();

        /// <summary>
        /// Gets the capture path.
        /// </summary>
        string GetCapturePath();

        /// <summary>
        /// Gets the pcap path.
        /// </summary>
        string GetPcapPath();

        /// <summary>
        /// Gets the schema path.
        /// </summary>
        string GetSchemaPath();
    }
}
