using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	// A class for holding data related to the splash images.
	[Serializable]
	public class SplashInfo
	{
		public Sprite splashImage;
		public float sizeMultiplyer = 1f;
	}
	/// <summary>
	/// A view that is displayed at the start of the game. This is mostly for displaying company and/or game studio
	/// logos.
	/// </summary>
	public class SplashView : GameView
	{
		//The indicator for which splash image to display.
		private int index; 
		//How long it takes for the opacity to change
		[SerializeField]
		public float fadeDuration = 1; 
		//How long it takes for the splash image to display before fading out.
		[SerializeField]
		public float holdDuration = 2; 
		//How long to wait between images being displayed. 
		[SerializeField]
		public float delay = 0.5f; 
		//Image reference. It's what the splash image display.
		public Image imageHolder; 
		//An array of all splash images to display.
		[SerializeField]
		public SplashInfo[] splashImages = new SplashInfo[0]; 

		public override void Open(bool closeOthers = true)
		{
			base.Open(closeOthers);

			//Hide the mouse cursor during the splash screens, since the page doesn't respond to clicking.
			UI.HideCursor();

			// Restarts from the first image every time the view opens.
			index = 0;

			//Try to close the HUDView.
			StartCoroutine(FadeCoroutine());
			// Destroys any hero left over from a previous session and hides its HUD.
			if (Global.HeroReference)
			{
				Destroy(Global.HeroReference.gameObject);
				UI.Close<HUDView>();
			}
		}

		public override void Close()
		{
			// Stops the fade coroutine so a close partway through does not go on to open
			// TitleView.
			StopAllCoroutines();
			base.Close();
		}

		//A custom coroutine function for controlling how long each image is displayed, as well as moving to the next splash 
		//image.
		private IEnumerator FadeCoroutine()
		{
			// With an empty array this loop is skipped and TitleView opens straight away.
			while (index < splashImages.Length)
			{
				float time = 0;
				imageHolder.canvasRenderer.SetAlpha(0);
				imageHolder.sprite = splashImages[index].splashImage;
				imageHolder.SetNativeSize();
				// SetNativeSize must come first, since the multiplier scales the native size.
				imageHolder.rectTransform.sizeDelta *= splashImages[index].sizeMultiplyer;

				// Alpha goes from 0 towards 1 over fadeDuration; a key press skips the rest of
				// this phase only, and the next phase starts at full alpha.
				while (time < fadeDuration)
				{
					imageHolder.canvasRenderer.SetAlpha(time / fadeDuration);
					if (Input.anyKeyDown)
					{
						break;
					}
					time += Time.deltaTime;
					yield return null;
				}

				time = 0;
				imageHolder.canvasRenderer.SetAlpha(1);
				while (time < holdDuration)
				{
					if (Input.anyKeyDown)
					{
						break;
					}
					time += Time.deltaTime;
					yield return null;
				}

				// Fades out from 1 to 0, e.g. with fadeDuration 1 and time 0.25 the alpha is 0.25.
				time = fadeDuration;
				while (time > 0)
				{
					imageHolder.canvasRenderer.SetAlpha(time / fadeDuration);
					if (Input.anyKeyDown)
					{
						break;
					}
					time -= Time.deltaTime;
					yield return null;
				}

				time = 0;
				imageHolder.canvasRenderer.SetAlpha(0);
				// The gap between images cannot be skipped with a key press.
				while (time < delay)
				{
					time += Time.deltaTime;
					yield return null;
				}

				index++;
			}
			UI.Open<TitleView>();
			Close();
		}
	}
}
