// Stand-in for the Google VR SDK's GvrPointerInputModule: a component without behaviour (src only subclasses it).
using UnityEngine;

public class GvrPointerInputModule : MonoBehaviour { }
