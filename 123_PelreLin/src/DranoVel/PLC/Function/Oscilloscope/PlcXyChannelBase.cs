/*
 * A plain settings holder for one channel with no logic of its own. Every value is an
 * auto-property, and several can only be set from inside this assembly.
 */
using PelreLin.DranoVel.Product.DDF;
using System;
using System.Drawing;
using PelreLin.DIAStudio;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class PlcXyChannelBase {

        //方法
        //建構, 解構方法
        public PlcXyChannelBase(string name, int capacity)
        {
        }

        //公用實體

        public string Name { get; internal set; }


        public string SymbolAddress { get; internal set; }


        public string SourceType { get; set; }


        private string Description { get; set; }

        public int ChannelLength { get; set; }



        public int Index { get; set; }

        /// <summary>
        /// Kept as text rather than a bool, so readers compare its string value.
        /// </summary>
        public string IsEnable { get; internal set; }



        public DataFormat DataFormat { get; internal set; }

        private Color Color { get; set; }

        /// <summary>
        /// 範例數量
        /// </summary>
        public int Capacity { get; set; }

        /// <summary>
        /// Y軸偏移量
        /// </summary>
        public int Ytranslation { get; set; }
    }
}
