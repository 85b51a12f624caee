/*
 * A tree-list row that either wraps a TaskSubItem or stands alone as a named node. ID and ParentID
 * link rows into a tree. A wrapping row reads IsActive, Name and Result from its sub-item and
 * passes on the sub-item's change events.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
	public class VM_Model_TreeList : PropertyObservable
	{
		/// <summary>
		/// This 1×1 bitmap is the Result image for rows that wrap no sub-item.
		/// </summary>
		private static readonly Bitmap SmallBitmap = new Bitmap(1, 1);

		private TaskSubItem _subItem;

		private bool? _isActive;

		private string _name;

		private Image _result = SmallBitmap;

		/// <summary>
		/// The counter is static, so IDs are unique across every instance, starting at 1.
		/// </summary>
		private static int _autoId = 1;

		[Display(AutoGenerateField = false)]
		public int ID { get; set; }

		[Display(AutoGenerateField = false)]
		public int ParentID { get; set; }

		public bool? IsActive
		{
			get
			{
				if (_subItem == null)
				{
					return _isActive;
				}
				return _subItem.IsActive;
			}
			set
			{
				if (_subItem == null)
				{
					bool? isActive = _isActive;
					// The value is stored and the event raised only when the value or its null
					// state changes. Null and false count as different.
					if (!(isActive.GetValueOrDefault() == value.GetValueOrDefault() && isActive.HasValue == value.HasValue))
					{
						_isActive = value;
						OnPropertyChanged("IsActive");
					}
				}
				else
				{
					// A null value is stored as false. This branch raises no event itself; the
					// sub-item's own change event is passed on by SubItem_PropertyChanged.
					_subItem.IsActive = value ?? false;
				}
			}
		}

		[Display(ResourceType = typeof(Common), Name = "Item")]
		public string Name
		{
			get
			{
				if (_subItem == null)
				{
					return _name;
				}
				return _subItem.Name;
			}
		}

		[Display(ResourceType = typeof(UserInterface), Name = "Result")]
		public Image Result
		{
			get
			{
				if (_subItem == null)
				{
					return _result;
				}
				return _subItem.ResultImage;
			}
		}

		public VM_Model_TreeList(TaskSubItem subItem, int parentId = 0)
		{
			// Once the counter reaches int.MaxValue it stops advancing, so this row and every
			// later row get ID 1.
			ID = ((_autoId != int.MaxValue) ? (_autoId++) : 1);
			// The default ParentID of 0 matches no ID, because IDs start at 1.
			ParentID = parentId;
			_subItem = subItem;
			_subItem.PropertyChanged += SubItem_PropertyChanged;
		}

		public VM_Model_TreeList(string name, int parentId = 0)
		{
			ID = ((_autoId != int.MaxValue) ? (_autoId++) : 1);
			ParentID = parentId;
			_name = name;
		}

		public bool IsSameTaskSubItem(TaskSubItem subItem)
		{
			return _subItem == subItem;
		}

		private void SubItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change to IsActive also raises Name, so the row's name text is refreshed too.
			if (e.PropertyName == "IsActive")
			{
				OnPropertyChanged("IsActive");
				OnPropertyChanged("Name");
			}
			else if (e.PropertyName == "Result")
			{
				OnPropertyChanged("Result");
			}
		}
	}
}
