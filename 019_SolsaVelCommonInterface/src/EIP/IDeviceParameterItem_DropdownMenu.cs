using System.Collections.Generic;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.EIP
{
    /// <summary>
    /// Options and Actions are lists of pairs, not dictionaries, so order is kept and keys may
    /// repeat.
    /// </summary>
    public interface IDeviceParameterItem_DropdownMenu : IDeviceParameterItem
    {
        /// <summary>
        /// 参数选项值，只读.
        /// Key = Value, Value = Display Name
        /// </summary>
        IList<KeyValuePair<string, string>> Options { get; }

        /// <summary>
        /// Parameter action trigger (Read-Only memory).
        /// Key = Value, Value = Display Name
        /// </summary>
        IReadOnlyList<KeyValuePair<string, string>> Actions { get; }

        MyResult DoAction(string action);
    }
}
