using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// Holds what the instruction wizard offers for one device: the API list read from the API
    /// library, the project's function blocks and functions and the installed libraries, as trees
    /// under one root each; and the rules that check and step the parameters the user enters.
    /// </summary>
    public class InstructionWizardManager : IDisposable
    {
        /// <summary>Asks the project for the function block tree layout when the wizard needs it.</summary>
        public event Func<XElement> OnGetFbNodeLayoutXml;

        private readonly PouManager pouManager;
        private readonly ProgrammingLibraryManager libraryManager;
        private readonly AddressManager addressManager;
        private readonly List<ApiInfo> apiInfos = new List<ApiInfo>();

        public InstructionWizardManager(DeviceInfoObject deviceInfoObject, string productType, string productSeries,
            ApiLibraryManager apiLibraryManager, KeyWordManager keyWordManager, PouManager pouManager,
            ProgrammingLibraryManager libraryManager, AddressManager addressManager,
            string apiCommentMappingFilePath, string apiParamDirectoryPath,
            ProgrammingToolboxManager programmingToolboxManager, CompareCommandManager compareCommandManager,
            bool compareCommandManagerIsCreateAllSubInst = false, bool onlyAddBaseInstruction = false,
            bool addCCSplit = false, bool enableModifyDisplayComment = false, bool subroutinesDisable = false)
        {
            DeviceInfoObject = deviceInfoObject;
            ProductType = productType;
            ProductSeries = productSeries;
            ApiLibraryManager = apiLibraryManager;
            KeyWordManager = keyWordManager;
            this.pouManager = pouManager;
            this.libraryManager = libraryManager;
            this.addressManager = addressManager;
            ApiCommentMappingFilePath = apiCommentMappingFilePath;
            ApiParamDirectoryPath = apiParamDirectoryPath;
            ProgrammingToolboxManager = programmingToolboxManager;
            CompareCommandManager = compareCommandManager;
            IsVfdSeries = DeviceOption.IsVfdDevice(productType, productSeries);

            RootApi = new InstructionWizardTreeNode(SearchScope.API.ToString(), SearchScope.API.ToString());
            RootFunctionBlock = new InstructionWizardTreeNode(SearchScope.FB.ToString(), SearchScope.FB.ToString());
            RootFunction = new InstructionWizardTreeNode(SearchScope.FC.ToString(), SearchScope.FC.ToString());
            RootLibrary = new InstructionWizardTreeNode(SearchScope.Library.ToString(), SearchScope.Library.ToString());
        }

        #region Properties

        public DeviceInfoObject DeviceInfoObject { get; private set; }
        public string ProductType { get; private set; }
        public string ProductSeries { get; private set; }
        public ApiLibraryManager ApiLibraryManager { get; private set; }
        public KeyWordManager KeyWordManager { get; private set; }
        public ProgrammingToolboxManager ProgrammingToolboxManager { get; private set; }
        public CompareCommandManager CompareCommandManager { get; private set; }
        public string ApiCommentMappingFilePath { get; private set; }
        public string ApiParamDirectoryPath { get; private set; }

        public bool IsVfdSeries { get; private set; }

        /// <summary>Set by devices whose wizard offers no APIs, function blocks or functions.</summary>
        public bool HideApi { get; set; }
        public bool HideFunctionBlock { get; set; }
        public bool HideFunction { get; set; }

        /// <summary>True once Init has read the API list.</summary>
        public bool Isloaded { get; private set; }

        public InstructionWizardTreeNode RootApi { get; private set; }
        public InstructionWizardTreeNode RootFunctionBlock { get; private set; }
        public InstructionWizardTreeNode RootFunction { get; private set; }
        public InstructionWizardTreeNode RootLibrary { get; private set; }

        /// <summary>Every entry under the four roots.</summary>
        public IEnumerable<ApiInfo> ApiInfos => apiInfos;

        #endregion

        #region Trees

        /// <summary>
        /// Reads the API list into the API root, one folder per API type.
        /// </summary>
        public void Init()
        {
            RootApi.Children.Clear();
            apiInfos.RemoveAll(x => x.SearchScope == SearchScope.API);
            foreach (var api in ApiLibraryManager?.ApiList ?? new List<ProgrammingApi>())
            {
                var info = CreateApiInfo(api);
                var folderName = string.IsNullOrEmpty(api.Type) ? SearchScope.API.ToString() : api.Type;
                if (!RootApi.TryGetChildNodeByName(folderName, out var child) || !(child is InstructionWizardTreeNode folder))
                {
                    folder = new InstructionWizardTreeNode(folderName, folderName);
                    RootApi.Children.Add(folder);
                }
                AddNode(folder, info);
            }
            Isloaded = true;
        }

        public void UpdateRootFolderFunctionBlock(POU pou)
        {
            UpdatePouRoot(RootFunctionBlock, SearchScope.FB, pouManager?.GetFbPouList(), pou);
        }

        public void UpdateRootFunction(POU pou)
        {
            UpdatePouRoot(RootFunction, SearchScope.FC, pouManager?.GetFunctionPouList(), pou);
        }

        /// <summary>
        /// One folder per installed library, holding its function blocks and functions.
        /// </summary>
        public void UpdateRootLibrary(POU pou)
        {
            RootLibrary.Children.Clear();
            apiInfos.RemoveAll(x => x.SearchScope == SearchScope.Library);
            foreach (var library in libraryManager?.ProgrammingLibraryList ?? Enumerable.Empty<ProgrammingLibrary>())
            {
                var folder = new InstructionWizardTreeNode(library.NameSpace, library.Title, library.Comment);
                RootLibrary.Children.Add(folder);
                var libPouManager = library.Project?.PouManager;
                if (libPouManager == null)
                {
                    continue;
                }
                foreach (var libPou in libPouManager.GetFbPouList().Concat(libPouManager.GetFunctionPouList()))
                {
                    var info = CreateApiInfo(libPou, SearchScope.Library);
                    info.NameSpace = library.NameSpace;
                    info.LibFilePath = System.IO.Path.GetDirectoryName(library.FilePath ?? string.Empty);
                    AddNode(folder, info);
                }
            }
        }

        /// <summary>The editing POU itself is left out: a POU cannot call itself.</summary>
        private void UpdatePouRoot(InstructionWizardTreeNode root, SearchScope scope, IEnumerable<POU> pous, POU current)
        {
            root.Children.Clear();
            apiInfos.RemoveAll(x => x.SearchScope == scope);
            foreach (var item in pous ?? Enumerable.Empty<POU>())
            {
                if (!ReferenceEquals(item, current))
                {
                    AddNode(root, CreateApiInfo(item, scope));
                }
            }
        }

        private void AddNode(InstructionWizardTreeNode parent, ApiInfo info)
        {
            var node = new InstructionWizardTreeNode(info.Name, info.Name, info.Comment, info, info.LibFilePath ?? string.Empty);
            info.TreeNodeReference = node;
            parent.Children.Add(node);
            apiInfos.Add(info);
        }

        private ApiInfo CreateApiInfo(ProgrammingApi api)
        {
            // 32-bit forms of an API carry a leading D ("DMOV" beside "MOV").
            bool bit32 = api.Name.Length > 1 && api.Name.StartsWith("D") && (ApiLibraryManager?.IsApiExist(api.Name.Substring(1)) ?? false);
            var info = new ApiInfo
            {
                Name = api.Name,
                Comment = api.Comment ?? string.Empty,
                SearchScope = SearchScope.API,
                ProgrammingApi = api,
            };
            foreach (var param in api.InputVariableList.Concat(api.OutputVariableList))
            {
                PinInfo.TryGetSupportTypes(param.AcceptAddressList, out var types);
                var type = types.Any() ? types.First() : PinInputType.K;
                info.PinInfos.Add(new PinInfo(addressManager, param.Name, type, types, bit32, null,
                    param.AcceptVarTypeList, param.Comment ?? string.Empty));
            }
            return info;
        }

        private ApiInfo CreateApiInfo(POU pou, SearchScope scope)
        {
            var info = new ApiInfo
            {
                Name = pou.Name,
                Comment = pou.Comment ?? string.Empty,
                SearchScope = scope,
                CanShowFbInstance = pou.PouType == PouType.FUNCTION_BLOCK,
            };
            var variables = pou.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet ?? Enumerable.Empty<Variable>();
            foreach (var variable in variables.Where(x => x.VariableClass == VarScope.VAR_INPUT ||
                                                          x.VariableClass == VarScope.VAR_OUTPUT ||
                                                          x.VariableClass == VarScope.VAR_IN_OUT))
            {
                info.PinInfos.Add(new PinInfo(addressManager, variable.Name, PinInputType.K, new List<PinInputType>(), false,
                    variable.DataType, new[] { variable.DataType }, variable.Comment ?? string.Empty, variable.VariableClass));
            }
            return info;
        }

        public XElement GetFbNodeLayoutXml()
        {
            return OnGetFbNodeLayoutXml?.Invoke();
        }

        #endregion

        #region Names

        /// <summary>API and POU names are not case sensitive.</summary>
        public bool IsTheSameName(ApiInfo apiInfo, string name)
        {
            return apiInfo?.Name != null && name != null && string.Equals(apiInfo.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsTheSameNameAndNameSpace(ApiInfo apiInfo, string name, string nameSpace)
        {
            return IsTheSameName(apiInfo, name) &&
                   string.Equals(apiInfo.NameSpace ?? string.Empty, nameSpace ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads an instruction as the editors write it ("MOV K10 D0", or "MOV(10, D0);" in ST) into
        /// a copy of the matching entry with its parameters filled in. False when no entry has the
        /// name.
        /// </summary>
        public bool TryCreateApiInfo(string text, out ApiInfo apiInfo, ProgrammingLanguage programmingLanguage = ProgrammingLanguage.LD)
        {
            apiInfo = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            text = text.Trim().TrimEnd(';');
            string name;
            List<string> args;
            int open = text.IndexOf('(');
            if (programmingLanguage == ProgrammingLanguage.ST && open > 0)
            {
                name = text.Substring(0, open).Trim();
                int close = text.LastIndexOf(')');
                var inner = close > open ? text.Substring(open + 1, close - open - 1) : text.Substring(open + 1);
                args = inner.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0)
                            .Select(x => x.Contains(":=") ? x.Substring(x.IndexOf(":=") + 2).Trim() : x).ToList();
            }
            else
            {
                var tokens = Regex.Split(text, @"\s+").ToList();
                name = tokens[0];
                args = tokens.Skip(1).ToList();
            }

            var found = apiInfos.FirstOrDefault(x => IsTheSameName(x, name));
            if (found == null)
            {
                return false;
            }
            apiInfo = found.DeepCopy();
            if (apiInfo.CanShowFbInstance && programmingLanguage != ProgrammingLanguage.ST && args.Any())
            {
                apiInfo.FbInstanceName = args[0];
                args.RemoveAt(0);
            }
            for (int i = 0; i < args.Count && i < apiInfo.PinInfos.Count; i++)
            {
                SetPinValue(apiInfo.SearchScope, apiInfo.PinInfos[i], args[i]);
            }
            return true;
        }

        /// <summary>
        /// "K4M100" sets a bit group, "K10" a decimal constant, "16#FF" a hex constant, "1.5" a real,
        /// "D100" an address of that kind; anything else (a variable) is kept as written.
        /// </summary>
        private void SetPinValue(SearchScope scope, PinInfo pin, string arg)
        {
            if (scope != SearchScope.API)
            {
                pin.Value = arg;
                return;
            }
            foreach (var symbol in new[] { "X", "Y", "M", "S" })
            {
                if (arg.StartsWith("K") && arg.IndexOf(symbol, 1, StringComparison.Ordinal) > 1 && pin.TrySetKnX(arg, symbol))
                {
                    return;
                }
            }
            if (pin.TrySetKnX(arg, string.Empty))
            {
                return;
            }
            if (arg.StartsWith("16#") && SetType(pin, PinInputType.H))
            {
                pin.Value = arg.Substring(3);
                return;
            }
            if (int.TryParse(arg, out _) && SetType(pin, PinInputType.K))
            {
                pin.Value = arg;
                return;
            }
            if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out _) && SetType(pin, PinInputType.R))
            {
                pin.Value = arg;
                return;
            }
            var match = Regex.Match(arg, @"^([A-Z]+)(\d+)$");
            if (match.Success && Enum.TryParse(match.Groups[1].Value, out PinInputType type) && SetType(pin, type))
            {
                pin.Value = match.Groups[2].Value;
                return;
            }
            pin.Value = arg;
        }

        private static bool SetType(PinInfo pin, PinInputType type)
        {
            if (pin.SupportTypes == null || !pin.SupportTypes.Contains(type))
            {
                return false;
            }
            pin.InputType = type;
            return true;
        }

        #endregion

        #region Parameter rules

        /// <summary>
        /// A parameter is valid when its bit group size is within bounds and its value is valid.
        /// </summary>
        public bool IsValidPinInfo(SearchScope scope, PinInfo pinInfo)
        {
            if (pinInfo == null)
            {
                return false;
            }
            if (scope == SearchScope.API && pinInfo.HasNibble &&
                (pinInfo.Nibble < pinInfo.NibbleLowerBound || pinInfo.Nibble > pinInfo.NibbleUpperBound))
            {
                return false;
            }
            return IsValidAddress(scope, pinInfo);
        }

        /// <summary>
        /// Constants must lie within the value bounds (hex for H), reals must parse, and an address
        /// must lie in the device's ranges for its kind; a bit group must fit whole (Nibble × 4 bits).
        /// A variable name is accepted as it is. Outside API scope any non-blank value passes.
        /// </summary>
        public bool IsValidAddress(SearchScope scope, PinInfo pinInfo)
        {
            var value = pinInfo?.Value;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            if (scope != SearchScope.API)
            {
                return true;
            }
            switch (pinInfo.InputType)
            {
                case PinInputType.K:
                    return int.TryParse(value, out int k) && k >= pinInfo.ValueLowerBound && k <= pinInfo.ValueUpperBound;
                case PinInputType.H:
                    return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int h) &&
                           h >= pinInfo.ValueLowerBound && h <= pinInfo.ValueUpperBound;
                case PinInputType.R:
                    return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
            }
            if (!int.TryParse(value, out int offset))
            {
                return Regex.IsMatch(value, @"^[A-Za-z_][A-Za-z0-9_.\[\]]*$");
            }
            int last = pinInfo.HasNibble ? offset + pinInfo.Nibble * 4 - 1 : offset;
            if (pinInfo.RangeCollection != null && pinInfo.RangeCollection.Any())
            {
                return pinInfo.RangeCollection.Any(r => offset >= r.LowerBound && last <= r.UpperBound);
            }
            return addressManager?.IsValidAddress(LocationOf(pinInfo.InputType) + value) ?? true;
        }

        private static string LocationOf(PinInputType type)
        {
            var name = type.ToString();
            return name.StartsWith("Kn") ? name.Substring(2) : name;
        }

        /// <summary>
        /// The next value up (or down) that is valid: constants step within their bounds, addresses
        /// skip the gaps between the device's ranges. False at the end of the last range.
        /// </summary>
        public bool TryGetNextValidAddressOffset(PinInfo pinInfo, int value, out int result, bool isDescending)
        {
            result = value;
            if (pinInfo == null)
            {
                return false;
            }
            int candidate = isDescending ? value - 1 : value + 1;
            if (pinInfo.InputType == PinInputType.K || pinInfo.InputType == PinInputType.H)
            {
                if (candidate < pinInfo.ValueLowerBound || candidate > pinInfo.ValueUpperBound)
                {
                    return false;
                }
                result = candidate;
                return true;
            }
            var ranges = pinInfo.RangeCollection;
            if (ranges == null || !ranges.Any())
            {
                return false;
            }
            if (ranges.Any(r => candidate >= r.LowerBound && candidate <= r.UpperBound))
            {
                result = candidate;
                return true;
            }
            var next = isDescending
                ? ranges.Where(r => r.UpperBound < candidate).OrderByDescending(r => r.UpperBound).Select(r => (int?)r.UpperBound).FirstOrDefault()
                : ranges.Where(r => r.LowerBound > candidate).OrderBy(r => r.LowerBound).Select(r => (int?)r.LowerBound).FirstOrDefault();
            if (next == null)
            {
                return false;
            }
            result = next.Value;
            return true;
        }

        /// <summary>The bit group size steps by one within its bounds.</summary>
        public bool TryGetNextNibbleOffset(PinInfo pinInfo, int value, out int result, bool isDescending)
        {
            result = value;
            if (pinInfo == null || !pinInfo.HasNibble)
            {
                return false;
            }
            int candidate = isDescending ? value - 1 : value + 1;
            if (candidate < pinInfo.NibbleLowerBound || candidate > pinInfo.NibbleUpperBound)
            {
                return false;
            }
            result = candidate;
            return true;
        }

        #endregion

        public void Dispose()
        {
            OnGetFbNodeLayoutXml = null;
            apiInfos.Clear();
            RootApi.Children.Clear();
            RootFunctionBlock.Children.Clear();
            RootFunction.Children.Clear();
            RootLibrary.Children.Clear();
        }
    }
}
