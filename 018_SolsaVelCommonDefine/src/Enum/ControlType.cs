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
        TextEditReadOnly
    }
}
