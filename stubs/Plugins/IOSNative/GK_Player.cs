// Stand-in for the iOS Native plug-in's GK_Player: a Game Center player.
public class GK_Player
{
	public string Id;
	public string Alias;
}
