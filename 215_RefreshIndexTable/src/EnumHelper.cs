/*
 * Returns the text of an enum value's DescriptionAttribute, found through the member named by the
 * value's ToString, and falls back to that name when there is no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;


namespace RefreshIndexTable
{
	public class EnumHelper
	{
		/// <summary>
		/// 获取枚举类描述
		/// </summary>
		public static string GetDescription(Enum en)
		{
			Type type = en.GetType();
			MemberInfo[] memberInfo = type.GetMember(en.ToString());

			if (memberInfo != null && memberInfo.Length > 0)
			{
				object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

				if (attrs != null && attrs.Length > 0)
				{
					return ((DescriptionAttribute)attrs[0]).Description;
				}
			}

			return en.ToString();
		}
	}
}
