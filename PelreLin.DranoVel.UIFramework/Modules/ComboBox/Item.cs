namespace PelreLin.DranoVel.UIFramework.Modules.ComboBox
{
    public class Item
    {
        /// <summary>Text shown in the drop-down (added for 093).</summary>
        public string Name { get; set; }

        /// <summary>Value the entry stands for (added for 093).</summary>
        public object Data { get; set; }
    }
}
