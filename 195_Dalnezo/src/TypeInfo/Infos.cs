namespace Dalnezo.TypeInfo {
	/// <summary>A namespace that an InfoBinderInterface lists.</summary>
	public class NamespaceInfo
	{
	}
	
	/// <summary>A type that an InfoBinderInterface lists.</summary>
	public class TypeInfo
	{
	}
	
	/// <summary>A member that an InfoBinderInterface lists.</summary>
	public class MemberInfo
	{
	}
}
