namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// Function card slots of a module, as slot indexes from 0.
    /// </summary>
    public enum SlotPortEnum
    {
        Slot_One,
        Slot_Two,
    }
}
