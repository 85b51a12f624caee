using System;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Motion.Universal.Commands
{
    /// <summary>
    /// Copies an axis to the clipboard as the axis package's XML.
    /// </summary>
    internal class AxisCopyCommandHandler : ICommandHandler
    {
        private readonly IAxisService _service;
        private readonly IAxisItem _item;

        public AxisCopyCommandHandler(IAxisService service, IAxisItem item)
        {
            _service = service;
            _item = item;
        }

        public void Run(CommandViewModel command)
        {
            Clipboard.SetText(_service.Package.Copy(new[] { _item.Value }));
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = !_service.IsOnline;
        }
    }

    /// <summary>
    /// Adds the axis of the clipboard's XML to the device, under the axes node.
    /// </summary>
    internal class AxisPasteCommandHandler : ICommandHandler
    {
        private readonly AxisMotherTreeNodeItem _parent;

        public AxisPasteCommandHandler(AxisMotherTreeNodeItem parent)
        {
            _parent = parent;
        }

        public void Run(CommandViewModel command)
        {
            var item = _parent.AxisService.CopyFrom(Clipboard.GetText());
            if (item != null)
                _ = new AxisTreeNodeItem(_parent, item);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = !_parent.AxisService.IsOnline && _parent.AxisService.CanAdd && Clipboard.ContainsText()
                && PelreLin.Component.Motion.Axis.Model.FileManager.ComponentAxisXmlKeyWords.IsAxisSettingXmlFormat(Clipboard.GetText());
        }
    }

    /// <summary>
    /// Adds a cam of the clipboard's XML to the device, under the cams node.
    /// </summary>
    internal class ECamPasteCommandHandler : ICommandHandler
    {
        private readonly ECamMotherTreeNodeItem _parent;

        public ECamPasteCommandHandler(ECamMotherTreeNodeItem parent)
        {
            _parent = parent;
        }

        public void Run(CommandViewModel command)
        {
            var item = _parent.ECamService.CopyFrom(Clipboard.GetText());
            if (item != null)
                _ = new ECamTreeNodeItem(_parent, item);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = !_parent.ECamService.IsOnline && _parent.ECamService.CanAdd && Clipboard.ContainsText();
        }
    }

    /// <summary>
    /// Deletes an axis or a cam: its node leaves the tree and is disposed with its item, which
    /// removes the item from its package.
    /// </summary>
    internal class MotionDeleteCommandHandler : ICommandHandler
    {
        private readonly ITreeNodeItem _node;
        private readonly IMotionService _service;

        public MotionDeleteCommandHandler(ITreeNodeItem node, IMotionService service)
        {
            _node = node;
            _service = service;
        }

        public void Run(CommandViewModel command)
        {
            _node.ParentNode?.Nodes.Remove(_node);
            _node.Dispose();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = !_service.IsOnline;
        }
    }

    /// <summary>
    /// The "add" of the axes node: a new axis made through the package's new-axis dialog.
    /// </summary>
    internal class AxisAddNodeCommand : ICommand
    {
        private readonly AxisMotherTreeNodeItem _parent;

        public AxisAddNodeCommand(AxisMotherTreeNodeItem parent)
        {
            _parent = parent;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => !_parent.AxisService.IsOnline && _parent.AxisService.CanAdd;

        public void Execute(object parameter)
        {
            var item = _parent.AxisService.Create();
            if (item != null)
                _ = new AxisTreeNodeItem(_parent, item);
        }
    }

    /// <summary>
    /// The "add" of the cams node: a new cam of the device.
    /// </summary>
    internal class ECamAddNodeCommand : ICommand
    {
        private readonly ECamMotherTreeNodeItem _parent;

        public ECamAddNodeCommand(ECamMotherTreeNodeItem parent)
        {
            _parent = parent;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => !_parent.ECamService.IsOnline && _parent.ECamService.CanAdd;

        public void Execute(object parameter)
        {
            var item = _parent.ECamService.Create();
            if (item != null)
                _ = new ECamTreeNodeItem(_parent, item);
        }
    }
}
