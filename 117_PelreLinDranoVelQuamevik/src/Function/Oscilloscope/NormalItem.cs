/*
 * Holds one read-only oscilloscope scale entry: labels in English, Traditional Chinese and
 * Simplified Chinese, an integer code, a unit, a scale factor and a format string. The constructor
 * sets every field, and the getter-only properties expose them, so an instance does not change
 * after creation.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// Normal系數資訊
    /// </summary>
    public class NormalItem
    {
        private string name = "";
        private string name_CHT = "";
        private string name_CHS = "";
        private int normalValue = 0;
        private string unit = "";
        /// <summary>
        /// Defaults to 1, the same default as the constructor's optional scale argument.
        /// </summary>
        private double scale = 1;
        private string format = "";

        /// <summary>
        /// Normal項目的名稱(英文)
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Normal項目的名稱(繁體中文)
        /// </summary>
        public string Name_CHT { get { return name_CHT; } }

        /// <summary>
        /// Normal項目的名稱(簡體中文)
        /// </summary>
        public string Name_CHS { get { return name_CHS; } }

        /// <summary>
        /// Normal的對應值
        /// </summary>
        public int NormalValue { get { return normalValue; } }

        /// <summary>
        /// Normal的單位
        /// </summary>
        public string Unit { get { return unit; } }

        /// <summary>
        /// Normal的增益
        /// </summary>
        public double Scale { get { return scale; } }

        /// <summary>
        /// Normal的數值格式化
        /// </summary>
        public string Format { get { return format; } }

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="name">項目名稱</param>
        public NormalItem(string name, string name_CHT, int normalValue, string unit, double scale = 1, string format = "", string name_CHS = "")
        {
            this.name = name;
            this.name_CHT = name_CHT;
            this.normalValue = normalValue;
            this.unit = unit;
            this.scale = scale;
            this.format = format;
            // name_CHS is the last constructor parameter and is optional, so callers that omit it
            // get an empty Simplified Chinese name.
            this.name_CHS = name_CHS;
        }
    }
}
