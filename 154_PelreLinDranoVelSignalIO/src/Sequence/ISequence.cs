using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// Common contract of the XY and XYZ sequences: naming, size and XML persistence.
    /// </summary>
    public interface ISequence
    {
        string Name { get; }

        string Description { get; set; }

        int Count { get; }

        int Capacity { get; set; }

        string TargetName { get; set; }

        SequenceDataType SequenceDataType { get; }

        bool AcceptsUnsortedData { get; set; }

        void Clear();

        void DelSequence();

        string GetDataText(int index);

        void AppendXml(XElement source);
    }
}
