/*
 * Flat record for one project, group or device entry that AmlWriter turns into CAEX elements;
 * every field is a string.
 */
namespace PelreLin.DranoVel.AMLParser.Model
{
    public class AMLElementModel
    {
        public string ElementName { get; set; }
        public string ElementID { get; set; }
        /// <summary>
        /// AmlWriter compares this exactly with "Project" and "Group" and handles any other value
        /// as a device.
        /// </summary>
        public string ElementType { get; set; }
        public string TypeName { get; set; }
        public string PositionNumber { get; set; }
        public string Description { get; set; }
        public string BuiltIn { get; set; }
        public string TypeIdentifier { get; set; }
        public string ParentContentID { get; set; }
        public string SelfContentID { get; set; }
    }
}
