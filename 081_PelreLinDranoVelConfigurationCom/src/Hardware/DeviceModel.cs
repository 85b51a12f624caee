/*
 * Reads one model element's attributes into a record of index, product type, width, current
 * consumption, extended current consumption and digital input and output point counts. All values
 * are set once in the constructor, and the private setters keep outside code from changing them.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Model資訊
    /// 在HardwareControlData裡取得Device的Model資訊
    /// </summary>
    public class DeviceModel
    {
        /// <summary>
        /// Model Index
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Model Type
        /// </summary>
        public string ProductType { get; private set; }

        /// <summary>
        /// Model 寬度
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Model 消耗電流
        /// </summary>
        public int CurrentConsumption { get; private set; }

        /// <summary>
        /// Model 擴充容量
        /// </summary>
        public int ExtCurrentConsumption { get; private set; }

        /// <summary>
        /// Model Digital Input數量
        /// </summary>
        public int DIPoints { get; private set; }

        /// <summary>
        /// Model Digital Output數量
        /// </summary>
        public int DOPoints { get; private set; }

        /// <summary>
        /// Each numeric attribute is parsed with int.TryParse. A missing attribute gives null
        /// through ?., so the parse fails and the property keeps its default 0. Non-numeric text
        /// such as "12.5" or an out-of-range number ends the same way.
        /// </summary>
        public DeviceModel(XElement modelXml)
        {
            // All the parses share tempVal, yet nothing carries over, because a property is
            // assigned only when its own parse succeeds. The 0 that a failed parse writes never
            // reaches a property.
            int tempVal = 0;
            if (int.TryParse(modelXml.Attribute("Index")?.Value, out tempVal))
                Index = tempVal;

            // Copied as text with no parsing, so a missing Type attribute leaves ProductType null
            // rather than empty.
            ProductType = modelXml.Attribute("Type")?.Value;

            if (int.TryParse(modelXml.Attribute("ProdWidth")?.Value, out tempVal))
                Width = tempVal;

            if (int.TryParse(modelXml.Attribute("CurrentConsumption")?.Value, out tempVal))
                CurrentConsumption = tempVal;

            if (int.TryParse(modelXml.Attribute("ExtCurrentConsumption")?.Value, out tempVal))
                ExtCurrentConsumption = tempVal;

            if (int.TryParse(modelXml.Attribute("DI")?.Value, out tempVal))
                DIPoints= tempVal;

            if (int.TryParse(modelXml.Attribute("DO")?.Value, out tempVal))
                DOPoints = tempVal;
        }
    }
}
