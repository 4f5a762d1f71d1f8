using BrireRen.StupidUtility;
using UnityEngine;

namespace BrireRen.VFX {
	/// <summary>
	/// Flat ring sprite that grows to its scale, or with reverse shrinks from it to nothing, fading
	/// as it goes, before it removes itself.
	/// </summary>
	public class Shockwave : MonoBehaviour {
		public float scale = 1.0f;
		public bool reverse = false;
		public float life = 1.0f;
		public float lifeLeft = 1.0f;

		public static Shockwave NewShockwave(Vector3 position, Quaternion rotation, float scale = 1.0f, Color? color = null, bool reverse = false, float speed = 1.0f) {
			GameObject asset = new GameObject("Shockwave(Clone)");
			asset.transform.position = position;
			// A sprite faces along its forward axis, so the ring faces along the rotation.
			asset.transform.rotation = rotation;
			SpriteRenderer ring = asset.AddComponent<SpriteRenderer>();
			ring.sprite = ShitLoader3000.sprites["Shockwave"];
			ring.color = color == null ? Color.white : (Color)color;
			Shockwave waveScript = asset.AddComponent<Shockwave>();
			waveScript.scale = scale;
			waveScript.reverse = reverse;
			// speed is how many times a second the wave runs its course.
			waveScript.life = 1.0f / speed;
			waveScript.lifeLeft = waveScript.life;
			asset.transform.localScale = reverse ? Vector3.one * scale : Vector3.zero;
			return waveScript;
		}
		private void Update() {
			lifeLeft -= Time.deltaTime;
			SpriteRenderer ring = GetComponent<SpriteRenderer>();
			if (lifeLeft < 0) {
				Destroy(ring.material);
				Destroy(gameObject);
			}
			else {
				// left runs from 1 to 0: the wave grows with 1 - left, or shrinks with left, and
				// its alpha follows left.
				float left = lifeLeft / life;
				transform.localScale = Vector3.one * (scale * (reverse ? left : 1 - left));
				Color col = ring.color;
				col.a = left;
				ring.color = col;
			}
		}
	}
}
