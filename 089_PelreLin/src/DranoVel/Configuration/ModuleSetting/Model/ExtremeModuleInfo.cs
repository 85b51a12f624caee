#region

using PelreLin.DranoVel.Configuration.CommonModel.EnumData;

#endregion

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
	//---------------------------------------------------------------------
	internal class ExtremeModuleInfo
	{
		#region Property

		//---------------------------------------------------------------------
		public RegisterType RegisterType { get; internal set; }
		//---------------------------------------------------------------------
		public int ExtremeValue { get; internal set; }
		//---------------------------------------------------------------------
		public int SlotIndex { get; internal set; }
		//---------------------------------------------------------------------
		public int RackIndex { get; internal set; }
		//---------------------------------------------------------------------
		public bool IsInRemoteRack { get; internal set; } = false;

		#endregion Property
	}
}
