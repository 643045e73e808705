/*
 * Extends the NGUI wrap-content list so that each recycled item sends its data index to the
 * scene's root object, using a message name chosen by which side of the screen the item is on.
 */
using UnityEngine;
using EVVELIA;
using DD;

public class DebugWrapContentForCharacterList : UIWrapContent
{
    GameObject rootgo;
    protected override void UpdateItem(Transform item, int index)
    {
        if (rootgo == null)
        {
            rootgo = transform.root.gameObject;
        }
        // An item whose world x is above zero is treated as the right column, and an x of exactly
        // zero goes to the left column.
        if (item.position.x > 0)
        {
            rootgo.SendMessage("UpdateRightItem", index, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            rootgo.SendMessage("UpdateLeftItem", index, SendMessageOptions.DontRequireReceiver);
        }
    }
}
