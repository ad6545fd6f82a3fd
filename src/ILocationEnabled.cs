using UnityEngine;

public interface ILocationEnabled {

	Location GetLocation();

    /// <summary>
    /// Location is a bit flag enum, so currentLocation may combine several bits.
    /// </summary>
    void UpdateLocationEnabled(bool hasLicense, Location currentLocation);
}

//used to toggle sub elements of the UI
public interface ILocationMenuItem
{
    void Show();
    void Hide();
    Location GetLocation();
	GameObject gameObject{ get;}
}
