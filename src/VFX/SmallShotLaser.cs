/*
 * Draws a short-lived beam as a capsule. NewLaser builds the capsule between two points, removes
 * its collider, tints it and attaches this component. Update then thins the beam linearly over its
 * lifetime and destroys it.
 */
using Landfall.TABS;
using Landfall.TABS.GameMode;
using UnityEngine;

namespace BrireRen.VFX {
	public class SmallShotLaser : MonoBehaviour {
		public float scale = 1.0f;
		public float life = 1.0f;
		public float lifeLeft = 1.0f;

		public static SmallShotLaser NewLaser(Vector3 position, Vector3 target, Quaternion rotation, float scale = 1.0f, Color? color = null, float lifetime = 0.3f) {
			GameObject asset = GameObject.CreatePrimitive(PrimitiveType.Capsule);
			// Unity's capsule is 2 units tall, so a y scale of half the distance spans the full
			// distance. At a distance of 10, the centre sits 5 along local up with y scale 5.
			float length = Vector3.Distance(position, target) / 2;
			asset.name = "SmallShotLaser(Clone)";
			asset.transform.rotation = rotation;
			asset.transform.position = position + asset.transform.up * length;
			GameObject.Destroy(asset.GetComponent<Collider>());
			// Reading .material makes a per-object copy, which Update destroys along with the
			// object.
			asset.GetComponent<MeshRenderer>().material.color = color == null ? Color.white : (Color)color;
			SmallShotLaser laserScript = asset.AddComponent<SmallShotLaser>();
			laserScript.scale = scale;
			laserScript.life = lifetime;
			laserScript.lifeLeft = laserScript.life;
			asset.transform.localScale = new Vector3(scale, length, scale);
			return laserScript;
		}
		private void Update() {
			lifeLeft -= Time.deltaTime;
			if (lifeLeft < 0) {
				Destroy(GetComponent<MeshRenderer>().material);
				Destroy(gameObject);
			}
			else {
				// Only thickness shrinks. With scale 1, life 0.3 and lifeLeft 0.15, the width is
				// 0.5 and the length stays unchanged.
				transform.localScale = new Vector3(scale * (lifeLeft / life), transform.localScale.y, scale * (lifeLeft / life));
			}
		}
	}
}
