// Stand-in for DevExpress XtraTreeList: a property description given by its resource key.
using System;
using System.ComponentModel;

namespace DevExpress.XtraTreeList
{
    [AttributeUsage(AttributeTargets.All)]
    public class DevExpressXtraTreeListLocalizedDescriptionAttribute : DescriptionAttribute
    {
        public DevExpressXtraTreeListLocalizedDescriptionAttribute(string key) : base(key) { }
    }
}
