/*
 * DialogBase subclass with only an empty public constructor.
 */
namespace EVVELIA
{
    using UnityEngine;

	public class DialogUseItemBase : DialogBase
	{
        public DialogUseItemBase()
        {
        }
	}
}
