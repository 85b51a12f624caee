/*
 * Lists the kinds of clipboard content, numbered up from Network = 0. The explicit
 * DwsLadderContent = 4 equals its implicit position, so Unknown ends at 9.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    enum ClipboardType
    {
        Network = 0,
        Block,
        Editor,
        GroupBlock,
        DwsLadderContent = 4,
        Global,
        Ldnetwork,
        Object,
        Text,
        Unknown,
    }
}
