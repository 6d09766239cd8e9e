/*
 * Relays an idle flourish call to its subscribers; the empty default handler lets it fire with
 * none attached.
 */
using UnityEngine;

namespace FendaTo.Common
{
    public class CombatItemEventHandler : MonoBehaviour
    {
        public delegate void CombatItemEvent();

        public event CombatItemEvent IdleFlourish = () => { };

        public void OnIdleFlourish()
        {
            IdleFlourish();
        }
    }
}
