// Stand-in for the NGUI UI library's UIGrid: the parent that lays its children out in a grid.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
