/*
 * Stand-in for the Ferr2D terrain plug-in: empty components, as the game only removes them.
 */
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour { }

public class Ferr2D_Path : MonoBehaviour { }
