/*
 * Settings contract: exposes a node name, restores defaults and saves.
 */
namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    public interface IEnvironmentSetting
    {
        string NodeName { get; }
        void SetDefault();
        void Save();
    }
}
