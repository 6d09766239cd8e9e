/*
 * Tracks hit points that start at the inspector value health, which is also the cap for healing.
 * When damage drops them to zero or below, the game-over view opens with the message, health
 * refills, and DeathEvent is raised with true. Awake subscribes to the hero movement's landing
 * event, so each landing is routed into damage.
 */
using FendaTo.Common;
using FendaTo.Common.DependencyInjection;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class Health : MonoBehaviour
    {
        public float health = 3;
        float maxHealth;
        float currentHealth;

        /// <summary>
        /// The empty default handler lets DeathEvent be raised when nothing has subscribed.
        /// </summary>
        public event System.Action<bool> DeathEvent = (bool a) => {};

        public void Damage(float amount, string deathMessage = "You have died.")
        {
            currentHealth -= amount;
            if(currentHealth <= 0)
            {
                Die(deathMessage);
                DeathEvent(true);
            }
        }

        public void Heal(float amount)
        {
            if(currentHealth < maxHealth)
            {
                currentHealth += amount;
                // Example: with a maximum of 3, healing 1 at 2.5 gives 3, not 3.5.
                if(currentHealth > maxHealth)
                    currentHealth = maxHealth;
            }
        }

        void Die(string dialogue)
        {
            UI.Get<GameOverView>().OpenWithText(dialogue, null);
            // Health is already full again by the time DeathEvent fires.
            currentHealth = maxHealth;
        }


        void FallDamage(float amount, string message = "The ground might not like you, but you were dying to meet it.")
        {
            Damage(amount, message);
        }

        void Awake()
        {
            Global.Hero.movement.LandOnGround += FallDamage;
            maxHealth = health;
            currentHealth = health;
        }
    }
}
