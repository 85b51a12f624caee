/*
 * Converts a set of axis parameters to one flat byte array and back. The parameter numbers are
 * resolved to parameter items through ParameterItemsMgr. Encoding appends each value item's bytes
 * in list order, and decoding cuts the received array into consecutive slices of each item's size
 * in the same order. Both directions reverse the byte order of "fl64" items, so that a round trip
 * restores the original values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public class ParamCodecWJ : ParamCodec
    {
        public ParamCodecWJ(AxisDescriptionLoader ddfLoader, ParameterItemsManager paramItemsMgr)
            : base(ddfLoader, paramItemsMgr)
        { }

        protected override byte[] EncodeParameters(IEnumerable<UInt32> parameterNoList)
        {
            // 取得ParameterItemsManager
            var itemsMgr = ParameterItemsMgr;

            // Serialize data into bytes
            List<byte> loSaveParam = new List<byte>();

            // Only DdfParameterValue items contribute bytes. Any other item is skipped in both
            // directions, so the layout stays aligned.
            foreach (var paramIndex in itemsMgr.GetParameterListByParaNo(parameterNoList))
            {
                if (paramIndex is DdfParameterValue)
                {
                    // 將參數轉換為bytes陣列
                    try
                    {
                        var paramValueInBytes = paramIndex.ConvertDdfParameterToBytes();
                 
                        // The bytes of fl64 values are reversed relative to what
                        // ConvertDdfParameterToBytes returns. DecodeParameters reverses them back.
                        if (paramIndex.Type == "fl64")
                        {
                            paramValueInBytes = paramValueInBytes.Reverse().ToArray();
                        }
                        loSaveParam.AddRange(paramValueInBytes.ToList());
                    }
                    catch (Exception ex)
                    {

                        // Rethrows as a plain Exception prefixed with the parameter name. The
                        // original exception type is not kept.
                        throw new Exception(paramIndex.Param_N + " " + ex.Message);
                    }
                    
                }
            }

            return loSaveParam.ToArray();
        }



        protected override void DecodeParameters(IEnumerable<UInt32> parameterNoList, byte[] commData)
        {
            // Deserialize the data

            // 取得ParameterItemsManager
            var itemsMgr = ParameterItemsMgr;
            var loSaveParam = new List<byte>();
            var paramList = itemsMgr.GetParameterListByParaNo(parameterNoList);
            uint totalbytes = 0;

            foreach (var paramIndex in paramList)
            {
                if (paramIndex is DdfParameterValue)
                {
                    try
                    {
                        var LenInBytes = paramIndex.GetParamSize();
                        var commDatabytes = new byte[LenInBytes];

                        // The offset advances only after a successful restore. For example, items
                        // of sizes 4 and 8 are read at offsets 0 and 4 and use 12 bytes. BlockCopy
                        // throws if commData is shorter than this.
                        Buffer.BlockCopy(commData, (int)totalbytes, commDatabytes, 0, commDatabytes.Length);

                        if (paramIndex.Type == "fl64")
                        {
                            commDatabytes = commDatabytes.Reverse().ToArray();
                        }

                        paramIndex.RestoreDdfParameterFromBytes(commDatabytes);

                        totalbytes += LenInBytes;
                    }
                    catch (Exception ex)
                    {

                        throw new Exception(paramIndex.Param_N + " " + ex.Message);
                    }
                }

            }
        }
    }
}
