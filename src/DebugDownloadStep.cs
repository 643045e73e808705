/*
 * Hides the assigned downloading panel in Awake, so the panel starts out invisible before any
 * other code runs.
 */
using UnityEngine;
using EVVELIA;
using DD;

public class DebugDownloadStep : MonoBehaviour
{
    public GameObject paneldownloading;
    public UILabel labeldownloading;

	private float lastvalue = 0;
    private EVVELIA.DownloadManager dm;

	void Awake()
	{
		paneldownloading.SetActive(false);
	}
}
