using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Handles the text markers for a code editor.
    /// </summary>
    public interface ITextMarkerService
    {
        /// <summary>
        /// Creates a new text marker.
        /// </summary>
        ITextMarker Create(int startOffset, int length);

        /// <summary>
        /// Gets the list of text markers.
        /// </summary>
        IEnumerable<ITextMarker> TextMarkers { get; }

        /// <summary>
        /// Removes a text marker.
        /// </summary>
        void Remove(ITextMarker marker);

        /// <summary>
        /// Removes all text markers that match the condition.
        /// </summary>
        void RemoveAll(Predicate<ITextMarker> predicate);

        /// <summary>
        /// Finds all text markers at the specified offset.
        /// </summary>
        IEnumerable<ITextMarker> GetMarkersAtOffset(int offset);
    }

    /// <summary>
    /// Flag values combine bitwise: underline styles use the low bits and scroll bar marks start at
    /// 0x0100, so one marker can have both.
    /// </summary>
    [Flags]
    public enum TextMarkerTypes
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is always true; compare with None to test for no
        /// decoration.
        /// </summary>
        None = 0,

        SquigglyUnderline = 0x0001,
        NormalUnderline = 0x0002,
        DottedUnderline = 0x0004,

        LineInScrollBar = 0x0100,
        ScrollBarRightTriangle = 0x400,
        ScrollBarLeftTriangle = 0x0800,
        CircleInScrollBar = 0x1000,
    }

}
