namespace SolsaVel.Define.Enum
{
    public enum ControlType : int
    {
        /// <summary>
        /// TextEditReadOnly takes the implicit value 4, after ButtonEdit at 3.
        /// </summary>
        TextEdit = 0,
        CheckBox = 1,
        Combobox = 2,
        ButtonEdit = 3,
        TextEditReadOnly,
        // Controls that the parameter grid rows (SolsaVel.ViewModel) ask for.
        Button,
        ComboBox,
        Label,
        MemoEdit,
        PopUp,
        ReadOnly,
        ReadOnlyTextBox,
        ReadOnlyTextEdit,
        RollingKey,
        TextBox,
        // The plain editor of the axis parameter grid (PelreLin.Component.Motion.Axis.UI).
        Normal,
        // Members that the AS device view (006) names.
        Checkbox,
        String,
        Unknow,
    }
}
