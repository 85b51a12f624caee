/*
 * Serialises an XElement tree to XML text and writes it to a DDF file as a version header line
 * followed by the protected payload that DdfDecryptor reads back. GetProtectedCode picks the
 * encoder from GetDDFEncryptionVersion, so the header and the payload encoding come from the same
 * value. Each encoder Base64-encodes the UTF-8 bytes of the XML and inserts the decimal count of
 * 'I', 'a' and 'n' characters at the position equal to that count.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    public class DdfEncryptor
    {
        /// <summary>
        /// 將樹狀結構的XML文字加密並輸出為文字的DDF檔
        /// </summary>
        public bool XmlToDdfText(XElement savedXmlDoc, string savedFilePath)
        {
            try
            {
                string strXmlContent;
                using (var stWriter = new StreamWriter(savedFilePath, false, Encoding.UTF8))
                {
                    // The XML is serialised into memory here; the file gets its content from the
                    // second writer below.
                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
                    savedXmlDoc.WriteTo(xmlTextWriter);
                    strXmlContent = stringWriter.ToString();
                }
                string strProtectedCode = GetProtectedCode(strXmlContent);
                // This writer replaces whatever the file holds, because appending is off by
                // default.
                using (StreamWriter srWriter = new StreamWriter(savedFilePath))
                {
                    // The header must be one of the version strings DdfDecryptor.GetOriginalCode
                    // accepts, or the file cannot be read back.
                    srWriter.WriteLine(GetDDFEncryptionVersion());
                    srWriter.Write(strProtectedCode);
                    srWriter.Close();
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, from serialising or from file access, is reported only as false,
                // with no detail kept.
                return false;
            }
        }
        private string GetProtectedCode(string xmlContent)
        {
            string code_version = string.Empty;
            code_version = GetDDFEncryptionVersion();
            if (code_version == "0.5")
            {
                return GetProtectedCode05(xmlContent);
            }
            else if (code_version == "0.6")
            {
                return GetProtectedCode06(xmlContent);
            }
            return "Error";
        }
        private string GetDDFEncryptionVersion()
        {
            // Fixed to "0.6", so every save goes through GetProtectedCode06 and writes that
            // header.
            return "0.6";
        }

        private string GetProtectedCode05(string xmlContent)
        {
            try
            {
                string xmlContentBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(xmlContent));
                int iChkDigit = 0;
                string strLeft;
                string strRight;
                // Base64 output contains only letters, digits, '+', '/' and '=', so the count
                // comes from the encoded text alone.
                for (int i = 0; i < xmlContentBase64.Length; i++)
                {
                    if (xmlContentBase64[i] == 'I' || xmlContentBase64[i] == 'a' || xmlContentBase64[i] == 'n')
                    {
                        iChkDigit++;
                    }
                }
                strLeft = xmlContentBase64.Substring(0, iChkDigit);
                strRight = xmlContentBase64.Substring(iChkDigit);
                // For example, if the Base64 text holds 3 matching characters, "3" is inserted
                // after its first three characters. The count can never exceed the text length, so
                // both Substring calls stay in range.
                return strLeft + iChkDigit.ToString() + strRight;
            }
            catch (Exception)
            {
                return "Error";
            }
        }
        private string GetProtectedCode06(string xmlContent)
        {
            // Same steps as GetProtectedCode05, so both versions produce the same payload for the
            // same XML.
            try
            {
                string xmlContentBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(xmlContent));
                int iChkDigit = 0;
                string strLeft;
                string strRight;
                for (int i = 0; i < xmlContentBase64.Length; i++)
                {
                    if (xmlContentBase64[i] == 'I' || xmlContentBase64[i] == 'a' || xmlContentBase64[i] == 'n')
                    {
                        iChkDigit++;
                    }
                }
                strLeft = xmlContentBase64.Substring(0, iChkDigit);
                strRight = xmlContentBase64.Substring(iChkDigit);
                return strLeft + iChkDigit.ToString() + strRight;
            }
            catch (Exception)
            {
                return "Error";
            }
        }
    }

}
