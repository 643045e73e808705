/*
 * Hides its own object at startup and toggles the assigned debugmemory object between shown and
 * hidden on each call.
 */
using UnityEngine;

public class DebugController : MonoBehaviour
{
    public GameObject debugmemory;
    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void SetDebugMemory()
    {
        // Reads activeSelf, the object's own flag, so an inactive parent does not change which way
        // it toggles.
        if (debugmemory.activeSelf)
        {
            debugmemory.SetActive(false);
        }
        else
        {
            debugmemory.SetActive(true);
        }
    }
}
