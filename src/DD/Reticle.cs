/*
 * Animates a targeting reticle: on enable the center circle grows from zero to full size in 0.2
 * seconds, then the rotator appears and spins one turn per second until disabled, when both are
 * reset.
 */
using UnityEngine;

namespace DD
{
    public class Reticle : MonoBehaviour
    {
        public GameObject centerCircle;
        public GameObject rotator;
        float z = 0;

        // Use this for initialization
        void Awake()
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            TweenAlpha.Begin(rotator, 0.0f, 0.0f);

            TweenScale.Begin(centerCircle, 0.0f, Vector3.zero);
            var temp = TweenScale.Begin(centerCircle, 0.2f, Vector3.one);
            VGEventDelegate.Set(temp.onFinished, () =>
            {
                TweenAlpha.Begin(rotator, 0.0f, 1.0f);
            });
        }

        void OnDisable()
        {
            TweenAlpha.Begin(rotator, 0.0f, 0.0f);

            TweenScale.Begin(rotator, 0.0f, Vector3.one);
            TweenScale.Begin(centerCircle, 0.0f, Vector3.zero);
            z = 0.0f;
        }

        public void Update()
        {
            z += Time.deltaTime;
            // Keeps z as the fraction of a turn; for example 1.02 becomes 0.02, which is 7.2
            // degrees.
            if (z > 1.0f) z = z % 1.0f;

            rotator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, z * 360.0f);
        }
    }
}
