using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Util;

namespace Pathfinding {
	public static class GraphUpdateUtilities {
		/** See PathUtilities.IsPathPossible */
		[System.Obsolete ("This function has been moved to Pathfinding.Util.PathUtilities. Please use the version in that class")]
		public static bool IsPathPossible (Node n1, Node n2) {
			// Counts as reachable only when both nodes are walkable and share an area ID; no
			// search is done.
			return n1.walkable && n2.walkable && n1.area == n2.area;
		}

		/** See PathUtilities.IsPathPossible */
		[System.Obsolete ("This function has been moved to Pathfinding.Util.PathUtilities. Please use the version in that class")]
		public static bool IsPathPossible (List<Node> nodes) {
			// Reads nodes[0] before the loop, so an empty list throws instead of returning true.
			int area = nodes[0].area;
			for (int i=0;i<nodes.Count;i++) {
				if (!nodes[i].walkable || nodes[i].area != area) return false;
			}
		
			return true;
		}

		/** Updates the graphs with a GraphUpdateObject and checks that the given nodes can still reach each other.
		 *
		 * This method is a useful wrapper around call AstarPath.UpdateGraphs and AstarPath.FloodFill and can be used if you
		 * need to update the graph during runtime. The update will not be done during the pathfinding but gathered and
		 * done after any pending pathfinding is done and before any more path calculations start.
		 *
		 * After the update the nodes are checked to still be walkable and in the same area.
		 *
		 * If the update is did not result in a valid graph, the graph will be reverted to the state before the update.
		 * Usually you want to cancel the path call which is doing the work if that happens, since there isn't much else
		 * that can be done.
		 *
		 * \returns If the graph update could be done without breaking the graph.
		 * \param guo Graph update object which is to be applied.
		 * \param node1 Node 1
		 * \param node2 Node 2
		 * \param alwaysRevert Even if the update was successful, revert the changes afterwards. This is useful if you want to do changes to the graph,
		 * but don't want to actually update the pathfinding data yet.
		 *
		 * \note This method must only be called from the Unity thread (i.e normal game code).
		 */
		public static bool UpdateGraphsNoBlock (GraphUpdateObject guo, Node node1, Node node2, bool alwaysRevert = false) {
			// The pooled list is released only after the result is computed, so it is never used
			// after release.
			List<Node> tmp = Pathfinding.Util.ListPool<Node>.Claim ();

			tmp.Add (node1);
			tmp.Add (node2);

			bool result = UpdateGraphsNoBlock (guo, tmp, alwaysRevert);

			Pathfinding.Util.ListPool<Node>.Release (tmp);
			return result;
		}

		/** Updates the graphs with a GraphUpdateObject and checks that the given nodes can still reach each other.
		 *
		 * This method is a useful wrapper around call AstarPath.UpdateGraphs and AstarPath.FloodFill and can be used if you
		 * need to update the graph during runtime. The update will not be done during the pathfinding but gathered and
		 * done after any pending pathfinding is done and before any more path calculations start.
		 *
		 * After the update the nodes are checked to still be walkable and in the same area.
		 *
		 * If the update is did not result in a valid graph, the graph will be reverted to the state before the update.
		 * Usually you want to cancel the path call which is doing the work if that happens, since there isn't much else
		 * that can be done.
		 *
		 * \returns If the graph update could be done without breaking the graph.
		 * \param guo Graph update object which is to be applied.
		 * \param nodes All nodes which were affected by the GUO. This is used to verify that the update was ok.
		 * \param alwaysRevert Even if the update was successful, revert the changes afterwards. This is useful if you want to do changes to the graph,
		 * but don't want to actually update the pathfinding data yet.
		 *
		 * \note This method must only be called from the Unity thread (i.e normal game code).
		 */
		public static bool UpdateGraphsNoBlock (GraphUpdateObject guo, List<Node> nodes, bool alwaysRevert = false) {
			//Check if all nodes are walkable
			for (int i=0;i<nodes.Count;i++) if (!nodes[i].walkable) return false;

			// Tracking must be on before the update runs so that RevertFromBackup has a backup to
			// restore.
			guo.trackChangedNodes = true;

			// Captured by the delegate, so its value after the flush below is the outcome of the
			// check.
			bool worked = true;

			//Callback to create tasks to update the graphs
			AstarPath.RegisterSafeUpdate (delegate () {
				AstarPath.active.UpdateGraphs (guo);

				// Queues and then forces the callbacks so the update is applied before the
				// reachability check reads area IDs.
				AstarPath.active.QueueGraphUpdates ();

				AstarPath.ForceCallThreadSafeCallbacks ();
				worked = worked && PathUtilities.IsPathPossible (nodes);

				if (!worked || alwaysRevert) {
					// Reverts on failure and also when alwaysRevert is set, leaving the graph as
					// it was before.
					guo.RevertFromBackup ();

					// The area IDs are recomputed so they match the restored walkability.
					AstarPath.active.FloodFill ();
				}
			}, true);

			// Runs the registered delegate before returning, so worked is final when read below.
			AstarPath.active.FlushThreadSafeCallbacks ();

			// Turned off again so that later updates do not keep backups.
			guo.trackChangedNodes = false;

			return worked;
		}
	}
}
