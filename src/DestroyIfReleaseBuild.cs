using UnityEngine;

/// <summary>
/// Simple destroy any game object with this component placed on it
/// </summary>
public class DestroyIfReleaseBuild : MonoBehaviour
{
    void Awake()
    {
        // Removes the whole GameObject, with its children and other components, not only this
        // script.
        Destroy(this.gameObject);
    }
}
