// Stand-in for DevExpress Diagram.Core: the named arrowhead shapes of a connector, and the tool that draws a
// new connector made by a factory.
using System;

namespace DevExpress.Diagram.Core
{
    public sealed class ArrowDescription
    {
        public ArrowDescription(string id) { Id = id; }
        public string Id { get; }
        public override string ToString() => Id;
    }

    public static class ArrowDescriptions
    {
        public static ArrowDescription IndentedFilledArrow { get; } = new ArrowDescription("IndentedFilledArrow");
        public static ArrowDescription FilledSquare { get; } = new ArrowDescription("FilledSquare");
    }

    public class FactoryConnectorTool : ConnectorTool
    {
        readonly Func<IDiagramControl, IDiagramItem> createConnector;

        public FactoryConnectorTool(string id, Func<string> getName, Func<IDiagramControl, IDiagramItem> createConnector)
        {
            Id = id;
            GetName = getName;
            this.createConnector = createConnector;
        }

        public string Id { get; }
        public Func<string> GetName { get; }
        /// <summary>A new connector for the diagram, made by the factory given at construction.</summary>
        public IDiagramItem CreateConnector(IDiagramControl diagram) => createConnector(diagram);
    }
}
