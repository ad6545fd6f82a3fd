/*
 * Scrolls a texture on the renderer's material by adding uvAnimationRate times frame time to a
 * running offset each frame; with the default (1, 0) the texture moves one full width per second.
 */
using UnityEngine;

public class GodRayDust : MonoBehaviour
{
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";
    public int materialIndex = 0;

    Vector2 uvOffset = Vector2.zero;

    private Renderer dustRenderer;

    void Start()
    {
        dustRenderer = GetComponent<Renderer>();
    }

    void Update()
    {
        uvOffset += (uvAnimationRate * Time.deltaTime);

        dustRenderer.material.SetTextureOffset(textureName, uvOffset);
    }
}
