/*
 * Plays an entrance animation each time the object is enabled: it starts hidden, then each enable
 * snaps the move target 640 units left and slides it back in 0.3 seconds while the alpha target
 * pulses between transparent and opaque.
 */
using UnityEngine;

namespace DD
{
    public class RequestReel : MonoBehaviour
    {
        public GameObject alphaTarget;
        public GameObject moveTarget;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            TweenPosition.Begin(moveTarget, 0.0f, new Vector3(-640, 0.0f, 0.0f));
            TweenPosition.Begin(moveTarget, 0.3f, Vector3.zero);

            TweenAlpha.Begin(alphaTarget, 0.0f, 0.0f);
            var ta = TweenAlpha.Begin(alphaTarget, 0.5f, 1.0f);
            ta.style = UITweener.Style.PingPong;
            ta.method = UITweener.Method.EaseInOut;
        }

        void OnDisable()
        {

        }
    }
}
