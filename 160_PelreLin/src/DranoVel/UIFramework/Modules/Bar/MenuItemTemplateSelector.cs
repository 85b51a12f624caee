/*
 * Picks DataTemplates for bar content: BarItemTemplateSelector chooses how each command is drawn,
 * and BarTemplateSelector chooses the main menu or toolbar layout for each bar. Anything that is
 * not a command or a bar falls back to the base selector.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System.Windows;
using System.Windows.Controls;


namespace PelreLin.DranoVel.UIFramework.Modules.Bar
{
    public class BarItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BarCheckItemTemplate { get; set; }

        public DataTemplate BarItemTemplate { get; set; }

        public DataTemplate BarSubItemTemplate { get; set; }

        public DataTemplate BarItemSeparatorTemplate { get; set; }

        public DataTemplate ToolbarItemTemplate { get; set; }

        public DataTemplate BarCheckBarTemplate { get; set; }

        public DataTemplate GroupCheckBarTemplate { get; set; }

        public DataTemplate BarSplitItemTemplate { get; set; }

        public DataTemplate ComboBoxBarTemplate { get; set; }

        public DataTemplate BarSubItemTemplate2 { get; set; }

        //增加标题项
        public DataTemplate BarNormalItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ICommandModel command = item as ICommandModel;
            if (command != null)
            {
                // The checks run in sequence and each match overwrites template, so later checks
                // win: the normal-item type beats toolbar items, which beat separators, sub-items,
                // split items and owner-based check templates. For example, a command owned by an
                // ILayout that also has sub-commands gets BarSubItemTemplate.
                DataTemplate template = null;
                if (command.Owner != null)
                {
                    // The owner type picks the check style; an owner of any other type leaves
                    // template null.
                    if (command.Owner is Layout.ILayout)
                    {
                        template = BarCheckItemTemplate;
                    }
                    else if (command.Owner is IBarModel)
                    {
                        template = BarCheckBarTemplate;
                    }
                    else if (command.Owner is IBarGroupItem)
                    {
                        template = GroupCheckBarTemplate;
                    }
                }

                if (command.Extension != null)
                {
                    if (command.Extension.IsSpltiItem)
                    {
                        template = BarSplitItemTemplate;
                    }
                }

                // A non-null Commands list counts as a sub-item even when IsSubItem is false.
                if (command.IsSubItem || command?.Commands != null)
                {
                    template = BarSubItemTemplate;
                }

                if (command.IsSeparator)
                {
                    template = BarItemSeparatorTemplate;
                }

                // Toolbar items are split again: sub-items get BarSubItemTemplate2, and all others
                // get ToolbarItemTemplate, replacing any earlier choice.
                if (command.IsToolbarItem)
                {
                    if (command.IsSubItem)
                    {
                        template = BarSubItemTemplate2;
                    }
                    else
                    {
                        template = ToolbarItemTemplate;
                    }
                }

                //增加标题项
                if (command is INormalBarModel)
                {
                    template = BarNormalItemTemplate;
                }

                // When nothing matched, or the matched template property was never assigned and is
                // null, the plain BarItemTemplate is used.
                if (template != null)
                {
                    return template;
                }
                else
                {
                    return BarItemTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }

    public class BarTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MainMenuTemplate { get; set; }

        public DataTemplate ToolbarTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            IBarModel bar= item as IBarModel;
            if (bar != null)
            {
                // A bar with IsMainMenu false gets the toolbar template, and one with IsMainMenu
                // true gets the main menu template.
                if (!bar.IsMainMenu)
                {
                    return ToolbarTemplate;
                }
                else
                {
                    return MainMenuTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
