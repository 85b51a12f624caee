using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;
using Xunit;

namespace ProductDDF.Tests
{
    public class ParserVersionTests
    {
        private static Parser Load(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return new Parser(doc);
        }

        [Fact]
        public void Version1_10MergesVersion1_9Before()
        {
            var parser = Load(
                "<DDF><Communication>" +
                "<OrigVersion FWVer='7.0'><Port A='0' /></OrigVersion>" +
                "<Version FWVer='7.9'><Port B='9' /></Version>" +
                "<Version FWVer='7.10'><Port A='10' /></Version>" +
                "</Communication></DDF>");

            parser.GetVersionNodeContent("Communication", "7.10", out XElement view);

            var port = view.Element("OrigVersion").Element("Port");
            Assert.Equal("10", port.Attribute("A")?.Value);
            Assert.Equal("9", port.Attribute("B")?.Value);
        }

        [Fact]
        public void UnclaimedParametersGoToTheOrphansGroup()
        {
            var parser = Load(
                "<DDF><Product><OrigVersion FWVer='8.0'><ProdIdent ProdClass='PLC' /></OrigVersion></Product>" +
                "<Parameter><OrigVersion FWVer='8.0'>" +
                "<Group><Grp-1 Name='G1' GroupAttr='' ParamNo='1-2' /></Group>" +
                "<Param><Param-1 /><Param-2 /><Param-5 /><Param-9 /></Param>" +
                "</OrigVersion></Parameter></DDF>");

            parser.GetParameterGroupList("8.0", out List<Group> groups);

            var orphans = groups.Single(g => g.GroupName == "Orphans");
            Assert.Equal(new[] { "5", "9" }, orphans.paramnumber.Keys.OrderBy(k => k).ToArray());
        }
    }
}
