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
    }
}
