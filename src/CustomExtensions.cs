/*
 * Converts 3D vectors between the Unity and Badumna types, one component at a time.
 */
using Badumna.DataTypes;

public static class CustomExtensions
{
    public static Vector3 ToBadumnaVec(this UnityEngine.Vector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public static UnityEngine.Vector3 ToUnityVec(this Vector3 v)
    {
        return new UnityEngine.Vector3(v.X, v.Y, v.Z);
    }
}
