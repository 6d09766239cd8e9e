using UnityEngine;

//Option Controls
/// <summary>
/// Each primary player setting option. OptionsView will create a new OptionModule for each OptionId that can be
/// adjusted by the player like a left, right and jump controls as well as a mouse sensitivity control.
/// </summary>
public enum OptionId : int
{
	#region -
	None = 0,

	Forward = 10,

	Left = 20,

	Backward = 30,

	Right = 40,

	Jump = 50,

	Crouch = 60,

	Sprint = 70,

	Pause = 80,
	Interact = 90,
	Input = 100,
	Inventory = 110,
	Help = 120,

	Toggle_Crouch = 200,

	Toggle_Sprint = 210,

	Invert_Mouse_X = 220,

	Invert_Mouse_Y = 230,

	Mouse_Sensitivty_X = 240,

	Mouse_Sensitivty_Y = 250,

	FOV = 260,

	Font = 300,

	Font_Rendering = 310,

	Music_Volume = 400,

	Sound_Effects_Volume = 410,

	Resolution = 500,

	Refresh = 510,

	FrameRate = 520,

	Fullscreen = 530,
	AntiAliasing = 540,
	Vsync = 550,

	#endregion
};

namespace FendaTo.TextQuest
{
	/// <summary>
	/// An enum of anti-aliasing parameters options
	/// </summary>
	public enum AntiAliasingType : byte
	{
		None = 0,
		MSAA = 10,
		FXAA = 20,
		SSAA = 30,
		TAA = 40
	}
}
