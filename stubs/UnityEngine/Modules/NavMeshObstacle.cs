// Stand-in for UnityEngine.AI.NavMeshObstacle: there is no navigation mesh; the component only exists.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour { }
}
