/*
 * Receives the AltarEvent with which the altar dialog ended.
 */
namespace DD {
	public delegate void UseAltarFuncCallback( AltarEvent e );
}
