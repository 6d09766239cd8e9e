/*
 * Rebuilds Substance procedural materials at the texture resolution chosen in the graphics
 * settings and reports progress while they process. Each material's last build size is cached, so
 * a call rebuilds only materials that are new or whose size setting changed. A coroutine then
 * drops materials from the building list as they stop processing, which drives BuildProgress and
 * MaterialsGenerated for the scene loader.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Build and plug-in Substance material objects.
	/// </summary>
	public class SubstanceManager : MonoBehaviour
	{
		private const string KEY_OUTPUT_SIZE = "$outputsize";
		private const string KEY_NORMAL_FORMAT = "$normalFormat";

		private float buildProgress;
		private Dictionary<ProceduralMaterial, float> cachedMaterials = new Dictionary<ProceduralMaterial, float>();
		private List<ProceduralMaterial> buildingMaterials = new List<ProceduralMaterial>();
		private float textureSizeValue = 10;
		private bool useOpenGL = true;

		public Dictionary<ProceduralMaterial, float> CachedMaterials
		{
			get
			{
				return cachedMaterials;
			}
			private set
			{
				cachedMaterials = value;
			}
		}

		public List<ProceduralMaterial> BuildingMaterials
		{
			get
			{
				return buildingMaterials;
			}
			private set
			{
				buildingMaterials = value;
			}
		}

		public float TextureSizeValue
		{
			get
			{
				return textureSizeValue;
			}
			set
			{
				textureSizeValue = value;
			}
		}

		/// <summary>
		/// The one size value fills all four components of the $outputsize vector.
		/// </summary>
		public Vector4 TextureSize
		{
			get
			{
				return new Vector4(TextureSizeValue, TextureSizeValue, TextureSizeValue, TextureSizeValue);
			}
		}

		public float BuildProgress
		{
			get
			{
				return buildProgress;
			}
		}

		public bool MaterialsGenerated
		{
			get
			{
				// An empty building list counts as generated.
				foreach (ProceduralMaterial mat in buildingMaterials)
				{
					if (mat.isProcessing)
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Our Materials typed object for use with Substance.
		/// </summary>
		/// <param name="materials">List of materials to build.</param>
		public void BuildMaterials(params Material[] materials)
		{
			ProceduralMaterial[] procMats = new ProceduralMaterial[materials.Length];

			for (int i = 0; i < materials.Length; i++)
			{
				procMats[i] = materials[i] as ProceduralMaterial;
			}

			BuildMaterials(procMats);
		}

		/// <summary>
		/// Our procedural materials type object.
		/// </summary>
		/// <param name="materials">List of materials to build.</param>
		public void BuildMaterials(params ProceduralMaterial[] materials)
		{
			// Only this call's materials are tracked, so progress is counted again from zero.
			BuildingMaterials.Clear();

			float displaySize = GameSettings.GetFloat(SettingsUtility.SettingsId.GraphicsTexRes, 9, SettingsUtility.SettingsType.Display);
			if (TextureSizeValue != displaySize)
			{
				TextureSizeValue = displaySize;
			}

			foreach (ProceduralMaterial mat in materials)
			{
				// A material built at 9 is skipped while the setting stays 9 and is rebuilt once
				// it changes to 10; skipped materials are not added to the building list.
				if (!CachedMaterials.ContainsKey(mat) || CachedMaterials[mat] != TextureSizeValue)
				{
					CachedMaterials[mat] = TextureSizeValue;
					BuildingMaterials.Add(mat);

					mat.SetProceduralVector(KEY_OUTPUT_SIZE, TextureSize);

					if (mat.HasProceduralProperty(KEY_NORMAL_FORMAT))
					{
						// useOpenGL is chosen in Start from the graphics API.
						mat.SetProceduralBoolean(KEY_NORMAL_FORMAT, useOpenGL);
					}
					mat.RebuildTextures();
				}
			}

			StartCoroutine(BuildMaterialsCoroutine());
		}

		private IEnumerator BuildMaterialsCoroutine()
		{
			buildProgress = 0;

			int startCount = buildingMaterials.Count;
			int completedCount = 0;
			// Each finished material adds an equal share, e.g. 0.25 for four; with none queued the
			// loop never runs and progress goes straight to 1.
			float interval = 1f / buildingMaterials.Count;

			while (buildingMaterials.FirstOrDefault(m => m.isProcessing))
			{
				// Walks backwards so RemoveAt does not skip the next entry.
				for (int i = buildingMaterials.Count - 1; i >= 0; i--)
				{
					if (buildingMaterials[i].isProcessing == false)
					{
						completedCount++;
						Debug.Log(string.Format("FINISH BUILDING [{0}] MATERIAL ({1} / {2} complete)", buildingMaterials[i].name, completedCount, startCount));
						buildProgress += interval;
						buildingMaterials.RemoveAt(i);
					}
				}

				yield return null;
			}

			// Materials that finished after the last check are dropped here, and progress is set
			// to exactly 1 rather than left at a float sum.
			buildingMaterials.Clear();
			buildProgress = 1;
		}

		private void Start()
		{
			// Direct3D 9, 11 and 12 turn the $normalFormat flag off; every other graphics API
			// turns it on.
			switch (SystemInfo.graphicsDeviceType)
			{
				case GraphicsDeviceType.Direct3D11:
				case GraphicsDeviceType.Direct3D9:
				case GraphicsDeviceType.Direct3D12:
					useOpenGL = false;
					break;
				default:
					useOpenGL = true;
					break;
			}
		}
	}
}
