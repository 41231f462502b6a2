/*
 * Checks helpers the game uses beside its play: A* reachability and graph updates, the lock-free
 * path stack, reference GUIDs, the AssetManager object pool and the refraction image effect. Each
 * test builds what it needs in the scene and checks the results directly, without driving the
 * menu.
 */
using System.Linq;
using System.Reflection;
using Pathfinding;
using Pathfinding.Util;
using UnityEditor;
using UnityEngine;
using Xunit;

public class UtilityTests : GameTest
{
	/// <summary>
	/// A graph update that makes only its target node unwalkable and leaves every other node as it
	/// is.
	/// </summary>
	class Block : GraphUpdateObject
	{
		readonly Node target;

		public Block(Node target)
		{
			this.target = target;
		}

		public override void Apply(Node node)
		{
			if (node == target)
			{
				node.walkable = false;
			}
		}
	}

	[Fact]
	public void ReachableNodesFollowWalkableConnectionsAndTagsAndASplittingUpdateIsUndone()
	{
		AstarPath astar = new GameObject("A*").AddComponent<AstarPath>();
		// Five nodes: 0 to 3 form a chain and 4 has no connection, so 4 cannot be reached from 0.
		Node[] n = Enumerable.Range(0, 5).Select(i => new Node()).ToArray();
		n[0].AddConnection(n[1]);
		n[1].AddConnection(n[2]);
		n[2].AddConnection(n[3]);
		astar.nodes.AddRange(n);
		astar.FloodFill();
		// Reachable nodes come back in the order they are met from the start: 0, then 1, 2 and 3.
		Assert.Equal(new[] { n[0], n[1], n[2], n[3] }, PathUtilities.GetReachableNodes(n[0]));
		Assert.True(PathUtilities.IsPathPossible(n[0], n[3]));
		Assert.False(PathUtilities.IsPathPossible(n[0], n[4]));
		n[2].tags = 1;
		// With node 2 tagged 1, a mask that allows only tag 0 stops the walk at node 1, and a mask
		// of only tag 1 finds node 2 alone when starting from node 2.
		Assert.Equal(new[] { n[0], n[1] }, PathUtilities.GetReachableNodes(n[0], 1 << 0));
		Assert.Equal(new[] { n[2] }, PathUtilities.GetReachableNodes(n[2], 1 << 1));

		// Blocking node 2 would cut 0 off from 3, so the update is undone.
		Assert.False(GraphUpdateUtilities.UpdateGraphsNoBlock(new Block(n[2]), n[0], n[3]));
		Assert.True(n[2].walkable);
		Assert.True(PathUtilities.IsPathPossible(n[0], n[3]));
		// Blocking the lone node 4 cuts nothing off and stays, unless it is always undone.
		Assert.True(GraphUpdateUtilities.UpdateGraphsNoBlock(new Block(n[4]), n[0], n[3], true));
		Assert.True(n[4].walkable);
		// Without the last argument, the same block is kept and node 4 ends unwalkable.
		Assert.True(GraphUpdateUtilities.UpdateGraphsNoBlock(new Block(n[4]), n[0], n[3]));
		Assert.False(n[4].walkable);
	}

	[Fact]
	public void TheLockFreeStackGivesBackEverythingPushedNewestFirst()
	{
		LockFreeStack stack = new LockFreeStack();
		Path first = new Path(), second = new Path();
		// Pushing first and then second and taking all gives a list linked through next: second,
		// then first, then null; the stack is empty afterwards.
		stack.Push(first);
		stack.Push(second);
		Path all = stack.PopAll();
		Assert.Same(second, all);
		Assert.Same(first, all.next);
		Assert.Null(first.next);
		Assert.Null(stack.PopAll());
	}

	[Fact]
	public void ACopiedReferenceHelperGetsAnIdOfItsOwn()
	{
		UnityReferenceHelper first = new GameObject("Reference").AddComponent<UnityReferenceHelper>();
		// The first GetGUID call makes a new id and logs it.
		string id = first.GetGUID();
		Assert.Contains("Created new GUID - " + id, Play.Log);
		GameObject copy = UnityEngine.Object.Instantiate(first.gameObject) as GameObject;
		// A copy made by Instantiate does not keep the original's id, and Reset on the original
		// leaves its id unchanged.
		Assert.NotEqual(id, copy.GetComponent<UnityReferenceHelper>().GetGUID());
		first.Reset();
		Assert.Equal(id, first.GetGUID());
	}

	[Fact]
	public void ThePoolReusesWhatWasPutBackAndTakesItBackOnALevelLoad()
	{
		GameObject prefab = Resources.Load("Effects/BulletHole") as GameObject;
		GameObject first = AssetManager.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
		Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
		// Destroy on a pooled object deactivates it and keeps it, and the debug text counts one
		// BulletHole in the pool.
		AssetManager.Destroy(first);
		Assert.False(first.activeSelf);
		Assert.EndsWith("BulletHole: 1", AssetManager.GetDebugInfo());
		// A second Destroy of the same object is refused with a logged error instead of pooling
		// the object twice.
		AssetManager.Destroy(first);
		Assert.Contains(Play.Log, line => line.StartsWith("Error: Trying to add an object already in pool"));
		// The next Instantiate hands back the same object, active again, and counts it as reused
		// rather than created.
		GameObject again = AssetManager.Instantiate(prefab);
		Assert.Same(first, again);
		Assert.True(again.activeSelf);
		Assert.Contains("Created: 1 \nReused: 1", AssetManager.GetDebugInfo());

		Application.LoadLevel(Scenes.Title);
		Play.Frame();
		// Unity's overloaded != is true only while the object is not destroyed, so the level load
		// deactivated the pooled object but kept it.
		Assert.True(again != null);
		Assert.False(again.activeSelf);

		GameObject stranger = new GameObject("Stranger");
		// An object that never came from the pool is truly destroyed; Unity finishes the destroy
		// after the frame, so the check waits one frame.
		AssetManager.Destroy(stranger);
		Play.Frame();
		Assert.True(stranger == null);
	}

	[Fact]
	public void TheRefractionEffectBlitsThroughAMaterialOfItsShader()
	{
		ImageRefractionEffect effect = new GameObject("Effect").AddComponent<ImageRefractionEffect>();
		effect.shader = Shader.Find("Refraction");
		// There is no renderer to call OnRenderImage after each camera draw; it is called as it would.
		typeof(ImageRefractionEffect).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(effect, new object[] { new RenderTexture(8, 8, 0), new RenderTexture(8, 8, 0) });
		// The effect's material is read through the base class's non-public property and must have
		// been made from the assigned shader.
		Material material = (Material)typeof(WeltarexImageEffectBase).GetProperty("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(effect);
		Assert.Same(effect.shader, material.shader);
	}
}
