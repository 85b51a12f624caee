/*
 * The physics of ports 0 to 3, each as a PhysicsType from the project file model.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IPhysics
    {
        PhysicsType Port0 { get; }

        PhysicsType Port1 { get; }

        PhysicsType Port2 { get; }

        PhysicsType Port3 { get; }
    }
}
