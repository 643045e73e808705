/*
 * Turns a press-and-drag on the ring into angle changes. While pressed, each FixedUpdate maps the
 * pointer into the ring's local space, takes its angle and sends the change since the previous
 * step to the root object. The root object also hears of each press and release.
 */
using UnityEngine;


// Gacha 魔法陣(回転するリングの部分)
public class GachaMagicSquare : MonoBehaviour
{
	private Camera mscamera;
	private GameObject parent;
	private bool isPressed;
	/// <summary>
	/// Any value over 1000 means there is no previous angle, so the next step only records one.
	/// </summary>
	private float lastangle = 9999;
	
	
	private void Start()
	{
		mscamera = NGUITools.FindCameraForLayer( this.gameObject.layer );
		parent = this.transform.root.gameObject;
	}

	// 押している間..
	private void OnPress( bool isDown )
	{
		isPressed = isDown;
		
		if ( !isPressed )
		{
			lastangle = 9999;
		}

		parent.SendMessage( "OnPressMagicSquare", isDown, SendMessageOptions.DontRequireReceiver );
	}
		

	private void FixedUpdate()
	{
		if ( !isPressed ) return;
		
		if ( mscamera != null && parent != null )
		{
			Vector3 screen = mscamera.ScreenToWorldPoint( Input.mousePosition );
			Vector3 cnv = transform.worldToLocalMatrix.MultiplyPoint3x4( screen );
			
			float pos = Mathf.Atan2( cnv.x, cnv.y ) * Mathf.Rad2Deg;
			if ( lastangle > 1000 )
			{
				lastangle = pos;
				return;
			}
			
			float abspos = 0.0f;
			
			if ( pos < -120.0f && 120.0f < lastangle )
			{
				// Crossing from +180 to -180 counts the short way: lastangle 170 and pos -170 give
				// 10 + 10 = 20.
				abspos = 180.0f - lastangle + ( 180.0f + pos );
			}
			else if ( lastangle < -120.0f && 120.0f < pos )
			{
				// この向きの境界越えは移動量なし
			}
			else
			{
				abspos = pos - lastangle;
			}
		
			lastangle = pos;
		
			parent.SendMessage( "OnSwipeMagicSquare", abspos, SendMessageOptions.DontRequireReceiver );
		}
	}
}
