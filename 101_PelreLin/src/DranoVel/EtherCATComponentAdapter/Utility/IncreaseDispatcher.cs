/*
 * Counter that starts at an origin value, counts up by one per call, and can be reset back to the
 * origin.
 */
namespace PelreLin.DranoVel.EtherCATComponentAdapter.Utility
{
	public class IncreaseDispatcher
	{
		private readonly uint _origin;
		private readonly uint _space;

		private uint _current;

		public IncreaseDispatcher(uint origin, uint space = 1)
		{
			this._origin = origin;
			this._space = space;
			this._current = origin;
		}

		public uint IncreaseCurrentIndex()
		{
			// This is a pre-increment: with origin 5 the first call returns 6, and after
			// ResetIndex the next call returns 6 again.
			return this._current += 1;
		}

		public void ResetIndex()
		{
			this._current = this._origin;
		}
	}
}
