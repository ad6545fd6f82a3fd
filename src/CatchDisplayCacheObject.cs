/*
 * Activates its first child on start, then destroys its own object on the second Update.
 */
using UnityEngine;

public class CatchDisplayCacheObject : MonoBehaviour
{
    private bool destroy = false;

    void Start()
    {
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        destroy = false;
    }

	void Update()
    {
        if (destroy)
        {
            Destroy(gameObject);
        }

        // The first Update only sets the flag; the next Update destroys the object.
        destroy = true;
    }
}
