/*
 * Defines an attribute that holds one error code's details. The constructor turns a type string
 * into an error list severity and files the code under a child category taken from the enum below.
 */
using System.Threading.Tasks;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
	using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
	using System.ComponentModel;

	public class ErrorCodeDefinitionStructure : DescriptionAttribute
	{
		public ErrorListItemType ErrorType { get; set; }
		public string DIAErrorCode { get; set; }
		public string Definition { get; set; }
		public string IspErrorCode { get; set; }

		public ChildClassification ChildClassification { get; set; }

		/// <summary>
		/// DIAErrorCode and Definition are not set here, so they stay null unless they are assigned
		/// through their properties.
		/// </summary>
		public ErrorCodeDefinitionStructure(string ispErrorCode, string errorType, ChildClassification child)
		{
			IspErrorCode = ispErrorCode;
			ErrorType = GetErrorListItemType(errorType);

			ChildClassification = child;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and any other input, null included, falls back to
		/// Error; for example "warning" gives Error.
		/// </summary>
		private ErrorListItemType GetErrorListItemType(string type)
		{
			switch (type)
			{
				case "Error": return ErrorListItemType.Error;
				case "Warning": return ErrorListItemType.Warning;
				case "Information": return ErrorListItemType.Information;
				default:
					return ErrorListItemType.Error;
			}
		}
	}

	/// <summary>
	/// Each category has an explicit integer from 0 to 19, so a cast to or from int maps to one
	/// fixed category.
	/// </summary>
	public enum ChildClassification : int
	{
		Common = 0,
		Undefined = 1,
		DataType = 2,
		RegisterResource = 3,
		FunctionBlock = 4,
		Function = 5,
		LD = 6,
		ST = 7,
		SFC = 8,
		SFCtransition_LD = 9,
		FBD = 10,
		IL = 11,
		G_code = 12,
		Axis = 13,
		PositionPlanTable = 14,
		Task = 15,
		Compiler = 16,
		WrongMessage = 17,
		Variable = 18,
		C = 19,
	}
}
