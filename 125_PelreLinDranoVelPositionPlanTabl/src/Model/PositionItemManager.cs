/*
 * Holds four observable lists of position-planning entries: single-axis, single-axis
 * multi-process, two-axis and two-axis circle items. The constructor either seeds every list with
 * default entries or leaves all four empty. The property setters swap in a whole new collection,
 * and the class raises no change notification when that happens, so anything bound to the old
 * instance keeps seeing the old list.
 */
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
	public class PositionItemManager
	{
		public ObservableCollection<SingleAxis> AxisList { get => axisList; set => axisList = value; }
		public ObservableCollection<SingleAxisMutiProcess> AxisListMuti { get => axisListMuti; set => axisListMuti = value; }
		public ObservableCollection<DoubleAxis> DoubleAxisList { get => doubleAxisList; set => doubleAxisList = value; }
		public ObservableCollection<DoubleAxisCircle> DoubleAxisCircleList { get => doubleAxisCircleList; set => doubleAxisCircleList = value; }

		private ObservableCollection<SingleAxis> axisList = new ObservableCollection<SingleAxis>();
		private ObservableCollection<SingleAxisMutiProcess> axisListMuti = new ObservableCollection<SingleAxisMutiProcess>();
		private ObservableCollection<DoubleAxis> doubleAxisList = new ObservableCollection<DoubleAxis>();
		private ObservableCollection<DoubleAxisCircle> doubleAxisCircleList = new ObservableCollection<DoubleAxisCircle>();
		/// <summary>
		/// Passing true adds one multi-process single-axis entry, one single-axis entry, and two
		/// entries each to the two-axis and circle lists; passing false leaves all lists empty.
		/// </summary>
		public PositionItemManager(bool initial)
		{
			if (initial)
			{
				SingleAxisMutiProcess item = new SingleAxisMutiProcess();
				this.axisListMuti.Add(item);

				SingleAxis item1 = new SingleAxis();
				this.axisList.Add(item1);

				// Each two-axis list pairs its coordinate label with an axis in the same way, with
				// X on Axis1 and Y on Axis2.
				DoubleAxis doubleAxisItem1 = new DoubleAxis();
				doubleAxisItem1.Coordinate = "X";
				doubleAxisItem1.AxisNum = Axis.Axis1;
				this.doubleAxisList.Add(doubleAxisItem1);

				DoubleAxis doubleAxisItem2 = new DoubleAxis();
				doubleAxisItem2.Coordinate = "Y";
				doubleAxisItem2.AxisNum = Axis.Axis2;
				this.doubleAxisList.Add(doubleAxisItem2);

				DoubleAxisCircle doubleAxisCircleItem1 = new DoubleAxisCircle();
				doubleAxisCircleItem1.Coordinate = "X";
				doubleAxisCircleItem1.AxisNum = Axis.Axis1;
				this.doubleAxisCircleList.Add(doubleAxisCircleItem1);

				DoubleAxisCircle doubleAxisCircleItem2 = new DoubleAxisCircle();
				doubleAxisCircleItem2.Coordinate = "Y";
				doubleAxisCircleItem2.AxisNum = Axis.Axis2;
				this.doubleAxisCircleList.Add(doubleAxisCircleItem2);
			}
		}
	}
}
