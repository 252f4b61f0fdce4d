// Stand-in for UnityEngine's Gizmos (engine absent): editor drawing, which has nothing to draw on here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
