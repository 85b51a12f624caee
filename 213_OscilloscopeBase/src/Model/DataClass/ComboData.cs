namespace OscilloscopeBase.Model.DataClass
{
    /// <summary>
    /// An item of a combo box: the value and the text shown.
    /// </summary>
    public class ComboData
    {
        public string ID { get; set; }

        public string Text { get; set; }
    }
}
