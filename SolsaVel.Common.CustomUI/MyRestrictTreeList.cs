using System;
using DevExpress.XtraTreeList;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The tree list of the configurator; the program tells it the theme it paints in.
    /// </summary>
    public class MyRestrictTreeList : TreeList
    {
        public static Func<EnvironmentSettingThemeStyle> GetThemeStyle { get; set; }
    }
}
