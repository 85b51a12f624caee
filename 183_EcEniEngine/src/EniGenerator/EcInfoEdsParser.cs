/*
 * Loads a CiA EDS file and converts it into an EcInfoOd object dictionary; every failure is
 * reported as a warning naming the referenced file and returns null.
 */
using System;
using System.IO;

namespace EcEniEngine.EniGenerator
{
    internal class EcInfoEdsParser
    {
        public static EcInfoOd ReadEdsFile(EcEniEngineApp eniEngine, string reference, string referer)
        {
            Stream stream = null;
            try
            {
                // reference is resolved relative to referer. A null stream is turned into
                // FileNotFoundException so it is reported like any other open error.
                stream = EcEniFile.GlobalIoManager.GetReadRelativeFileStream(reference, referer);
                if (stream == null)
                {
                    throw new FileNotFoundException();
                }

                // The inner overload catches its own parse errors, so the catch here only sees
                // errors raised while opening the stream.
                return ReadEdsFile(eniEngine, stream, reference);
            }
            catch (Exception ex)
            {
                eniEngine.Notify(EcEniEngineCode.EWrnProcessingExtModuleFailed, reference, ex.Message);
            }
            finally
            {
                // The stream is released on every path, including after a successful return, and
                // is passed as null when opening failed.
                EcEniFile.GlobalIoManager.ReleaseStream(stream);
            }
            return null;
        }

        public static EcInfoOd ReadEdsFile(EcEniEngineApp eniEngine, Stream stream, string reference)
        {
            try
            {
                // Load EDS file and generate EcInfoOd structure
                var edsParser = new EcEniEngine.Xml.Esi.EcEsiInfoEdsParser(EcEniEngine.Xml.Esi.EcEsiCiaEds.Create(stream));
                var esiOd = edsParser.Parse();
                return EcInfoOd.DeserializeXml(null, esiOd);
            }
            catch (Exception ex)
            {
                eniEngine.Notify(EcEniEngineCode.EWrnProcessingExtModuleFailed, reference, ex.Message);
            }
            return null;
        }
    }
}
