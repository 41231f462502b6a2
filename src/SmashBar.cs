/*
 * A ValueBar that exposes its most recently woken instance statically.
 */
using UnityEngine;

public class SmashBar : ValueBar
{
	public static SmashBar instance;

	protected  override void Awake()
	{
		base.Awake();
		instance = this;
	}
}
