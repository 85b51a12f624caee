/*
 * Exposes column data as a list through a get-only property.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public interface IColumnListData
    {
        List<ColumnData> ColumnContent { get; }
    }
}
