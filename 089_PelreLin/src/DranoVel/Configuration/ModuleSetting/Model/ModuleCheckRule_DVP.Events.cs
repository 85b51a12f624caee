namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public partial class ModuleCheckRule_DVP
    {
        /// <summary>
        /// The main rack asks RetEvent_GetIsAllowToAddModule before it takes a module on the right of
        /// the controller and RetEvent_GetIsAllowToAddLeftModule on its left, and the rack list
        /// asks RetEvent_GetIsAllowToAddRack before it adds a rack.
        /// </summary>
        private void InitEvent()
        {
            virtualRackList.MainRack.Event_GetIsAllowToAddModule += RetEvent_GetIsAllowToAddModule;
            virtualRackList.MainRack.Event_GetIsAllowToAddLeftModule += RetEvent_GetIsAllowToAddLeftModule;
            virtualRackList.Event_GetIsAllowToAddRack += RetEvent_GetIsAllowToAddRack;
        }
    }
}
