/*
 * Loads a device description (DDF) file through ParameterDataCreator and answers which parameter
 * numbers belong to each named area of its user-defined section. Setting DdfFileName loads the
 * file at once. The product type decides both the loader's old-PLC flag and whether areas are read
 * from the PLC or VFD part of the description. Each area lookup finds the entry whose Name matches
 * one of the AxisGraphic_* keys and splits its ParamNo text into numbers; the PLC subclass also
 * rebuilds the full parameter list from one such area.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.DdfParameter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.Model
{
    public class AxisDescriptionLoader : IAxisDescriptionLoader
    {
        /// <summary>
        /// Old_PLC is 0, VFD 1 and ES3 2; ES3 shares the PLC section of the description but loads
        /// without the old-PLC flag.
        /// </summary>
        public enum ProductType
        {
            Old_PLC = 0,
            VFD,
            ES3
        }

        protected ParameterDataCreator _parameterDataCreator;
        protected ProductType productType;
        protected string ddfFile = string.Empty;
        protected string _ParamNo_ParameterEditor = "AxisGraphic_ParameterSetting";
        protected string _ParamNo_Communication = "AxisGraphic_CommunicationData";
        protected string _ParamNo_ResotreToDefault = "AxisGraphic_RestoreToDefaultParameters";
        protected string _ParamNo_CanExport = "AxisGraphic_CanExportParameters";

        public AxisDescriptionLoader()
        {
            this.productType = ProductType.VFD;
        }

        public ProductType DeviceProductType
        {
            // The load flag is read only when a file is loaded, so set this before DdfFileName;
            // changing it afterwards alters area lookups but not the data already loaded.
            set { this.productType = value; }
        }

        public string DdfFileName
        {
            set
            {
                // The path is stored first because the immediate reload reads ddfFile; a missing
                // file or a failed load throws out of this setter.
                this.ddfFile = value;
                this.InitializeFromDDF();
            }
        }

        private IEnumerable<IParamRW> CurrentParamRWList
        {
            get
            {
                // For a product type outside the three values the property is null, and area
                // lookups then return an empty list.
                if (this.productType.Equals(ProductType.Old_PLC) || this.productType.Equals(ProductType.ES3))
                {
                    return (this.GetDdfInfo()).UserDefine.PLC.ParamRWList;

                }
                else if (this.productType.Equals(ProductType.VFD))
                {
                    return (this.GetDdfInfo()).UserDefine.VFD.ParamRWList;
                }

                return null;
            }
        }

        public virtual IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf()
        {
            // Reloads the file on every call, so edits to the DDF on disk show up and earlier
            // creator state is discarded.
            this.ReNewParameterDataCreator();

            if (this._parameterDataCreator != null)
            {
                return this._parameterDataCreator.GetDdfParameterValuesList();
            }

            return new List<IDdfParameterValue>();
        }

        public virtual IEnumerable<uint> GetShowParameterNoList()
        {
            return this.GetParamNumberListByArea(this._ParamNo_ParameterEditor);
        }

        public virtual IEnumerable<uint> GetCommunicationParameterNoList()
        {
            return this.GetParamNumberListByArea(this._ParamNo_Communication);
        }

        public virtual IEnumerable<uint> GetRestoreToDefaultParameterNoList()
        {
            return this.GetParamNumberListByArea(this._ParamNo_ResotreToDefault);
        }

        public virtual IEnumerable<uint> GetCanExportParameterNoList()
        {
            return this.GetParamNumberListByArea(this._ParamNo_CanExport);
        }

        public IDdfInfo GetDdfInfo()
        {
            if (_parameterDataCreator != null)
            {
                // A creator can hold several descriptions; the last one is used, and null comes
                // back when nothing has loaded or the list is empty.
                return this._parameterDataCreator.DdfInfoList.LastOrDefault();
            }
            else
            {
                return null;
            }
        }

        public string GetDdfVersion()
        {
            if (_parameterDataCreator != null)
            {
                return this._parameterDataCreator.CurrentDdfVersion;
            }
            else
            {
                return string.Empty;
            }
        }

        //support initialize again
        protected void InitializeFromDDF()
        {
            this.ReNewParameterDataCreator();
        }

        protected void ReNewParameterDataCreator()
        {
            // A missing file throws before the creator is replaced, so the previously loaded data
            // stays in place.
            if (!File.Exists(this.ddfFile))
            {
                throw new Exception("AxisDescriptionLoader.ReNewParameterDataCreator : " + ddfFile + " is not exist.");
            }

            this._parameterDataCreator = new SolsaVel.DescriptionFile.DdfParameter.ParameterDataCreator();

            bool isOldPlc = false;
            if (this.productType.Equals(ProductType.Old_PLC))
            {
                isOldPlc = true;
            }

            bool isOk = this._parameterDataCreator.LoadFromFile(ddfFile, isOldPlc);

            if (!isOk)
            {
                // Clearing the creator on a failed load makes GetDdfInfo return null and
                // GetDdfVersion an empty string until a later load succeeds.
                this._parameterDataCreator = null;
                throw new Exception("AxisDescriptionLoader.ReNewParameterDataCreator: Loading ddf File fail!");
            }
        }

        protected IEnumerable<uint> GetParamNumberListByArea(string name)
        {
            try
            {
                // First throws when no entry has the given Name, and a null GetDdfInfo throws
                // while the property is read. The catch turns either into one exception naming the
                // area, e.g. "UserDefine not find: AxisGraphic_ParameterSetting" followed by the
                // inner message.
                var paramDefine = this.CurrentParamRWList?.First(x => x.Name == name);
                if (paramDefine == null)
                {
                    return new List<uint>();
                }

                return SolsaVel.Common.Utility.Extension.StringExtension.SplitParamNoToList(paramDefine.ParamNo);
            }
            catch (Exception e)
            {
                throw new Exception("UserDefine not find: " + name + e.Message);
            }
        }
    }
    public class AxisDescriptionLoaderPlc : AxisDescriptionLoader
    {
        string _groupAllParameters = "AxisGraphic_AllParameters";

        public AxisDescriptionLoaderPlc()
        {
            this.productType = ProductType.Old_PLC;
        }
        public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf()
        {
            this.ReNewParameterDataCreator();

            //get param no list to find the ddfparameter values
            IEnumerable<uint> allParams = this.GetParamNumberListByArea(this._groupAllParameters);

            List<IDdfParameterValue> result = new List<IDdfParameterValue>();
            foreach (uint param in allParams)
            {
                // The result follows the area's number order, one entry per listed number.
                IDdfParameterValue p = this._parameterDataCreator.GetDdfParameterValuesList().FirstOrDefault(x => x.Param_N == param);
                result.Add(p);
            }
            return result;
        }
    }

}
