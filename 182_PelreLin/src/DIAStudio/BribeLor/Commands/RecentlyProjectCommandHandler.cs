using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DIAStudio.BribeLor.Commands
{
    /// <summary>
    /// 最近打开的工程命令处理
    /// </summary>
    public class RecentlyProjectCommandHandler : ICommandHandler
    {
        IEnumerable<ICommandModel> commands;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commands">可执行的命令</param>
        public RecentlyProjectCommandHandler(IEnumerable<ICommandModel> commands)
        {
            this.commands = commands;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="command">指定处理的命令 Model 类型</param>
        public void Run(CommandViewModel command)
        {
        }

        /// <summary>
        /// 更新命令项状态
        /// </summary>
        /// <param name="command">命令项显示对象 View 的逻辑层</param>
        public void Update(CommandViewModel command)
        {
            // The sequence is enumerated on every update, so changes to the source collection are
            // picked up.
            command.IsEnabled = commands.Count() > 0;
        }
    }
}
