using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cube of the level. Each neighbour has the cost at the same index: -1 for a link that is always
/// open, otherwise the level's Y angle at which the link is open.
/// </summary>
public class Cube : MonoBehaviour
{
    public List<Cube> neighbourCubesList = new List<Cube>();
    public List<int>  costToNeigh        = new List<int>();
    public bool       isTraversable      = true;
}
