using System;
using System.Collections.Generic;
using System.IO;

namespace EcEniEngine.Xml.Esi {
    /// <summary>
    /// Reads the content of an EDS file into a IList buffer.
    /// </summary>
    internal class EcEsiCiaEds {
        /// <summary>
        /// Gets the IList buffer containing the EDS content.
        /// </summary>
        /// <value>
        /// The IList buffer containing the EDS content.
        /// </value>
        public IList<string> Buffer { get; private set; }

        /// <summary>
        /// Holds the lines exactly as read, without trimming or filtering.
        /// </summary>
        private EcEsiCiaEds(IList<string> buffer) {
            Buffer = buffer;
        }

        /// <summary>
        /// Creates a new instance and reads the content from file.
        /// </summary>
        /// <param name="fileName">The path to the EDS file.</param>
        /// <returns>Returns the EDS class on success, else null.</returns>
        public static EcEsiCiaEds Create(String fileName) {
            // Any read error gives null instead of an exception.
            try {
                var fileContent = new List<string>(File.ReadAllLines(fileName));
                return new EcEsiCiaEds(fileContent);
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Creates a new instance and reads the content from a stream.
        /// </summary>
        /// <param name="stream">The input stream containing the EDS data.</param>
        /// <returns>Returns the EDS class on success, else null.</returns>
        public static EcEsiCiaEds Create(Stream stream) {
            // Any read error gives null. Disposing the reader also disposes the caller's stream.
            // The reader uses its default encoding detection.
            try {
                var fileContent = new List<string>();
                using (var reader = new StreamReader(stream)) {
                    string txt;
                    while ((txt = reader.ReadLine()) != null) {
                        fileContent.Add(txt);
                    }
                }
                return new EcEsiCiaEds(fileContent);
            }
            catch (Exception) {
                return null;
            }
        }
    }
}
