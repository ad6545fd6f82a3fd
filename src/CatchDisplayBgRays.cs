/*
 * Spins a background ray image without end and swaps its sprite to match a star rating;
 * CatchDisplay sets the sprite from ShowShine.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

public class CatchDisplayBgRays : MonoBehaviour
{
    [Tooltip("How many seconds it takes for the rays to spin 360 degrees")]
    public float ShineRotationSpeed = 15.0f;
    
    public Sprite oneStar;
    public Sprite twoStars;
    public Sprite threeStars;

    private float rotation = 0;
    private Image image;

    private void Awake()
    {
        image = Find.ComponentOnGameObject<Image>(this);
    }

    /// <summary>
    /// Ratings other than One, Two or Three log an error and keep the current sprite.
    /// </summary>
    public void SetBackgroundForNumberOfStars(FishStar numStars)
    {
        Sprite s;
        if (numStars == FishStar.One)
        {
            s = oneStar;
        }
        else if (numStars == FishStar.Two)
        {
            s = twoStars;
        }
        else if (numStars == FishStar.Three)
        {
            s = threeStars;
        }
        else
        {
            Debug.LogError("Invalid number of stars: " + numStars);
            return;
        }

        image.sprite = s;
    }
    
    public void Update()
    {
        // Adds ShineRotationSpeed degrees per second around z; at 15 a full turn takes 24 s.
        rotation += ShineRotationSpeed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(0, 0, rotation);
    }
}
