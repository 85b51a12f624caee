namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model.Models
{
    /// <summary>
    /// The configuration of one work mode of a module, which the work mode setup keeps by the work
    /// mode's name.
    /// </summary>
    public class ConfigTransModel
    {
    }
}
