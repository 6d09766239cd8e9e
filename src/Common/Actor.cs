//Disable the "Missing XML comment for publicly visible type or member" warning.
#pragma warning disable 1591

using UnityEngine;

namespace FendaTo.Common
{
	/// <summary>
	/// Stored as a byte, so every value must stay within 0 to 255; gaps of ten leave room for new
	/// states.
	/// </summary>
	public enum ActorState : byte
	{
		Spawning = 10,
		Alive = 20,
		Dying = 30,
		Dead = 40,
	}

	/// <summary>
	/// Byte-backed; None is zero, so a default-initialised field reads as no type.
	/// </summary>
	public enum ActorType : byte
	{
		None = 0,
		Neutral = 10,
		Player = 20,
		Ally = 30,
		Enemy = 40,
	}

	/// <summary>
	/// Base of everything that owns ActorModules. On Awake it activates the modules found on its
	/// own object and on children that carry no Actor of their own, then counts as alive.
	/// </summary>
	public class Actor : MonoBehaviour
	{
		public ActorId id = ActorId.None;
		public ActorType type = ActorType.None;

		private ActorModule[] modules;

		public ActorState CurrentState { get; protected set; } = ActorState.Spawning;

		/// <summary>
		/// Gathered on first read; may be replaced, as ComplexObject shares its modules this way.
		/// </summary>
		public ActorModule[] Modules
		{
			get { return modules ?? (modules = FindModules()); }
			set { modules = value; }
		}

		protected virtual void Awake()
		{
			ActivateModules();
		}

		/// <summary>
		/// This actor is forced as owner, so with reset every module switches to it even when it
		/// shares a GameObject with another actor.
		/// </summary>
		public virtual void ActivateModules(bool reset = false)
		{
			foreach (ActorModule module in Modules)
			{
				if (module) module.Activate(reset, this);
			}
			CurrentState = ActorState.Alive;
		}

		/// <summary>
		/// Returns the first module of type T (subclasses included), or null.
		/// </summary>
		public T GetModule<T>() where T : ActorModule
		{
			foreach (ActorModule module in Modules)
			{
				T match = module as T;
				if (match) return match;
			}
			return null;
		}

		public virtual void Die()
		{
			CurrentState = ActorState.Dead;
		}

		public virtual void CollisionEnter(Actor other) { }

		public virtual void CollisionExit(Actor other) { }

		public virtual void CollisionStay(Actor other) { }

		private ActorModule[] FindModules()
		{
			var found = new System.Collections.Generic.List<ActorModule>();
			foreach (ActorModule module in GetComponentsInChildren<ActorModule>(true))
			{
				// A module below a nested actor belongs to that actor instead.
				bool own = true;
				for (Transform t = module.transform; t != transform; t = t.parent)
				{
					if (t.GetComponent<Actor>()) { own = false; break; }
				}
				if (own) found.Add(module);
			}
			return found.ToArray();
		}
	}
}
