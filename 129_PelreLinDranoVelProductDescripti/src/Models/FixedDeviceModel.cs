/*
 * One fixed device parsed from user-defined data, holding its id, name, type, parent id and
 * parameter sets.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    public class FixedDeviceModel
    {
        public FixedDeviceModel()
        {
            ParameterSets = new List<ParameterSetModel>();
        }

        public int Id { get; internal set; }
        public string DefaultName { get; internal set; }
        public string Type { get; internal set; }
        public int ParentId { get; internal set; }

        public List<ParameterSetModel> ParameterSets { get; }
    }
}
