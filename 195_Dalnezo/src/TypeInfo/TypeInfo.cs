/*
 * Enumerations for whitespace handling, member flags and facet check outcomes, plus an interface
 * exposing arrays of namespace, type and member information.
 */
using System;

namespace Dalnezo.TypeInfo {
	public enum WhitespaceType
	{
		Unknown,
		Preserve,
		Replace,
		Collapse
	}
	
	[Flags]
	public enum MemberFlags
	{
		None = 0,
		SpecialName = 1,
		IsAttribute = 2
	}
	
	public enum FacetCheckResult
	{
		Fail,
		Success,
		EnumFail,
		EnumSuccess
	}
	
	public interface InfoBinderInterface
	{
		NamespaceInfo[] Namespaces
		{
			get;
		}
		
		TypeInfo[] Types
		{
			get;
		}
		
		MemberInfo[] Members
		{
			get;
		}
	}
}
