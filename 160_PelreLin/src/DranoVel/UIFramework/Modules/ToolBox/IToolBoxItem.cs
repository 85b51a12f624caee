/*
 * Contract for a toolbox entry: a disposable, command-rerouting tree node with an editable
 * description and children fetched by index.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    public interface IToolBoxItem : IDIATreeNodeItem, IDisplayModel, IKeyword, INotifyPropertyChanged, ICommandRerouter, IDisposable
    {
        string Description { get; set; }

        IToolBoxItem GetChildItem(int index);
    }
}
