/*
 * Advances status through maxcount × 3 phases whenever Time.time passes nexttime. Phase 1 waits
 * 1.5 seconds and phases 0 and 2 wait 0.2 seconds; GetStatus exposes the current phase.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour
{
	private const float WAIT_TIME = 1.5f;
	
	int status = 0;
	float nexttime = -1;
	int maxcount = 1;

	void Update()
	{
		if ( nexttime < Time.time ){
			status++;
			status = status % (maxcount * 3);
			int no = status % 3;
			switch ( no ){
			case 0: nexttime = Time.time + 0.2f; break;
			case 1: nexttime = Time.time + WAIT_TIME; break;
			case 2: nexttime = Time.time + 0.2f; break;
			}
		}
	}

	public void ResetMaxCount()
	{
		maxcount = 1;
	}

	public void UpdateMaxCount(int count)
	{
		// This only raises maxcount. ResetMaxCount is the one way to bring it back down to 1.
		if ( count > maxcount ){
			maxcount = count;
		}
	}

	public int GetStatus()
	{
		return status;
	}
}
