// Stand-in for the Google VR SDK's GvrViewer: keeps whether stereo VR mode is on.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
	public bool VRModeEnabled { get; set; } = true;
}
