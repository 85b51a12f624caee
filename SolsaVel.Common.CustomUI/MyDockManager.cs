using System.ComponentModel;
using DevExpress.XtraBars.Docking;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>The program's dock manager: the library's one, created with the designer's container.</summary>
    public class MyDockManager : DockManager
    {
        public MyDockManager(IContainer container) : base(container) { }
    }
}
