using UnityEngine;

/// <summary>
/// Simple script that you can attach to a particle system and it will lit it on fire,
/// create the illusion of fire spreading.
/// </summary>
public class FireEffect : MonoBehaviour {
	#region Variables

	private Light cachedLight;
	private ParticleSystem cachedParticleSystem;
	private Collider cachedCollider;
	public float fireDamage = 1;

	#endregion

	#region Methods

	/// <summary>
	/// Unity's bool conversion treats destroyed objects as missing, so a destroyed light is looked
	/// up again.
	/// </summary>
	private Light CachedLight {
		get {
			// If the cached object is valid, return it.
			if (cachedLight) {
				return cachedLight;
			} else {
				// If not, something destroyed it? Strange but anyway, re-cache it.
				return cachedLight = GetComponent<Light>();
			}
		}
	}
	private ParticleSystem CachedParticleSystem {
		get {
			// If the cached object is valid, return it.
			if (cachedParticleSystem) {
				return cachedParticleSystem;
			} else {
				// If not, something destroyed it? Strange but anyway, re-cache it.
				return cachedParticleSystem = GetComponent<ParticleSystem> ();
			}
		}
	}

	private Collider CachedCollider {
		get {
			if (cachedCollider) {
				return cachedCollider;
			} else {
				return cachedCollider = GetComponent<Collider>();
			}
		}
	}

	// Called by other scripts.
	public void Ignight () {
		// Ignight the particle system.
		CachedParticleSystem.Play (true);
		// Objects without a light component still ignite.
		if (CachedLight) {
			CachedLight.enabled = true;
		}
		CachedCollider.enabled = true;
	}

	/// <summary>
	/// Stop and Clear both include children, so existing particles vanish at once instead of fading
	/// out.
	/// </summary>
	public void Extinguish () {
		// Extinguish it.
		CachedParticleSystem.Stop (true);
		CachedParticleSystem.Clear (true);
		if (CachedLight) {
			CachedLight.enabled = false;
		}
		CachedCollider.enabled = false;
	}



	#endregion
}
