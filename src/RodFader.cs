/*
 * Fades the rod by the lower of two alpha values, one from SinkerCasting and one from the parent
 * RodPostionController. It swaps to the transparent material when alpha drops below 1 and back to
 * opaque once it reaches 1. It writes alpha into the material color only while transparent.
 */
using UnityEngine;

[RequireComponent(typeof(SinkerCasting))]
public class RodFader : MonoBehaviour
{
    public Material transparentMaterial;
    public Material opaqueMaterial;

    private bool isMaterialTransparent;
    private RodPostionController positionController;
    private SinkerCasting sinkerCasting;
    private Material currentMaterial;


    void Start ()
    {
        currentMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;
        positionController = GetComponentInParent<RodPostionController>();
        sinkerCasting = GetComponent<SinkerCasting>();
    }

    void LateUpdate ()
    {
        // Example: alphas of 0.4 and 1 give 0.4, so the rod goes transparent.
        float alpha = Mathf.Min(sinkerCasting.alphaValue, positionController.alphaValue);

        // The material is switched only when alpha crosses 1, not every frame.
        if ((alpha < 1f && !isMaterialTransparent) || (alpha >= 1f && isMaterialTransparent))
        {
            SwitchMaterial();
        }

        if (isMaterialTransparent)
        {
            SetAlpha(alpha);
        }
    }

    void SwitchMaterial()
    {
        Material newMat = isMaterialTransparent ? opaqueMaterial : transparentMaterial;
        GetComponentInChildren<SkinnedMeshRenderer>().material = newMat;
        currentMaterial = newMat;
        isMaterialTransparent = !isMaterialTransparent;
    }

    void SetAlpha(float alpha)
    {
        var color = currentMaterial.color;
        color.a = alpha;
        currentMaterial.color = color;
    }

    void OnDestroy()
    {

    }
}
