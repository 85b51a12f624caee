using System;
using System.Collections.Generic;
using System.Drawing;
using SolsaVel.Define.Enum;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// A network as the project file keeps it: its buses and the connections of ports to them.
    /// </summary>
    public abstract class ProjectNetworkBase
    {
        protected ProjectNetworkBase()
        {
        }

        protected ProjectNetworkBase(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }

        public List<ProjectBus> Buses { get; set; } = new List<ProjectBus>();

        public List<ProjectConnection> Connections { get; set; } = new List<ProjectConnection>();
    }

    public class ProjectBus
    {
        public ProjectBus()
        {
        }

        public ProjectBus(ProtocolType protocol, Guid id, string userDefineName, Color color)
        {
            Protocol = protocol;
            Id = id;
            UserDefineName = userDefineName;
            Color = color;
        }

        public ProtocolType Protocol { get; set; }

        public Guid Id { get; set; }

        public string UserDefineName { get; set; }

        public Color Color { get; set; }
    }

    /// <summary>
    /// A port (building block) connected to a bus.
    /// </summary>
    public class ProjectConnection
    {
        public ProjectConnection()
        {
        }

        public ProjectConnection(Guid id, Guid busId, BuildingBlock buildingBlock)
        {
            Id = id;
            BusId = busId;
            BuildingBlock = buildingBlock;
        }

        public Guid Id { get; set; }

        public Guid BusId { get; set; }

        public BuildingBlock BuildingBlock { get; set; }
    }
}
