/*
 * Holds the widgets of one serial-entry row, and each setter returns early when its widget is not
 * assigned. Update keeps _parts hidden until _texture has a texture, shows it once and then stops
 * checking.
 */
using UnityEngine;
using EVVELIA;

public class SerialItem : MonoBehaviour
{
	public GameObject _parts;
	public UIButton _button;
	public UIInput _input;
	public UILabel _label;
	public dd_Number _number;
	public UITexture _texture;
	public UILabel _labeltitle;
	/// <summary>
	/// Latched to true once the parts are shown, after which Update returns at once.
	/// </summary>
	bool viewparts = false;
	
	public void SetTitle(string text)
	{
		if(_labeltitle == null) return;
		_labeltitle.text = text;
	}
	
	public void SetLabelText(string text)
	{
		if(_label == null) return;
		_label.text = text;
	}
	
	public string GetLabelText()
	{
		// Returns an empty string when no input widget is assigned.
		if(_input == null) return string.Empty;
		return _input.value;
	}
	
	public void ResetLabelText()
	{
		if(_input == null) return;
		_input.value = string.Empty;
	}
	
	public void SetInputColor(Color color)
	{
		_input.activeTextColor = color;
	}
	
	public void SetPeriodText(string text)
	{
		if(_number == null) return;
		_number.UpdateNumber(text, dd_Number.NumberColor.WHITE);
		_number.UpdateDepth(15);
	}
	
	public void SetButtonName(string name)
	{
		if(_button == null) return;
		_button.name = name;
	}
	
	public void SetTexture(string name)
	{
		// Depth 0 is set before the load starts; the texture itself arrives later in the callback.
		_texture.depth = 0;
		
		VGAssetBundleOnDemandLoader.GetTextureLoader(name,
			delegate(System.Func<Texture2D> texture) {
				if(texture == null) return;
				_texture.mainTexture = texture();
			});
	}
	
	void Update()
	{
		if(viewparts) return;
		if(_parts == null) return;
		
		// Update keeps checking until the loaded texture appears.
		if(_texture.mainTexture == null){
			_parts.SetActive(false);
		}else{
			_parts.SetActive(true);
			viewparts = true;
		}
	}
}
