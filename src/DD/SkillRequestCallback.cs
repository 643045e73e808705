/*
 * Answer of the skill dialog: isUse tells whether a skill was used.
 */
namespace DD {
	public delegate void SkillRequestCallback( bool isUse );
}
