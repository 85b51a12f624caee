/*
 * Declares a sink that accepts trace text as strings.
 */
namespace Dalnezo {
	public interface TraceTarget {
		void WriteTrace(string info);
	}
}
