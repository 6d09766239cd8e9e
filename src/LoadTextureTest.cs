/*
 * Builds a copy of the target renderer's material, puts a diffuse image from the custom folder on
 * it as the main texture, adds normal and height images under the given shader property names when
 * those files exist, and assigns the copy back to the renderer at Start.
 */
using UnityEngine;
using System.IO;
using FendaTo.Common;

public class LoadTextureTest : MonoBehaviour
{
    public Renderer target;
    public string texturePath = string.Empty;
    public string normalPath = string.Empty;
    public string heightPath = string.Empty;
    public string normalPropName = "_BumpMap";
    public string heightPropName = "_ParallaxMap";

    void Start()
    {
        // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D diff = new Texture2D(2, 2);
        diff.LoadImage(File.ReadAllBytes(FileManager.CustomPath + texturePath));

        Material targetMaterial = new Material(target.material);
        targetMaterial.mainTexture = diff;

        if (File.Exists(FileManager.CustomPath + normalPath))
        {
            Texture2D normal = new Texture2D(2, 2);
            normal.LoadImage(File.ReadAllBytes(FileManager.CustomPath + normalPath));
            targetMaterial.SetTexture(normalPropName, normal);
        }

        if (File.Exists(FileManager.CustomPath + heightPath))
        {
            Texture2D height = new Texture2D(2, 2);
            height.LoadImage(File.ReadAllBytes(FileManager.CustomPath + heightPath));
            targetMaterial.SetTexture(heightPropName, height);
        }

        target.material = targetMaterial;
    }
}
