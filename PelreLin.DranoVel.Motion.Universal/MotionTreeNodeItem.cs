using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// Base of the motion nodes of the project tree: the handlers of the commands the node
    /// answers (copy, paste, delete), its disposal and its language changes.
    /// </summary>
    public abstract class MotionTreeNodeItem : TreeNodeItem
    {
        protected MotionTreeNodeItem()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged += OnLanguageChanged;
        }

        protected IDictionary<Type, ICommandHandler> CommandHandlerMap { get; } = new Dictionary<Type, ICommandHandler>();

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command != null && CommandHandlerMap.TryGetValue(command.GetType(), out var handler))
                return handler;
            return base.GetCommandHandler(command);
        }

        protected virtual void OnLanguageChanged()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;
        }

        protected override void OnDispose()
        {
            Dispose(true);
            base.OnDispose();
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            OnLanguageChanged();
        }
    }
}
