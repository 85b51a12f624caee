using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project.UI.Module;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    /// <summary>New program/function block/function dialog (NewProgramViewModel).</summary>
    public class NewProgramView : DialogView
    {
        public NewProgramView() : base("AddPOUCommand", "PouName") { }
    }

    /// <summary>New method dialog (NewMethodViewModel).</summary>
    public class NewMethodView : DialogView
    {
        public NewMethodView() : base("AddMethodCommand", "MethodName") { }
    }

    /// <summary>Properties of a POU or method (PouPropertiesViewModel); the password tab is focused on request.</summary>
    public class PouPropertiesView : DialogView
    {
        public readonly TabItem passwordTabItem = new TabItem();

        public PouPropertiesView() : base("ConfirmCommand", "Name", "Comment") { }
    }

    /// <summary>Properties of a function block (PouPropertiesViewModel).</summary>
    public class FbPropertiesView : PouPropertiesView
    {
    }

    /// <summary>Properties of an SFC transition (TransPropertiesViewModel).</summary>
    public class TransPropertiesView : DialogView
    {
        public TransPropertiesView() : base("ConfirmCommand", "Name", "Comment") { }
    }

    /// <summary>Properties of an SFC action (ActionPropertiesViewModel).</summary>
    public class ActionPropertiesView : DialogView
    {
        public ActionPropertiesView() : base("ConfirmCommand", "Name", "Comment") { }
    }
}

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    /// <summary>New data type dialog (AddDUTViewModel).</summary>
    public class AddDUTView : DialogView
    {
        public AddDUTView() : base("AddDutCommand", "DutName") { }
    }

    /// <summary>Properties of a data type (DutPropertiesViewModel).</summary>
    public class DutPropertiesView : DialogView
    {
        public DutPropertiesView() : base("ConfirmCommand", "Name", "Comment") { }
    }
}

namespace PelreLin.DranoVel.Programming.Project.UI
{
    /// <summary>Properties of a global variable table (GlobalVarWorkSheetPropertiesViewModel).</summary>
    public class GlobalVarWorkSheetPropertiesView : DialogView
    {
        public GlobalVarWorkSheetPropertiesView() : base("ConfirmCommand", "Name", "Comment") { }
    }
}
