/*
 * Threads push Path objects onto a shared linked list through head, and PopAll takes the whole
 * list at once.
 */
using System.Threading;

namespace Pathfinding.Util {
	public class LockFreeStack {
		public Path head;

		public LockFreeStack () {
		}

		public void Push (Path p) {
			while (true) {
				p.next = head;
				Path tmp = Interlocked.CompareExchange (ref head, p, p.next);
				// A mismatch means another thread changed head first, so the loop links to the new
				// head and retries.
				if (tmp == p.next) break;
			}
		}

		public Path PopAll () {
			return Interlocked.Exchange (ref head, null);
		}
	}
}
