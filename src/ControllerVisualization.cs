/*
 * Draws the VR controller model and its laser, choosing the controller material from button state
 * and placing the model at the arm model's wrist pose each frame. Visibility is a fade of
 * alphaValue driven by ControllerUnhider's static hide signal. The alpha actually shown is the
 * lower of that value and the arm model's own alpha. With alwaysVisible set, a Hidden event fades
 * the controller in rather than out.
 */
using UnityEngine;
using UnityEngine.VR;
using System.Collections;

public class ControllerVisualization : MonoBehaviour {

	public Vector3 offset;
	public Color laserColorStart = Color.white;
    public Color laserColorEnd = Color.white;
	public MeshRenderer controllerRenderer;
	public LineRenderer laserRenderer;
	public Material idleMaterial;
	public Material touchClickMaterial;
	public Material appClickMaterial;
	public Material systemClickMaterial;
	public Transform touchIndicator;
	public bool alwaysVisible;
	
	Transform pointer, wrist, elbow, shoulder;
	Material currentControllerMaterial, currentTouchMaterial;
	Renderer touchIndicatorRenderer;
	float alphaValue = 1;
	
	void Start()
    {
        touchIndicatorRenderer = touchIndicator.GetComponent<Renderer>();
        currentTouchMaterial = touchIndicatorRenderer.material;

		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		ControllerUnhider.ControllerHideSignal.AddListener(OnControllerHideSignal);
		SetVisible(alwaysVisible);
    }
	 

	void Update() {
        //parts of the Google VR SDK are still running so we need to hide the touch ball in our tool tip.
		touchIndicator.gameObject.SetActive(false);


		bool normal = true;

        // While recentering, the frame ends here: alpha and pose are not updated and the touch
        // indicator stays hidden.
        if (GvrController.Recentering)
        {
            normal = false;
            SetMaterial(systemClickMaterial);
            return;
        }
        else
        {
            // The app button takes priority over the touchpad click.
            if (GvrController.AppButton)
            {
                normal = false;
                SetMaterial(appClickMaterial);
            }
            else if (GvrController.ClickButton)
            {
                normal = false;
                SetMaterial(touchClickMaterial);
            }
        }
		if(normal)
		{
			SetMaterial(idleMaterial);
		}

		GvrArmModel arm = GvrArmModel.Instance;

		// E.g. a fade at 0.5 and an arm alpha of 0.8 give 0.5; the laser end is further capped by
		// laserColorEnd.a.
		float alpha = Mathf.Min(alphaValue, arm.alphaValue);

		SetAlpha (currentControllerMaterial, alpha);
		SetAlpha (currentTouchMaterial, alpha);
		SetLineRendererAlpha (laserRenderer, alpha, Mathf.Min(laserColorEnd.a, alpha));

		
		transform.localPosition = arm.wristPosition + offset;
		transform.localRotation = arm.wristRotation;
		 

		touchIndicator.gameObject.SetActive(GvrController.IsTouching);
		if(GvrController.IsTouching) {
			Vector2 controllerPos = GvrController.TouchPos;
			// Touchpad y maps to local -z, with x unchanged and height 0.
			touchIndicator.localPosition = new Vector3(controllerPos.x, 0, -controllerPos.y);				
		}

   }

	void SetMaterial(Material mat)
	{
		currentControllerMaterial = mat;
		controllerRenderer.material = currentControllerMaterial;
	}

	void OnDestroy()
	{
		ControllerUnhider.ControllerHideSignal.RemoveListener(OnControllerHideSignal);
	}
	
	public void SetVisible(bool visible)
	{
		StartCoroutine(FadeAlpha(visible ? 1 : 0, 0.2f));
	}
	
	IEnumerator FadeAlpha(float target, float time)
	{
		float timePassed = 0;
		float start = alphaValue;
		
		// Lerp clamps the fraction at 1, and the final assignment lands exactly on target; e.g. 0
		// to 1 over 0.2 s at 0.05 s frames gives 0.25, 0.5, 0.75, 1.
		while(timePassed < time)
		{
			timePassed += Time.deltaTime;
			
			alphaValue = Mathf.Lerp(start, target, timePassed / time);
			yield return null;
		}
		alphaValue = target;
	}
	
	
	void SetAlpha(Material mat, float alpha)
	{
		Color c = mat.color;
		c.a = alpha;
		mat.color = c;
	}
	
	void SetLineRendererAlpha(LineRenderer r, float alpha1, float alpha2)
	{
		Color c = this.laserColorStart;
		c.a = alpha1;
		
		Color d = this.laserColorEnd;
		d.a = alpha2;
		
		r.SetColors(c, d);
	}
	
	void OnControllerHideSignal(ControllerHideEventType type)
	{
		switch(type)
		{
			case ControllerHideEventType.Hidden:
				SetVisible(alwaysVisible);
				break;
			case ControllerHideEventType.Visible:
				SetVisible(true);
				break;
		}
	}
}
