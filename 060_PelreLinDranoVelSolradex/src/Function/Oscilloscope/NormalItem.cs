/*
 * Holds one oscilloscope normal item, read-only once built: a name in three language variants, an
 * integer value, a unit and a scale. All of them are set once through the constructor.
 */
namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class NormalItem
    {
        private const int SETTING_VALUE = 268435456;
        private int normalValue;
        private double scale;
        string name = "";
        string name_CHT = "";
        string name_CHS = "";
        string unit = "";

        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public string Name_CHT
        {
            get
            {
                return this.name_CHT;
            }
        }

        public string Name_CHS
        {
            get
            {
                return this.name_CHS;
            }
        }
        
        /// <summary>
        /// SolradexOscilloscopeInformation fills this from the MonitorIndex attribute.
        /// GetNormalItemGain compares it against a requested index to choose the scale.
        /// </summary>
        public int NormalValue
        {
            get
            {
                return this.normalValue;
            }
        }

        public string Unit 
        {
            get
            {
                return this.unit;
            }
        }

        /// <summary>
        /// When the source Scale text fails to parse, this holds 0. The default of 1 in
        /// GetNormalItemGain is not used in that case.
        /// </summary>
        public double Scale
        {
            get { return this.scale; }
        }

        public NormalItem(string name, string name_CHT, string name_CHS, int normalValue, string unit, double scale)
        {
            this.name = name;
            this.name_CHT = name_CHT;
            this.name_CHS = name_CHS;
            this.normalValue = normalValue;
            this.unit = unit;
            this.scale = scale;
        }
    }
}
