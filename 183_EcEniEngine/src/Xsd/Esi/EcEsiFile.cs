/*
 * Reads and writes ESI device descriptions as EtherCATInfo content, in XML or binary form, with
 * GZip used on output and detected on input. Every load path ends in LoadContent(byte[]), which
 * fills the shared _xmlContent field. Load then turns that content into config slaves for a given
 * device. Every save path first fills _xmlContent through GenerateXmlContent or a previous load,
 * then serializes it with SaveContent(bool). Failures are logged and reported as null or false
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;

using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;

namespace EcEniEngine.Xsd.Esi
{
    public partial class EcEsiFile
    {
        #region Functions
        public EcEsiConfigSlave Load(
            EcEsiConfigDevice device,
            Stream stream,
            bool binary
            )
        {
            // The second check is nested as the body of the first, so the try block runs only when
            // neither check call returns true.
            if (!DraneZa.Logger.InternalError.AssertArgument(device != null, "EcEsiFile.Load: device is null!"))
            if (!DraneZa.Logger.InternalError.AssertStreamArgument(stream, false, "EcEsiFile.Load: stream is null!"))
            {
                try
                {
                    // Buffers the whole input so the byte-array overload can work on it. The
                    // caller's stream is read to its end but not disposed here.
                    MemoryStream memoryStreamIn = new MemoryStream();
                    EcXmlUtility.CopyStream(stream, memoryStreamIn);

                    return Load(device, memoryStreamIn.ToArray(), binary);
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.Load", ex);
                }
            }

            return null;
        }

        public EcEsiConfigSlave Load(
            EcEsiConfigDevice device,
            byte[] bytes,
            bool binary
            )
        {
            // On success, _xmlContent is replaced before any slave is generated. A later failure
            // in GenerateEcEsiConfigSlaves still leaves the new content in place.
            if (LoadContent(
                bytes,
                binary
                ))
            {
                EcEsiConfigSlave[] ecEsiConfigSlaves = GenerateEcEsiConfigSlaves(device);
                // Only the first generated slave is returned, and any further ones are dropped. An
                // empty or null array yields null, just like a failed parse.
                if ((ecEsiConfigSlaves != null) && (ecEsiConfigSlaves.Length > 0))
                {
                    return ecEsiConfigSlaves[0];
                }
            }

            return null;
        }

        public bool LoadContent(
            string filename,
            bool binary
            )
        {
            if (!DraneZa.Logger.InternalError.AssertPathArgument(filename, "EcEsiFile.LoadContent: filename is null!"))
            {
                try
                {
                    // File.ReadAllBytes throws on a missing or unreadable file. That exception is
                    // caught below and turns into false.
                    return LoadContent(
                        File.ReadAllBytes(filename),
                        binary
                        );
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.LoadContent", ex);
                }
            }

            return false;
        }

        public bool LoadContent(
            byte[] bytes,
            bool binary
            )
        {
            if (!DraneZa.Logger.InternalError.AssertListArgument(bytes, "EcEsiFile.LoadContent: bytes is null!"))
            {
                try
                {
                    Stream streamIn = new MemoryStream(bytes);
                    // GZip input is recognised from the bytes themselves, so compressed and plain
                    // content load through the same call. The two forms differ only in whether a
                    // decompressing wrapper is used.
                    Stream stream = EcXmlUtility.IsStreamGzipCompressed(streamIn) ? new GZipStream(streamIn, CompressionMode.Decompress) : streamIn;

                    if (binary)
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        // The binder limits deserialization to the types listed on
                        // EsiContentBinder. A stream naming any other type throws, which is logged
                        // and returns false.
                        binaryFormatter.Binder = new EsiContentBinder();
                        _xmlContent = (EtherCATInfo)binaryFormatter.Deserialize(stream);
                    }
                    else
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo));
                        _xmlContent = (EtherCATInfo)serializer.Deserialize(stream);
                    }

                    // true means only that deserialization finished without an exception. The
                    // content itself is not checked further.
                    return true;
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.LoadContent", ex);
                }
            }

            return false;
        }

        public bool Save(
            EcEsiConfigSlave slave,
            string filename,
            bool binary
            )
        {
            if (!DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEsiFile.Save: slave is null!"))
            if (!DraneZa.Logger.InternalError.AssertPathArgument(filename, "EcEsiFile.Save: filename is null!"))
            {
                try
                {
                    // Save(slave, stream, binary) runs with compress left at its default of true,
                    // so files written here are always GZip-compressed. Load and LoadContent read
                    // them back through the GZip detection.
                    using (Stream stream = File.Create(filename))
                    {
                        return Save(slave,
                            stream,
                            binary
                            );
                    }
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.Save", ex);
                }

                return false;
            }

            return false;
        }

        public bool Save(
            EcEsiConfigSlave slave,
            Stream stream,
            bool binary,
            bool compress = true
            )
        {
            if (!DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcEsiFile.Save: slave is null!"))
            if (!DraneZa.Logger.InternalError.AssertStreamArgument(stream, true, "EcEsiFile.Save: stream is null!"))
            {
                try
                {
                    // The using disposes streamOut. When compress is false, that is the caller's
                    // own stream. When compress is true, a GZipStream created this way also closes
                    // the wrapped stream on dispose, so the caller cannot keep writing after this
                    // call.
                    using (Stream streamOut = compress ? new GZipStream(stream, CompressionMode.Compress) : stream)
                    {
                        byte[] bytes = Save(
                            slave, binary);
                        // A null from the serializer returns false before anything is written. A
                        // GZipStream will still be flushed on dispose.
                        if (bytes == null) return false;

                        EcXmlUtility.CopyStream(new MemoryStream(bytes), streamOut);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.Save", ex);
                }
                return false;
            }

            return false;
        }

        public byte[] Save(
            EcEsiConfigSlave slave,
            bool binary
            )
        {
            // Rebuilds _xmlContent from a single-slave array. SaveContent then serializes whatever
            // that step left in the field.
            GenerateXmlContent(
                new EcEsiConfigSlave[] { slave },
                binary
                );

            return SaveContent(binary);
        }

        public bool SaveContent(
            string filename,
            bool binary,
            bool compress
            )
        {
            if (!DraneZa.Logger.InternalError.AssertPathArgument(filename, "EcEsiFile.SaveContent: filename is null!"))
            {
                try
                {
                    // The file is created or truncated before serialization runs. If serialization
                    // fails or returns null, an empty file is left behind.
                    using (Stream stream = compress ? 
                        new GZipStream(File.Create(filename), CompressionMode.Compress) : 
                        File.Create(filename))
                    {
                        byte[] bytes = SaveContent(binary);
                        if (bytes == null) return false;

                        EcXmlUtility.CopyStream(new MemoryStream(bytes), stream);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.SaveContent", ex);
                }
            }

            return false;
        }

        public byte[] SaveContent(
            bool binary
            )
        {
            // The method needs content from a previous LoadContent, Load or GenerateXmlContent
            // call. Otherwise it reports the error and returns null.
            if (!DraneZa.Logger.InternalError.AssertArgument(_xmlContent != null, "EcEsiFile.SaveContent(): _xmlContent is null!"))
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream();

                    // serialize the xml data
                    if (binary)
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        binaryFormatter.Serialize(memoryStream, _xmlContent);
                    }
                    else
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo));
                        serializer.Serialize(memoryStream, _xmlContent);
                    }

                    // ToArray copies the whole buffer whatever the stream position, so no rewind
                    // is needed after serializing.
                    return memoryStream.ToArray();
                }
                catch (Exception ex)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEsiFile.SaveContent", ex);
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Binds only the types that SaveContent writes: the generated ESI classes, strings,
        /// primitives and arrays of them; any other type in the stream fails the load.
        /// </summary>
        private sealed class EsiContentBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// BindToType receives the assembly and type names recorded in the stream. It either
            /// returns a resolved type or throws, and no other result is possible.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                System.Reflection.Assembly esiAssembly = typeof(EtherCATInfo).Assembly;
                // Names from the ESI assembly resolve there, and every other name resolves in the
                // core library. A type from any third assembly therefore comes back as null and is
                // rejected.
                Type type = (new System.Reflection.AssemblyName(assemblyName).Name == esiAssembly.GetName().Name ? esiAssembly : typeof(object).Assembly).GetType(typeName);
                Type element = type;
                while (element != null && element.HasElementType) element = element.GetElementType();
                // Accepted element types are primitives, string, object and types in the namespace
                // of EtherCATInfo inside its own assembly. Generic types from the core library
                // fail this test.
                if (element == null || !(element.IsPrimitive || element == typeof(string) || element == typeof(object) ||
                    (element.Assembly == esiAssembly && element.Namespace == typeof(EtherCATInfo).Namespace)))
                    throw new System.Runtime.Serialization.SerializationException("EcEsiFile.LoadContent: type not allowed: " + typeName);
                return type;
            }
        }

        #region Fields
        #region Generated
        /// <summary>
        /// The loaded or generated document shared by every load and save path. It is null until
        /// the first successful LoadContent or GenerateXmlContent call.
        /// </summary>
        private EtherCATInfo _xmlContent = null;
        #endregion
        #endregion
    }
}
