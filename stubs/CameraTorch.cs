// Stand-in for the phone's camera-flash torch plugin, a device: the host sets Active.
using UnityEngine;

public class CameraTorch : MonoBehaviour
{
    public bool Active;
}
