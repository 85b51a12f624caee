using System;
using PelreLin.DranoVel.Product.DDF;
using System.Text.RegularExpressions;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable
{
	/// <summary>
	/// 把傳入的參數做某些動作
	/// </summary>
	public static class DataExPLCDeviceConverter
	{
		/// <summary>
		/// 取得機種型態碼
		/// </summary>
		/// <param name="masterProductType">主站機種型態</param>
		/// <param name="slaveProductType">從站機種型態</param>
		/// <param name="productClass">產品的Class Code</param>
		/// <param name="productCode">產品碼(DevArgProductCode.UITag的內容)</param>
		/// <returns></returns>
		public static UInt64 GetDeviceTypeCode(string masterProductType, string slaveProductType, ProductClassCode productClass, string productCode)
		{
			// Every branch below assigns returnValue, so this zero is never returned.
			UInt64 returnValue = 0;

			if (productClass == ProductClassCode.Plc)
			{
				//SOLRADEX-A3-0121-M AS3系列的宣告表使用AH500的Device Type
				bool isAS3Master = Regex.IsMatch(masterProductType, "AS3"); //修正 有些 AS3 master type為 AS302U MOD 導致無法判別
				bool isAHCPUSlave = Regex.IsMatch(slaveProductType, "AHCPU");

				if (isAS3Master && isAHCPUSlave)
				{
					returnValue = 0xEEEE000000000100;
				}
				else
				{
					string pCode = productCode.Replace("0x", ""); //把0x去掉
					string pClass = ((int)productClass).ToString("D4"); //把product class的值轉成字串,邊界值為4
					// The class is printed in decimal but parsed as hex. For example, class 10
					// with productCode "0x0123" gives "0x00100123", which is 0x100123. A
					// productCode containing non-hex characters makes Convert throw.
					returnValue = Convert.ToUInt64("0x" + pClass + pCode, 16);
				}
			}
			else if (productClass == ProductClassCode.Server)
			{
				// Server devices ignore productCode and always get this fixed code.
				returnValue = 0xFFFF88880000FF00;
			}
			else
			{
				string pCode = productCode.Replace("0x", ""); //把0x去掉
				string pClass = ((int)productClass).ToString("D4"); //把product class的值轉成字串,邊界值為4
				returnValue = Convert.ToUInt64("0x" + pClass + pCode, 16);
			}

			return returnValue;
		}
	}
}
