/*
 * Changes this object's material to a locked-aim look when casting starts and back to a free-aim
 * look when it ends, driven by SinkerCasting's sound signal.
 */
using CakewalkIoC.Injection;
using UnityEngine;

public class AimImageChanger : MonoBehaviour {
    public Material LockedAimMaterial;
    public Material FreeAimMaterial;
    MeshRenderer meshRenderer;

	void Start ()
    {
        SinkerCasting.FishingRodSoundSignal.AddListener(OnAimLockSignal);
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void OnAimLockSignal (FishingRodSoundEventType type)
    {
        switch (type)
        {
            case FishingRodSoundEventType.StartPreCasting:
                // casting start
                
                meshRenderer.material = LockedAimMaterial;
                break;
            // Both a release of the line and an aborted cast end the locked look.
            case FishingRodSoundEventType.ReleaseLineAdvanded:
            case FishingRodSoundEventType.AbortCasting:
                // casting end
                meshRenderer.material = FreeAimMaterial;
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        SinkerCasting.FishingRodSoundSignal.RemoveListener(OnAimLockSignal);
    }
}
