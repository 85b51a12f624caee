/*
 * Encrypts and decrypts strings, byte arrays, files and XML documents through the AES helper,
 * using a UTF-8 password or, on the byte and XML paths, KeyManager.Key2 when no password is given.
 * The byte, file and XML paths add PasswordShell.pack after encrypting and PasswordShell.upack
 * before decrypting, so output from one of them is read by the matching decrypt path. The string
 * overloads use no shell. Most methods catch exceptions and return false, null or an empty array
 * instead of throwing. The static IsEncrypted flag only changes EncryptXml.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Security.Cryption
{
    /// <summary>
    /// 1、加密文件的四个函数，供需要一方加解密的地方直接调用，无需多写加解密类。支持传入或不传入密钥
    /// 2、未传密码时则使用默认密钥
    /// </summary>
    public class CryptionService
    {
        /// <summary>
        /// Shared process-wide; when false, EncryptXml writes plain XML, which the second stage of
        /// DecryptXml can still load.
        /// </summary>
        public static bool IsEncrypted = true;

        public static FileConfig CreateFileConfig()
        {
            return new FileConfig();
        }
        /// <summary>
        /// String overload with no shell and no default key; a null password makes GetBytes throw,
        /// and nothing here catches it.
        /// </summary>
        public static string Encrypt(string text, string password)
        {
            var pbs = Encoding.UTF8.GetBytes(password);
            return AES.Encrypt(text, pbs);
        }
        /// <summary>
        /// Expects text produced by the string Encrypt above, not the shelled byte output of the
        /// other overloads.
        /// </summary>
        public static string Decrypt(string decryptedText, string password)
        {
            var pbs = Encoding.UTF8.GetBytes(password);
            return AES.Decrypt(decryptedText, pbs);
        }

        
        #region Bytes No File
        /// <summary>
        /// Result is the AES cipher bytes followed by the shell; any failure, including one inside
        /// pack, yields an empty array rather than null.
        /// </summary>
        public static byte[] Encrypt(byte[] datas, string password = null)
        {
            try
            {
                var pbs = string.IsNullOrEmpty(password) ? KeyManager.Key2 : Encoding.UTF8.GetBytes(password);
                return PasswordShell.pack(AES.Encrypt(datas, pbs), pbs);
            }
            catch (Exception ex)
            {
                return new byte[0];
            }
        }
        /// <summary>
        /// On failure this returns null, while Encrypt returns an empty array, so callers that
        /// handle both directions must check for both.
        /// </summary>
        public static byte[] Decrypt(byte[] datas, string password = null)
        {
            try
            {
                var pbs = string.IsNullOrEmpty(password) ? KeyManager.Key2 : Encoding.UTF8.GetBytes(password);
                return AES.Decrypt(PasswordShell.upack(datas), pbs);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        #endregion

        #region Bytes Do File

        /// <summary>
        /// 加密底层数据库文件，通过FileConfig 来保存参数
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool EncryptFile(FileConfig config)
        {
            try
            {
                // config.Password is used as given, with no fallback to KeyManager.Key2.
                var pbs = Encoding.UTF8.GetBytes(config.Password);
                // Reads the whole file into memory; the written layout matches Encrypt(byte[]).
                var des = PasswordShell.pack(AES.Encrypt(File.ReadAllBytes(config.OpenFilePath), pbs), pbs);
                File.WriteAllBytes(config.SaveFilePath, des);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The plaintext goes to config.Datas, and SaveFilePath is not used, so nothing is written
        /// to disk.
        /// </summary>
        public static bool DecryptFile(FileConfig config)
        {
            try
            {
                var encryptBs = File.ReadAllBytes(config.OpenFilePath);
                var pw = Encoding.UTF8.GetBytes(config.Password);
                var des = AES.Decrypt(PasswordShell.upack(encryptBs), pw);
                // Datas is replaced only on success; after a false return it keeps its earlier
                // value.
                config.Datas = des;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region XML
        //得到的文档支持下次加载功能
        public static bool EncryptXml(XDocument doc, string savePath, string password = null)
        {
            try
            {
                if(!IsEncrypted)
                {
                    doc.Save(savePath);
                    return true;
                }
                // Serializes into memory so the whole document is encrypted as one byte array.
                using(var ms = new MemoryStream())
                {
                    var pbs = string.IsNullOrEmpty(password) ? KeyManager.Key2 : Encoding.UTF8.GetBytes(password);
                    doc.Save(ms);
                    // Rewinds after Save; otherwise Read would start at the end and leave bs
                    // unfilled.
                    ms.Position = 0;
                    var bs = new byte[ms.Length];
                    ms.Read(bs, 0, bs.Length);
                    var dbs = PasswordShell.pack(AES.Encrypt(bs, pbs), pbs);
                    File.WriteAllBytes(savePath, dbs);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        //得到的文档支持下次加载功能
        public static XDocument DecryptXml(string filePath, Func<string> callBack = null)
        {
            // Tries three ways in order: Key2 with the shell, then the file as plain XML, then
            // passwords from callBack until one decrypts or the callback returns null or empty.
            XDocument doc = null;
            try
            {
                var bs = File.ReadAllBytes(filePath);
                var key2 = KeyManager.Key2;
                // Only Key2 is tried here, so a file saved with its own password fails at this
                // point and falls through.
                using (var ms = new MemoryStream(AES.Decrypt(PasswordShell.upack(bs), key2)))
                {
                    return LoadXml(ms);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            try
            {
                // The plain fallback keeps whitespace, whereas decrypted documents are loaded
                // through LoadXml with whitespace dropped.
                using (var reader = XmlReader.Create(filePath, CreateReaderSettings(LoadOptions.PreserveWhitespace)))
                {
                    doc = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
                }
                if(doc != null)
                {
                    return doc;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            if (callBack != null)
            {
                // Repeats while the callback keeps returning non-empty passwords that fail, and
                // rereads the file on each try.
                while (true)
                {
                    var pw = callBack();
                    if (string.IsNullOrEmpty(pw)) return null;
                    try
                    {
                        var bs = File.ReadAllBytes(filePath);
                        var pbs = Encoding.UTF8.GetBytes(pw);
                        using (var ms = new MemoryStream(AES.Decrypt(PasswordShell.upack(bs), pbs)))
                        {
                            return LoadXml(ms);
                        }
                    }
                    catch (Exception ex) {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            return null;            
        }

        /// <summary>
        /// Shared reader settings skip DTDs and use no external resolver; whitespace is ignored
        /// unless PreserveWhitespace is set.
        /// </summary>
        private static XmlReaderSettings CreateReaderSettings(LoadOptions options)
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = (options & LoadOptions.PreserveWhitespace) == 0
            };
        }

        /// <summary>
        /// Used only for decrypted streams; LoadOptions.None drops insignificant whitespace.
        /// </summary>
        private static XDocument LoadXml(Stream stream)
        {
            using (var reader = XmlReader.Create(stream, CreateReaderSettings(LoadOptions.None)))
            {
                return XDocument.Load(reader);
            }
        }
        #endregion
    }
}
