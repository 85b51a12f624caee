using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Indicates that a class is a text object property
    /// </summary>
    public interface ITextProperty
    {
        /// <summary>
        /// Text, reference name and alignments are what the active text editor needs to overlay the
        /// object in place with the same layout.
        /// </summary>
        string Text { get; set; }
        string ReferenceName { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
        HorizontalAlignment HorizontalAlignment { get; set; }
    }
}
