using BepInEx;
using BrireRen;
using BrireRen.ClothesCheats;
using HarmonyLib;
using UnityEngine;

namespace DDPlugin {
	[BepInPlugin(GUID, "BrireRen", "1.0.0")]
	public class Plugin : BaseUnityPlugin {
		public const string GUID = "BrireRen";

		private void Awake() {
			new Harmony(GUID).PatchAll();
		}

		/// <summary>
		/// The clothes cheat: a new pattern every few seconds, worn by every BeGlitchy renderer
		/// that is not marked dont.
		/// </summary>
		private void Update() {
			ClothesCheat.timeBeforeSwitch -= Time.deltaTime;
			if (ClothesCheat.timeBeforeSwitch <= 0) {
				ClothesCheat.current = ClothesCheat.ChooseNew();
				ClothesCheat.timeBeforeSwitch = 5.0f;
			}

			foreach (BeGlitchy glitchy in FindObjectsOfType<BeGlitchy>()) {
				if (glitchy.dont) continue;
				Material mat = glitchy.GetComponent<Renderer>().material;
				if (ClothesCheat.current.IsSpecial) {
					ClothesCheat.current.PerformSpecials(mat);
				} else {
					mat.color = ClothesCheat.current.GetColor(Time.time);
				}
			}
		}
	}
}
