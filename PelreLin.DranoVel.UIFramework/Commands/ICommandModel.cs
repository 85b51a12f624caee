using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.UIFramework.Extension;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>A menu, toolbar or context menu entry.</summary>
    public interface ICommandModel : IDisplayModel
    {
        /// <summary>The language key of the entry's text; it also names the entry.</summary>
        string Key { get; set; }

        ICommand Command { get; set; }

        object CommandParameter { get; set; }

        ImageSource Glyph { get; set; }

        KeyGesture KeyGesture { get; set; }

        bool IsEnabled { get; set; }

        object ToolTip { get; set; }

        /// <summary>The layout, bar or group item that the entry checks; null for a plain command.</summary>
        object Owner { get; set; }

        ICommandExtension Extension { get; set; }

        IList<ICommandModel> Commands { get; set; }

        bool IsSubItem { get; set; }

        bool IsSeparator { get; set; }

        bool IsToolbarItem { get; set; }
    }
}
