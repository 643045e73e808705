/*
 * Sets the material's render queue once in Start to rQueue, which is 1000 by default.
 */
using UnityEngine;

public class RenderBeforeThanNGUI : MonoBehaviour {
	public Material _material;

	[SerializeField] private int rQueue = 1000; 
	// Use this for initialization
	void Start () {
		_material.renderQueue = rQueue;
	}
}
