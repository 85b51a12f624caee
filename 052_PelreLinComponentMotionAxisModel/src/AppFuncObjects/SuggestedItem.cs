/*
 * Suggestion entry whose kind, name and description are fixed by the constructor and read-only
 * from outside; only FullName can be set later.
 */
namespace PelreLin.Component.Motion.Axis.Model.AppFuncObjects
{
    public class SuggestedItem : ISuggestedItem
    {
        public SuggestedItem(ImgId imgid, string name, string description)
        {
            this.ImageId = imgid;
            this.Name = name;
            this.Description = description;
        }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public ImgId ImageId { get; private set; }
        public string FullName { get; set; }
    }
}
