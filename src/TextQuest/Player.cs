using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The hero: an actor tagged "Player" that holds the movement, mouse look and interaction
	/// components, knows what it wears and carries for light, and opens the game over on death.
	/// </summary>
	[AddComponentMenu("Text Quest/Player/Player")]
	public class Player : Actor
	{
		private const string DEATH_TEXT = "You have died.";
		private const string DARK_DEATH_TEXT = "You were eaten by a grue.";
		private const string DARK_WARNING_TEXT = "It is dark. You are likely to be eaten by a grue.";

		public FPSController movement;
		/// <summary>
		/// Turns the body; its RotationY holds the yaw.
		/// </summary>
		public FPSMouseLook mouseX;
		/// <summary>
		/// Tilts the camera; its RotationY holds the pitch.
		/// </summary>
		public FPSMouseLook mouseY;
		public Interaction interaction;
		public Transform equipPoint;
		/// <summary>
		/// How far in front of the hero dropped items land.
		/// </summary>
		public float dropDistance = 1f;

		private bool inDark;

		/// <summary>
		/// Where held items are attached; the hero itself when no point is set.
		/// </summary>
		public Transform EquipPoint
		{
			get { return equipPoint ? equipPoint : transform; }
		}

		/// <summary>
		/// Set by the light and dark zones and by the spawn point the hero arrives at.
		/// </summary>
		public bool InDark
		{
			get { return inDark; }
			set { inDark = value; }
		}

		/// <summary>
		/// True when the held item, the clothing or the accessory is lit.
		/// </summary>
		public bool HasLightSource
		{
			get
			{
				Inventory inventory = Global.Get<Inventory>();
				if (inventory == null)
				{
					return false;
				}
				return IsLit(inventory.Equipment) || IsLit(inventory.Clothing) || IsLit(inventory.Accessory);
			}
		}

		/// <summary>
		/// The worn clothing decides the appearance; Normal when nothing is worn.
		/// </summary>
		public AppearanceIds Appearance
		{
			get
			{
				Inventory inventory = Global.Get<Inventory>();
				return inventory != null && inventory.Clothing != null ? inventory.Clothing.clothingId : AppearanceIds.Normal;
			}
		}

		private static bool IsLit(Item item)
		{
			return item != null && item.IsLit;
		}

		/// <summary>
		/// A point on the ground dropDistance in front of the hero.
		/// </summary>
		public Vector3 GetItemDropPoint()
		{
			Vector3 forward = transform.forward;
			forward.y = 0f;
			return transform.position + forward.normalized * dropDistance;
		}

		/// <summary>
		/// Shows the darkness icon while in the dark, with the warning when no light is carried;
		/// hides the icon otherwise. Called after every change of equipment and on arrival.
		/// </summary>
		public void CheckDark()
		{
			HUDView hud = UI.Get<HUDView>();
			if (hud == null)
			{
				return;
			}

			if (InDark)
			{
				hud.ShowDarknessIcon();
				if (!HasLightSource)
				{
					hud.SetInfoText(DARK_WARNING_TEXT, false, 5f, 0.5f, 1f);
				}
			}
			else
			{
				hud.HideDarknessIcon();
			}
		}

		/// <summary>
		/// Brings the hero (back) to life on arrival in a level, at rest; reset also hands every
		/// module to the hero again.
		/// </summary>
		public void Spawn(bool reset)
		{
			movement.movement.Velocity = Vector3.zero;
			ActivateModules(reset);
		}

		/// <summary>
		/// Opens the game over. A death in the dark without light is the grue's doing.
		/// </summary>
		public override void Die()
		{
			if (CurrentState == ActorState.Dead)
			{
				return;
			}

			base.Die();
			UI.Get<GameOverView>().OpenWithText(InDark && !HasLightSource ? DARK_DEATH_TEXT : DEATH_TEXT);
		}

		/// <summary>
		/// Finds the parts not set in the inspector: the controller and interaction on the hero or
		/// its children, and the mouse looks by their axes.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			gameObject.tag = "Player";
			type = ActorType.Player;

			if (!movement)
				movement = GetComponentInChildren<FPSController>();
			if (!interaction)
				interaction = GetComponentInChildren<Interaction>();
			foreach (FPSMouseLook look in GetComponentsInChildren<FPSMouseLook>())
			{
				if (!mouseX && look.axes == FPSMouseLook.RotationAxes.MouseX)
					mouseX = look;
				else if (!mouseY && look.axes == FPSMouseLook.RotationAxes.MouseY)
					mouseY = look;
			}
		}
	}
}
