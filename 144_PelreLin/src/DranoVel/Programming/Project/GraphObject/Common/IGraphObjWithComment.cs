/*
 * Lets a graph object expose its comments as an observable collection that callers can also
 * replace.
 */
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Common
{
    public interface IGraphObjWithComment
    {
        ObservableCollection<Comment> CommentList { get; set; }
    }
}
