// Stand-in for the rest of the A* Pathfinding Project (namespaces Pathfinding, Pathfinding.Util and
// the global AstarPath): nodes with walkability, areas, tags and connections; graph updates with
// backups; flood fill of connected walkable areas; pools; and the movement components the enemies
// carry (AIFollow walks its object toward its target along the ground).
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

namespace Pathfinding
{
	public delegate void NodeDelegate(Node node);

	public class Node
	{
		public bool walkable = true;
		public int area;
		public int tags;
		public readonly List<Node> connections = new List<Node>();

		public void GetConnections(NodeDelegate callback)
		{
			foreach (Node node in connections)
			{
				callback(node);
			}
		}

		/// <summary>Connects the two nodes both ways.</summary>
		public void AddConnection(Node node)
		{
			connections.Add(node);
			node.connections.Add(this);
		}
	}

	public class Path
	{
		public Path next;
		public List<Vector3> vectorPath = new List<Vector3>();
	}

	public class GraphUpdateObject
	{
		public bool trackChangedNodes;
		readonly List<Node> changed = new List<Node>();
		readonly List<bool> walkable = new List<bool>();
		readonly List<int> tags = new List<int>();

		/// <summary>Changes one node; callers override it.</summary>
		public virtual void Apply(Node node) { }

		internal void Update(Node node)
		{
			if (trackChangedNodes)
			{
				changed.Add(node);
				walkable.Add(node.walkable);
				tags.Add(node.tags);
			}
			Apply(node);
		}

		/// <summary>Restores the nodes changed while trackChangedNodes was on.</summary>
		public virtual void RevertFromBackup()
		{
			for (int i = changed.Count - 1; i >= 0; i--)
			{
				changed[i].walkable = walkable[i];
				changed[i].tags = tags[i];
			}
			changed.Clear();
			walkable.Clear();
			tags.Clear();
		}
	}
}

namespace Pathfinding.Util
{
	public static class ListPool<T>
	{
		static readonly Stack<List<T>> pool = new Stack<List<T>>();
		public static List<T> Claim() { return pool.Count > 0 ? pool.Pop() : new List<T>(); }
		public static void Release(List<T> list) { list.Clear(); pool.Push(list); }
	}

	public static class StackPool<T>
	{
		static readonly Stack<Stack<T>> pool = new Stack<Stack<T>>();
		public static Stack<T> Claim() { return pool.Count > 0 ? pool.Pop() : new Stack<T>(); }
		public static void Release(Stack<T> stack) { stack.Clear(); pool.Push(stack); }
	}

	public struct Guid
	{
		System.Guid value;
		public static Guid NewGuid() { return new Guid { value = System.Guid.NewGuid() }; }
		public override string ToString() { return value.ToString("N"); }
	}
}

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	public List<Node> nodes = new List<Node>();
	static readonly List<Action> safeUpdates = new List<Action>();
	readonly List<GraphUpdateObject> graphUpdates = new List<GraphUpdateObject>();
	bool graphUpdatesQueued;

	void Awake()
	{
		active = this;
	}

	public static void RegisterSafeUpdate(Action callback, bool threadSafe)
	{
		safeUpdates.Add(callback);
	}

	/// <summary>Runs the registered safe updates now.</summary>
	public void FlushThreadSafeCallbacks()
	{
		while (safeUpdates.Count > 0)
		{
			Action callback = safeUpdates[0];
			safeUpdates.RemoveAt(0);
			callback();
		}
	}

	public void UpdateGraphs(GraphUpdateObject update)
	{
		graphUpdates.Add(update);
	}

	public void QueueGraphUpdates()
	{
		graphUpdatesQueued = true;
	}

	/// <summary>Applies the queued graph updates to every node, then renumbers the areas.</summary>
	public static void ForceCallThreadSafeCallbacks()
	{
		if (!active.graphUpdatesQueued)
		{
			return;
		}
		active.graphUpdatesQueued = false;
		foreach (GraphUpdateObject update in active.graphUpdates)
		{
			foreach (Node node in active.nodes)
			{
				update.Update(node);
			}
		}
		active.graphUpdates.Clear();
		active.FloodFill();
	}

	/// <summary>Numbers the connected walkable areas 1, 2, ...; unwalkable nodes get area 0.</summary>
	public void FloodFill()
	{
		foreach (Node node in nodes)
		{
			node.area = 0;
		}
		int area = 0;
		foreach (Node seed in nodes)
		{
			if (!seed.walkable || seed.area != 0)
			{
				continue;
			}
			area++;
			Stack<Node> stack = new Stack<Node>();
			seed.area = area;
			stack.Push(seed);
			while (stack.Count > 0)
			{
				stack.Pop().GetConnections(n =>
				{
					if (n.walkable && n.area == 0)
					{
						n.area = area;
						stack.Push(n);
					}
				});
			}
		}
	}
}

public class Seeker : MonoBehaviour
{
}

/// <summary>Walks its object toward target over the ground while enabled and not stopped.</summary>
public class AIFollow : MonoBehaviour
{
	public Transform target;
	public float speed = 5f;
	public float endReachedDistance = 1.5f;
	public LayerMask groundLayers = Physics.DefaultRaycastLayers;
	bool stopped;

	public void Stop() { stopped = true; }
	public void Resume() { stopped = false; }

	void Update()
	{
		if (target == null || stopped)
		{
			return;
		}
		Vector3 toTarget = target.position - transform.position;
		toTarget.y = 0f;
		float distance = toTarget.magnitude;
		if (distance <= endReachedDistance)
		{
			return;
		}
		transform.rotation = Quaternion.LookRotation(toTarget);
		Vector3 next = transform.position + toTarget / distance * Mathf.Min(speed * Time.deltaTime, distance - endReachedDistance);
		RaycastHit hit;
		if (Physics.Raycast(next + Vector3.up * 2f, Vector3.down, out hit, 10f, groundLayers))
		{
			next.y = hit.point.y;
		}
		transform.position = next;
	}
}

/// <summary>Local avoidance is not simulated, so StopMoving has nothing to stop.</summary>
public class RVOController : MonoBehaviour
{
	public void StopMoving()
	{
	}
}
