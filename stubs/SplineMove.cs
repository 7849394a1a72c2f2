// Stand-in for the waypoint asset's mover: the level-5 convoy only enables it; it moves nothing here.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
    }
}
