/*
 * Enumerates four data formats, Int16 through Float, numbered from zero.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.DIAStudio
{
    public enum DataFormat
    {
        Int16,
        Int32,
        Int64,
        Float
    }
}
