using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// An on/off switch. Its verbs write the session flag, its animator follows the flag, and
    /// LoadSwitchAnimationState sets IsActive from it.
    /// </summary>
    public class SwitchObject : InteractiveObject
    {
        private bool isActive = false;

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
    }
}
