/*
 * A particle that drifts up, or down on the enemy side, while spinning in a random direction. Once
 * it is more than 100 units from its start line it fades out and destroys itself.
 */
using UnityEngine;

namespace DD
{
    public class SkillParticle : MonoBehaviour
    {
        public bool isEnemySide;
        Vector3 rotVal;
        Vector3 transVal;

        void Awake()
        {
            transform.localPosition = new Vector3(Random.Range(-40, 40), 0, 0);
            // isEnemySide is read in Awake, so it must already be set on the prefab or in the
            // inspector to change the drift direction.
            var side = isEnemySide ? -1.0f : 1.0f;

            rotVal = Vector3.forward * Random.Range(100, 200) * (Random.Range(0, 2) == 0 ? 1 : -1);
            transVal = Vector3.up * side * Random.Range(80.0f, 150.0f);
            transform.localScale = Vector3.one * Random.Range(0.5f, 1.0f);

            if (Random.value > 0.5f)
            {
                gameObject.GetComponent<UISprite>().spriteName = "effect_purple";
            }
        }

        // Update is called once per frame
        void Update()
        {
            transform.localPosition += transVal * Time.deltaTime;
            transform.localEulerAngles += rotVal * Time.deltaTime;

            // The TweenAlpha check keeps a new fade from starting every frame, because
            // TweenAlpha.Begin adds that component on the first pass.
            if (Mathf.Abs(transform.localPosition.y) > 100 && GetComponent<TweenAlpha>() == null)
            {
                var temp = TweenAlpha.Begin(gameObject, 0.8f, 0);
                temp.SetOnFinished(new EventDelegate.Callback(DestructMe));
            }
        }

        void DestructMe()
        {
            Destroy(gameObject);
        }
    }
}
