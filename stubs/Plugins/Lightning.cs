// Plug-in stand-in: replaces the lightning bolt effect; a bullet only looks it up in its children.
using UnityEngine;

public class Lightning : MonoBehaviour
{
}
