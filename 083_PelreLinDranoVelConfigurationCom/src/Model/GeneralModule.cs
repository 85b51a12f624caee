/*
 * Saves a hardware module as a "Module" XML element and rebuilds it from one. SaveXml writes the
 * module's identity attributes, then child lists for its non-dummy function cards and for its
 * axes. LoadXml reads the dummy flag and recreates the device description from the stored product
 * code and version. It then calls SetRealModule, and after that matches each saved card by Index
 * and each saved axis by MemberNumber to entries in CardList and AxisList, which load their own
 * settings.
 */
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Model
{
    public class GeneralModule : ModuleBase
    {
        #region Members

        #region XML

        private readonly string XmlName_MODULE = "Module";
        private readonly string XmlName_SlotIndex = "SlotIndex";
        private readonly string XmlName_IsDummy = "IsDummy";
        private readonly string XmlName_PartNumber = "PartNumber";
        private readonly string XmlName_FullProductCode = "FullProductCode";
        private readonly string XmlName_DDFVersion = "DDFVersion";
        private readonly string XmlName_ModuleID = "ModuleID";
        private readonly string XmlName_ModuleType = "ModuleType";
        private readonly string XmlName_FuncCardList = "FuncCardList";
        private readonly string XmlName_FuncCard = "FuncCard";
        private readonly string XmlName_Index = "Index";
        private readonly string XmlName_AxisList = "AxisList";
        private readonly string XmlName_Axis = "Axis";
        private readonly string XmlName_MemberNumber = "MemberNumber";

        #endregion

        #endregion

        #region Constructors

        public GeneralModule(IDeviceDescription ddf, uint uiIdx) : base(ddf)
        {
            // The slot index comes only from the constructor, because LoadXml never reads the
            // SlotIndex attribute back.
            SlotIndex = uiIdx;

            // Builds the display label from the localized slot text plus "# " and the slot number,
            // so slot 3 ends in "# 3".
            ExtensionNo = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_SLOT_NO") +
                          $"# {SlotIndex.ToString()}";
        }
        #endregion

        #region Implement of abstract method

        public override void SaveXml(XElement srcXml)
        {
            // LoadXml reads back only IsDummy, FullProductCode and DDFVersion from these
            // attributes, plus the card and axis children.
            var xMod = new XElement(XmlName_MODULE,
                new XAttribute(XmlName_SlotIndex, SlotIndex.ToString()),
                new XAttribute(XmlName_IsDummy, IsDummyModule),
                new XAttribute(XmlName_PartNumber, ProductName),
                new XAttribute(XmlName_FullProductCode, FullProductCode),
                new XAttribute(XmlName_DDFVersion, DDFVersion),
                new XAttribute(XmlName_ModuleID, ID),
                new XAttribute(XmlName_ModuleType, ModuleType));

            // Function cards
            if (Enumerable.Count(CardList) > 0)
            {
                var xCardList = new XElement(XmlName_FuncCardList);
                foreach (var card in CardList)
                {
                    // Dummy cards are left out, so a reloaded module only receives settings for
                    // real cards.
                    if (card.IsDummy) continue;
                    // Each card adds its own element under xCardList.
                    card.SaveXml(xCardList);
                }
                xMod.Add(xCardList);
            }

            // Axis
            if (Enumerable.Count(AxisList) > 0)
            {
                var xAxisList = new XElement(XmlName_AxisList);
                foreach (var axis in AxisList)
                {
                    // Unlike cards, each axis is given an Axis wrapper here and fills it in, so
                    // LoadXml can find it under that name.
                    var xAxis = new XElement(XmlName_Axis);
                    axis.SaveXml(xAxis);
                    xAxisList.Add(xAxis);
                }
                xMod.Add(xAxisList);
            }

            srcXml.Add(xMod);
        }

        public override void LoadXml(XElement srcXml)
        {
            var bl = true;
            
            // If the IsDummy value is not a valid boolean, the method returns and leaves the
            // module unchanged.
            if (!bool.TryParse(srcXml.Attribute(XmlName_IsDummy).Value, out bl)) return;
            IsDummyModule = bl;
            // A dummy module only stores its flag, so nothing else is loaded for it.
            if (IsDummyModule) return;

            var productCode = srcXml.Attribute(XmlName_FullProductCode).Value;
            var ddfVersion = srcXml.Attribute(XmlName_DDFVersion).Value;

            // The product code is split after its fourth character: "ABCD1234" becomes "ABCD" and
            // "1234". Codes shorter than four characters throw here.
            var ddf = Product.DDF.DeviceDescription.CreateDDFByFullProductCode(productCode.Substring(0, 4),
                productCode.Substring(4), ddfVersion);

            // This has to run before the loops below, because the card and axis matching uses the
            // lists built from this description.
            SetRealModule(ddf);


            if (CardAmount > 0u && srcXml.Element(XmlName_FuncCardList) != null)
            {
                foreach (var xCard in
                    srcXml.Element(XmlName_FuncCardList).Elements(XmlName_FuncCard))
                {
                    var tmpXmlIndex = xCard.Attribute(XmlName_Index).Value;

                    // Cards are matched by comparing the string form of Index with the saved
                    // attribute text.
                    CardList.FirstOrDefault(x => x.Index.ToString() == tmpXmlIndex).LoadXml(xCard);
                }
            }

            if (AxisAmount > 0u && srcXml.Element(XmlName_AxisList) != null)
            {
                foreach (var xAxis in
                    srcXml.Element(XmlName_AxisList).Elements(XmlName_Axis))
                {
                    var memberNo = xAxis.Attribute(XmlName_MemberNumber).Value;
                    // Axes are matched the same way, using the string form of MemberNumber.
                    AxisList.FirstOrDefault(x => x.MemberNumber.ToString() == memberNo).LoadXml(xAxis);
                }
            }
        }

        #endregion

        #region Implement of IDispose patten

        protected override void Dispose(bool disposing)
        {
            // The disposedValue guard makes repeated Dispose calls do nothing.
            if (disposedValue) return;

            base.Dispose(disposing);

            disposedValue = true;
        }
        #endregion
    }
}
