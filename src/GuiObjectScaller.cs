/*
 * Enlarges an object once at Start on small screens: a diagonal of 5 inches or less gets
 * smallDeviceScale times its x scale, 10 or more keeps it, and 7.5 inches gets Lerp(1.5, 1, 0.5) =
 * 1.25 times.
 */
using UnityEngine;

public class GuiObjectScaller : MonoBehaviour
{
    const float REFER_BIG_SCREEN_SIZE = 10.0f; //specifing diagonal of a refer screen in [inches]
    const float REFER_SMALL_SCREEN_SIZE = 5.0f; //specifing diagonal of a refer screen in [inches]

    public float smallDeviceScale = 1.5f;

    void Start()
    {
        var currScale = this.gameObject.transform.localScale.x;
        var deviceDPI = Singleton.GuiManager.deviceDPI;
        var v2DisplaySize = new Vector2(Screen.width / deviceDPI, Screen.height / deviceDPI);

        var distanceOfSmallScreen = (v2DisplaySize.magnitude - REFER_SMALL_SCREEN_SIZE) / REFER_SMALL_SCREEN_SIZE; //calculate biggerness of tested screen;
        distanceOfSmallScreen = Mathf.Clamp01(distanceOfSmallScreen);

        var newScale = currScale * Mathf.Lerp(smallDeviceScale, 1.0f, distanceOfSmallScreen);

        // Uses the x scale for both x and y and sets z to 1.
        this.gameObject.transform.localScale = new Vector3(newScale, newScale, 1.0f);
    }
}
