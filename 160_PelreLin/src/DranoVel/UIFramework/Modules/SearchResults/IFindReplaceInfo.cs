using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 搜尋與取代的選項。
    /// </summary>
    public interface IFindReplaceInfo
    {
        /// <summary>
        /// 是否啟用大小寫相同。
        /// </summary>
        bool IsCheckedMatchCase { get; }

        /// <summary>
        /// 是否啟用全字相符。
        /// </summary>
        bool IsCheckedMatchWholeWord { get; }

        /// <summary>
        /// 是否啟用正規表達式。
        /// </summary>
        bool IsCheckedUserRegularExpressions { get; }

        /// <summary>
        /// 是否啟用萬用字元。
        /// </summary>
        bool IsCheckedWildcards { get; }

        /// <summary>
        /// 搜尋的方向。
        /// </summary>
        SearchDirection SearchDirection { get; }

        /// <summary>
        /// 搜尋的文件目標模式。
        /// </summary>
        SearchDocumentMode SearchDocumentMode { get; set; }

        /// <summary>
        /// 程式內容查看的模式。
        /// </summary>
        ProgrammingLookAtMode ProgrammingLookAtMode { get; }

        /// <summary>
        /// 目標搜尋內容。
        /// </summary>
        string FindEditorValue { get; set; }

        /// <summary>
        /// 取代內容。
        /// </summary>
        string ReplaceEditorValue { get; set; }

        /// <summary>
        /// 行為的模式。
        /// </summary>
        FindReplaceActionMode ActionMode { get; set; }

        /// <summary>
        /// 目前的專案站號。
        /// </summary>
        string CurrentDevice { get; set; }

        /// <summary>
        /// 目前的專案站號清單。
        /// </summary>
        IEnumerable<string> ProjectDevices { get; set; }

        /// <summary>
        /// Extra details for ProgrammingLookAtMode, describing which parts of a program to search.
        /// </summary>
        ProgrammingLookAtInfo ProgrammingLookAtInfo { get; }

        /// <summary>
        /// The most recent regular expression match. Find next and replace use it as their starting
        /// point.
        /// </summary>
        Match CurrentMatch { get; set; }

        /// <summary>
        /// Pairs of find and replace values for a batch register replace, with the find value first
        /// and the replace value second.
        /// </summary>
        List<Tuple<string, string>> BatchRegisterPairs { get; set; }
        /// <summary>
        /// 複製一份
        /// </summary>
        IFindReplaceInfo DeepCopy();
        /// <summary>
        /// 對要查詢的控制項設定 目前查詢方向
        /// </summary>
        /// <param name="Direction">查詢方向。</param>
        void SetSearchDirection(SearchDirection Direction);
    }

    /// <summary>
    /// 搜尋的方向。
    /// </summary>
    public enum SearchDirection
    {
        /// <summary>
        /// 向上搜尋。
        /// </summary>
        Up,

        /// <summary>
        /// 向下搜尋。
        /// </summary>
        Down,

        /// <summary>
        /// Searches inside a range rather than moving up or down.
        /// </summary>
        InSide,

        TOP,

        BOTTOM,

        Current,

        Next
    }

    /// <summary>
    /// 搜尋的文件目標模式。
    /// </summary>
    public enum SearchDocumentMode
    {
        /// <summary>
        /// 目前的文件。
        /// </summary>
        [LanguageKey("BOP_CURRENTDOCUMENT")]
        CurrentDocument = 0,

        /// <summary>
        /// 目前的專案站號。
        /// </summary>
        [LanguageKey("BOP_CURRENTDEVICE")]
        CurrentDevice = 1,

        /// <summary>
        /// 目前的專案。
        /// </summary>
        [LanguageKey("BOP_CURRENTPROJECT")]
        CurrentProject = 2,

        // searched by the shell (182): the selection of the current document, every open document
        SelectedText = 3,

        AllOpenDocuments = 4,
    }

    /// <summary>
    /// 程式內容查看的模式。
    /// </summary>
    public enum ProgrammingLookAtMode
    {
        /// <summary>
        /// 全部。
        /// </summary>
        [LanguageKey("BOP_ALL")]
        All = 0,

        /// <summary>
        /// 變數名稱。
        /// </summary>
        [LanguageKey("PRG_SET_PROGRAMMING_UI_VAR_NAME")]
        VariableName = 1,

        /// <summary>
        /// 指令。
        /// </summary>
        [LanguageKey("BOP_INSTRUCTIONS")]
        Instructions = 2,

        ProgrammingEditor = 3,

        IODeclaration = 4,
        Expession = 5,
        InstanceName = 6,
        TypeName = 7,
        Reference = 8,
        ST = 9,
        Global = 10,
        Local = 11,
        None = 12,
        CurrentWorkSheet = 13,
        AssociatedWorkSheets = 14,
        OnlyAddress = 15,
        InstructionName = 16,
        // added for 117 (motion controller)
        LocalGlobal,
        // used by the PLC device (123)
        Usage, VariableAndProgram
    }
}
