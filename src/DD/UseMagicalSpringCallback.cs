/*
 * Receives the MagicalSpringEvent with which the spring dialog ended.
 */
namespace DD {
	public delegate void UseMagicalSpringCallback( MagicalSpringEvent e );
}
