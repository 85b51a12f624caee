using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// One entry the instruction wizard offers: an API, a function block, a function or a library
    /// POU, with its parameters.
    /// </summary>
    public class ApiInfo
    {
        public string Name { get; set; }

        /// <summary>Namespace of the library the entry comes from; empty for API, FB and FC.</summary>
        public string NameSpace { get; set; } = string.Empty;

        public string Comment { get; set; } = string.Empty;

        /// <summary>Folder of the library the entry comes from; null when it is not a library entry.</summary>
        public string LibFilePath { get; set; }

        public SearchScope SearchScope { get; set; }

        public List<PinInfo> PinInfos { get; set; } = new List<PinInfo>();

        /// <summary>True for function blocks, which need an instance name.</summary>
        public bool CanShowFbInstance { get; set; }

        public string FbInstanceName { get; set; } = string.Empty;

        /// <summary>The API definition behind an API entry.</summary>
        public ProgrammingApi ProgrammingApi { get; set; }

        public IInstructionWizardTreeNode TreeNodeReference { get; set; }

        /// <summary>A copy whose pins can be edited without touching the entry in the tree.</summary>
        public ApiInfo DeepCopy()
        {
            return new ApiInfo
            {
                Name = Name,
                NameSpace = NameSpace,
                Comment = Comment,
                LibFilePath = LibFilePath,
                SearchScope = SearchScope,
                PinInfos = PinInfos.Select(x => x.DeepCopy()).ToList(),
                CanShowFbInstance = CanShowFbInstance,
                FbInstanceName = FbInstanceName,
                ProgrammingApi = ProgrammingApi,
                TreeNodeReference = TreeNodeReference,
            };
        }

        /// <summary>
        /// The text the wizard hands to the editor: "MOV K10 D0" for the graphic languages and IL,
        /// "MOV(10, D0);" for ST. A function block call in ST carries its instance as a trailing
        /// "//{Name}" comment, which the ST editor reads to declare the instance.
        /// </summary>
        public bool TryGetOutput(ProgrammingLanguage language, out string output)
        {
            output = string.Empty;
            var values = new List<string>();
            foreach (var pin in PinInfos)
            {
                if (!pin.TryGetKnXString(SearchScope, out string value))
                {
                    return false;
                }
                values.Add(value);
            }

            if (language == ProgrammingLanguage.ST)
            {
                if (SearchScope == SearchScope.FB || (SearchScope == SearchScope.Library && CanShowFbInstance))
                {
                    var args = PinInfos.Select((x, i) => x.Name + ":=" + values[i]);
                    output = Name + "(" + string.Join(", ", args) + "); //{" + FbInstanceName + "}";
                }
                else
                {
                    output = Name + "(" + string.Join(", ", values) + ");";
                }
            }
            else
            {
                if (CanShowFbInstance)
                {
                    values.Insert(0, FbInstanceName);
                }
                output = string.Join(" ", new[] { Name }.Concat(values));
            }
            return true;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
