// Stand-in for the vendor's ISP compiler wrapper (PelreLin.DranoVel.Compiler.IspCompilerWrapper): the native compiler
// that turns a project's POUs into the controller's execution code is not in the tree. The stand-in reads the project
// as the program writes it (its PLCopen XML) and gives, per POU, a plain listing: its name, the lines of a text
// body (ST, IL) or the language of a graphic one, and END; the execution code is that listing as text, one step a line.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BriroNex;

namespace PelreLin.DranoVel.Compiler.IspCompilerWrapper
{
    public class IspCompilerWrapper
    {
        public CompilationResultWrapper Compile(string projectXml)
        {
            var result = new CompilationResultWrapper
            {
                ilCode = new List<string>(), programStep = new List<int>(), accumLatorStep = new List<int>(), programPosition = new List<string>()
            };
            foreach (var pou in XElement.Parse(projectXml).Descendants().Where(e => e.Name.LocalName == "pou"))
            {
                string name = (string)pou.Attribute("name");
                Add(result, name + ":", null);
                var language = pou.Elements().FirstOrDefault(e => e.Name.LocalName == "body")?.Elements().FirstOrDefault();
                string kind = language?.Name.LocalName;
                if (kind == "ST" || kind == "IL")
                {
                    string[] lines = language.Value.Replace("\r", string.Empty).Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Trim().Length != 0)
                        {
                            Add(result, lines[i].Trim(), "[" + name + "](" + (i + 1) + ")");
                        }
                    }
                }
                else if (kind != null)
                {
                    Add(result, kind, "[" + name + "](1)");
                }
                Add(result, "END", null);
            }
            result.ilCodeForUser = new List<string>(result.ilCode);
            result.executionCode = Encoding.UTF8.GetBytes(string.Join("\n", result.ilCode));
            return result;
        }

        private static void Add(CompilationResultWrapper result, string line, string position)
        {
            result.accumLatorStep.Add(result.ilCode.Count);
            result.programStep.Add(1);
            result.ilCode.Add(line);
            result.programPosition.Add(position);
        }
    }
}
