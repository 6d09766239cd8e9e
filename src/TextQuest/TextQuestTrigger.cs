/*
 * Event trigger that passes on at most one collider event per instance, of the kind chosen by
 * type. It deactivates itself at start if the session already holds a true flag under its data
 * id's name.
 */
using UnityEngine;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest
{
	public class TextQuestTrigger : FendaTo.Common.EventTrigger
	{
		public DataId dataId;

	    public enum TriggerType : byte
	    {
	        Enter = 10,
			Exit  = 20,
			Stay  = 30,
	    }
		public TriggerType type = TriggerType.Enter;

	    /// <summary>
	    /// Set by the first matching event; every later event of any kind is ignored.
	    /// </summary>
	    protected bool triggered = false;

	    protected override void OnTriggerEntered(Collider col)
	    {
			if (!triggered && type == TriggerType.Enter)
			{
		        triggered = true;
			    base.OnTriggerEntered(col);
			}
	    }

	    protected override void OnTriggerExited(Collider col)
	    {
			if (!triggered && type == TriggerType.Exit)
			{
				triggered = true;
			    base.OnTriggerExited(col);
			}
	    }

	    protected override void OnTriggerStayed(Collider col)
	    {
			if (!triggered && type == TriggerType.Stay)
			{
				triggered = true;
			    base.OnTriggerStayed(col);
			}
	    }

		void Start()
		{
			if (Session.GetBool(dataId.name, false))
			{
				gameObject.SetActive(false);
			}
		}
	} // class TextQuestTrigger
} // namespace FendaTo.TextQuest
