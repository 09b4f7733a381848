/*
 * Tilts the object by the device gyroscope on every second frame, within x and y limits read in
 * Awake from the first two FloatArgs of InspectorAddScriptArgs.
 */
using UnityEngine;

public class AccelerationRotation : MonoBehaviour
{
    private Vector2 mLimit;
    void Awake()
    {
        InspectorAddScriptArgs args = GetComponent<InspectorAddScriptArgs>();
        mLimit = new Vector2(args.FloatArgs[0], args.FloatArgs[1]);
    }
    void Start()
    {
    }
    void OnGUI()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (Time.frameCount % 2 == 0)
        {
            if (!Input.gyro.enabled)
                Input.gyro.enabled = true;
            Vector3 v = Input.gyro.rotationRateUnbiased;
            v+=transform.localEulerAngles;
            v.z = 0;
            // Angles above 180 become negative before clamping. For example, x 350 plus a rate of
            // 0.5 gives 350.5, then -9.5, which clamps to -5 with a limit of 5. z is always
            // zeroed.
            if(v.x>180) v.x-=360;
            if(v.y>180) v.y-=360;
            v.x = Mathf.Min(Mathf.Max(-mLimit.x, v.x), mLimit.x);
            v.y = Mathf.Min(Mathf.Max(-mLimit.y, v.y), mLimit.y);
            transform.localEulerAngles = v;
        }
    }
}
