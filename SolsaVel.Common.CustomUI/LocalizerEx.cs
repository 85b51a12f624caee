using DevExpress.XtraEditors.Controls;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The captions of the editors' own buttons and menus in the configurator; the editors' texts
    /// stand as they are.
    /// </summary>
    public class LocalizerEx : Localizer
    {
    }
}
