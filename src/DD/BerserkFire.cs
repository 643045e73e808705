/*
 * Animates one fire ball. Setup picks a sprite from the attacker's type and draws a random orbit
 * radius and speeds, and Update then moves the ball on a pulsing circle that grows over time. Fire
 * builds a three-point curve and switches to a mode that darkens and enlarges the ball each frame
 * until it destroys it.
 */
using UnityEngine;

namespace DD
{
	public class BerserkFire : MonoBehaviour
	{
		const int MODE_READY  = 0;
		const int MODE_ATTACK = 1;
		const int MODE_FADE   = 2;

		UISprite mysprite;

		public Transform	topAnchor;
		public float		elapsedTime;
		public float		spd;
		public float		spd2;
		public float		rag;
		float				firetime;
		Vector3				radius;
		int					mode;
		EVVELIA.Hermite3D		hermite;
		Color				copy;

		public void Setup (DDBattle.BattleCharacterParam attacker , Transform from)
		{
			int attribute	= attacker.charData.type;
			mysprite		= GetComponent<UISprite> ();
			mysprite.spriteName		= "DD_battle_effect_ball0" + attribute;
			// Radius is between 80 and 200 on both axes.
			radius					= new Vector3(100,100) * Random.Range(0.8f, 2.0f);
			elapsedTime				= 0.0f;
			spd						= 3.14f * Random.Range(1.0f, 4.0f);
			spd2					= spd * Random.Range(0.8f,1.2f);
			gameObject.SetActive (true);
			mode					= MODE_READY;
		}
		public void Fire ()
		{
			Vector3[] sp	= new Vector3[3];
			sp[0]	= transform.localPosition;
			sp[1]	= topAnchor.localPosition + Vector3.left * Random.Range(-50,50);
			sp[2]	= new Vector3 (transform.localPosition.x , 274 + 70 , 0);
			hermite	= new EVVELIA.Hermite3D (sp);
			firetime	= 0.0f;
			mysprite.depth	= 10;
			rag = 1.8f;
			copy = mysprite.color;
			mode = MODE_FADE;
		}
		void Update ()
		{
			switch (mode)
			{
			case MODE_ATTACK:
				firetime += Time.deltaTime * rag;
				if (firetime >= 1.0f)
				{
					mode = MODE_FADE;
					firetime = 1.0f;
				}
				transform.localPosition	= hermite.evalPtOnCatmullRom(firetime);
				break;
			case MODE_FADE:
				// Each frame keeps 80% of the red channel and copies it to green and blue, so the
				// ball darkens toward black while its scale grows 1.5 times per frame; below 0.001
				// the ball is destroyed.
				float nowalpha = copy.r*0.8f;
				if (nowalpha < 0.001f)
				{
					nowalpha = 0;
					Destroy(gameObject);
				}
				transform.localScale	= transform.localScale.x * 1.5f * Vector3.one;
				copy.r = nowalpha;
				copy.g = nowalpha;
				copy.b = nowalpha;
				mysprite.color = copy;
				break;
			default:
				elapsedTime += Time.deltaTime;
				float r1	= elapsedTime * spd;
				float r2	= elapsedTime * spd2;

				// The second angular speed differs slightly from the first, so the radius pulses
				// between 0.5 and 1.5 times its base.
				float	scale	= Mathf.Sin(r2) * 0.5f + 1.0f;
				float	x1		= Mathf.Sin(r1) * radius.x * scale;
				float	y1		= Mathf.Cos(r1) * radius.y * scale;

				// Scale starts at 0.5 and grows by 1 per second, capped at 3 after 2.5 seconds.
				float	posRatio	= 0.5f + elapsedTime;
				if ( posRatio > 3.0f )
				{
					posRatio	= 3.0f;
				}
				transform.localScale = Vector3.one * posRatio;
				transform.localPosition = new Vector3( x1, y1, 0);
				break;
			}
		}
	}
}
