using UnityEngine;

namespace DD {
	public interface IMazeIcon {
		Color32 wallColor { get; }
		/// <summary>
		/// type is one of Map10SizeIcons.TYPE_*.
		/// </summary>
		void DrawIcon( MazeCell cell, int type );
	}
}
