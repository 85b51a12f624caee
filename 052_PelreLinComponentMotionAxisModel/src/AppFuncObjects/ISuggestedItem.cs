/*
 * Defines the icon kinds a suggestion can carry and the read-only shape of a suggestion entry:
 * kind, name and description.
 */
namespace PelreLin.Component.Motion.Axis.Model.AppFuncObjects
{
    /// <summary>
    /// Values are implicit and count up from zero in declaration order, so inserting a member
    /// shifts the numbers of every later one. Namespace and NameSpace are separate members.
    /// </summary>
    public enum ImgId : int
    {
        Keyword,
        DataType,
        Global,
        Local,
        API,
        Function,
        DUT,
        Array,
        LD_Pou,
        ST_Pou,
        SFC_Pou,
        CFC_Pou,
        FB,
        Method,
        Namespace,
        // The kinds that the axis identifier suggestions (PelreLin.Component.Motion.Axis.UI) show.
        NameSpace,
        GlobalVariable,
        LocalVariable,
        CmdFunction,
        BopDataType,
        DataArray,
        LdPou,
        StPou,
        SfcPou,
        CfcPou,
        PouType,
        // added for 117 (motion controller)
        Enumeration, Udt, UdtArray, Variable
    }

    public interface ISuggestedItem
    {
        ImgId ImageId { get; }
        string Name { get; }
        string Description { get; }
    }
}
