/*
 * Models one user-defined data type: its name, optional namespace, base type (which also holds the
 * initial value), code text and comment. Property changes are published through ViewModelBase
 * notifications, and changes to access or external-implementation settings are also reported as
 * project modifications. The type can be written into an XML tree in two forms. The compile form
 * adds a namespace attribute. The full form adds the initial value, code section and
 * documentation. FindAll and ReplaceAll scan the code section line by line and return one result
 * per regex match, with a 1-based line number and an absolute character offset into the code text.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Tag
{
    public class DataType : ViewModelBase, IXMLObject, IEditableObject
    {
        /// <summary>
        /// Each instance gets a fresh Guid when it is created, and the copy constructor does not
        /// copy it, so a DeepCopy ends up with a different GlobalId from its source.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        private string name;
        private BaseType baseType;
        /// <summary>
        /// The code section and comment start as empty strings rather than null, so AppendXml
        /// leaves out their elements until they are set, and FindAll finds nothing.
        /// </summary>
        private string codeSection = string.Empty;
        private string comment = string.Empty;

        /// <summary>
        /// 設定 DataType 是否可重新命名
        /// </summary>
        public bool IsEnableRename { get; set; } = true;

        /// <summary>
        /// 設定 DataType 的命名空間
        /// </summary>
        public string NameSpace { get; set; } = string.Empty;

        /// <summary>
        /// 在 DataType 內容被更改後引發
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// 建構 DataType
        /// </summary>
        /// <param name="name">設定名稱</param>
        /// <param name="baseType">設定基礎型態</param>
        /// <param name="accessSpecifier">設存取屬性為 Global, Internal, None 其中之一</param>
        /// <param name="externalImplement">設定使用者自行定義 Implementation</param>
        public DataType(string name, BaseType baseType, AccessSpecifier accessSpecifier = AccessSpecifier.Global, bool externalImplement = false)
        {
            // Name and base type are written to the fields directly, bypassing the Name setter, so
            // no DutNameChanged is raised during construction; no handlers can be attached yet in
            // any case.
            this.name = name;
            this.baseType = baseType;
            this.AccessSpecifier = accessSpecifier;
            this.ExternalImplement = externalImplement;
            // This only resets IsSystemDefault to false; the copy constructor does not call it and
            // copies the flag from the source instead.
            InitialEditSetting();
        }

        /// <summary>
        /// DataType(拷貝建構子)
        /// </summary>
        /// <param name="other">其餘 DataType 物件</param>
        public DataType(DataType other)
        {
            // The base type is deep-copied, so editing the copy's base type or initial value
            // leaves the source untouched. GlobalId, IsDeltaLib, ForeverLock, LibraryVersionInfo,
            // IsEnableRename and event subscribers are not carried over.
            this.name = other.name;
            this.baseType = other.baseType.DeepCopy();
            this.codeSection = other.codeSection;
            this.comment = other.comment;
            this.NameSpace = other.NameSpace;

            this.IsValid = other.IsValid;
            this.IsSystemDefault = other.IsSystemDefault;
            this.IsHidden = other.IsHidden;
            this.AccessSpecifier = other.AccessSpecifier;
            this.ExternalImplement = other.ExternalImplement;
        }

        /// <summary>
        /// DUT 名稱變更時引發
        /// </summary>
        public event EventHandler<NameChangedEventArgs> DutNameChanged;

        /// <summary>
        /// 此 DataType 是否合法
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// 抓取或設定 DataType 的唯一識別碼
        /// </summary>
        public Guid GlobalId
        {
            get => this.globalId;
            set => this.globalId = value;
        }

        /// <summary>
        /// 抓取或設定 DataType 的存取屬性 (public, internal, none)
        /// </summary>
        public AccessSpecifier AccessSpecifier
        {
            // The value lives in the ViewModelBase property store rather than a field. The setter
            // hands SetProperty a callback that reports a project modification.
            get => this.GetProperty(() => this.AccessSpecifier);
            set => this.SetProperty(() => this.AccessSpecifier, value, this.OnAccessSpecifierChanged);
        }

        /// <summary>
        /// 抓取或設定 DataType 是否來自外部的實現, true 代表使用者自定義的實現。若為 false, 則編譯時會自動產生實現的程式碼
        /// </summary>
        public bool ExternalImplement
        {
            get => this.GetProperty(() => this.ExternalImplement);
            set => this.SetProperty(() => this.ExternalImplement, value, this.OnExternalImplementChanged);
        }

        /// <summary>
        /// 抓取或設定 DUT 的名稱
        /// </summary>
        public string Name
        {
            get => this.name;
            set
            {
                // Assigning the current name is a no-op, so no PropertyChanged and no
                // DutNameChanged are raised. IsEnableRename is not consulted here.
                if (this.name == value) return;

                // The old name is captured before the field is overwritten, so handlers receive
                // both names; renaming "A" to "B" raises NameChangedEventArgs("A", "B").
                var oldName = this.name;
                this.name = value;
                RaisePropertyChanged("Name");

                DutNameChanged?.Invoke(this, new NameChangedEventArgs(oldName, this.name));
            }
        }

        /// <summary>
        /// 抓取或設定 DUT 的描述資訊
        /// </summary>
        public string Comment
        {
            get => this.comment;
            set
            {
                // Unlike BaseType and CodeSection, Comment only raises PropertyChanged when the
                // text actually differs.
                if (this.comment != value)
                {
                    this.comment = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// 抓取或設定 DataType 的基礎型態，此屬性決定是 Struct、Enum... 及陣列、衍生自基底型態等屬性
        /// </summary>
        public BaseType BaseType
        {
            get => this.baseType;
            set
            {
                // The BaseType setter always notifies, even for the same instance, and raises no
                // InitialValue notification, although InitialValue reads through the new base
                // type.
                this.baseType = value;
                this.RaisePropertyChanged("BaseType");
            }
        }

        /// <summary>
        /// 抓取或設定 DataType 的初始值，同 BaseType.InitialValue 屬性。
        /// <para>儲存初始化設定並非此類型，而是依 BaseType(StructType, ArrayType...) 而定</para>
        /// </summary>
        public BaseInitialValue InitialValue
        {
            // There is no separate storage: InitialValue reads and writes baseType.InitialValue,
            // so a null base type throws here.
            get => this.baseType.InitialValue;
            set
            {
                this.baseType.InitialValue = value;
                this.RaisePropertyChanged("InitialValue");
            }
        }

        /// <summary>
        /// 抓取或設定 DataType 是否為系統預設型態，這種型態您無法新刪除，也無法直接引用，只供系統預設實做使用
        /// </summary>
        public bool IsSystemDefault { get; set; }

        /// <summary>
        /// 抓取或設定 DataType 是否為系統隱藏型態，隱藏標籤不會顯示在 IO Browser 視窗，但系統仍會做額外相關的編譯
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// 抓取或設定 DataType 的內容程式碼(ST, FBD, LD...等)
        /// </summary>
        public string CodeSection
        {
            get => this.codeSection;
            set
            {
                // Every assignment, even of identical text, marks the type invalid. ReplaceAll
                // assigns through this setter, so any replace clears IsValid.
                this.codeSection = value;
                this.IsValid = false;
                this.RaisePropertyChanged("CodeSection");
            }
        }

        /// <summary>
        /// 抓取或設定此 DataType 是否來自函式庫
        /// </summary>
        public bool IsDeltaLib { get; set; }

        /// <summary>
        /// 抓取或設定此 DataType 是否為強制鎖定 (true時，函式庫檔案需被改變才會重新 Load，被鎖定的 POU 或 DUT，無法變更其內容)
        /// </summary>
        public bool ForeverLock { get; set; }

        /// <summary>
        /// 抓取或設定此 DataType 的函式庫版本
        /// </summary>
        public string LibraryVersionInfo { get; set; }

        /// <summary>
        /// 使用於更換專案名稱時, 會自動尋找的使用此 DUT 的名稱
        /// </summary>
        public string FullName
        {
            get
            {
                // For example, NameSpace "Lib" and Name "Counter" give "Lib.Counter". A null,
                // empty or whitespace-only namespace gives just "Counter".
                if (!string.IsNullOrWhiteSpace(this.NameSpace))
                {
                    return this.NameSpace + "." + this.Name;
                }
                else
                {
                    return this.Name;
                }
            }
        }

        /// <summary>
        /// 當存取權限屬性改變時, 回報專案變更項目
        /// </summary>
        private void OnAccessSpecifierChanged()
        {
            this.DataTypeModified();
        }

        /// <summary>
        /// 當外部是否有自定義實做改變時，回報專案變更項目。
        /// </summary>
        private void OnExternalImplementChanged()
        {
            this.DataTypeModified();
        }

        /// <summary>
        /// DataType 被修改時, 會回報專案變更項目
        /// </summary>
        private void DataTypeModified()
        {
            // The event arguments carry this type's Name in their call stack, so listeners can
            // tell which data type caused the modification.
            var modifiedEventArgs = new ProjectModifiedEventArgs(true);
            modifiedEventArgs.AddIntoCallStack(this.Name);
            this.ProjectModified?.Invoke(this, modifiedEventArgs);
        }

        /// <summary>
        /// 複製 DataType
        /// </summary>
        /// <returns>複製後的 DataType 物件</returns>
        public DataType DeepCopy()
        {
            // Delegates to the copy constructor, so the copy shares no base type object with this
            // instance.
            return new DataType(this);
        }

        /// <summary>
        /// 將所有的屬性轉換為XML結構
        /// </summary>
        /// <param name="source">來源 XML 結構</param>
        public void AppendCompileXml(XElement source)
        {
            //系統設定隱藏型態則不加進去
            if (this.IsHidden || this.IsSystemDefault)
                return;

            // Hidden and system-default types return above without adding anything. This compile
            // form writes a NameSpace attribute but no initial value, code section or
            // documentation, which are written only by AppendXml.
            var result = new XElement(PLCopenXMLTag.DataType);

            var nameTag = new XAttribute(PLCopenXMLTag.Name, this.name);
            result.Add(nameTag);

            //加上 Name Space
            result.Add(new XAttribute(PLCopenXMLTag.NameSpace, this.NameSpace));

            //BaseType

            var baseTypeTag = new XElement(PLCopenXMLTag.BaseType);

            // The base type writes its own content into the BaseType element, which is then
            // attached to the DataType element.
            this.baseType.AppendXml(baseTypeTag);

            result.Add(baseTypeTag);

            result.Add(new XAttribute(PLCopenXMLTag.AccessSpecifier, Access.XMLTagMapping[this.AccessSpecifier]));
            // XAttribute formats the boolean as lowercase "true" or "false".
            result.Add(new XAttribute(PLCopenXMLTag.ExternalImplement, this.ExternalImplement));

            source.Add(result);
        }

        /// <summary>
        /// 將所有的屬性轉換為XML結構
        /// </summary>
        /// <param name="source">來源 XML 結構</param>
        public void AppendXml(XElement source)
        {
            //系統設定隱藏型態則不加進去
            if (this.IsHidden || this.IsSystemDefault)
                return;

            // Same skip rule as AppendCompileXml. This form has no NameSpace attribute but adds
            // the InitialValue, CodeSection and Documentation elements.
            var result = new XElement(PLCopenXMLTag.DataType);

            var nameTag = new XAttribute(PLCopenXMLTag.Name, this.name);
            result.Add(nameTag);

            //BaseType

            var baseTypeTag = new XElement(PLCopenXMLTag.BaseType);

            this.baseType.AppendXml(baseTypeTag);

            result.Add(baseTypeTag);
            var initialValueTag = new XElement(PLCopenXMLTag.InitialValue);

            // The initial value comes from baseType.InitialValue, so it is serialized separately
            // from the BaseType element written just above.
            this.InitialValue.AppendXml(initialValueTag);

            result.Add(initialValueTag);

            result.Add(new XAttribute(PLCopenXMLTag.AccessSpecifier, Access.XMLTagMapping[this.AccessSpecifier]));
            result.Add(new XAttribute(PLCopenXMLTag.ExternalImplement, this.ExternalImplement));

            // The code is wrapped in CDATA so that characters such as < and & are written as they
            // are, without escaping.
            if (!string.IsNullOrEmpty(this.codeSection))
            {
                var codeSectionTag = new XElement(PLCopenXMLTag.CodeSection);
                codeSectionTag.Add(new XCData(this.codeSection));
                result.Add(codeSectionTag);
            }

            // The Documentation element is added only when a comment exists; an empty comment
            // leaves no element.
            if (!string.IsNullOrEmpty(this.comment))
            {
                var documentationTag = new XElement(PLCopenXMLTag.Documentation);
                documentationTag?.Add(new XCData(this.comment));
                result.Add(documentationTag);
            }

            source.Add(result);
        }

        /// <summary>
        /// 解析傳入的 XElement (目前不做任何處理)
        /// </summary>
        /// <param name="source">來源 XML 結構</param>
        public void ParseXml(XElement source)
        {
        }

        private void InitialEditSetting()
        {
            this.IsSystemDefault = false;
        }

        /// <summary>
        /// 顯示 DataType 的名稱
        /// </summary>
        /// <returns>DataType 名稱</returns>
        public override string ToString()
        {
            // Display text includes the namespace prefix whenever FullName adds one.
            return this.FullName;
        }

        /// <summary>
        /// 搜尋 DUT 中特定的文字
        /// </summary>
        /// <param name="info">指定搜尋的資訊</param>
        /// <returns>搜尋結果</returns>
        public IEnumerable<ProgrammingFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // A null info or an empty search text returns an empty list instead of throwing.
            List<ProgrammingFindResultInfo> searchResultList = new List<ProgrammingFindResultInfo>();

            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                return searchResultList;
            }

            // The label prefix is the current device followed by the type name. Each result text
            // reads "<device> <name> <line label> (<n>) ".
            string devicePrefix = info.CurrentDevice + " " + this.Name;
            ProgrammingViewManagerType type = ProgrammingViewManagerType.DUT;

            Regex searchStringRegex = StringMatch.GetRegEx(info, true);
            string stString = this.codeSection;
            int startIndex = 0;

            if (!string.IsNullOrEmpty(stString))
            {
                string lineString;
                int lineNumber = 1;

                using (StringReader reader = new StringReader(stString))
                {
                    // The line-ending width is chosen once for the whole text: 2 if any "\r\n"
                    // appears, else 1. For "ab\r\ncd", the second line starts at 0 + 2 + 2 = 4, so
                    // a match on "c" gets offset 4, its index in codeSection.
                    var newLineTextLength = stString.Contains("\r\n") ? 2 : 1;
                    var dutName = this.Name;
                    var stFilePath = string.Empty;
                    Guid stFileId = Guid.Empty;
                    String stringLine = UIFrameworkManager.LanguageManager.GetString("BOP_Line");

                    while ((lineString = reader.ReadLine()) != null)
                    {
                        // Every regex match produces its own result, so a line with three hits
                        // yields three entries that share one line number.
                        foreach (Match match in searchStringRegex.Matches(lineString))
                        {
                            int offset = startIndex + match.Index;
                            var position = Position.Program;
                            var dutLine = lineNumber;
                            ProgramLocation location = new ProgramLocation(dutName, stFilePath, dutLine, stFileId)
                            {
                                Position = position,
                                TextOffset = offset,
                                TextLength = match.Length
                            };
                            // The displayed line text is trimmed. TextOffset and TextLength still
                            // refer to the untrimmed code section.
                            ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", devicePrefix, stringLine, lineNumber), lineString.Trim(), null, null)
                            {
                                ProgrammingViewManagerType = type,
                                ProgramLocation = location,
                            };
                            searchResultList.Add(result);
                        }
                        lineNumber++;
                        // Moves startIndex to the start of the next line, which keeps each later
                        // offset absolute within the whole text.
                        startIndex += lineString.Length + newLineTextLength;
                    }
                }
            }
            return searchResultList;
        }

        /// <summary>
        /// 取代 DUT 中特定的文字
        /// </summary>
        /// <param name="info">指定取代的資訊</param>
        /// <returns>取代結果</returns>
        public IEnumerable<ProgrammingFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Both the find and replace texts must be non-empty, so this method cannot replace a
            // match with nothing; otherwise it returns an empty list and the code is unchanged.
            List<ProgrammingFindResultInfo> searchResultList = new List<ProgrammingFindResultInfo>();

            if (string.IsNullOrEmpty(info?.FindEditorValue) ||
                string.IsNullOrEmpty(info?.ReplaceEditorValue))
            {
                return searchResultList;
            }

            // The find regex rewrites the whole code section in one pass. A second regex, built
            // from the replacement text, then locates that text in the new code to build the
            // results.
            Regex findStringRegex = StringMatch.GetRegEx(info, false);
            Regex replaceStringRegex = StringMatch.GetRegEx(info, true, info.ReplaceEditorValue);

            // The catch rethrows the exception unchanged, so a failing Replace leaves CodeSection
            // and IsValid as they were.
            var ocade = this.CodeSection;
            try
            {
                // Assigning through the property clears IsValid and raises PropertyChanged, even
                // when no match was found.
                this.CodeSection = findStringRegex.Replace(ocade, info.ReplaceEditorValue);
            }
            catch (Exception)
            {
                throw;
            }

            // The results are found by scanning the new code for the replacement text. Occurrences
            // of that text that existed before the replace are listed as well.
            string text = this.CodeSection;
            string devicePrefix = info.CurrentDevice + " " + this.Name;
            ProgrammingViewManagerType type = ProgrammingViewManagerType.DUT;

            int startIndex = 0;

            if (!string.IsNullOrEmpty(text))
            {
                string lineString;
                int lineNumber = 1;
                using (StringReader reader = new StringReader(text))
                {
                    // Same offset scheme as FindAll: one line-ending width for the whole text, and
                    // offsets measured from the start of the new code.
                    var newLineTextLength = text.Contains("\r\n") ? 2 : 1;
                    var dutName = this.Name;
                    var stFilePath = string.Empty;
                    Guid stFileId = Guid.Empty;
                    String stringLine = UIFrameworkManager.LanguageManager.GetString("BOP_Line");

                    while ((lineString = reader.ReadLine()) != null)
                    {
                        foreach (Match match in replaceStringRegex.Matches(lineString))
                        {
                            int offset = startIndex + match.Index;
                            var position = Position.Program;
                            var dutLine = lineNumber;
                            ProgramLocation location = new ProgramLocation(dutName, stFilePath, dutLine, stFileId)
                            {
                                Position = position,
                                TextOffset = offset,
                                TextLength = match.Length
                            };
                            ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(string.Format("{0} {1} ({2}) ", devicePrefix, stringLine, lineNumber), lineString.Trim(), null, null)
                            {
                                ProgrammingViewManagerType = type,
                                ProgramLocation = location,
                            };
                            searchResultList.Add(result);
                        }
                        lineNumber++;
                        startIndex += lineString.Length + newLineTextLength;
                    }
                }
            }
            return searchResultList;
        }

		/// <summary>
		/// 回傳此 DataType 的型態
		/// </summary>
		/// <returns>Struct, Enum, Union</returns>
        public string DataTypeString()
        {
            // Returns the localized label for a struct, enum or union base type, and an empty
            // string for any other base type.
            string str = string.Empty;
            if (this.BaseType is StructType)
            {
                str = UIFrameworkManager.LanguageManager.GetString("PRG_DUT_STRUCTURE");
            }
            else if (this.BaseType is EnumType)
            {
                str = UIFrameworkManager.LanguageManager.GetString("PRG_DUT_ENUM");
            }
            else if (this.BaseType is UnionType)
            {
                str = UIFrameworkManager.LanguageManager.GetString("PRG_DUT_UNION");
            }

            return str;
        }
    }
}
