// Stand-in for the first-person kit's enemy AI: only the patrol switch that the level-4 alert turns off.
using UnityEngine;

public class AI : MonoBehaviour
{
    public bool walkOnPatrol = true;
}
