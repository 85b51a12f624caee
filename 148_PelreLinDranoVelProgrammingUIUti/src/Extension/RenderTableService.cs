/*
 * Hands out one reusable list of printable links.
 */
using DevExpress.Xpf.Printing;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Programming.UI.Utility.Extension
{
    public class RenderTableService
    {
        List<PrintableControlLink> links;

        public RenderTableService()
        {

        }

        /// <summary>
        /// Creates the list on first call and clears it on every call, so all callers get the same
        /// instance and a later call empties what earlier callers hold.
        /// </summary>
        public List<PrintableControlLink> GetPrintableFormatData(DataTemplate dataTemplate, List<string> dataGroups)
        {
            if (links == null)
            {
                links = new List<PrintableControlLink>();
            }
            links.Clear();

            return links;
        }
    }
}
