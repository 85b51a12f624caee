using System.ComponentModel;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A BindingList that the tables of the project expose as their rows.
    /// </summary>
    public class BindingListEx<T> : BindingList<T>
    {
    }
}
