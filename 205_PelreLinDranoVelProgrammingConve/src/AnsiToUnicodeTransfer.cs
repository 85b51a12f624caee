/*
 * Reads a file's bytes and decodes them with Encoding.Default or a given encoding, then either
 * writes the text to a new file or returns it; the string route first waits for the file to
 * appear.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Windows;
using System.Threading;

namespace PelreLin.DranoVel.Programming.Converter
{
    /// <summary>
    /// Exported to MEF under its concrete type, so importers must ask for AnsiToUnicodeTransfer
    /// itself, not a base type or interface.
    /// </summary>
    [Export(typeof(AnsiToUnicodeTransfer))]
    public class AnsiToUnicodeTransfer
    {
        public AnsiToUnicodeTransfer() { }
        public void TransAnsiToUnicodeFile(string inputFileName, string outputFileName)
        {
            var byteArray = File.ReadAllBytes(inputFileName);
            string content = Encoding.Default.GetString(byteArray);
            // File.WriteAllText with no encoding argument writes UTF-8 without a byte order mark.
            File.WriteAllText(outputFileName, content);
        }

        public string TransAnsiToUnicodeString(string inputFileName, Encoding encoding = null)
        {
            int i = 0;
            bool NeedToFinish = true;
            // Polls every 100 ms; i passes 200 after 201 waits, about 20 seconds, then gives up.
            while (!File.Exists(inputFileName))
            {
                Thread.Sleep(100);
                i++;
                if (i > 200)
                {
                    NeedToFinish = false;
                    break;
                }
            }
            if (NeedToFinish)
            {
                byte[] readFileByte = null;
                Thread.Sleep(1000);
                Encoding useEncoding = (encoding == null) ? Encoding.Default : encoding;
                using (FileStream loadFile = new FileStream(inputFileName, FileMode.Open, FileAccess.Read))
                {
                    // The reader's encoding does not affect ReadBytes; decoding happens only in
                    // GetString below.
                    readFileByte = new BinaryReader(loadFile, useEncoding)
                                                   .ReadBytes((int)loadFile.Length);
                }
                return useEncoding.GetString(readFileByte);
            }
            else
            {
                string fileName = Path.GetFileName(inputFileName);
                MessageBox.Show(string.Format("{0} error : Please check file path.", fileName));
                // Callers cannot tell this empty result from an empty file.
                return "";
            }
        }
    }
}
