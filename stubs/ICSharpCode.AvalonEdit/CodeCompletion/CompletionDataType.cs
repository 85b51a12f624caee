// Stand-in for AvalonEdit (the product's build of it): the kinds of completion entry and the call forms the product's code names.
namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// The kind of item a completion entry stands for (the search logics name each one they list).
    /// </summary>
    public enum CompletionDataType
    {
        API,
        ArrayVariable,
        Display_FB_Instance,
        Display_Variable,
        EnumDef,
        EnumVariable,
        FBDProgramPou,
        FIELD,
        FbPou,
        Function,
        FunctionBlock,
        FunctionInvoker,
        GlobalVar,
        GlobalVariable,
        INTERFACEENUMERATION,
        LDProgramPou,
        LocalVar,
        LocalVariable,
        LogicCommand,
        METHOD,
        MODULE,
        Method,
        MethodInvoker,
        Namespace,
        PROPERTY,
        STProgramPou,
        STRUCT,
        SfcPou,
        SfcPouName,
        StepName,
        VARIABLE,
        // Kinds the text editors' completion lists name.
        Api,
        Array,
        DataType,
        Default,
        EnumConstant,
        FbType,
        KeyWord,
        Keyword,
        LibraryNamespace,
        Literal,
        Member,
        NameSpace,
        Normal,
        OnlySign,
        POUType,
        RunSFC,
        StructMember,
        StructType,
        TaskKeyword,
        Type,
        VarType,
        Variable,
        VariableKeyword,
        VariableType,
        VariableTypeExtend,
        elementaryType,
        // Kinds the CFC editor's completion list names.
        StartofVariable, Generic, Label, Keyword1, Attribute, Property, Field, Rtc, Event, Class, Macro,
        // added for 117 (motion controller)
        Enumerator, UDTExteneded, UDTextenededArray
    }

    /// <summary>
    /// How a call entry is written when it is taken: as its name only (None), or with its
    /// parameters in the form named.
    /// </summary>
    public enum InvokerFormat
    {
        None,
        Upper,
        Invoker_with_params,
        COMPILER,
        // Call forms the text editors write: name with "()" , name with ";" and "," after the
        // parameters, and an enum value or function name taken as it is.
        AddParentheseAndEmpty,
        AddSemicolonAndComma,
        EnumAndFunction,
    }
}
