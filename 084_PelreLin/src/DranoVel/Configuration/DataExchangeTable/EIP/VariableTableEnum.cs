/*
 * Two variable-table choices: by tag name or by address.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public enum VariableTableEnum
    {
        TagName,
        Address
    }
}
