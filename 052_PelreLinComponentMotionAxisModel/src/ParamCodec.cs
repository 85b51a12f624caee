/*
 * Packs the loader's communication parameters into one byte array and unpacks such an array back
 * into them. Both directions take the parameter numbers from AxisDescriptionLoader and the
 * matching parameters from ParameterItemsManager. That shared list order therefore fixes each
 * parameter's byte position when writing and when reading. Only DdfParameterValue items take part;
 * others are skipped both ways. Any failure is rethrown as a plain Exception whose message starts
 * with the parameter number.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.DdfParameter;

namespace PelreLin.Component.Motion.Axis.Model
{
    public class ParamCodec
    {
        protected AxisDescriptionLoader DdfLoader;
        protected ParameterItemsManager ParameterItemsMgr;
        public ParamCodec(AxisDescriptionLoader ddfLoader, ParameterItemsManager paramItemsMgr)
        {
            DdfLoader = ddfLoader;
            ParameterItemsMgr = paramItemsMgr;
        }
        public virtual void RestoreCommunicationDataToObject(byte[] commData)
        {

            var parameterList = DdfLoader.GetCommunicationParameterNoList();

            DecodeParameters(parameterList, commData);

        }
        public virtual byte[] CreateCommunicationDataFromObject()
        {
            var ddfLoaderMgr = DdfLoader;
            var output = new List<byte>();

            var parameterList = ddfLoaderMgr.GetCommunicationParameterNoList();
            output.AddRange(EncodeParameters(parameterList));

            return output.ToArray();

        }


        /// <summary>
        /// Concatenates each parameter's bytes with no separators or length fields, so the output
        /// length is the sum of the individual byte arrays.
        /// </summary>
        protected virtual byte[] EncodeParameters(IEnumerable<uint> parameterNoList)
        {
            var paramItemMgr = ParameterItemsMgr;
            var tempOutput = new List<byte>();
            foreach (var param in paramItemMgr.GetParameterListByParaNo(parameterNoList))
            {
                if (param is DdfParameterValue)
                {
                    try
                    {
                        byte[] valueByte = param.ConvertDdfParameterToBytes();
                        tempOutput.AddRange(valueByte.ToList());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(param.Param_N + " " + ex.Message);
                    }
                }
            }
            return tempOutput.ToArray();
        }

        protected virtual void DecodeParameters(IEnumerable<uint> parameterNoList, byte[] commData)
        {
            var paramItemMgr = ParameterItemsMgr;
            var tempOutput = new List<byte>();
            var paramList = paramItemMgr.GetParameterListByParaNo(parameterNoList);
            uint currentOffset = 0;
            foreach (var param in paramList)
            {
                if (param is DdfParameterValue)
                {
                    try
                    {
                        // Each parameter takes GetParamSize bytes from the running offset; for
                        // example, a u16 followed by an fl64 reads bytes 0–1 and then 2–9. Too
                        // little data makes BlockCopy throw, and a size of 0 consumes nothing.
                        var paramLength = DdfParameterValueExtend.GetParamSize(param);
                        var tempByteArray = new byte[paramLength];
                        Buffer.BlockCopy(commData, (int)currentOffset, tempByteArray, 0, tempByteArray.Length);
                        param.RestoreDdfParameterFromBytes(tempByteArray);
                        currentOffset += paramLength;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(param.Param_N + " " + ex.Message);
                    }
                }
            }
        }

    }
}
