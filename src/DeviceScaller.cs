/*
 * Keeps a canvas scaler matched to the screen. Each frame it measures the display in inches from
 * pixel size and device DPI, recomputes the scale factor when that changes, and fires
 * OnDeviceScallerRefresh once in LateUpdate after any refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class DeviceScaller : MonoBehaviour
{

    CanvasScaler _scalerRef = null;
    Vector2 _v2DisplaySize = Vector2.zero;
    float _fScreenDPI;
    bool _bCallRefresh;

    const float REFER_BIG_SCREEN_SIZE = 10.0f; //specifing diagonal of a refer screen in [inches]
    const float REFER_SMALL_SCREEN_SIZE = 5.0f; //specifing diagonal of a refer screen in [inches]

    float SMALL_DEVICE_MULTIPLIER = 1.0f;
    float BIG_DEVICE_MULTIPLIER = 1.0f;

    public delegate void DeviceScallerRefresh();
    public event DeviceScallerRefresh OnDeviceScallerRefresh = () => { };

    void Start()
    {
        _scalerRef = GetComponent<CanvasScaler>();

        _fScreenDPI = Singleton.GuiManager.deviceDPI;

        // The stored display size is still zero here, so the first Update sees a change and
        // refreshes again with real measurements.
        RefershCanvasScale();
    }

    void Update()
    {

        var currentDisplaySize = new Vector2(Screen.width / _fScreenDPI, Screen.height / _fScreenDPI);
        if (currentDisplaySize != _v2DisplaySize)
        {
            _v2DisplaySize = currentDisplaySize;
            RefershCanvasScale();
        }
    }

    void LateUpdate()
    {
        if (_bCallRefresh)
        {
            // Deferring the event to LateUpdate folds several refreshes in one frame into one
            // notification, raised after all Update calls.
            OnDeviceScallerRefresh();
            _bCallRefresh = false;
        }
    }

    //called to refresh canvas sale on all screens
    public void RefershCanvasScale()
    {

        var canvasScale = Screen.height / GuiManager.REFER_SCREEN_SIZE;

        // Maps the diagonal to 0..1: 5 inches or less gives 0, 10 or more gives 1, and 7.5 inches
        // gives (7.5 - 5) / 5 = 0.5.
        var distanceOfSmallScreen = (_v2DisplaySize.magnitude - REFER_SMALL_SCREEN_SIZE) / REFER_SMALL_SCREEN_SIZE; //calculate biggerness of tested screen;
        distanceOfSmallScreen = Mathf.Clamp01(distanceOfSmallScreen);
        // With both multipliers at 1.0 the lerp yields 1, so the scale factor currently equals
        // canvasScale.
        _scalerRef.scaleFactor = canvasScale * Mathf.Lerp(SMALL_DEVICE_MULTIPLIER, BIG_DEVICE_MULTIPLIER, distanceOfSmallScreen); //assign it to the canvas scaler

        _bCallRefresh = true;
    }
}
