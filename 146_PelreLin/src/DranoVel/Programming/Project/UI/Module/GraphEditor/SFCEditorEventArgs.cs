using System;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Asks the POU editor whether a name typed on an SFC element is a device address: the editor
    /// fills in the flags, starting from the name as typed.
    /// </summary>
    public class AddressValidEventArgs : EventArgs
    {
        public AddressValidEventArgs(string validString)
        {
            ValidString = validString;
        }

        /// <summary>The text checked.</summary>
        public string ValidString { get; }

        /// <summary>An absolute or relative address.</summary>
        public bool IsAddress { get; set; }

        /// <summary>An address of BOOL type.</summary>
        public bool IsBooleanAddress { get; set; }

        /// <summary>The part before the first "." is an address (a member of a register).</summary>
        public bool IsFirstLayerRegisterAddress { get; set; }

        /// <summary>An address a transition may use (BOOL, counter or timer).</summary>
        public bool IsValidAddressInTransition { get; set; }

        /// <summary>The address's location letter (U, W, M, ...), null when it is none.</summary>
        public string Location { get; set; }
    }

    /// <summary>
    /// Asks for the name a new symbol gets when an element is renamed to a name that is not
    /// declared: the handler may open the add-symbol dialog and answers with the name and type it
    /// declared.
    /// </summary>
    public class SFCGetNewSymbolNameEventArgs : EventArgs
    {
        public SFCGetNewSymbolNameEventArgs(string oldName, string newName, ISFCCommon item = null)
        {
            OldName = oldName;
            NewName = newName;
            Item = item;
        }

        public string OldName { get; }

        public string NewName { get; }

        /// <summary>The element renamed.</summary>
        public ISFCCommon Item { get; }

        /// <summary>The name declared; null when nothing was declared.</summary>
        public string SymbolName { get; set; }

        /// <summary>The type of the symbol declared.</summary>
        public BaseType DataType { get; set; }

        /// <summary>The element may take the new name even when no symbol was declared.</summary>
        public bool IsCanSetName { get; set; }
    }

    /// <summary>Asks for the address and type that a variable name is declared with.</summary>
    public class GetAddressAndTypeEventArgs : EventArgs
    {
        public GetAddressAndTypeEventArgs(string varName)
        {
            VarName = varName;
        }

        public string VarName { get; }

        /// <summary>The variable was found.</summary>
        public bool IsGet { get; set; }

        public string Address { get; set; }

        public BaseType BaseType { get; set; }
    }

    /// <summary>Asks whether an element named after a variable may show the variable's address.</summary>
    public class CheckIsShowAddressByNameEventArgs : EventArgs
    {
        public CheckIsShowAddressByNameEventArgs(string varName)
        {
            VarName = varName;
        }

        public string VarName { get; }

        public string Address { get; set; }

        public bool IsCanShowAddress { get; set; }
    }

    /// <summary>Asks whether an address may be forced, switched on/off or triggered online.</summary>
    public class CheckCanUseAddressEventArgs : EventArgs
    {
        public CheckCanUseAddressEventArgs(string address, CheckAddressType checkType)
        {
            Address = address;
            CheckType = checkType;
        }

        public string Address { get; }

        public CheckAddressType CheckType { get; }

        public bool IsCanUse { get; set; }
    }

    /// <summary>Asks for the local or global variable of a name.</summary>
    public class GetVariableEventArgs : EventArgs
    {
        public string Name { get; set; }

        public Variable Variable { get; set; }
    }

    /// <summary>Asks for the data unit type of a name.</summary>
    public class GetDUTEventArgs : EventArgs
    {
        public string Name { get; set; }

        public object DUT { get; set; }
    }

    /// <summary>An element the model removed, to be taken off the diagram; IsDelete tells whether it was.</summary>
    public class SFCRemoveData
    {
        public SFCRemoveData(object removeItem)
        {
            RemoveItem = removeItem;
        }

        public object RemoveItem { get; }

        public bool IsDelete { get; set; }
    }
}
