/*
 * A plugin identified by a GUID string, with a name and icon, that runs as a modal dialog over a
 * WinForms owner window and returns its DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SolsaVel.Common.Interface.Plugin
{
    public interface IPlugin
    {
        string Guid { get; }

        string Name { get; }

        Image Icon { get; }

        DialogResult ShowDialog(IWin32Window owner);
    }
}
