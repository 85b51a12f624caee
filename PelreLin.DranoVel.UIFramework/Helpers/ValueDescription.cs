namespace PelreLin.DranoVel.UIFramework.Helpers
{
    /// <summary>An enum value with the text shown for it.</summary>
    public class ValueDescription
    {
        public object Value { get; set; }

        public string Description { get; set; }
    }
}
