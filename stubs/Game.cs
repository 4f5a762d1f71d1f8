// Stand-in for the battle game's own types that the mod uses: units and what a unit is built of,
// the content database, the map, sounds, screen shake and projectiles. Not the game; just enough
// for the mod's code to run. Sounds are not played and the screen does not shake, as nothing here
// has a speaker or a camera.
using System.Collections.Generic;
using Landfall.TABS;
using UnityEngine;

namespace Landfall.TABS {
	public enum Team { Red, Blue }

	public class Unit : MonoBehaviour {
		public DataHandler data;
		public UnitBlueprint unitBlueprint;
		public Team Team;

		public void DestroyUnit() {
			Destroy(gameObject);
		}
	}

	public class DataHandler : MonoBehaviour {
		public Transform head;
		public Transform torso;
		public Rigidbody mainRig;
		public HealthHandler healthHandler;
		public float health = 100f;
		public float maxHealth = 100f;
		public bool Dead;
		public bool canFall = true;
	}

	public class HealthHandler : MonoBehaviour {
		bool invulnerable;

		public void SetInvulnerable(bool value) {
			invulnerable = value;
		}

		public void TakeDamage(float damage, Vector3 direction, Unit damager, DamageType damageType) {
			DataHandler data = GetComponent<DataHandler>();
			if (invulnerable || data.Dead) return;
			data.health -= damage;
			if (data.health <= 0f) Die(damager);
		}

		public void Die(Unit damager) {
			DataHandler data = GetComponent<DataHandler>();
			data.health = 0f;
			data.Dead = true;
		}
	}

	public class Weapon : MonoBehaviour {
		public float maxRange = 10f;
		public float internalCooldown = 1f;
		public float levelMultiplier = 1f;
	}

	public class RangeWeapon : Weapon {
		// Set in the game's content, as the engine sets a serialized field.
#pragma warning disable CS0169
		private GameObject objectToSpawn;
#pragma warning restore CS0169
	}

	public class WeaponHandler : MonoBehaviour {
		public Weapon leftWeapon;
		public Weapon rightWeapon;
	}

	public class Level : MonoBehaviour {
		public float levelMultiplier = 1f;
	}

	public class Balance : MonoBehaviour {
		public float forceMultiplier = 1f;
		public float allowedTorsoAngle = 45f;
		public float allowedLegAngle = 45f;
		public float allowedFootDistance = 1f;
	}

	public class MovementHandler : MonoBehaviour {
		public bool removeUpwardsHelp = true;
		public float multiplier = 1f;
	}

	public class Explosion : MonoBehaviour {
		public float force = 1f;
	}

	public class ScreenShake : MonoBehaviour {
		public static ScreenShake Instance;

		private void Awake() {
			Instance = this;
		}

		public void AddForce(Vector3 force, Vector3 point) { }
	}

	public class UnitBlueprint {
		public string Name;
		public GameObject LeftWeapon;
		public GameObject RightWeapon;

		// Builds a unit on one object: its data, rig, health, weapons in hand, balance, movement and a body to see.
		public GameObject[] Spawn(Vector3 position, Quaternion rotation, Team team) {
			GameObject body = new GameObject(Name);
			body.transform.position = position;
			body.transform.rotation = rotation;
			Unit unit = body.AddComponent<Unit>();
			unit.unitBlueprint = this;
			unit.Team = team;
			unit.data = body.AddComponent<DataHandler>();
			unit.data.head = body.transform;
			unit.data.torso = body.transform;
			unit.data.mainRig = body.AddComponent<Rigidbody>();
			// The ground holds a unit back, so it does not fly on for ever once pushed.
			unit.data.mainRig.drag = 10f;
			unit.data.healthHandler = body.AddComponent<HealthHandler>();
			WeaponHandler weapons = body.AddComponent<WeaponHandler>();
			weapons.leftWeapon = Hold(LeftWeapon, body.transform);
			weapons.rightWeapon = Hold(RightWeapon, body.transform);
			body.AddComponent<Balance>();
			body.AddComponent<MovementHandler>();
			body.AddComponent<MeshRenderer>();
			return new GameObject[] { body };
		}

		static Weapon Hold(GameObject weapon, Transform hand) {
			if (weapon == null) return null;
			GameObject held = Object.Instantiate(weapon, hand.position, hand.rotation);
			held.transform.parent = hand;
			return held.GetComponent<Weapon>();
		}
	}

	public static class GameObjectExtensions {
		public static T FetchComponent<T>(this GameObject gameObject) where T : Component, new() {
			return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
		}
	}
}

namespace Landfall.TABS.GameMode {
	public class MapSettings : MonoBehaviour {
		public static MapSettings Instance;
		public Vector3 m_mapCenter;

		private void Awake() {
			Instance = this;
		}
	}
}

namespace DM {
	public class LandfallContentDatabase {
		readonly List<UnitBlueprint> unitBlueprints = new List<UnitBlueprint>();

		public List<UnitBlueprint> GetUnitBlueprints() {
			return unitBlueprints;
		}
	}

	public class ContentDatabase {
		static readonly ContentDatabase instance = new ContentDatabase();

		public LandfallContentDatabase LandfallContentDatabase { get; } = new LandfallContentDatabase();

		public static ContentDatabase Instance() {
			return instance;
		}
	}
}

public enum DamageType { Energy, Explosive, Laser }

public class SoundEffectVariations {
	public enum MaterialType { }
}

public class SoundPlayer {
	public void PlaySoundEffect(string soundRef, float volume, Vector3 position, SoundEffectVariations.MaterialType material, Transform follow, float pitch) { }
}

public static class ServiceLocator {
	public static T GetService<T>() where T : new() {
		return Service<T>.instance;
	}

	static class Service<T> where T : new() {
		public static readonly T instance = new T();
	}
}

public class HitData { }

public abstract class ProjectileSurfaceEffect : MonoBehaviour {
	public abstract bool DoEffect(HitData hit, GameObject projectile);
}

public class MoveTransform : MonoBehaviour {
	public Vector3 velocity;

	private void Update() {
		transform.position += velocity * Time.deltaTime;
	}
}

public class ProjectileHit : MonoBehaviour {
	// Projectiles here carry no team, so there is none to reset.
	public void ResetTeam() { }
}

public class RemoveAfterSeconds : MonoBehaviour {
	public bool shrink = true;
	public float seconds = 1f;
	private float counter;

	private void Start() {
		counter = seconds;
	}

	private void Update() {
		counter -= Time.deltaTime;
		if (counter <= 0f) Destroy(gameObject);
	}
}
