using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    public float shakeDuration;

    public float shakeAmount = 0.7f;

    public float decreaseFactor = 1.0f;

    // Stores the position of the camera when not shaking
    private Vector3 originalPos;

    private void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    /// <summary>
    /// Captures the rest position when enabled; every shake offsets from it and returns to it.
    /// </summary>
    private void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    // This method is being called every frame, causing the camera to shake
    private void Update()
    {
        // Set shakeDuration from outside to start a shake; it drops by deltaTime × decreaseFactor,
        // so 0.5 lasts 0.5 s at factor 1.
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
