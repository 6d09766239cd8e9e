// Plain stand-in for the SECTR audio asset (SECTR_AudioSystem, SECTR_AudioSource and its region and
// spline sources): each source drives the engine AudioSource on its own object (added if missing);
// no spatial region or spline mixing is rebuilt.
using UnityEngine;

public class SECTR_AudioSystem : MonoBehaviour
{
	/// <summary>True while a SECTR_AudioSystem component is alive (put one in the scene, e.g. on the camera).</summary>
	public static bool Initialized { get; private set; }

	void Awake() { Initialized = true; }

	void OnDestroy() { Initialized = false; }
}

public class SECTR_AudioSource : MonoBehaviour
{
	[SerializeField] protected float volume = 1f;
	private AudioSource source;

	protected AudioSource Source
	{
		get
		{
			if (!source) source = GetComponent<AudioSource>();
			if (!source) source = gameObject.AddComponent<AudioSource>();
			return source;
		}
	}

	public float Volume
	{
		get { return volume; }
		set { volume = Mathf.Clamp01(value); Source.volume = volume; }
	}

	public bool IsPlaying { get { return Source.isPlaying; } }

	public virtual void Play()
	{
		Source.volume = volume;
		Source.Play();
	}

	/// <summary>Stops the sound; without a fade-out in this stand-in, stopImmediately makes no difference.</summary>
	public virtual void Stop(bool stopImmediately)
	{
		Source.Stop();
	}
}

public class SECTR_RegionSource : SECTR_AudioSource { }

public class SECTR_SplineSource : SECTR_AudioSource { }
