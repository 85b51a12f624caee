/*
 * Plain holder for one group: string descriptors, three string-to-int dictionaries and three Param
 * lists, with no logic; every field is null until a caller assigns it.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Group
    {
        public string GroupNumber;
        public string GroupName;
        public string GroupAttr;
        public string ParamNo;
        public string AdvParamNo;
        public string HidParamNo;
        public Dictionary<string, int> paramnumber;
        public Dictionary<string, int> advParamNum;
        public Dictionary<string, int> hidParamNum;
        public List<Param> ParamGroup;
        public List<Param> AdvParamGroup;
        public List<Param> HidParamGroup;
    }
}
