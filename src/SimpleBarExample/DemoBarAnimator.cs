/*
 * Animates a demo bar. About every 1/changeSpeed seconds it picks a random fill target, and a
 * delta value that jumps by the change and then decays toward zero is sent with the fill to this
 * object's own copy of the material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SimpleBarExample
{
    public class DemoBarAnimator : MonoBehaviour
    {
        public float dampening = 5;
        public float changeSpeed = 0.5f;
        float timeout;

        float fillTarget = 0.5f;
        Material mat;
        float delta;

        private void Awake()
        {
            var renderer = GetComponent<Renderer>();
            var image = GetComponent<Image>();
            if (renderer != null)
            {
                // Copying the material keeps the shader values set here from changing other
                // objects that share the original.
                mat = new Material(renderer.material);
                renderer.material = mat;
            }
            else if (image != null)
            {
                mat = new Material(image.material);
                image.material = mat;
            }
            else
                Debug.LogWarning("No Renderer or Image attached to " + name);
        }

        void Update()
        {
            timeout += Time.deltaTime * changeSpeed;
            if (timeout > 1)
            {
                timeout = 0;
                var newTargetFill = Random.value;
                // Delta gains the signed change, stacking on any leftover. For example, going from
                // 0.5 to 0.8 adds 0.3.
                delta -= fillTarget - newTargetFill;
                fillTarget = newTargetFill;
            }

            // Each frame moves delta toward 0 by a fraction of dampening × deltaTime. At 5 and 60
            // fps that is about 8% per frame.
            delta = Mathf.Lerp(delta, 0, Time.deltaTime * dampening);
            // These property names have to match the ones declared by the material's shader.
            mat.SetFloat("_Delta", delta);
            mat.SetFloat("_Fill", fillTarget);
        }
    }
}
