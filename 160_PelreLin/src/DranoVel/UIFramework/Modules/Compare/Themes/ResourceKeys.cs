/*
 * Defines four ComponentResourceKey values that XAML or code can use to look up brushes for
 * context, deleted, added and accepted states.
 */
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare.Themes
{
    public static class ResourceKeys
    {
        /// <summary>
        /// Each key pairs the ResourceKeys type with a string id equal to its field name, so a
        /// resource stored under the same type and id in a theme dictionary resolves to it.
        /// </summary>
        public static readonly ComponentResourceKey ColorBackgroundContextBrushKey = new ComponentResourceKey(typeof(ResourceKeys), "ColorBackgroundContextBrushKey");
        public static readonly ComponentResourceKey ColorBackgroundDeletedBrushKey = new ComponentResourceKey(typeof(ResourceKeys), "ColorBackgroundDeletedBrushKey");
        public static readonly ComponentResourceKey ColorBackgroundAddedBrushKey = new ComponentResourceKey(typeof(ResourceKeys), "ColorBackgroundAddedBrushKey");
        public static readonly ComponentResourceKey ColorBackgroundAcceptBrushKey = new ComponentResourceKey(typeof(ResourceKeys), "ColorBackgroundAcceptBrushKey");
    }
}
