/*
 * Declares a single scene mode, none.
 */
namespace BigFruits
{
	public enum SceneMode
	{
		none
	}
}
