/*
 * On-screen profiler that also runs in edit mode. Each OnGUI call first samples GC collection
 * counts, managed memory, allocation growth and frame rate, and then, if display is enabled,
 * writes two NGUI labels. The left label holds stat names and the right label holds values, built
 * line for line so they align. Sampling happens even while hidden. In edit mode drawing also needs
 * m_IsShowEditor. The background sprite's height is fitted once, from the line count of the first
 * drawn text.
 */
using System;
using UnityEngine;
using System.Text;
using System.Linq;

[ExecuteInEditMode]
public class ProfileStats : MonoBehaviour
{
    public float updateInterval = 0.5f;
    public const int SIZE_KB = 1024;
    /// <summary>
    /// This is 1024 * 1024 bytes, used to convert byte counts to MB.
    /// </summary>
    public const int SIZE_MB = 1048576;
    public bool m_IsShow = true;
    public bool m_IsShowSubMemory = true;
    public bool m_IsShowGC = false;
    public bool m_IsShowEditor = false;
    public float m_FontSizeBase = 15.175f;
    public UILabel labelL;
    public UILabel labelR;
    public UISprite spbg;

    private long m_UsedMemSize;
    private long m_MaxUsedMemSize;
    private long m_CollectMemSize;
    private float m_LastCollectTime;
    private float m_LastCollectNum;
    private float m_CollectDeltaTime;
    private float m_LastCollectDeltaTime;
    private long m_AllocRate;
    private long m_LastAllocMemSize;

    /// <summary>
    /// A large negative start makes the first sample take an allocation reading at once.
    /// </summary>
    private float m_LastAllocSet = -9999;



    private bool m_initbg = false;

    void OnGUI()
    {
        // Unity can call OnGUI more than once per frame, so the counters advance for each call,
        // not for each frame.
        profileStats();
        if (m_IsShow)
        {
            if (Application.isPlaying)
            {
				drawStats();
            }
            else
            {
                if (m_IsShowEditor)
                {
                    drawStats();
                }
            }
        }
    }

    void profileStats()
    {
        int collcount = GC.CollectionCount(0);
        if (m_LastCollectNum != collcount)
        {
            m_LastCollectNum = collcount;
            m_CollectDeltaTime = Time.realtimeSinceStartup - m_LastCollectTime;
            m_LastCollectTime = Time.realtimeSinceStartup;
            m_LastCollectDeltaTime = Time.deltaTime;
            m_CollectMemSize = m_UsedMemSize;
        }

        // Passing false reads the managed heap size without forcing a collection.
        m_UsedMemSize = GC.GetTotalMemory(false);
        if (m_UsedMemSize > m_MaxUsedMemSize) m_MaxUsedMemSize = m_UsedMemSize;

        // 0.3秒ごとにメモリの消費量を計算する
        if (Time.realtimeSinceStartup - m_LastAllocSet > 0.3F)
        {
            // The delta covers a window of at least 0.3 seconds, not one second. A rise from 10 MB
            // to 12 MB shows as "2.00 MB", and a drop keeps the previous rate.
            long delta = m_UsedMemSize - m_LastAllocMemSize;
            m_LastAllocMemSize = m_UsedMemSize;
            m_LastAllocSet = Time.realtimeSinceStartup;

            // マルチスレッドの場合はメモリが減ることがあるので
            // 減ったら記録しない 
            if (delta >= 0)
            {
                m_AllocRate = delta;
            }
        }

        //FPSカウント
        //The deeper the Time.timeScale, the lower the framerate.
        m_timeleft -= Time.deltaTime;
        // The method adds timeScale / deltaTime each call and averages the sum when the interval
        // runs out. For example, 30 calls at dt 1/60 with timeScale 1 give 1800 / 30 = 60, and
        // timeScale 0.5 gives 30.
        m_accum += Time.timeScale/Time.deltaTime;
        ++m_frames;
        if (m_timeleft <= 0.0)
        {
            m_viewfps = m_accum / m_frames;
            m_timeleft = updateInterval;
            m_accum = 0.0f;
            m_frames = 0;
        }
    }

    float m_accum = 0.0f;
    int m_frames = 0;
    /// <summary>
    /// This starts at 0.5, the same as the default updateInterval, so the first reading comes after
    /// about that long.
    /// </summary>
    float m_timeleft = 0.5f;
    float m_viewfps = 0.0f;

    void drawStats()
    {
        StringBuilder sbl = new StringBuilder(); //左側テキストの内容
        StringBuilder sbr = new StringBuilder(); //右側テキストの内容

        sbl.Append("Used Mem").AppendLine();
        // Bytes are divided by 1048576 and shown with two decimals, so 5242880 bytes reads "5.00
        // MB".
        sbr.Append((m_UsedMemSize / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("Max Used Mem").AppendLine();
        sbr.Append((m_MaxUsedMemSize / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("Used Prog Heap").AppendLine();
        sbr.Append(((float)UnityEngine.Profiler.usedHeapSize / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("Mono Used").AppendLine();
        sbr.Append(((float)UnityEngine.Profiler.GetMonoUsedSize() / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("Mono Heap").AppendLine();
        sbr.Append(((float)UnityEngine.Profiler.GetMonoHeapSize() / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("Total Alloc Mem").AppendLine();
        sbr.Append(((float)UnityEngine.Profiler.GetTotalAllocatedMemory() / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
        sbl.Append("System Memory").AppendLine();
        sbr.Append(SystemInfo.systemMemorySize.ToString() + " MB").AppendLine();

        if (m_IsShowSubMemory)
        {
            sbl.Append("Total Reserved Mem").AppendLine();
            sbr.Append(((float)UnityEngine.Profiler.GetTotalReservedMemory() / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();

            sbl.Append("Total Unused Res-Mem").AppendLine();
            sbr.Append(((float)UnityEngine.Profiler.GetTotalUnusedReservedMemory() / (SIZE_MB * 1.0F)).ToString("0.00") + " MB").AppendLine();
            sbl.Append("Graphic Memory").AppendLine();
            sbr.Append(SystemInfo.graphicsMemorySize.ToString() + " MB").AppendLine();
        }
        if (m_IsShowGC)
        {
            sbl.Append("Allocation rate").AppendLine();
            sbr.Append((m_AllocRate / (SIZE_MB * 1.0f)).ToString("0.00") + " MB").AppendLine();

            sbl.Append("Collection frequency").AppendLine();
            sbr.Append(m_CollectDeltaTime.ToString("0.00") + " s").AppendLine();

            sbl.Append("Last collect delta").AppendLine();
            sbr.Append(m_LastCollectDeltaTime.ToString("0.000") + " s (")
                .Append((1.0F / m_LastCollectDeltaTime).ToString("0.0") + " fps)").AppendLine();
        }
        sbl.AppendLine().Append("FPS").AppendLine();
        sbr.AppendLine().Append(m_viewfps.ToString("0.00")).AppendLine();


        //背景を縦方向に伸ばす
        if (!m_initbg)
        {
            m_initbg = true;
            // The method counts newlines in the left text and allows 18 px per line plus 20. With
            // sub memory on and GC off that is 12 lines, which gives 236. It runs only once, so
            // toggling the sections later does not resize the background.
            int newlinecount = sbl.ToString().ToList().Where(c => c.Equals('\n')).Count();
            spbg.height = (newlinecount * 18) + 20;
        }

        labelL.text = sbl.ToString();
        labelR.text = sbr.ToString();
    }
}
