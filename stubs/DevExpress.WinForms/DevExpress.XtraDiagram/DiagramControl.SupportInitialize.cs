// Stand-in for DevExpress XtraDiagram: the designer code of the device views brackets its settings
// with BeginInit/EndInit; the stand-in has nothing to defer.
namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl : System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}
