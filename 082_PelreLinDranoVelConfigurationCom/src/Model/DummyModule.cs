using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    /// <summary>
    /// A placeholder in a rack slot: it has no description file, and its type says what kind of
    /// slot it holds (Else for a general slot that a module can fill).
    /// </summary>
    public class DummyModule : GeneralModule
    {
        public DummyModule(ModuleType moduleType) : base(null)
        {
            ModuleType = moduleType;
        }
    }
}
