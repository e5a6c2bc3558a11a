/*
 * Static flags shared across scripts for difficulty, music, effects and whether play is running.
 */
using UnityEngine;

	public class GameParametrs : MonoBehaviour 
	{
		public static int DIFFICULT;

		public static bool ISSOUND = true;
		public static bool ISEFFECT = true;
		public static bool ISPLAY = true;
	}
