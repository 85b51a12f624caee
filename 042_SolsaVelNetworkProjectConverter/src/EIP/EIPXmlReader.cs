/*
 * Loads a saved network project or parameter table from XML and rewrites stored type, namespace
 * and assembly names before deserializing it. LoadNetwork first tries the file as plain text and
 * falls back to LoadXml_Encrypt on any failure. LoadPara1 goes straight to the encrypted path and
 * turns any failure into null. LoadXml_Encrypt decrypts the file with DES, keeps only the first
 * line of the plaintext and sends it through the same name rewriting.
 * ReplaceAssemblyAndNamespaceAndType is the shared rewriting step that both paths rely on.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;

    using SolsaVel.Common.Utility;
    using SolsaVel.Network.ProjectConverter.ECAT.Xml;

    internal static class EipXmlReader
    {
        #region Field

        /// <summary>
        /// Literal substitutions, applied in list order before the regex patterns, that map stored
        /// names to SolsaVel.Network.ProjectConverter.EIP; for example "EIPBuilder.Rtu.Foo" becomes
        /// "SolsaVel.Network.ProjectConverter.EIP.Foo". The first entry swaps a whole property tag,
        /// including its type and assembly attributes.
        /// </summary>
        private static readonly List<ValueTuple<string, string>> ReaplceStrings = new List<ValueTuple<string, string>>()
        {
            new ValueTuple<string, string>(
                "<property name=\"Value\" type=\"Obledex.IO.TypeInfo\" assembly=\"Obledex.General, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\">",
                "<property name=\"Value\" type=\"SolsaVel.Network.ProjectConverter.EIP.TypeInfo\" assembly=\"SolsaVel.Network.ProjectConverter, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\">"),

            new ValueTuple<string, string>("EIPBuilder.NetworkNode", "SolsaVel.Network.ProjectConverter.EIP"),
            new ValueTuple<string, string>("EIPBuilder.Utility", "SolsaVel.Network.ProjectConverter.EIP"),
            new ValueTuple<string, string>("EIPBuilder.Rtu", "SolsaVel.Network.ProjectConverter.EIP"),
            new ValueTuple<string, string>("EIPBuilder.ParameterBackup", "SolsaVel.Network.ProjectConverter.EIP"),
            new ValueTuple<string, string>("SolsaVel.Common.Utility.IO.IniFileParser", "SolsaVel.Network.ProjectConverter.EIP.IniFileParser"),
            new ValueTuple<string, string>("EIPBuilder.Parameter.EdsParaItem", "SolsaVel.Network.ProjectConverter.EIP.EdsParaItem"),
        };

        /// <summary>
        /// Regex rewrites that change only the value inside AssemblyName and TypeName string
        /// properties; $1 and $2 keep the tag and the rest of the value. Since the literal list has
        /// already rewritten the EIPBuilder namespaces it knows, the second pattern only catches
        /// other "EIPBuilder." type names.
        /// </summary>
        private static readonly List<ValueTuple<string, string>> ReplacePatterns = new List<ValueTuple<string, string>>()
        {
            new ValueTuple<string, string>("(<property name=\"AssemblyName\" type=\"System.String\" assembly=[^>]+>)EIP Builder([^<]+<\\/property>)", "$1Obledex.PLC.Network.ProjectConverter$2"),
            new ValueTuple<string, string>("(<property name=\"TypeName\" type=\"System.String\" assembly=[^>]+>)EIPBuilder\\.([^<]+<\\/property>)", "$1Obledex.PLC.Network.ProjectConverter.EIP.$2"),
            new ValueTuple<string, string>("(<property name=\"TypeName\" type=\"System.String\" assembly=[^>]+>.*?)EIP Builder, ([^<]+<\\/property>)", "$1Obledex.PLC.Network.ProjectConverter, $2"),
            new ValueTuple<string, string>("(<property name=\"TypeName\" type=\"System.String\" assembly=[^>]+>.*?)Obledex.General, ([^<]+<\\/property>)", "$1Obledex.PLC.Network.ProjectConverter, $2"),

        };

        #endregion

        #region Method

        /// <summary>
        /// It loads the network.
        /// </summary>
        /// <param name="eipFilePath">The eip file path.</param>
        /// <returns>The network.</returns>
        /// <exception cref="System.ArgumentException">
        /// File is empty.
        /// or
        /// File does not exist
        /// and it is not encrypt file.
        /// </exception>
        internal static Network LoadNetwork(string eipFilePath)
        {
            // These path checks sit outside the try, so their exceptions reach the caller instead
            // of triggering the encrypted fallback.
            if (string.IsNullOrEmpty(eipFilePath))
            {
                throw new ArgumentException("File is empty.");
            }

            if (!File.Exists(eipFilePath))
            {
                throw new ArgumentException("File does not exist");
            }

            // Any failure to read, rewrite, deserialize or cast the plain text is taken as a sign
            // that the file is encrypted.
            try
            {
                string xmlString = File.ReadAllText(eipFilePath);

                xmlString = ReplaceAssemblyAndNamespaceAndType(xmlString);

                using (XmlDeserializer deserializer = new XmlDeserializer())
                {
                    return (Network)deserializer.DeserializeXmlString(xmlString);
                }
            }
            catch (Exception)
            {
                // Exceptions thrown by the fallback, such as the not-encrypted check, propagate
                // from here; a decrypted document that fails to deserialize yields null.
                return (Network)LoadXml_Encrypt(eipFilePath);
            }
        }

        /// <summary>
        /// It loads the para1.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Dictionary of uint and EdsParaItem.</returns>
        internal static Dictionary<uint, EdsParaItem> LoadPara1(string path)
        {
            try
            {
                // Every exception, including a missing file or a result of another type, becomes a
                // null return.
                return (Dictionary<uint, EdsParaItem>)LoadXml_Encrypt(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static object LoadXml_Encrypt(string xmlPath)
        {
            if (string.IsNullOrEmpty(xmlPath))
            {
                throw new ArgumentException("File is empty.");
            }

            if (!File.Exists(xmlPath))
            {
                throw new ArgumentException("File does not exist");
            }

            if (FileSecurity.IsEncryptFile(xmlPath) == false)
            {
                throw new Exception("File isn't encrypted");
            }

            byte[] fileByte;

            using (FileStream fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
            {
                if (fs.Length < 4)
                {
                    throw new IOException("File is too small");
                }

                // The last four bytes are left out of the ciphertext, so a 20-byte file yields 16
                // bytes to decrypt; this is why files under four bytes are rejected.
                fileByte = new byte[fs.Length - 4];
                fs.Read(fileByte, 0, fileByte.Length);
            }

            DESCryptoServiceProvider d = new DESCryptoServiceProvider();

            // DES takes an 8-byte key and IV, so the ASCII forms of FileSecurity.Key and
            // InitialVector must each be 8 bytes or the assignments below throw.
            var keyByte = Encoding.ASCII.GetBytes(FileSecurity.Key);
            var iVByte = Encoding.ASCII.GetBytes(FileSecurity.InitialVector);

            d.Key = keyByte;
            d.IV = iVByte;

            byte[] resultArray;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, d.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(fileByte, 0, fileByte.Length);
                    // FlushFinalBlock decrypts the last block and strips padding, throwing on bad
                    // padding, so the buffer is read only afterwards.
                    cryptoStream.FlushFinalBlock();
                    resultArray = memoryStream.ToArray();
                }
            }

            List<string> xmlList = new List<string>();

            using (Stream st = new MemoryStream(resultArray))
            using (StreamReader sr = new StreamReader(st, Encoding.Default))
            {
                while (!sr.EndOfStream)
                {
                    xmlList.Add(sr.ReadLine());
                }
            }

            // Only the first line is deserialized; an empty plaintext leaves the list empty, so
            // this index throws instead of returning null.
            var xml = ReplaceAssemblyAndNamespaceAndType(xmlList[0]);

            // Unlike the earlier steps, a deserializer failure here returns null rather than
            // throwing.
            try
            {
                using (XmlDeserializer deserializer = new XmlDeserializer())
                {
                    return deserializer.DeserializeXmlString(xml);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each replacement works on the output of the one before, so the order of both lists
        /// matters.
        /// </summary>
        private static string ReplaceAssemblyAndNamespaceAndType(string xml)
        {
            foreach (var tuple in ReaplceStrings)
            {
                string src = tuple.Item1;
                string dest = tuple.Item2;

                xml = xml.Replace(src, dest);
            }

            foreach (var tuple in ReplacePatterns)
            {
                string src = tuple.Item1;
                string dest = tuple.Item2;

                xml = Regex.Replace(xml, src, dest);
            }

            return xml;
        }
        #endregion
    }
}
