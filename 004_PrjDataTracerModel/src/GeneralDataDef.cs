/*
 * Declares an empty model class whose only member is a parameterless constructor.
 */
using System.Net.NetworkInformation;
using System.Windows;

using System.Windows.Ink;

using System.Windows.Controls;



namespace Prj_DataTracer.Model
{
    class GeneralDataDef
    {
        public GeneralDataDef()
        {
        }
    }
}
