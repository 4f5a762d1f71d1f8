/*
 * Loads and caches game content and embedded resources through static state. Init is guarded by
 * the already flag. It indexes unit blueprints by name, reads projectile prefabs from their
 * weapons into DrHaxSystem.projectiles, collects Explosion objects, and loads embedded images and
 * WAV files into sprites and sounds. The three Load methods share assetChace, keyed by manifest
 * resource name: the first call reads the stream, and later calls return the cached object.
 * AudioClipFromWAVBytes decodes 16-bit PCM, using FindAudioDataChunkOffset to find the samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrireRen.Legacy;
using Landfall.TABS;
using Landfall.TABS.GameMode;
using UnityEngine;

namespace BrireRen.StupidUtility {
	public class ShitLoader3000 {
		/// <summary>
		/// Static initialisers run before first use of the class, so the content database must
		/// already exist when any member of this class is first touched.
		/// </summary>
		public static DM.LandfallContentDatabase shitDatabase = DM.ContentDatabase.Instance().LandfallContentDatabase;
		public static Dictionary<string, UnitBlueprint> units = new Dictionary<string, UnitBlueprint>();
		public static Dictionary<string, GameObject> explosions = new Dictionary<string, GameObject>();

		/// <summary>
		/// Holds Texture2D and AudioClip values, and reads cast them back, so a resource name
		/// should only ever go through one kind of loader. The sprite loader stores the texture,
		/// not the sprite.
		/// </summary>
		public static Dictionary<string, object> assetChace = new Dictionary<string, object>();
		public static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		public static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

		public static Texture2D LoadTextureAsset(string ClassPath) {
			if(assetChace.TryGetValue(ClassPath, out object result)) {
				return (Texture2D)result;
			}
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			using (System.IO.Stream file = thisExe.GetManifestResourceStream(ClassPath)) {
				// A missing resource name yields a null stream. The method logs and returns null
				// without caching, so a later call will try again.
				if(file == null) {
					DrHaxSystem.Log(LogLevel.Error, "Failed to load Texture2D: " + ClassPath);
					return null;
				}
				byte[] imageData = new byte[file.Length];
				file.Read(imageData, 0, imageData.Length);

				// The 2×2 size is only a starting point, because LoadImage resizes the texture to
				// the decoded image.
				Texture2D outputT2D = new Texture2D(2, 2);
				outputT2D.LoadImage(imageData);
				if (!assetChace.ContainsKey(ClassPath)) assetChace.Add(ClassPath, outputT2D);

				return outputT2D;
			}
		}

		public static UnityEngine.Material unlitShader = null;

		/// <summary>
		/// When no pivot is given, the pivot is the centre. Even on a cache hit, every call builds
		/// a new Sprite that covers the whole texture.
		/// </summary>
		public static Sprite LoadTextureAssetAsSprite(string ClassPath, Vector2? pivot = null, float PPU = 100.0f) {
			if (pivot == null) pivot = new Vector2(0.5f, 0.5f);
			if (assetChace.TryGetValue(ClassPath, out object result)) {
				Texture2D outputT2D = (Texture2D)result;

				return Sprite.Create(outputT2D, new Rect(0.0f, 0.0f, outputT2D.width, outputT2D.height), (Vector2)pivot, PPU);
			}
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			using (System.IO.Stream file = thisExe.GetManifestResourceStream(ClassPath)) {
				if (file == null) {
					DrHaxSystem.Log(LogLevel.Error, "Failed to load Image: " + ClassPath);
					return null;
				}
				byte[] imageData = new byte[file.Length];
				file.Read(imageData, 0, imageData.Length);

				Texture2D outputT2D = new Texture2D(2, 2);
				outputT2D.LoadImage(imageData);
				if (!assetChace.ContainsKey(ClassPath)) assetChace.Add(ClassPath, outputT2D);

				return Sprite.Create(outputT2D, new Rect(0.0f, 0.0f, outputT2D.width, outputT2D.height), (Vector2)pivot, PPU);
			}
		}

		public static AudioClip LoadSoundAsset(string ClassPath) {
			if (assetChace.TryGetValue(ClassPath, out object result)) {
				return (AudioClip)result;
			}
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			using (System.IO.Stream file = thisExe.GetManifestResourceStream(ClassPath)) {
				if (file == null) {
					DrHaxSystem.Log(LogLevel.Error, "Failed to load Wav Sound: " + ClassPath);
					return null;
				}
				byte[] soundData = new byte[file.Length];
				file.Read(soundData, 0, soundData.Length);

				AudioClip outputAudio = AudioClipFromWAVBytes(soundData);
				if (!assetChace.ContainsKey(ClassPath)) assetChace.Add(ClassPath, outputAudio);

				return outputAudio;
			}
		}

		public static bool already = false;
		public static void Init() {
			if (already) {
				return;
			}

			already = true;

			// Dictionary.Add throws on a repeated blueprint name. Because already is set before
			// this point, a failure here would not be retried by a later Init.
			foreach (UnitBlueprint unit in shitDatabase.GetUnitBlueprints().ToArray()) {
				units.Add(unit.Name, unit);
				try {
					// Reads the private objectToSpawn field of the left weapon's RangeWeapon
					// through reflection and keys it as name + "_L". A missing weapon or
					// component, or a duplicate key, throws and is swallowed. Names containing any
					// of the four listed substrings are skipped.
					if (!(unit.Name.Contains("CROW") || unit.Name.Contains("SNAKE") || unit.Name.Contains("CLAM") || unit.Name.Contains("PRESENT")))
						DrHaxSystem.projectiles.Add(unit.Name + "_L", (GameObject)typeof(RangeWeapon).GetField("objectToSpawn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(unit.LeftWeapon.GetComponent<RangeWeapon>()));
				} catch { }
				try {
					if (!(unit.Name.Contains("CROW") || unit.Name.Contains("SNAKE") || unit.Name.Contains("CLAM") || unit.Name.Contains("PRESENT")))
						DrHaxSystem.projectiles.Add(unit.Name + "_R", (GameObject)typeof(RangeWeapon).GetField("objectToSpawn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(unit.RightWeapon.GetComponent<RangeWeapon>()));
				} catch { }
			}

			foreach (Explosion boom in Resources.FindObjectsOfTypeAll<Explosion>()) {
				try {
					// The running count is used as a prefix so that repeated object names still
					// get distinct keys. For example, the third object named "Boom" becomes
					// "2Boom".
					explosions.Add(explosions.Count.ToString() + boom.gameObject.name, boom.gameObject);
				} catch { }
			}

			sprites.Add("Shockwave", LoadTextureAssetAsSprite("BrireRen.Assets.shockwave.png", Vector2.one / 2));
			sprites.Add("0", LoadTextureAssetAsSprite("BrireRen.Assets.a0.png", Vector2.one / 2));
			sprites.Add("1", LoadTextureAssetAsSprite("BrireRen.Assets.a1.png", Vector2.one / 2));

			sounds.Add("v_introduce", LoadSoundAsset("BrireRen.Assets.Enter.wav"));
			sounds.Add("v_calm0", LoadSoundAsset("BrireRen.Assets.say1.wav"));
			sounds.Add("v_calm1", LoadSoundAsset("BrireRen.Assets.say2.wav"));
			sounds.Add("v_calm2", LoadSoundAsset("BrireRen.Assets.say3.wav"));
			sounds.Add("v_calm3", LoadSoundAsset("BrireRen.Assets.say4.wav"));
			sounds.Add("v_kill0", LoadSoundAsset("BrireRen.Assets.say5.wav"));
			sounds.Add("v_kill1", LoadSoundAsset("BrireRen.Assets.say6.wav"));
			sounds.Add("v_laugh", LoadSoundAsset("BrireRen.Assets.Taunt.wav"));
			sounds.Add("v_win", LoadSoundAsset("BrireRen.Assets.AfterEnd.wav"));
			sounds.Add("v_give_up", LoadSoundAsset("BrireRen.Assets.Give_Up.wav"));
			sounds.Add("v_enrage", LoadSoundAsset("BrireRen.Assets.RAGE.wav"));
			sounds.Add("theme1", LoadSoundAsset("BrireRen.Assets.The_Inevitable.wav"));
			sounds.Add("theme2", LoadSoundAsset("BrireRen.Assets.In_The_Finale.wav"));
		}

		public static AudioClip AudioClipFromWAVBytes(byte[] wavFile, string clipName = "loadedClip(copy)") {
			// Channels and sample rate are read at bytes 22 and 24, the fmt positions of the
			// canonical RIFF header. This assumes the fmt chunk directly follows "WAVE".
			int channels = BitConverter.ToInt16(wavFile, 22);
			int frequency = BitConverter.ToInt32(wavFile, 24);

			int offset = FindAudioDataChunkOffset(wavFile);

			// convert to a float[]
			// The data chunk's size field bounds the samples, so chunks after it are not read.
			int count = (int)Math.Min(BitConverter.ToUInt32(wavFile, offset - 4), (uint)(wavFile.Length - offset)) / 2; // 2 bytes per sample (16 bit sound)
			// For example, if the size field says 1000 bytes but only 800 remain, count is 400
			// samples.
			float[] audioData = new float[count];

			int index = 0;
			// Dividing by 32768 maps 16-bit values from −32768..32767 to −1..about 0.99997.
			for (int i = offset; index < count; i += 2)
				audioData[index++] = BitConverter.ToInt16(wavFile, i) / 32768f; // convert to float

			// create AudioClip
			var clip = AudioClip.Create(clipName, count / channels, channels, frequency, false);

			// set the data and return
			clip.SetData(audioData, 0);
			return clip;
		}

		public static int FindAudioDataChunkOffset(byte[] wavFile) {
			// The first byte run spelling "data" is taken as the chunk. The +8 skips its ID and
			// size fields, which is why the caller reads the size at offset − 4.
			for (int i = 0; i < wavFile.Length - 4; i++) {
				if (wavFile[i] == 'd' && wavFile[i + 1] == 'a' && wavFile[i + 2] == 't' && wavFile[i + 3] == 'a') {
					// Found the data chunk, return the offset after size field
					return i + 8;
				}
			}
			throw new Exception("WAV data chunk not found.");
		}
	}
}
