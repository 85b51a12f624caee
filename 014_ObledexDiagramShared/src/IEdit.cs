/*
 * Delete, cut, copy and paste, each taking a forReal flag and returning a bool.
 */
using SolsaVel.Common.Interface;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.Shared
{
    public interface IEdit
    {
        bool Delete(bool forReal);
        bool Cut(bool forReal);
        bool Copy(bool forReal);
        bool Paste(bool forReal);
    }
}
