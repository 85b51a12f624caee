// Stand-in for DevExpress XtraBars.Docking2010: the commands offered by a document tab's menu.
using System.Collections.Generic;
using DevExpress.XtraBars.Docking2010.Views;

namespace DevExpress.XtraBars.Docking2010.Customization
{
    public class BaseViewControllerMenu
    {
        public BaseViewControllerMenu(BaseDocument document)
        {
            if (document != null) Commands.Add(BaseViewControllerCommand.Close);
        }

        internal List<BaseViewControllerCommand> Commands { get; } = new List<BaseViewControllerCommand>();

        public void Remove(BaseViewControllerCommand command) => Commands.Remove(command);
    }
}
