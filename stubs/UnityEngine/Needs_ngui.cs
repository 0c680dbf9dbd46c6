// SKELETON (compile-only, to be replaced): engine members that the NGUI stand-in needs beyond the skeleton.
namespace UnityEngine
{
    public static class Needs_ngui
    {
        extension(Color c)
        {
            public float a => throw null;   // Color's alpha, Unity's Color.a
        }
    }
}
