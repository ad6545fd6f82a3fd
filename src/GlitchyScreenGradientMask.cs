/*
 * Feeds a material the world-space left and right edges of this RectTransform, pulled inward by
 * offset, plus a gradient width scaled to that span, so a horizontally clipped shader can fade at
 * the edges. It runs in edit mode and rewrites the material only when the edges or the width
 * change.
 */
using UnityEngine;
using RGCommon;

/// <summary>
/// To manually form a gradient; 
/// 0 -> Perfectly vertical bar on a rectangle
/// 0.5 -> Two adjacent vertical bars on a rectangle
/// 1 -> One large vertical bar (pointless and not useable)
/// </summary>
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class GlitchyScreenGradientMask : MonoBehaviour
{
    public Material materialToUpdate;
    [Range(0.0f, 1.0f)]
    public float gradientWidth = 0.1f;
    [Tooltip("Move the gradient inwards by this amount")]
    public float offset;

    private Vector3[] corners = new Vector3[4];
    /// <summary>
    /// Cached last-sent values; the infinities make Update push values when Start skipped them
    /// because no material was assigned yet.
    /// </summary>
    private float clipLeft = float.NegativeInfinity;
    private float clipRight = float.PositiveInfinity;
    private float setGradientWidth = float.PositiveInfinity;

    void Start()
    {
        if (materialToUpdate != null)
        {
            UpdateMaterial();
        }
    }

    private void Update()
    {
        if (materialToUpdate != null)
        {
            float left;
            float right;
            GetEdges(out left, out right);
            if (gradientWidth != setGradientWidth || left != clipLeft || right != clipRight)
            {
                UpdateMaterial();
            }
        }
    }

    private void UpdateMaterial()
    {
        Material m = materialToUpdate;
        m.EnableKeyword("HORIZONTAL_CLIP");
        float left;
        float right;
        GetEdges(out left, out right);
        SetClipBoundaries(left, right);
        // Half the clipped span times gradientWidth, so edges at 1 and 9 with a width of 0.1 give
        // 4 × 0.1 = 0.4.
        m.SetFloat("_ClipGradient", (right - left) / 2 * gradientWidth);
        setGradientWidth = gradientWidth;
    }

    private void SetClipBoundaries(float left, float right)
    {
        Material m = materialToUpdate;
        m.SetFloat("_LeftClip", left);
        m.SetFloat("_RightClip", right);
        clipLeft = left;
        clipRight = right;
    }

    private void GetEdges(out float left, out float right)
    {
        RectTransform rect = Find.ComponentOnGameObject<RectTransform>(this);
        rect.GetWorldCorners(corners);
        // World corners run bottom-left, top-left, top-right, bottom-right, so 0 and 3 span the
        // bottom edge; with x from 0 to 10 and an offset of 0.1, left is 1 and right is 9.
        float totalWidth = corners[3].x - corners[0].x;
        left = corners[0].x + offset * totalWidth;
        right = corners[3].x - offset * totalWidth;
    }
}
