// Stand-in for the VR SDK's BaseCursor: a component without behaviour (src only subclasses it).
using UnityEngine;

public class BaseCursor : MonoBehaviour { }
