/*
 * Reports how the treasure box dialog from OpenTresureBoxDialog ended.
 */
namespace DD {
	public delegate void TresureBoxCallback( TresureBoxEvent e );
}
