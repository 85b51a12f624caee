// Stand-in for Caliburn.Micro (WPF platform part): the xmlns URI that the XAML pages use.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]
