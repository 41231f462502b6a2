using UnityEngine;

/// <summary>
/// Base of the image effects: the material they render with is made from the shader on first use.
/// </summary>
public class WeltarexImageEffectBase : MonoBehaviour
{
	public Shader shader;
	
	Material effectMaterial;
	
	protected Material material
	{
		get
		{
			if (effectMaterial == null)
			{
				effectMaterial = new Material(shader);
			}
			return effectMaterial;
		}
	}
}
