/*
 * Reads a DDF file whose first line names the encoding version and whose remaining text is the
 * protected payload, then turns the payload back into the original text. Decrypt reads the file,
 * and GetOriginalCode chooses a decoder from the version string. Each decoder removes an inserted
 * count marker, checks it, and Base64-decodes what is left as UTF-8. Decoding failures come back
 * as the string "Error" rather than as exceptions, but errors opening or reading the file are not
 * caught here.
 */
using System;
using System.IO;
using System.Text;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    public class DdfDecryptor
    {
        public string Decrypt(string ddfPath)
        {
            string ddfContent;
            string code_version;

            using (StreamReader ddfReader = new StreamReader(ddfPath))
            {
                // ReadLine consumes the header line without its line break, so ddfContent starts
                // directly with the payload. On an empty file it returns null, and the version
                // match below then fails.
                code_version = ddfReader.ReadLine();
                ddfContent = ddfReader.ReadToEnd();
            }

            return GetOriginalCode(ddfContent, code_version);
        }

        private string GetOriginalCode(string protectedXmlContent, string code_version)
        {
            // Only the exact strings "0.5" and "0.6" are accepted; any other header, including one
            // with extra spaces, yields "Error".
            if (code_version == "0.5")
            {
                return GetOriginalCode05(protectedXmlContent);
            }
            else if (code_version == "0.6")
            {
                return GetOriginalCode06(protectedXmlContent);
            }
            return "Error";
        }
        private string GetOriginalCode05(string protectedXmlContent)
        {
            try
            {
                int iChkDigit = 0;
                string strLeft;
                string strRight;
                byte[] binaryOriginalContent;
                // Counts 'I', 'a' and 'n' in the stored text. The inserted marker holds digits
                // only, so this count equals the one the encoder took before inserting it.
                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                    {
                        iChkDigit++;
                    }
                }

                strLeft = protectedXmlContent.Substring(0, iChkDigit);
                // Skips the marker, whose length is the number of decimal digits of the count; for
                // example, a count of 12 drops the two characters at indexes 12 and 13.
                strRight = protectedXmlContent.Substring(iChkDigit + iChkDigit.ToString().Length);

                // The marker must read back as the count itself. If the text is too short for this
                // range, Substring throws and the catch below returns "Error".
                if (protectedXmlContent.Substring(iChkDigit, iChkDigit.ToString().Length) == iChkDigit.ToString())
                {
                    protectedXmlContent = strLeft + strRight;
                }
                else
                {
                    return "Error";
                }

                // Only after the marker is removed is the text valid Base64. A malformed payload
                // throws here and also ends as "Error".
                binaryOriginalContent = Convert.FromBase64String(protectedXmlContent);

                return Encoding.UTF8.GetString(binaryOriginalContent);
            }
            catch
            {
                return "Error";
            }
        }
        private string GetOriginalCode06(string protectedXmlContent)
        {
            try
            {
                // Same steps and rules as GetOriginalCode05, so files with either header decode
                // identically.
                int iChkDigit = 0;
                string strLeft;
                string strRight;
                byte[] binaryOriginalContent;

                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                    {
                        iChkDigit++;
                    }
                }
                strLeft = protectedXmlContent.Substring(0, iChkDigit);
                strRight = protectedXmlContent.Substring(iChkDigit + iChkDigit.ToString().Length);

                if (protectedXmlContent.Substring(iChkDigit, iChkDigit.ToString().Length) == iChkDigit.ToString())
                {
                    protectedXmlContent = strLeft + strRight;
                }
                else
                {
                    return "Error";
                }

                binaryOriginalContent = Convert.FromBase64String(protectedXmlContent);

                return Encoding.UTF8.GetString(binaryOriginalContent);
            }
            catch
            {
                return "Error";
            }
        }
    }

}
