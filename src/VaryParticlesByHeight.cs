/*
 * Scales the particle emission rate each frame by the object's height relative to middleY: the
 * full start rate at middleY, falling to zero at middleY plus or minus height/2, with falloff
 * shaping the curve.
 */
using UnityEngine;

public class VaryParticlesByHeight : MonoBehaviour {
    ParticleSystem particles;
    float emissionRate {
        get {
            // Reads only the constant part of the emission rate curve.
            return particles.emission.rate.constant;
        }
        set {
            var emission = particles.emission;
            emission.rate = new ParticleSystem.MinMaxCurve(value);
        }
    }
    float maxEmissionRate;

    public float height = 0.6f;

    public float middleY = 0f;

    public float falloff = 2.0f;

	void Start () {
        particles = GetComponent<ParticleSystem>();
        // The start rate becomes the maximum that Update scales down.
        maxEmissionRate = emissionRate;
	}
	
	void Update () {
        float y = transform.position.y;
        float heightHalf = height / 2;

        // With height 0.6, middleY 0 and falloff 2, y = 0.15 gives fraction -0.5 and factor 1 -
        // 0.25 = 0.75, while y = 0.3 gives factor 0.
        float fraction = (middleY - y) / heightHalf;
        float emissionFactor = 1.0f - Mathf.Pow(Mathf.Abs(fraction), falloff);
        emissionRate = emissionFactor * maxEmissionRate;
	}
}
