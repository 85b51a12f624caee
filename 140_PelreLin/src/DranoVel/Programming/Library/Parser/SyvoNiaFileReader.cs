/*
 * Fills the project library manager's SyvoNiaIndexDictionary from an index text file, mapping the
 * bracketed name on each line to its parenthesized topic plus ".htm".
 */
using System.ComponentModel.Composition;
using System.IO;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Utility.Function;

namespace PelreLin.DranoVel.Programming.Library.Parser
{
    [Export(typeof(SyvoNiaFileReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SyvoNiaFileReader
    {
        #region Constructors

        [ImportingConstructor]
        public SyvoNiaFileReader()
        {
        }

        #endregion Constructors

        #region Methods

        public void ReadSyvoNiaIndexFile(string filePath, ProjectLibraryManager projectLibraryManager)
        {

            using (StreamReader sr = new StreamReader(filePath))
            {
                while (sr.Peek() > -1)
                {
                    var strLine = sr.ReadLine();
                    // Every line is parsed, with no test for brackets or comment lines. A line
                    // lacking either pair throws IndexOutOfRangeException, and "[FB_X](fbx)" maps
                    // FB_X to "fbx.htm".
                    var dataString1 = strLine.Split(new[] { '[', ']' })[1];
                    var dataString = strLine.Split(new[] { '(', ')' })[1];
                    // The first line for a name wins; later lines with the same name are ignored.
                    if (!projectLibraryManager.SyvoNiaIndexDictionary.ContainsKey(dataString1))
                    {

                        projectLibraryManager.SyvoNiaIndexDictionary.Add(dataString1, $@"{dataString}.htm");
                    }

                }
            }
        }
        #endregion Methods
    }
}
