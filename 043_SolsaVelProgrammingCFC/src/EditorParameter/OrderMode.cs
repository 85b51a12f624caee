/*
 * Lists the two execution-order modes, each shown with a name taken from the editor's resource
 * strings.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using SolsaVel.Programming.MultiLanguage;

namespace SolsaVel.Programming.CFC.EditorParameter
{
	public enum OrderMode
	{
		/// <summary>
		/// Numbering starts at 1, so UserDefine is 2 and the default value 0 matches neither
		/// member.
		/// </summary>
		[Display(Name = @"OrderMode_Auto", ResourceType = typeof(ResourceProgramminigEditor))]
		[Description(@"OrderMode_Auto")]
		AutoDataFlow = 1,

		[Display(Name = @"OrderMode_UserDefine", ResourceType = typeof(ResourceProgramminigEditor))]
		[Description(@"UserDefine")]
		UserDefine
	}
}
