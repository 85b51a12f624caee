/*
 * Records the PhysicsType of ports 0 to 3 and never changes afterwards. All four are set once in
 * the constructor and have no setters, so a change means building a new Physics.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class Physics : IPhysics
    {
        public Physics(PhysicsType port0, PhysicsType port1, PhysicsType port2, PhysicsType port3)
        {
            Port0 = port0;
            Port1 = port1;
            Port2 = port2;
            Port3 = port3;
        }

        public PhysicsType Port0 { get; }
        public PhysicsType Port1 { get; }
        public PhysicsType Port2 { get; }
        public PhysicsType Port3 { get; }
    }
}
