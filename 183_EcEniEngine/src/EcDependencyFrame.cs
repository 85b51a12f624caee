/*
 * Holds the ordered commands of one frame and writes them as a Frame element. The command list is
 * created with a back-reference to this frame, and Length starts at 2. When writing, each command
 * is preceded by a comment naming the first master sync unit whose commands include it; commands
 * that belong to none get no comment.
 */
using System.Linq;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Represents a frame object
    /// </summary>
    internal class EcDependencyFrame
    {
        public EcDependencyCommandList Commands { get; set; }
        public uint                    Length   { get; set; }
        
        public EcDependencyProcessImage ProcessImage { get; set; }

        public EcDependencyFrame(EcDependencyProcessImage processImage)
        {
            ProcessImage = processImage;
            Length = 2;
            Commands = new EcDependencyCommandList(this);
        }

        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("Frame");
            foreach(var cmd in Commands)
            {
                var msu = ProcessImage.MasterSyncUnits.FirstOrDefault(m => m.Commands.Any(c => c.Command == cmd));            
                if(msu != null)
                {
                    writer.WriteComment(string.Format(" MSU Id {0}: {1} ", msu.Settings.SyncUnitId, msu.Settings.Name));
                }                    
                cmd.GenerateXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
