// Stand-in for DevExpress Xpf.Editors.Validation: the handler type of an editor's Validate event.
namespace DevExpress.Xpf.Editors.Validation
{
    public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);
}
