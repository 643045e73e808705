// Stand-in for the Android Native plug-in's GooglePlayerTemplate: the signed-in Google Play player.
public class GooglePlayerTemplate
{
	public string playerId;
}
