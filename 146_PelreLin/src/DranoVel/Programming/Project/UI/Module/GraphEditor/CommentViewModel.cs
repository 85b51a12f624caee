using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// A free comment on the SFC canvas; its text is the Comment graph object's Content. It has no
    /// connectors.
    /// </summary>
    public class CommentViewModel : SFCItemViewModelBase
    {
        private Comment commentGraphObject;

        public CommentViewModel(string name = null, Comment commentObject = null) : base(name)
        {
            if (commentObject == null)
            {
                commentGraphObject = new Comment(0)
                {
                    GraphPosition = new Position((int)Position.X, (int)Position.Y),
                    GlobalId = ID,
                };
            }
            else
            {
                commentGraphObject = commentObject;
                ID = commentObject.GlobalId;
                SetPosition(commentObject.GraphPosition.X, commentObject.GraphPosition.Y);
            }
            PropertyChanged += CommentViewModel_PropertyChanged;
        }

        /// <summary>The comment's text.</summary>
        public string CommentStr
        {
            get => commentGraphObject?.Content;
            set
            {
                if (commentGraphObject != null && commentGraphObject.Content != value)
                {
                    commentGraphObject.Content = value;
                    RaisePropertyChanged("CommentStr");
                }
            }
        }

        private void CommentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position" && commentGraphObject != null)
            {
                commentGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
            }
        }

        public override ItemType SFCItemType => ItemType.Comment;

        public override IXMLObject GraphObject => commentGraphObject;

        protected override void OnDispose()
        {
            PropertyChanged -= CommentViewModel_PropertyChanged;
            commentGraphObject = null;
            base.OnDispose();
        }
    }
}
