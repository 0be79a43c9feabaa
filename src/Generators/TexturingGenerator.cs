/*
 * Builds per-texel terrain texture weights from one heatmap per enabled texture description, then
 * sets up the terrain material and splat prototypes to match. GenerateTexturing renders each
 * heatmap into a render texture held on the window's generate description. It reads the result
 * back through a paired Texture2D and keeps the red channel as that layer's weight. It then blends
 * and normalizes all layers per texel, writes the alphamaps and finishes by calling
 * ApplyMaterialValues. ApplyMaterialValues re-selects the material only when the type changed or
 * the static flag is set, then rebuilds splat prototypes and pushes per-layer and tessellation
 * values into any material template.
 */
namespace WorldCreatorEngine.Generators
{
    using UnityEditor;
    using UnityEngine;
    using UI;
    using Enumerations;
    using Editor;
    using Settings;
    using Utilities;
    using System;

	/// <summary>
	/// Generates the terrain texture with the given settings
	/// </summary>
	public sealed class TexturingGenerator
	{
		/// <summary>
		/// Compared with the current setting so the material switch below runs only when the type
		/// changes or patchMat forces it.
		/// </summary>
		private MaterialType lastMaterialType;
		/// <summary>
		/// Weight buffer indexed [x, y, layer], kept between calls and reallocated only when any
		/// alphamap dimension changes.
		/// </summary>
		private float[,,] Splats;
		private HeatmapGenerator heatmapGenerator = new HeatmapGenerator();
		private float[] colorAvg = new float[32];

		/// <summary>
		/// Static, so it is shared by every instance; true forces the next ApplyMaterialValues to
		/// redo the material switch even if the type is unchanged.
		/// </summary>
		private static bool patchMat = true;
		public static void ResetMaterial()
		{
			TexturingGenerator.patchMat = true;
		}

		/// <summary>
		/// Generates the texture.
		/// </summary>
		/// <param name="terrain">Terrain.</param>
		/// <param name="texturing">The users settings for texturing</param>
		public void GenerateTexturing(Terrain terrain, UIGeneral general, UITexturing texturing)
		{
			EditorUtility.DisplayProgressBar(WorldCreator.Lookup.ProcessTexturingStart, WorldCreator.Lookup.ProcessTexturingProgress, 0f);

			TerrainData terrainData = terrain.terrainData;

			// Both heatmap textures are square at ControlmapResolution; they are destroyed and
			// recreated together whenever the render texture is missing or its width no longer
			// matches.
			if (WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture == null || WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
			{
				UnityEngine.Object.DestroyImmediate(WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture);
				UnityEngine.Object.DestroyImmediate(WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture);
				WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);
				WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAFloat, false, true);
			}

			WorldCreator.Window.UIGenerate.Description.TempTextureIndex = -1;

			if (Splats == null || (Splats.GetLength(0) != terrainData.alphamapWidth || Splats.GetLength(1) != terrainData.alphamapHeight || Splats.GetLength(2) != terrainData.alphamapLayers))
			{
				Splats = new float[terrainData.alphamapWidth, terrainData.alphamapHeight, terrainData.alphamapLayers];
			}
			// The buffer is reused, so clearing keeps stale weights out of the layers of disabled
			// descriptions, which stay at zero.
			Array.Clear(Splats, 0, Splats.Length);

			Texture2D readTexture = WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture;

			// The description index i doubles as the alphamap layer index.
			for (int i = 0; i < texturing.Settings.TextureDescriptions.Count; i++)
			{
				if (texturing.Settings.TextureDescriptions[i].IsEnabled)
				{
					TextureDescription textureDescription = texturing.Settings.TextureDescriptions[i];
					HeatmapDescription heatmapDescription = heatmapGenerator.CreateDescription(textureDescription);

					heatmapGenerator.Generate(heatmapDescription, WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture, true);

					// ReadPixels copies from the active render texture, so it must be set first;
					// Apply then uploads the copied pixels.
					RenderTexture.active = WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture;
					readTexture.ReadPixels(new Rect(0, 0, readTexture.width, readTexture.height), 0, 0);
					readTexture.Apply();

					Color[] pixels = readTexture.GetPixels(0);

					for (int y = 0; y < readTexture.height; y++)
					{
						for (int x = 0; x < readTexture.width; x++)
						{
							// GetPixels returns rows one after another, so x here picks the row
							// and y the column.
							Splats[x, y, i] = pixels[x * readTexture.width + y].r;
						}
					}
				}
			}

			for (int y = 0; y < readTexture.height; y++)
			{
				for (int x = 0; x < readTexture.width; x++)
				{
					// Normalize so that sum of all texture weights = 1
					float total = 1.0f - Splats[x, y, terrainData.alphamapLayers - 1];

					// The last layer keeps its raw weight and each lower layer only gets the
					// coverage left above it. For example, three layers all at 0.5 become 0.5,
					// then 0.25, then 0.1875; total drops from 0.5 to 0.375 on the way down.
					for (int texIndex = terrainData.alphamapLayers - 2; texIndex >= 0; texIndex--)
					{
						Splats[x, y, texIndex] *= total;
						total = (1.0f - Splats[x, y, texIndex]) * total;
					}

					float sum = 0.0f;
					for (int texIndex = 0; texIndex < terrainData.alphamapLayers; texIndex++)
					{
						sum += Splats[x, y, texIndex];
					}

					// A near-zero sum would blow up the division, so the texel is given fully to
					// layer 0 instead.
					if (sum < 0.001f)
					{
						Splats[x, y, 0] = 1;
						for (int texIndex = 1; texIndex < terrainData.alphamapLayers; texIndex++)
						{
							Splats[x, y, texIndex] = 0;
						}
					}
					else
					{
						for (int texIndex = 0; texIndex < terrainData.alphamapLayers; texIndex++)
						{
							Splats[x, y, texIndex] /= sum;
						}
					}
				}
			}
										
			// Splats was sized to the alphamap dimensions above, so this writes the whole map from
			// the origin.
			terrainData.SetAlphamaps(0, 0, Splats);

			this.ApplyMaterialValues(terrain, general, texturing);
		}

		/// <summary>
		/// Applies the material values.
		/// </summary>
		public void ApplyMaterialValues(Terrain terrain, UIGeneral general, UITexturing texturing)
		{
			// Guard for calls made without a terrain or settings.
			if (terrain == null || general == null || texturing == null)
			{
				return;
			}

			bool addReliefTerrain = false;

			if (this.lastMaterialType != general.Settings.MaterialType || TexturingGenerator.patchMat)
			{
				switch (general.Settings.MaterialType)
				{
					case MaterialType.BuiltInLegacyDiffuse:
						terrain.materialType = Terrain.MaterialType.BuiltInLegacyDiffuse;
						break;
					case MaterialType.BuiltInLegacySpecular:
						terrain.materialType = Terrain.MaterialType.BuiltInLegacySpecular;
						break;
					case MaterialType.BuiltInStandard:
						terrain.materialType = Terrain.MaterialType.BuiltInStandard;
						break;
					case MaterialType.Gradient:
						terrain.materialType = Terrain.MaterialType.Custom;
						// A new Material is created each time this branch runs.
						terrain.materialTemplate = new Material(Shader.Find("Nature/Terrain/Gradient Terrain Shader"));
						break;
					case MaterialType.Custom:
						terrain.materialType = Terrain.MaterialType.Custom;
						terrain.materialTemplate = WorldCreator.Window.UIGeneral.Settings.CustomMaterial;
						break;
					case MaterialType.ReliefTerrainPack:
						// The type is looked up by name; if it cannot be found, a warning is
						// logged and the built-in standard material is used.
						var type = AssetHelper.FindType("ReliefTerrain");

						if (type == null)
						{
							Debug.LogWarning("Seems that Relief Terrain is not imported in your project. Please set Material to different option.");
							terrain.materialType = Terrain.MaterialType.BuiltInStandard;
						}
						else
						{
							terrain.materialType = Terrain.MaterialType.Custom;

							// A template whose shader name lacks "ReliefTerrain" is dropped so an
							// unrelated material is not carried over.
							if (terrain.materialTemplate != null && !terrain.materialTemplate.shader.name.Contains("ReliefTerrain"))
							{
								terrain.materialTemplate = null;
							}

							// This checks WindowMain.SelectedTerrain, not the terrain parameter;
							// when the component is missing, it is added at the end, after the
							// splat prototypes are set.
							if (WindowMain.SelectedTerrain.GetComponent("ReliefTerrain") == null)
							{
								// we need to add the script before we can access its values
								addReliefTerrain = true;
							}
							else
							{
								Component reliefTerrainComp = WindowMain.SelectedTerrain.GetComponent("ReliefTerrain");
								// Re-runs the component's OnEnable, then copies its diffuse
								// textures back into the descriptions for indices that have a
								// prototype.
								reliefTerrainComp.SendMessageUpwards("OnEnable");

								for (int i = 0; i < texturing.Settings.TextureDescriptions.Count; i++)
								{
									if (i < terrain.terrainData.splatPrototypes.Length)
									{
										texturing.Settings.TextureDescriptions[i].MapDiffuse = terrain.terrainData.splatPrototypes[i].texture;
									}
								}
							}
						}

						break;
				}

				// Recording the type and clearing the flag makes later calls skip the switch until
				// either changes.
				this.lastMaterialType = general.Settings.MaterialType;
				TexturingGenerator.patchMat = false;
			}

			SplatPrototype[] splats = terrain.terrainData.splatPrototypes;

			// Existing prototypes are reused when the count matches; otherwise fresh ones are
			// made, one per description.
			if (terrain.terrainData.splatPrototypes == null || terrain.terrainData.splatPrototypes.Length != texturing.Settings.TextureDescriptions.Count)
			{
				splats = new SplatPrototype[texturing.Settings.TextureDescriptions.Count];

				for (int i = 0; i < splats.Length; i++)
				{
					splats[i] = new SplatPrototype();
				}
			}

			for (int i = 0; i < texturing.Settings.TextureDescriptions.Count; i++)
			{
				splats[i].texture = texturing.Settings.TextureDescriptions[i].MapDiffuse;
				splats[i].normalMap = texturing.Settings.TextureDescriptions[i].MapNormal;
				// Tiling is square, using TileSize for both axes.
				splats[i].tileSize = new Vector2(texturing.Settings.TextureDescriptions[i].TileSize, texturing.Settings.TextureDescriptions[i].TileSize);
				splats[i].tileOffset = Vector2.zero;
				splats[i].smoothness = 0f;
                splats[i].metallic = texturing.Settings.TextureDescriptions[i].Metallic;

				if (terrain.materialTemplate != null)
				{
					// Per-layer shader properties get the layer index appended, e.g. "_DispTex0".
					// Relief depth is terrain width over tile size, e.g. 1000 / 50 = 20.
					terrain.materialTemplate.SetTexture("_DispTex" + i, texturing.Settings.TextureDescriptions[i].MapHeight);
					terrain.materialTemplate.SetFloat("_TagsReliefDepth" + i, terrain.terrainData.size.x / texturing.Settings.TextureDescriptions[i].TileSize);
					terrain.materialTemplate.SetFloat("_TagsReliefContrast" + i, texturing.Settings.TextureDescriptions[i].HeightOffset);
					terrain.materialTemplate.SetFloat("_TagsReliefYOffset" + i, texturing.Settings.TextureDescriptions[i].HeightScale);
				}
			}

			if (terrain.materialTemplate != null)
			{
				terrain.materialTemplate.SetFloat("_TerrainSize", terrain.terrainData.size.x);
				terrain.materialTemplate.SetFloat("_TessStart",	 general.Settings.MaterialTessellationMinDistance);
				terrain.materialTemplate.SetFloat("_TessEnd",	 general.Settings.MaterialTessellationMaxDistance);
				terrain.materialTemplate.SetFloat("_TessPower",	 general.Settings.MaterialTessellationStrength);
				terrain.materialTemplate.SetFloat("_TessPOMPower", general.Settings.MaterialTessellationDisplacementStrength);
				terrain.materialTemplate.SetFloat("_DepthFactor", general.Settings.MaterialDepthFactor);				
				terrain.materialTemplate.SetFloat("_TerrainHeight", terrain.terrainData.size.y);
				terrain.materialTemplate.SetTexture("_GradientTexture", general.Settings.MaterialGradientTexture);
			}

			// The edited prototype array only takes effect once it is assigned back to the terrain
			// data.
			terrain.terrainData.splatPrototypes = splats;

			// The prototypes are assigned before the component is added and its OnEnable is sent.
			if (addReliefTerrain)
			{
				terrain.terrainData.splatPrototypes = splats;

				System.Type type = AssetHelper.FindType("ReliefTerrain");
				UnityEngine.Component reliefTerrainComp = WindowMain.SelectedTerrain.AddComponent(type);
				reliefTerrainComp.SendMessageUpwards("OnEnable");
			}
		}

	}
}
