/*
 * Declares get-only System.Drawing.Color slots, grouped as general, diagram, editing and tree list
 * colors. An implementation supplies the colors and UI code reads them through this interface.
 * There are no setters, so callers can only read whatever colors the implementation they hold
 * returns.
 */
using System.Drawing;

namespace SolsaVel.Define.Appearance
{
    public interface IColorDefine
    {
        //General
        Color BACKCOLOR { get; }
        Color TRANSPARENT { get; }

        //Diagram
        Color MOVE_SELECTED { get; }
        Color SELECTED { get; }
        Color DIAGRAM_SELECTED { get; }
        Color HOVERED { get; }

        Color PHYSICAL_PORT_BORDER { get; }

        Color RTU_LINE { get; }
        Color CONNECTOR_LINE { get; }
        Color HAS_EDITED { get; }
        Color CANNOT_EDIT { get; }

        Color TEXT_DEFAULT { get; }
        Color TEXT_SUCCESS { get; }
        Color TEXT_ERROR { get; }
        Color TEXT_WARNING { get; }

        Color PROGRESS_BAR_START { get; }
        Color PROGRESS_BAR_END { get; }

        /// <summary>
        /// Seven protocol colors in all. A member added here must be supplied by every implementing
        /// class, or that class won't compile.
        /// </summary>
        Color PROTOCOL_MODBUS { get; }
        Color PROTOCOL_MODBUS_TCP { get; }
        Color PROTOCOL_ETHERNETIP { get; }
        Color PROTOCOL_DEVICENET { get; }
        Color PROTOCOL_ETHERCAT { get; }
        Color PROTOCOL_CANOPEN { get; }
        Color PROTOCOL_IOLINK { get; }

        Color LIGHT_ERROR { get; }
        Color LIGHT_RUN { get; }
        Color LIGHT_OFFLINE { get; }

        //Editing
        Color SYNCHRONIZED_IOLINK { get; }

        Color TAB_HEADER_ACTIVE_COLOR { get; }

        //TreeList
        Color TREELIST_HIGHLIGHT_HOVER { get; }
    }
}
