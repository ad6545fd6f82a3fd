/*
 * On start, instantiates the catch display prefab as a sibling of this object and hands it the
 * camera named CenterCamera.
 */
using UnityEngine;

public class CatchDisplayHolder : MonoBehaviour
{
    public GameObject CatchDisplayPrefab;

    void Start()
    {
        GameObject centerCamera = GameObject.Find("CenterCamera");
        Camera cam = centerCamera.GetComponent<Camera>();
        
        GameObject cdGo = (GameObject)Instantiate(CatchDisplayPrefab);
        cdGo.transform.parent = transform.parent;
        CatchDisplay catchdisplay = cdGo.GetComponent<CatchDisplay>();
        // CatchDisplay reads this camera only when positioning a caught fish, so assigning it
        // after Instantiate is early enough.
        catchdisplay.centerCamera = cam;
    }
}
