/*
 * Spawns a skill particle under this object about every 16 to 25 frames, because the threshold is
 * drawn again every frame from 15 to 24.
 */
using UnityEngine;

namespace DD
{
    public class SkillParticleEmitter : MonoBehaviour
    {
        int v = 0;
        public GameObject skillParticlePrefab;

        // Update is called once per frame
        void Update()
        {
            v++;
            if (v > Random.Range(15, 25))
            {
                v = 0;
                GameObject go = Instantiate(skillParticlePrefab) as GameObject;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
            }
        }
    }
}
