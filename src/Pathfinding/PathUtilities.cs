using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Util;

namespace Pathfinding {
	public static class PathUtilities {
		/** Returns if there is a possible path from \a n1 to \a n2.
		  * This method only takes walkability into account, not tags or penalties.
		  *
		  * It just compares area IDs so it is pretty fast.
		  */
		public static bool IsPathPossible (Node n1, Node n2) {
			return n1.walkable && n2.walkable && n1.area == n2.area;
		}

		/** Returns if there is a possible path between all of the \a nodes.
		 * This method only takes walkability into account, not tags or penalties.
		 *
		 * It just compares area IDs so it is pretty fast.
		 */
		public static bool IsPathPossible (List<Node> nodes) {
			// An empty list throws here rather than counting as reachable.
			int area = nodes[0].area;
			for (int i=0;i<nodes.Count;i++) {
				if (!nodes[i].walkable || nodes[i].area != area) {
					return false;
				}
			}

			return true;
		}

		/** Returns all walkable nodes reachable from seed.
		 * The nodes are listed in the order they are found with a depth-first search.
		 *
		 * Usage:
		 * \code
		 * // 2 is the tag we want. -1 = 0xFFFFFFFF will enable all tags
		 * // It is really any number, all nodes with this tag will be returned
		 * List<Node> nodes = PathUtilities.GetReachableNodes (someNode, 2);
		 * foreach (Node node in nodes) {
		 *     // Do something with the nodes
		 * }
		 * ListPool<Node>.Release (nodes);
		 * \endcode
		 */
		public static List<Node> GetReachableNodes (Node seed, int tagMask = -1) {
			Stack<Node> stack = StackPool<Node>.Claim ();
			List<Node> reachable = ListPool<Node>.Claim ();

			// Visited set, so that each node is listed and expanded once, even when connections
			// form cycles.
			Dictionary<Node,object> map = new Dictionary<Node,object> ();

			NodeDelegate callback;

			if (tagMask == -1) {
				callback = delegate (Node node) {
					if (!node.walkable) return;

					if (!map.ContainsKey (node)) {
						map[node] = null;
						reachable.Add (node);
						stack.Push (node);
					}
				};
			} else {
				callback = delegate (Node node) {
					if (!node.walkable) return;

					// Bit number node.tags of tagMask must be set, e.g. tags 2 with mask 4 (binary
					// 100) passes.
					if ((tagMask >> (int)node.tags & 0x1) != 0 && !map.ContainsKey (node)) {
						map[node] = null;
						reachable.Add (node);
						stack.Push (node);
					}
				};
			}

			// The seed goes through the same walkability and tag filter; if it fails, the result
			// is empty.
			callback (seed);

			while (stack.Count > 0) {
				Node n = stack.Pop ();
				n.GetConnections (callback);
			}

			// Only the stack goes back to the pool; the caller owns the returned list and releases
			// it to ListPool.
			StackPool<Node>.Release (stack);
			return reachable;
		}
	}
}
