/*
 * Declares an XML parser that works on a list of IspConvertData with an untyped element and graph
 * model: it sets up base data, parses with optional network index bounds or a forced insert, which
 * can target a new network ID and direction, and returns the current block or a graphic
 * coordinate.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public interface IXmlParser
    {
        BlockBase GetCurrentBlock();
        void InitialBaseXmlData(List<IspConvertData> ConvertDataList, object element, object graphModel, params object[] SourceObj);
        void ParserXmlData(List<IspConvertData> ConvertDataList, object element, object graphModel, int startNwIdx = -1, int endNwIdx = -1);
        void ParserXmlData(bool isForceInsert, List<IspConvertData> ConvertDataList, object element, object graphModel, params object[] obj);
        void ParserXmlData(bool isForceInsert, List<IspConvertData> ConvertDataList, object element, object graphModel, long newNetworkID, INSERT_DIRECTION direction, params object[] obj);
        double CalculateGraphicDataCoordinate(List<IspConvertData> ConvertDataList, object element, int startIdx = -1, int endIdx = -1);
    }
}
