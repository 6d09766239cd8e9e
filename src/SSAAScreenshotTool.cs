/*
 * On each press of the key, saves a screenshot through SSAA.internal_SSAA, naming the file from
 * the save path, the product name and a timestamp to the second, and logs the file name.
 */
using UnityEngine;
using FendaTo.Common;

public class SSAAScreenshotTool : MonoBehaviour
{
	public KeyCode key = KeyCode.F12;
	public string savePath = string.Empty;

	void Update()
	{
		if (Input.GetKeyDown(key))
		{
			var fileName = string.Format("{0}{1}_screen_{2}.png", ScreenshotUtility.GetSavePath(savePath), Application.productName, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
			SSAA.internal_SSAA.SaveSuperSampledToPNG(fileName);

			Debug.Log(string.Format("Took screenshot to: {0}", fileName));
		}
	}
}
