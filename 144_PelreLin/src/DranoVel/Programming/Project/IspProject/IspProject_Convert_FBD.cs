/*
 * Builds function block diagram elements from parsed source data held in ExpandoObject
 * dictionaries, then turns them into graph objects through OutPutXml. InVariablesMacro and
 * OutVariablesMacro gather variables one call at a time and, on output, ask each variable for its
 * own graph object and collect the first result into a single container. Block resolves jump API
 * numbers from the apiNumberList map and carries its GlobalID over when the new graph object has
 * none. Block and Comment advance the shared longId counter, passed by ref, so the order of
 * OutPutXml calls decides which ids each element gets. VarChange and GetUsageVariables pass
 * renames and usage queries down to the contained variables.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Serialization;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class InVariablesMacro : IspConvertData
    {
        /// <summary>
        /// Filled only by AddInVariable; InVarList and GetInVariable both return this same
        /// instance, so callers can change it directly.
        /// </summary>
        private List<InVariable> inVarList = new List<InVariable>();

        public List<InVariable> InVarList
        {
            get { return inVarList; }
        }

        /// <summary>
        /// Every key read with the indexer (storage, negated, edge, localId, inVariable) must be
        /// present, or the lookup throws KeyNotFoundException. Negated must parse as true/false and
        /// localId as an integer, or Parse throws before anything is added.
        /// </summary>
        public void AddInVariable(ExpandoObject sourcedata)
        {
            var inVariable = new InVariable();
            string globalId = string.Empty;
            // With no globalId key, each variable gets a fresh Guid string, so two such entries
            // never share an id; a present but non-string value becomes null through the as cast.
            if (((IDictionary<string, object>)sourcedata).ContainsKey("globalId"))
                globalId = ((IDictionary<string, object>)sourcedata)["globalId"] as string;
            else
                globalId = Convert.ToString(Guid.NewGuid());

            inVariable.Storage = ((IDictionary<string, object>)sourcedata)["storage"] as string;
            inVariable.Negated = Boolean.Parse(((IDictionary<string, object>)sourcedata)["negated"] as string);
            inVariable.Edge = ((IDictionary<string, object>)sourcedata)["edge"] as string;
            inVariable.GlobalID = globalId;
            inVariable.LocalID = int.Parse(((IDictionary<string, object>)sourcedata)["localId"] as string);
            // The inVariable entry must be a List<object> with at least two items; only the item
            // at index 1 is read, as a dictionary holding the expression text.
            var expressionData = (((IDictionary<string, object>)sourcedata)["inVariable"] as List<object>)[1];
            inVariable.Expression = (expressionData as IDictionary<string, object>)["expression"] as string;
            // These attributes are optional: a missing key leaves the property as an empty string
            // instead of throwing.
            inVariable.ConvertedStatus = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedStatus");
            inVariable.LastValue = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "lastValue");
            inVariable.ConvertedErrorCode = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedErrorCode");
            inVariable.ConvertedRefColumnMsg = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedRefColumnMsg");
            inVariable.ConvertedUnSupportedAPIName = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedUnSupportedAPIName");
            inVarList.Add(inVariable);
        }

        /// <summary>
        /// 取得所有Input Variable
        /// </summary>
        /// <returns></returns>
        public List<InVariable> GetInVariable()
        {
            return inVarList;
        }


        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "InVariablesMacro";
        }

        /// <summary>
        /// Items are converted in list order and each may advance longId, so reordering inVarList
        /// changes the ids handed out. Only output[0] is kept, and an element that is not an FBD
        /// InVariable is cast to null before it is added. An empty list still yields one empty
        /// container.
        /// </summary>
        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            var result = new Project.GraphObject.FBD.InVariablesMarco();
            foreach (var item in inVarList)
            {
                ILDObject[] output = null;
                item.OutPutXml(ref longId, out output, apiNumberList);
                result.AddInVariable(output[0] as Project.GraphObject.FBD.InVariable);
            }
            Output = new ILDObject[] { result };
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
            // Applies the rename to every input variable; each variable decides on its own whether
            // OldVar matches.
            for (int i = 0; i < inVarList.Count; i++)
            {
                inVarList[i].VarChange(dataType, OldVar, NewVar);
            }
        }

        public override List<string> GetUsageVariables()
        {
            // Names are concatenated in list order without removing duplicates, so a name used
            // twice appears twice.
            var ret = new List<string>();
            for (int i = 0; i < inVarList.Count; i++)
            {
                ret.AddRange(inVarList[i].GetUsageVariables());
            }
            return ret;
        }
    }

    /// <summary>
    /// Mirrors InVariablesMacro for output variables and differs only in the outVariable entry it
    /// reads the expression from and the graph types it builds.
    /// </summary>
    public class OutVariablesMacro : IspConvertData
    {
        private List<OutVariable> outVarList = new List<OutVariable>();

        public List<OutVariable> OutVarList
        {
            get { return outVarList; }
        }

        public void AddOutVariable(ExpandoObject sourcedata)
        {
            var outVariable = new OutVariable();
            string globalId = string.Empty;
            if (((IDictionary<string, object>)sourcedata).ContainsKey("globalId"))
                globalId = ((IDictionary<string, object>)sourcedata)["globalId"] as string;
            else
                globalId = Convert.ToString(Guid.NewGuid());

            outVariable.Storage = ((IDictionary<string, object>)sourcedata)["storage"] as string;
            outVariable.Negated = Boolean.Parse(((IDictionary<string, object>)sourcedata)["negated"] as string);
            outVariable.Edge = ((IDictionary<string, object>)sourcedata)["edge"] as string;
            outVariable.LocalID = int.Parse(((IDictionary<string, object>)sourcedata)["localId"] as string);
            outVariable.GlobalID = globalId;
            // Index 1 of the outVariable list holds the expression dictionary, as with inputs; a
            // list with fewer than two items throws ArgumentOutOfRangeException.
            var expressionData = (((IDictionary<string, object>)sourcedata)["outVariable"] as List<object>)[1];
            outVariable.Expression = (expressionData as IDictionary<string, object>)["expression"] as string;
            outVariable.ConvertedStatus = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedStatus");
            outVariable.LastValue = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "lastValue");
            outVariable.ConvertedErrorCode = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedErrorCode");
            outVariable.ConvertedRefColumnMsg = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedRefColumnMsg");
            outVariable.ConvertedUnSupportedAPIName = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(sourcedata, "convertedUnSupportedAPIName");
            outVarList.Add(outVariable);
        }

        /// <summary>
        /// 取得所有Output Variable
        /// </summary>
        /// <returns></returns>
        public List<OutVariable> GetOutVariable()
        {
            return outVarList;
        }


        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "OutVariablesMacro";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // One container per call; each variable's first output object is cast to an FBD
            // OutVariable before it is added.
            var result = new Project.GraphObject.FBD.OutVariablesMarco();
            foreach (var item in outVarList)
            {
                ILDObject[] output = null;
                item.OutPutXml(ref longId, out output, apiNumberList);
                result.AddOutVariable(output[0] as Project.GraphObject.FBD.OutVariable);
            }
            Output = new ILDObject[] { result };
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
            for (int i = 0; i < outVarList.Count; i++)
            {
                outVarList[i].VarChange(dataType, OldVar, NewVar);
            }
        }

        public override List<string> GetUsageVariables()
        {
            var ret = new List<string>();
            for (int i = 0; i < outVarList.Count; i++)
            {
                ret.AddRange(outVarList[i].GetUsageVariables());
            }
            return ret;
        }
    }

    public class Block : IspConvertData
    {
        /// <summary>
        /// -1 means no API number; OutPutXml then falls back to InstanceName unless a jump lookup
        /// fills the number in.
        /// </summary>
        private int apiNum = -1;
        private string instanceName = string.Empty;

        public string InstanceId { get; set; }
        public string NameId { get; set; }
        public int ApiNum
        {
            get { return apiNum; }
            set { apiNum = value; }
        }
        private string typeName;
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
        private double x;
        private double y;

        public double X
        {
            get { return x; }
            set { x = value; }
        }
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        public bool EN { get; set; }
        public bool ENO { get; set; }

        public string OwnerName { get; set; }

        /// <summary>
        /// Both macros start empty, so a block with no listed variables still has non-null
        /// containers.
        /// </summary>
        public IspConvertData InVariablesMacro { get; set; } = new InVariablesMacro();
        public IspConvertData OutVariablesMacro { get; set; } = new OutVariablesMacro();

        /// <summary>
        /// Type holds the block kind (API, COMMAND, FB, Function or JUMP). A JUMP gives only its
        /// type name and number; API and COMMAND blocks give their number in place of EN.
        /// </summary>
        public override string DataToString()
        {
            if (Type == "JUMP")
            {
                return string.Join("♋", GetDataType(), Type, TypeName, ApiNum, GlobalID);
            }
            // Example: Type "API", ApiNum 12 puts 12 in the fifth field; Type "FB" with EN true
            // puts True there instead.
            object en = (Type == "API" || Type == "COMMAND") ? ApiNum : EN;
            return string.Join("♋", GetDataType(), Type, TypeName, InstanceName, en, ENO, OwnerName, GlobalID);
        }

        #region DataConvert
        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "Block";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            // Incremented before use, so with longId 5 the block is created with 6 and the caller
            // sees 6 afterwards.
            longId++;
            var result = new PelreLin.DranoVel.Programming.Project.GraphObject.FBD.Block(longId, typeName);
            // For JMP and CJ blocks the graph object's number is first forced to -1; only when
            // this block has no number of its own is one looked up by name.
            if (typeName == "JMP_IEC" || typeName == "JMP")
            {
                result.ApiNum = -1;
                if (apiNum == -1)
                {
                    //API Number不合法但是表示要變成IL JMP
                    if (apiNumberList.ContainsKey("JMP"))
                    {
                        // This overwrites the field itself, so the looked-up number stays on the
                        // block for later calls. Example: apiNumberList {"JMP": 300} with apiNum
                        // -1 makes apiNum 300, and the check below then sets result.ApiNum to 300.
                        // Without the key, apiNum stays -1.
                        apiNum = apiNumberList["JMP"];
                    }
                }
            }
            else if (typeName == "CJ_IEC" || typeName == "CJ")
            {
                result.ApiNum = -1;
                if (apiNum == -1)
                {
                    //API Number不合法但是表示要變成IL CJ
                    if (apiNumberList.ContainsKey("CJ"))
                    {
                        apiNum = apiNumberList["CJ"];
                    }
                }
            }

            // A valid API number wins over the instance name; only one of the two is set on the
            // graph object, and neither is set when the number is -1 and the name is empty.
            if (apiNum > -1)
            {
                result.ApiNum = apiNum;
            }
            else if (instanceName != string.Empty)
            {
                result.InstanceName = instanceName;
            }

            Guid tempGuid=new Guid();
            // GlobalID is copied only when the new object's id converts to 0 and the string parses
            // as a Guid; otherwise the object keeps the id it was built with.
            if (Model.Utilities.GuidToLong(result.GlobalId) == 0 && Guid.TryParse(GlobalID, out tempGuid))
            {
                result.GlobalId = tempGuid;
            }
            Output = new ILDObject[] { result }; //transfer to ILD
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }
        #endregion DataConvert

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
        }

        public override List<string> GetUsageVariables()
        {
            // Always returns exactly one entry, even an empty instance name, so callers may see an
            // empty string.
            return new List<string>() { instanceName };
        }
    }

    /// <summary>
    /// Carries a negation flag and connection points; it takes no part in renames and reports no
    /// used variables.
    /// </summary>
    public class BlockVariable : IspConvertData
    {
        private bool negated;
        private string[] connectionPointIn;

        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        public string[] ConnectionPointIn
        {
            get { return connectionPointIn; }
            set { connectionPointIn = value; }
        }
        #region DataConvert
        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "BlockVariable";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            throw new NotImplementedException();
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }
        #endregion DataConvert

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
        }

        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
    }

    /// <summary>
    /// Holds free text that OutPutXml copies into a common Comment graph object; it reports no
    /// variables and ignores renames.
    /// </summary>
    public class Comment : IspConvertData
    {
        public string Content { get; set; }
        #region DataConvert
        public override string GetDataType()
        {
            throw new NotImplementedException();
        }

        public override object[] GetParameters()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like Block, this increments longId before use, so the comment takes the next free id.
        /// </summary>
        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            longId++;
            Project.GraphObject.Common.Comment result = new Project.GraphObject.Common.Comment(longId);
            // Only the text is carried over; the graph object's id comes from the counter, not
            // from this instance.
            result.Content = this.Content;
            Output = new ILDObject[] { result };
            return;
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }
        #endregion DataConvert

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
        }

        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
    }

    /// <summary>
    /// Converts to nothing: the bool overload of OutPutXml returns null, renames are ignored and it
    /// reports no used variables.
    /// </summary>
    public class NoDefinedData : IspConvertData
    {
        #region DataConvert
        public override object[] GetParameters()
        {
            return null;
        }

        public override string GetDataType()
        {
            return "NoDefinedData";
        }

        public override void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The IsOutput argument is not read; the result is null whatever is passed.
        /// </summary>
        public ILDObject OutPutXml(bool IsOutput)
        {
            return null;
        }

        public override void ResetClearFlag()
        {
            IsCreate = false;
        }
        #endregion DataConvert

        public override void VarChange(BaseType dataType, string OldVar, string NewVar)
        {
        }

        public override List<string> GetUsageVariables()
        {
            return new List<string>();
        }
    }
}
