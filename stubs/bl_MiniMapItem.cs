// Stand-in for the minimap asset's marker (bl_MiniMapItem): an empty behaviour; the level only
// turns it on, and the host's screen shows whether it is on.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
}
