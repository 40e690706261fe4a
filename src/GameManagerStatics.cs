/*
 * Holds process-wide static state: current scene mode and first-run flag.
 */
using UnityEngine;

namespace BigFruits
{
	public static class GameManagerStatics
	{
        //WLASNE 
        public static SceneMode sceneMode;

		public static bool firtsTimeInGame = true;

	}
}
