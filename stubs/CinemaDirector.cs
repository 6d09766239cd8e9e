// Plain stand-in for the CinemaDirector cutscene player (the part src/CinemaDirector does not hold):
// a Cutscene plays in frame time, triggers the CutsceneItems below it at their firetime, ends them
// after their duration, and raises CutsceneFinished when its Duration has passed or it is skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CinemaDirector
{
	public class CutsceneEventArgs : EventArgs { }

	public class ShotEventArgs : EventArgs { }

	/// <summary>State an item caches to restore later (see IRevertable); nothing here fills it.</summary>
	public class RevertInfo { }

	/// <summary>Names an item for the editor menus; genres are CutsceneItemGenre values.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class CutsceneItemAttribute : Attribute
	{
		public CutsceneItemAttribute(string category, string label, params object[] genres)
		{
			Category = category;
			Label = label;
			Genres = genres;
		}

		public string Category { get; }
		public string Label { get; }
		public object[] Genres { get; }
	}

	public abstract class CutsceneItem : MonoBehaviour
	{
		/// <summary>Seconds from the start of the cutscene.</summary>
		public float firetime;
		/// <summary>Seconds from Trigger to End.</summary>
		public float duration;

		internal virtual void TriggerItem() { }
		internal virtual void EndItem() { }
	}

	public abstract class CinemaGlobalAction : CutsceneItem
	{
		public abstract void Trigger();
		public abstract void End();

		internal override void TriggerItem() { Trigger(); }
		internal override void EndItem() { End(); }
	}

	public abstract class CinemaActorAction : CutsceneItem
	{
		/// <summary>The object acted on; when unset, the object this item sits under.</summary>
		public GameObject actor;

		public GameObject Actor { get { return actor ? actor : transform.parent ? transform.parent.gameObject : gameObject; } }

		public abstract void Trigger(GameObject actor);
		public abstract void End(GameObject actor);

		internal override void TriggerItem() { Trigger(Actor); }
		internal override void EndItem() { End(Actor); }
	}

	public class Cutscene : MonoBehaviour
	{
		[SerializeField] private float duration = 30f;
		private float runningTime;
		private bool playing;
		private List<CutsceneItem> pending = new List<CutsceneItem>();
		private readonly List<CutsceneItem> running = new List<CutsceneItem>();

		public event EventHandler<CutsceneEventArgs> CutsceneFinished;

		public float Duration { get { return duration; } set { duration = value; } }

		/// <summary>Starts from the beginning, firing the items at firetime 0 at once; ignored while playing.</summary>
		public void Play()
		{
			if (playing) return;
			playing = true;
			runningTime = 0f;
			pending = GetComponentsInChildren<CutsceneItem>().OrderBy(item => item.firetime).ToList();
			running.Clear();
			Advance(0f);
		}

		/// <summary>Jumps to the end: running items are ended, items not yet fired are left out, and
		/// CutsceneFinished is raised (also when the cutscene was not playing).</summary>
		public void Skip()
		{
			Finish();
		}

		void Update()
		{
			if (playing) Advance(Time.deltaTime);
		}

		private void Advance(float deltaTime)
		{
			runningTime += deltaTime;
			float now = Mathf.Min(runningTime, duration);
			foreach (var item in pending.ToArray())
			{
				if (!playing || item.firetime > now) break;
				pending.Remove(item);
				if (!item) continue;
				running.Add(item);
				item.TriggerItem();
			}
			foreach (var item in running.ToArray())
			{
				if (!playing) return;
				if (item && item.firetime + item.duration > now) continue;
				running.Remove(item);
				if (item) item.EndItem();
			}
			if (playing && runningTime >= duration) Finish();
		}

		private void Finish()
		{
			playing = false;
			var ending = running.ToArray();
			running.Clear();
			pending.Clear();
			foreach (var item in ending)
				if (item) item.EndItem();
			CutsceneFinished?.Invoke(this, new CutsceneEventArgs());
		}
	}
}
