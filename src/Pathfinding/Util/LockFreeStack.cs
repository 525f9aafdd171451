/*
 * Threads push paths onto a shared linked stack without locks, and PopAll detaches the whole chain
 * in one atomic swap.
 */
using System.Threading;

namespace Pathfinding.Util
{
	public class LockFreeStack
	{
		public Path head;

		public void Push(Path p)
		{
			while (true)
			{
				p.next = head;
				// The swap succeeds only if head still equals the value just linked; otherwise
				// another push got in first, so the loop relinks and retries.
				Path previousHead = Interlocked.CompareExchange(ref head, p, p.next);
				if (previousHead == p.next)
				{
					break;
				}
			}
		}

		public Path PopAll()
		{
			return Interlocked.Exchange(ref head, null);
		}
	}
}
