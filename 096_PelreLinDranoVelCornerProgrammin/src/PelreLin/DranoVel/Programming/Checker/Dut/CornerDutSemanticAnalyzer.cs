using Antlr4.Runtime;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
	/// <summary>
	/// Represents Dut Basic Type Semantic Analyzer
	/// </summary>
	public class CornerDutSemanticAnalyzer : DutSemanticAnalyzerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CornerDutSemanticAnalyzer" /> class.
		/// </summary>
		/// <param name="keyWordManager">Keyword terms manager.</param>
		/// <param name="typeList">Type list</param>
		/// <param name="varTypeParser">Type text to <see cref="BaseType"/> parser.</param>
		public CornerDutSemanticAnalyzer(KeyWordManager keyWordManager, IEnumerable<BaseType> typeList, VarTypeParser varTypeParser) : base(keyWordManager, typeList, varTypeParser)
		{
		}

		/// <summary>
		/// Check Array Subrange is greater or equal than 0
		/// </summary>
		/// <param name="arrayType">ArrayTypeContext</param>
		protected override void CheckArraySubRange(DutParser.ArrayTypeContext arrayType)
		{
			if (this.dut == null || this.errorList == null)
			{
				return;
			}
			if (arrayType == null)
			{
				return;
			}
			// Each subrange is checked on its own; a failure in one dimension still lets the
			// others report their errors.
			foreach (DutParser.SubrangeTypeContext item in arrayType.subrangeType())
			{
				DutParser.SignedIntegerContext leftBound = item.signedInteger()[0];

				// The left bound is checked against int.MinValue, so it can only fail on format or
				// the 16-bit range; a failed parse leaves lowLimit at 0.
				this.TryGetValidSignedIntValue(leftBound, out var lowLimit, int.MinValue);

				DutParser.SignedIntegerContext rightBound = item.signedInteger()[1];
				// The right bound must not be below the parsed left bound, e.g. [5..3] reports
				// "less than lower bound" while [3..3] passes.
				this.TryGetValidSignedIntValue(rightBound, out var tmp, lowLimit);
			}
		}

		/// <summary>
		/// Give an derived type, check whether exist in dut list or is function block derived type
		/// </summary>
		/// <param name="type">Src derived type</param>
		/// <param name="token">type text token</param>
		protected override void CheckIsSupportDerivedType(DerivedType type, IToken token)
		{
			if (this.dut == null || this.errorList == null)
			{
				return;
			}
			// Only a name that is neither a defined DUT nor a function block derived type gets
			// reported as undefined.
			if (!base.Project.IsDutExist(type.Name) && !base.Project.IsFbDerivedType(type))
			{
				var err = new ErrorMessage();
				err.Source = this.dut.Name;
				err.SourceType = SourceType.Dut;
				err.Description = this.language.GetString("PRG_E_Var_TypeIsNotDefined") + ": " + type.Name;
				err.ErrorCode = "0500.1002";
				err.Line = token.Line;
				err.Column = token.Column;
				err.Offset = token.StartIndex;
				// Length comes from the token text, so the error highlight covers exactly the type
				// name as written.
				err.Length = token.Text.Length;
				this.errorList.Add(err);
			}
		}

		/// <summary>
		/// Try get valid int value from text.
		/// </summary>
		/// <param name="signedInteger">Text to get value .</param>
		/// <param name="value">Valid int value.</param>
		/// <param name="lowLimit">Low limit int value.</param>
		/// <returns>If get valid value return true else false.</returns>
		protected bool TryGetValidSignedIntValue(DutParser.SignedIntegerContext signedInteger, out int value, int lowLimit = -2147483648)
		{
			var getResult = false;
			value = 0;
			if (this.dut == null || this.errorList == null)
			{
				return getResult;
			}

			string errMsg = this.language.GetString("PRG_E_DUT_NotValidFormat");
			string errCode = "0500.0245";

			if (signedInteger != null)
			{
				try
				{
					string uintTxt = signedInteger.GetText();
					// Convert.ToInt16 throws on text outside -32768..32767 or on bad format, and
					// both cases land in the catch below with the range message.
					value = (int)Convert.ToInt16(uintTxt);
					// The lower-limit check runs only after a successful 16-bit parse, so an
					// out-of-range bound never reports the ordering error as well.
					if (value < lowLimit)
					{
						errMsg = this.language.GetString("PRG_E_Var_LessThanArrayLowerBound");
						errCode = "0500.1011";
					}
					else
					{
						getResult = true;
					}
				}
				catch
				{
					errMsg = this.language.GetString("PRG_E_Var_ExceedArrayRangeBound") + ": -32768 ~ 32767";
					errCode = "0500.1003";
				}

				// At most one error is added per bound, carrying the message and code of whichever
				// check failed last.
				if (getResult == false)
				{
					IToken start = signedInteger.Start;
					IToken stop = signedInteger.Stop;
					string dataText = signedInteger.GetText();

					var err = new ErrorMessage();
					err.Source = this.dut.Name;
					err.SourceType = SourceType.Dut;
					err.Description = errMsg;
					err.ErrorCode = errCode;
					err.Line = start.Line;
					err.Column = start.Column;
					err.Offset = start.StartIndex;
					err.Length = dataText.Length;
					this.errorList.Add(err);
				}
			}
			else
			{
				// A missing bound yields 0 and false without adding an error.
				value = 0;
			}

			return getResult;
		}
	}
}
