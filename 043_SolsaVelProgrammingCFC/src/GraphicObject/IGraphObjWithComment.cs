using System.Collections.ObjectModel;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// 物件擁有註解的模型介面
	/// </summary>
	public interface IGraphObjWithComment
	{
		/// <summary>
		/// 物件擁有註解的集合
		/// </summary>
		ObservableCollection<Comment> CommentList { get; set; }
	}
}
