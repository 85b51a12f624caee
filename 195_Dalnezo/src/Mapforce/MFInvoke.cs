/*
 * Declares a delegate that maps any object to a sequence.
 */
using System.Collections;

namespace Dalnezo.Mapforce {
	public delegate IEnumerable MFInvoke(object o);
}
