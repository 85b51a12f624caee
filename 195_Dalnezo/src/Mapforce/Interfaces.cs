/*
 * Declares contracts for mapped nodes: their kind, naming parts, typed value and queries that
 * select related items, plus an enumerator that reports its position and a node that reports its
 * document URI.
 */
namespace Dalnezo.Mapforce {
	public interface IMFDocumentNode
	{
		string GetDocumentUri();
	}

	public interface IMFEnumerator : System.Collections.IEnumerator, System.IDisposable
	{
		int Position
		{
			get;
		}
	}
	
	public interface IMFNode
	{
		MFNodeKind NodeKind
		{
			get;
		}
		
		string LocalName
		{
			get;
		}
		
		string NamespaceURI
		{
			get;
		}
		
		string Prefix
		{
			get;
		}
		
		string NodeName
		{
			get;
		}
		
		System.Collections.IEnumerable Select(MFQueryKind kind, object query);
		
		Types.QName GetQNameValue();
		
		object TypedValue
		{
			get;
		}
	}
}
