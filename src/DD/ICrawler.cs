using UnityEngine;

namespace DD {
	/// <summary>
	/// Something that stands on a maze cell: the player (MazeBuilder) or a wandering monster (MazeCrawler).
	/// </summary>
	public interface ICrawler {
		int posx { get; }
		int posy { get; }
		bool needMove { get; }
		int direction { get; }
		GameObject viewObject { get; }
		void MakeNextPos();
	}
}
