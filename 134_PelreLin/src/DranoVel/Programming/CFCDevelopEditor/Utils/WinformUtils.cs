/*
 * Reads drag-and-drop data from a Windows Forms DragEventArgs by reflecting into the non-public
 * innerData field of the Windows Forms DataObject, reading that object's OleDataObject property,
 * and querying it as a WPF System.Windows.DataObject. The overloads differ only in taking a Type
 * or a string format and in whether they test for presence or fetch the data. Any exception along
 * the reflection chain is caught, giving false or null.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils
{
    internal static class WinformUtils
    {
        internal static bool GetOleDataPresent(DragEventArgs e, Type format)
        {
            try
            {
                // GetValue is applied to e.Data, so e.Data must be a Windows Forms DataObject; any
                // other data object throws, and the catch turns that into false.
                object innerData = typeof(DataObject).GetField("innerData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e.Data);
                // The inner object must expose an OleDataObject property holding a WPF DataObject;
                // otherwise the cast or the property lookup throws.
                System.Windows.DataObject wfDataObject = (System.Windows.DataObject)innerData.GetType().GetProperty("OleDataObject").GetValue(innerData, null);
                return wfDataObject.GetDataPresent(format);
            }
            catch (Exception )
            {
                // False therefore means either that the format is absent or that the reflection
                // chain failed; callers cannot tell these apart.
                return false;
            }
        }

        internal static bool GetOleDataPresent(DragEventArgs e, string format)
        {
            try
            {
                object innerData = typeof(DataObject).GetField("innerData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e.Data);
                System.Windows.DataObject wfDataObject = (System.Windows.DataObject)innerData.GetType().GetProperty("OleDataObject").GetValue(innerData, null);
                return wfDataObject.GetDataPresent(format);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static object GetOleData(DragEventArgs e, Type format)
        {
            try
            {
                object innerData = typeof(DataObject).GetField("innerData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e.Data);
                System.Windows.DataObject wfDataObject = (System.Windows.DataObject)innerData.GetType().GetProperty("OleDataObject").GetValue(innerData, null);
                return wfDataObject.GetData(format);
            }
            catch (Exception)
            {
                // Null is returned both on failure and when the data for the format is itself
                // null.
                return null;
            }
        }

        internal static object GetOleData(DragEventArgs e, string format)
        {
            try
            {
                object innerData = typeof(DataObject).GetField("innerData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e.Data);
                System.Windows.DataObject wfDataObject = (System.Windows.DataObject)innerData.GetType().GetProperty("OleDataObject").GetValue(innerData, null);
                return wfDataObject.GetData(format);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
