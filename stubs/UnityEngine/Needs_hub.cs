// Stands in for UnityEngine members that the hub code (Core.Utils.FindObject) uses and Skeleton.cs lacks:
// Transform.childCount and Transform.GetChild. COMPILE-ONLY: declared as extension members so that the real
// instance members of the engine stand-in take precedence once they exist; then this file can go.
namespace UnityEngine
{
    public static class NeedsHub
    {
        extension(Transform transform)
        {
            public int childCount => throw null;
            public Transform GetChild(int index) => throw null;
        }
    }
}
