using System.Collections.Generic;
using BepInEx.Logging;
using UnityEngine;

namespace BrireRen {
	public static class DrHaxSystem {
		public static List<string> fakeNames = new List<string>();
		/// <summary>
		/// The index of the last alias in fakeNames; TotallyRealNames.Populate sets it.
		/// </summary>
		public static int AliasesCount = 0;
		public static Dictionary<string, GameObject> projectiles = new Dictionary<string, GameObject>();

		static ManualLogSource logSource = BepInEx.Logging.Logger.CreateLogSource("BrireRen");

		public static void Log(Legacy.LogLevel level, object text) {
			logSource.Log((LogLevel)level, text);
		}
	}
}
