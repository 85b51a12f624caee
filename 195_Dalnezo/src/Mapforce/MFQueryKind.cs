/*
 * Kinds of query passed with an argument to IMFNode.Select.
 */
namespace Dalnezo.Mapforce {
	public enum MFQueryKind
	{
		All,
		AllChildren,
		AllAttributes,
		AttributeByQName,
		ChildrenByQName,
		SelfByQName,
		ChildrenByDbCommand,
		ChildrenByNodeName,
		AttributeByNodeName
	}
}
