/*
 * Runs a looping pulse of scale and alpha on every sprite in speffects. SetEffect sizes, tints and
 * layers all sprites to fit the button, then starts the coroutines PlayEffect0, PlayEffect1 and so
 * on by name, and OnEnable stops and restarts them. Sprite i is driven by PlayEffect i, which
 * reads the keyframe table ANIMATION_i. SetTween turns each gap between keyframes into seconds at
 * 30 frames per second and starts matching scale and alpha tweens. When a table runs out, the
 * coroutine starts a fresh copy of itself, so the loop never ends.
 */
using UnityEngine;
using System.Collections;

public class ButtonEffect : MonoBehaviour
{
    /// <summary>
    /// Index i is tied to the coroutine named "PlayEffect" + i and to ANIMATION_i, so each entry
    /// needs a matching PlayEffect method.
    /// </summary>
    public UISprite[] speffects;

    /// <summary>
    /// Each row is {frame, x scale, y scale, alpha}. Frames are absolute, and a row's tween runs
    /// from the previous row's frame to its own. The row at 20 follows the row at 1, so it lasts 19
    /// frames, which is 19/30 ≈ 0.63 s. The table holds five 40-frame cycles up to frame 200.
    /// </summary>
    float[][] ANIMATION_0 = new float[][] {     // 外側に広がって消えるタイプ
        new float[]{1f,     1f,     1f, 0.1f},
        new float[]{20f,    1.037f, 1f, 0.4f},
        new float[]{40f,    1.05f,  1.05f, 0f},

        new float[]{41f,    1f,     1f, 0.1f},
        new float[]{60f,    1.037f, 1f, 0.4f},
        new float[]{80f,    1.05f,  1.05f, 0f},

        new float[]{81f,    1f,     1f, 0.1f},
        new float[]{100f,   1.037f, 1f, 0.4f},
        new float[]{120f,   1.05f,  1.05f, 0f},

        new float[]{121f,   1f,     1f, 0.1f},
        new float[]{140f,   1.037f, 1f, 0.4f},
        new float[]{160f,   1.05f,  1.05f, 0f},

        new float[]{161f,   1f,     1f, 0.1f},
        new float[]{180f,   1.037f, 1f, 0.4f},
        new float[]{200f,   1.05f,  1.05f, 0f}};
    /// <summary>
    /// Same row format. It holds two 100-frame cycles, and frame 101 follows 100, so each cycle
    /// resets in a single frame (about 0.033 s).
    /// </summary>
    float[][] ANIMATION_1 = new float[][] {
        new float[]{1f,     1f,     1f, 0.3f},
        new float[]{20f,    1.028f,  0.978f, 0.46f},

        new float[]{25f,    1.03f,  0.97f, 0.5f},
        new float[]{30f,    1.028f, 0.972f, 0.53f},

        new float[]{45f,    1.01f,  0.99f, 0.6f},
        new float[]{50f,    1.008f, 1.002f, 0.64f},

        new float[]{70f,   0.98f,  1.02f, 0.8f},
        new float[]{100f,   1.00f,  1.00f, 0.28f},

        new float[]{101f,   1f,     1f, 0.3f},
        new float[]{120f,    1.028f,  0.978f, 0.46f},

        new float[]{125f,    1.03f,  0.97f, 0.5f},
        new float[]{130f,    1.028f, 0.972f, 0.53f},

        new float[]{145f,    1.01f,  0.99f, 0.6f},
        new float[]{150f,    1.008f, 1.002f, 0.64f},

        new float[]{170f,   0.98f,  1.02f, 0.8f},
        new float[]{200f,   1.00f,  1.00f, 0.28f}};
    /// <summary>
    /// Same row format, with four 50-frame cycles. Rows 50 and 51 carry the same values, so the
    /// one-frame step between them holds the pose.
    /// </summary>
    float[][] ANIMATION_2 = new float[][] {
        new float[]{1f,     1f,     1f, 0.7f},
        new float[]{15f,    1.01f,  0.99f, 0.5f},
        new float[]{25f,    1.02f,  0.98f, 0.6f},
        new float[]{35f,    1.01f,  0.99f, 0.4f},
        new float[]{50f,    1f,     1f, 0.7f},

        new float[]{51f,    1f,     1f, 0.7f},
        new float[]{65f,    1.01f,  0.99f, 0.5f},
        new float[]{75f,    1.02f,  0.98f, 0.6f},
        new float[]{85f,    1.01f,  0.99f, 0.4f},
        new float[]{100f,   1f,     1f, 0.7f},

        new float[]{101f,   1f,     1f, 0.7f},
        new float[]{115f,    1.01f,  0.99f, 0.5f},
        new float[]{125f,    1.02f,  0.98f, 0.6f},
        new float[]{135f,    1.01f,  0.99f, 0.4f},
        new float[]{150f,   1f,     1f, 0.7f},

        new float[]{151f,   1f,     1f, 0.7f},
        new float[]{165f,    1.01f,  0.99f, 0.5f},
        new float[]{175f,    1.02f,  0.98f, 0.6f},
        new float[]{185f,    1.01f,  0.99f, 0.4f},
        new float[]{200f,   1f,     1f, 0.7f}};
    /// <summary>
    /// Same row format, with three cycles ending at 194. The final row at 200 repeats the 194
    /// values, so the sprite holds for 6 frames (0.2 s) before the loop restarts.
    /// </summary>
    float[][] ANIMATION_3 = new float[][] {
        new float[]{1f,     0.9f,  1f, 0f},
        new float[]{13f,    1.1f,  1.2f, 0.1f},
        new float[]{25f,    1.2f,  1.4f, 0f},
        new float[]{30f,    1f,    0.9f, 0f},
        new float[]{42f,   1.05f,  1.25f, 0.07f},
        new float[]{54f,   1.25f,  1.3f, 0f},

        new float[]{70f,    0.9f,  1f, 0f},
        new float[]{82f,    1.1f,  1.2f, 0.1f},
        new float[]{94f,    1.2f,  1.4f, 0f},
        new float[]{100f,    1f,    0.9f, 0f},
        new float[]{112f,   1.05f,  1.25f, 0.07f},
        new float[]{124f,   1.25f,  1.3f, 0f},

        new float[]{139f,   0.9f,  1f, 0f},
        new float[]{151f,   1.1f,  1.2f, 0.1f},
        new float[]{163f,   1.2f,  1.4f, 0f},
        new float[]{170f,   1f,   0.9f, 0f},
        new float[]{182f,   1.05f,  1.25f, 0.07f},
        new float[]{194f,   1.25f,  1.3f, 0f},

        new float[]{200f,   1.25f,  1.3f, 0f}};

    /// <summary>
    /// Each sprite is 80 wider and 60 taller than the button. A 200×80 button gets 280×140 sprites.
    /// A negative depth is clamped to 0.
    /// </summary>
    public void SetEffect(int edepth, float bwidth, float bheight, Color ecolor)
    {
        if(edepth < 0){
            edepth = 0;
        }
        for(int i=0; i < speffects.Length; i++){
            // The int cast truncates toward zero, so 200.7 + 80 becomes 280.
            speffects[i].width = (int)(bwidth + 80);
            speffects[i].height = (int)(bheight + 60);
            speffects[i].color = ecolor;
            speffects[i].depth = edepth;
        }
        // Coroutines are started by name so that OnEnable can stop them by the same name.
        for(int i=0; i < speffects.Length; i++){
            StartCoroutine("PlayEffect"+i);
        }
    }

    /// <summary>
    /// Frames are converted at 30 per second. Both tweens get the same duration, so scale and alpha
    /// reach the keyframe together. The caller waits the returned seconds. A zero-frame gap gives a
    /// 0-second tween, which snaps to the values.
    /// </summary>
    float SetTween(GameObject go, float frames, float sizex, float sizey, float targetalpha)
    {
        float sec = (float)frames/30f;
        TweenScale.Begin(go, sec, new Vector3(sizex, sizey, 1f));
        TweenAlpha.Begin(go, sec, targetalpha);
        return sec;
    }

    IEnumerator PlayEffect0()
    {
        // framecount starts at 1 and the first row is frame 1, so the first step has zero length
        // and snaps the sprite to its starting pose.
        float framecount = 1;
        for(int i=0; i < ANIMATION_0.Length; i++){
            float sec = SetTween(speffects[0].gameObject, ANIMATION_0[i][0]-framecount, ANIMATION_0[i][1], ANIMATION_0[i][2], ANIMATION_0[i][3]);
            framecount = ANIMATION_0[i][0];
            // Zero-length steps skip the wait, so a snap is followed at once by the next tween
            // without losing a frame.
            if(sec > 0){
                yield return new WaitForSeconds(sec);
            }
        }
        // The coroutine restarts itself by name instead of looping in place, which keeps it
        // stoppable with StopCoroutine("PlayEffect0").
        StartCoroutine("PlayEffect0");
    }
    /// <summary>
    /// Same as PlayEffect0, but it drives sprite 1 with ANIMATION_1.
    /// </summary>
    IEnumerator PlayEffect1()
    {
        float framecount = 1;
        for(int i=0; i < ANIMATION_1.Length; i++){
            float sec = SetTween(speffects[1].gameObject, ANIMATION_1[i][0]-framecount, ANIMATION_1[i][1], ANIMATION_1[i][2], ANIMATION_1[i][3]);
            framecount = ANIMATION_1[i][0];
            if(sec > 0){
                yield return new WaitForSeconds(sec);
            }
        }
        StartCoroutine("PlayEffect1");
    }
    /// <summary>
    /// Same as PlayEffect0, but it drives sprite 2 with ANIMATION_2.
    /// </summary>
    IEnumerator PlayEffect2()
    {
        float framecount = 1;
        for(int i=0; i < ANIMATION_2.Length; i++){
            float sec = SetTween(speffects[2].gameObject, ANIMATION_2[i][0]-framecount, ANIMATION_2[i][1], ANIMATION_2[i][2], ANIMATION_2[i][3]);
            framecount = ANIMATION_2[i][0];
            if(sec > 0){
                yield return new WaitForSeconds(sec);
            }
        }
        StartCoroutine("PlayEffect2");
    }
    /// <summary>
    /// Same as PlayEffect0, but it drives sprite 3 with ANIMATION_3.
    /// </summary>
    IEnumerator PlayEffect3()
    {
        float framecount = 1;
        for(int i=0; i < ANIMATION_3.Length; i++){
            float sec = SetTween(speffects[3].gameObject, ANIMATION_3[i][0]-framecount, ANIMATION_3[i][1], ANIMATION_3[i][2], ANIMATION_3[i][3]);
            framecount = ANIMATION_3[i][0];
            if(sec > 0){
                yield return new WaitForSeconds(sec);
            }
        }
        StartCoroutine("PlayEffect3");
    }
    /// <summary>
    /// Unity halts coroutines when the object is deactivated. Stopping first and then starting
    /// means re-enabling resumes each loop from the top of its table, with only one copy of each
    /// running.
    /// </summary>
    void OnEnable()
    {
        for(int i=0; i < speffects.Length; i++){
            StopCoroutine("PlayEffect"+i);
        }
        for(int i=0; i < speffects.Length; i++){
            StartCoroutine("PlayEffect"+i);
        }
    }
}
