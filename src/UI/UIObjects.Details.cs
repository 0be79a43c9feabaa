/*
 * Draws, on every editor GUI pass, the settings panel for a list of detail entries kept in
 * settingDetails, with the current selection and preview textures kept in descriptionDetails. The
 * pass starts with the seed controls and an empty texture slot that appends a new entry. It then
 * draws a grid of previews to pick an entry and the entry's own fields, grouped into a main block
 * and a positioning block. Each control both reads the stored value and writes the edited value
 * straight back, so the panel holds no separate edit state. When any control changed, the pass
 * ends by rebuilding the heatmap preview and the noise mask texture of the selected entry. Begin
 * and End layout calls must stay paired, so the early returns close any group still open before
 * leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEditor;
using WorldCreatorEngine.Utilities;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine.UI
{
    public sealed partial class UIObjects
    {
        #region Private Methods

        /// <summary>
        /// Immediate-mode editor GUI: called once per GUI event, it draws every control and writes
        /// user edits back into settingDetails and descriptionDetails in the same pass.
        /// </summary>
        private void GUIDetails()
        {
            // Both styles are built fresh on each call; styleBold titles the Main and Positioning
            // blocks, and stylePreview forces every selection grid cell to the small square
            // preview size.
            GUIStyle styleBold = new GUIStyle(PlatformHelper.EditorGUI.StyleLabelFoldout);
            styleBold.fontStyle = FontStyle.Bold;
            GUIStyle stylePreview = new GUIStyle(PlatformHelper.EditorGUI.StyleSelectionGrid);
            stylePreview.fixedWidth = UIHelper.UIPreviewDimensionSmall;
            stylePreview.fixedHeight = UIHelper.UIPreviewDimensionSmall;
            EditorGUILayout.Separator();
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Randomize Seed", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
            settingDetails.RandomSeed = EditorGUILayout.Toggle(settingDetails.RandomSeed);
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            // With a fixed seed the user types it; otherwise the field is hidden and the stored
            // seed is replaced below.
            if (!settingDetails.RandomSeed)
            {
                GUILayout.Label("Seed", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                settingDetails.Seed = EditorGUILayout.IntField(settingDetails.Seed);
            }
            else
            {
                // While Randomize Seed is on, the seed is drawn again on every GUI pass, so the
                // stored value keeps changing until the toggle is turned off.
                settingDetails.Seed = MathHelper.Random.Next(int.MaxValue);
            }
            EditorGUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            // The slot starts empty on every pass, so it acts as a drop target: any texture picked
            // or dropped into it is turned into a new entry and the slot shows empty again on the
            // next pass.
            Texture texture = null;
            GUILayout.Label("Add Detail", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
            GUI.SetNextControlName("AddDetail");
            texture = (Texture)EditorGUILayout.ObjectField(texture, typeof(Texture), false);
            if (texture != null)
            {
                // The new entry goes to the end of the list and becomes the selection, so the grid
                // and the fields below show it in this same pass.
                settingDetails.Details.Add(new DetailDescription());
                descriptionDetails.SelectedIndex = settingDetails.Details.Count - 1;
                settingDetails.Details[descriptionDetails.SelectedIndex].Texture = texture;
            }
            GUILayout.EndHorizontal();

            // Everything that edits a single entry sits inside this block, so with an empty list
            // only the seed and add controls are drawn.
            if (settingDetails.Details.Count > 0)
            {
                // The preview array is rebuilt each pass so its length always matches the list,
                // including after adds, duplicates and removals made in the previous pass.
                descriptionDetails.TexturePreviews = new Texture[settingDetails.Details.Count];
                for (int i = 0; i < settingDetails.Details.Count; i++)
                {
                    descriptionDetails.TexturePreviews[i] = AssetPreview.GetAssetPreview(settingDetails.Details[i].Texture);
                }
                GUILayout.BeginVertical("FrameBox");
                // Column count is the window width minus 5, floored, divided by the cell width
                // plus 6, in integer division; for example a width of 400 with a preview size of
                // 64 gives 395 / 70 = 5 columns.
                descriptionDetails.SelectedIndex = GUILayout.SelectionGrid(descriptionDetails.SelectedIndex, descriptionDetails.TexturePreviews, (int)Math.Floor(WorldCreator.Window.position.width - 5.0f) / (UIHelper.UIPreviewDimensionSmall + 6), stylePreview, GUILayout.ExpandWidth(true));
                // When the selection changes, keyboard focus moves to the add slot so a text field
                // of the previous entry that is being edited does not carry its typed text over to
                // the newly shown entry.
                if (descriptionDetails.SelectedIndex != descriptionDetails.SelectedIndexPrevious) { EditorGUI.FocusTextInControl("AddDetail"); }
                // Storing the index after the comparison makes the focus change happen only on the
                // pass in which the selection actually changed.
                descriptionDetails.SelectedIndexPrevious = descriptionDetails.SelectedIndex;
                GUILayout.EndVertical();

                // All fields below edit this reference, so changes land directly in the entry
                // inside settingDetails.Details.
                descriptionDetails.SelectedDetail = settingDetails.Details[descriptionDetails.SelectedIndex];

                EditorGUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // The copy is appended at the end of the list; the selection stays on the original
                // entry.
                if (GUILayout.Button("Duplicate", new GUILayoutOption[] { }) && descriptionDetails.SelectedDetail != null)
                {
                    settingDetails.Details.Add(descriptionDetails.SelectedDetail.Duplicate());
                }
                if (GUILayout.Button("Remove", new GUILayoutOption[] { GUILayout.Width(70) }))
                {
                    settingDetails.Details.Remove(descriptionDetails.SelectedDetail);
                    // After removal the selection steps back one place, for example removing index
                    // 3 selects index 2, and removing index 0 stays at 0.
                    descriptionDetails.SelectedIndex -= 1;
                    if (descriptionDetails.SelectedIndex < 0) { descriptionDetails.SelectedIndex = 0; }
                    // The preview array is resized to the new count, or set to null when the list
                    // became empty; it is filled again on the next pass.
                    descriptionDetails.TexturePreviews = settingDetails.Details.Count > 0 ? new Texture[settingDetails.Details.Count] : null;
                }
                // The list is cleared only after the user confirms the dialog; answering No leaves
                // it unchanged.
                if (GUILayout.Button("Remove All", new GUILayoutOption[] { })) { if (EditorUtility.DisplayDialog("Remove All", "Removing all?", "Yes", "No")) { settingDetails.Details.Clear(); } }
                EditorGUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("FrameBox");
                GUILayout.Label("Enabled", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.IsEnabled = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.IsEnabled);
                GUILayout.EndHorizontal();
                // A disabled entry shows only its Enabled toggle; returning here also skips the
                // heatmap and noise refresh at the end of the method for this pass.
                if (!descriptionDetails.SelectedDetail.IsEnabled) { return; }

                // Shows the Main heading through the shared message helper before the framed block
                // of main settings.
                UIHelper.MessageGUI("Main", MessageType.Info, true, false, string.Empty);
                GUILayout.BeginVertical("FrameBox");
                GUILayout.Label("Main", styleBold, new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                GUILayout.BeginVertical("FrameBox");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Texture", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.Texture = (Texture)EditorGUILayout.ObjectField(descriptionDetails.SelectedDetail.Texture, typeof(Texture), false);
                EditorGUILayout.EndHorizontal();
                // Without a texture the remaining fields are hidden; the two vertical groups
                // opened for the Main block are closed first so the layout stays balanced when the
                // method returns.
                if (descriptionDetails.SelectedDetail.Texture == null) { GUILayout.EndVertical(); GUILayout.EndVertical(); return; }
                GUILayout.BeginHorizontal();
                GUILayout.Label("Billboard", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.Billboard = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.Billboard);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Color Healthy", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.ColorHealthy = EditorGUILayout.ColorField(descriptionDetails.SelectedDetail.ColorHealthy);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Color Dry", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.ColorDry = EditorGUILayout.ColorField(descriptionDetails.SelectedDetail.ColorDry);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Lock HS to WS", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.LockHeightScaleToWidthScale = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.LockHeightScaleToWidthScale);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Height Scale", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                // Range pattern used for each min-max setting: the current ends are read, edited
                // by a min field, a shared slider bounded by the range's own Min and Max, and a
                // max field, then both ends are written back.
                float heightScaleMax = descriptionDetails.SelectedDetail.HeightScale.MaxValue;
                float heightScaleMin = descriptionDetails.SelectedDetail.HeightScale.MinValue;
                heightScaleMin = EditorGUILayout.FloatField(heightScaleMin, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                EditorGUILayout.MinMaxSlider(ref heightScaleMin, ref heightScaleMax, descriptionDetails.SelectedDetail.HeightScale.Min, descriptionDetails.SelectedDetail.HeightScale.Max);
                heightScaleMax = EditorGUILayout.FloatField(heightScaleMax, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                descriptionDetails.SelectedDetail.HeightScale.SetMaxValue(heightScaleMax);
                descriptionDetails.SelectedDetail.HeightScale.SetMinValue(heightScaleMin);
                // With the lock on, the height range is copied into the width range, so the Width
                // Scale row below reads and shows the same ends.
                if (descriptionDetails.SelectedDetail.LockHeightScaleToWidthScale)
                {
                    descriptionDetails.SelectedDetail.WidthScale.SetMaxValue(heightScaleMax);
                    descriptionDetails.SelectedDetail.WidthScale.SetMinValue(heightScaleMin);
                }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Width Scale", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                float widthScaleMax = descriptionDetails.SelectedDetail.WidthScale.MaxValue;
                float widthScaleMin = descriptionDetails.SelectedDetail.WidthScale.MinValue;
                widthScaleMin = EditorGUILayout.FloatField(widthScaleMin, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                EditorGUILayout.MinMaxSlider(ref widthScaleMin, ref widthScaleMax, descriptionDetails.SelectedDetail.WidthScale.Min, descriptionDetails.SelectedDetail.WidthScale.Max);
                widthScaleMax = EditorGUILayout.FloatField(widthScaleMax, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                descriptionDetails.SelectedDetail.WidthScale.SetMaxValue(widthScaleMax);
                descriptionDetails.SelectedDetail.WidthScale.SetMinValue(widthScaleMin);
                // Mirrors the width range back into the height range; since the width row starts
                // from the copied height values, an edit in either row ends with both ranges
                // equal, and an edit in the width row reaches the height row on the next pass.
                if (descriptionDetails.SelectedDetail.LockHeightScaleToWidthScale)
                {
                    descriptionDetails.SelectedDetail.HeightScale.SetMaxValue(widthScaleMax);
                    descriptionDetails.SelectedDetail.HeightScale.SetMinValue(widthScaleMin);
                }
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                GUILayout.EndVertical();

                UIHelper.MessageGUI("Positioning", MessageType.Info, true, false, string.Empty);
                GUILayout.BeginVertical("FrameBox");
                GUILayout.Label("Positioning", styleBold, new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });

                // Texture distribution is only offered when the texturing panel has at least one
                // texture description.
                if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count > 0)
                {
                    GUILayout.BeginVertical("FrameBox");
                    if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count > 0)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Texture Distribution", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                        // When enabled, the entry is tied to the texture chosen in the button grid
                        // below by its index.
                        descriptionDetails.SelectedDetail.EnableTextureDistribution = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.EnableTextureDistribution);
                        GUILayout.EndHorizontal();
                        if (descriptionDetails.SelectedDetail.EnableTextureDistribution)
                        {
                            EditorGUILayout.Separator();
                            // Buttons are laid out eight per row, with the row count rounded up;
                            // for example 10 texture descriptions give 2 rows, and the second row
                            // stops after indexes 8 and 9.
                            for (int i = 0; i < Math.Ceiling(WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count / 8.0); i++)
                            {
                                GUILayout.BeginHorizontal();
                                for (int j = 0; j < 8; j++)
                                {
                                    int index = i * 8 + j;
                                    // Leaves the last, partly filled row once the index passes the
                                    // end of the texture list.
                                    if (index >= WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count) { break; }
                                    // Called for every cell, before the diffuse preview of that
                                    // texture description is fetched.
                                    LoadTexturesForReliefTerrainPack();
                                    Texture texturePreview = AssetPreview.GetAssetPreview(WorldCreator.Window.UITexturing.Settings.TextureDescriptions[index].MapDiffuse);
                                    // The button of the currently chosen index uses the selected
                                    // style, all others the deselected style; clicking one stores
                                    // its index on the entry.
                                    if (GUILayout.Button(texturePreview, index == descriptionDetails.SelectedDetail.SelectedTextureDistributionIndex ? UIHelper.StyleButtonSelected : UIHelper.StyleButtonDeSelected, new GUILayoutOption[] { GUILayout.Width(44), GUILayout.Height(44) }))
                                    {
                                        descriptionDetails.SelectedDetail.SelectedTextureDistributionIndex = index;
                                    }
                                }
                                GUILayout.EndHorizontal();
                            }
                        }
                    }
                    else
                    {
                        descriptionDetails.SelectedDetail.EnableTextureDistribution = false;
                        descriptionDetails.SelectedDetail.SelectedTextureDistributionIndex = 0;
                    }
                    GUILayout.EndVertical();
                }

                GUILayout.BeginVertical("FrameBox");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Mask Type", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                // The popup index is cast straight to the enum, so the position of a name in
                // Enum.GetNames is used as its value; the same holds for the other enum popups in
                // this method.
                descriptionDetails.SelectedDetail.MaskType = (TextureType)EditorGUILayout.Popup((int)descriptionDetails.SelectedDetail.MaskType, Enum.GetNames(typeof(TextureType)));
                GUILayout.EndHorizontal();
                // Unused hides the mask controls and clears the entry's mask in the else branch;
                // Static takes a texture asset, and any other type generates a noise texture.
                if (descriptionDetails.SelectedDetail.MaskType != TextureType.Unused)
                {
                    if (descriptionDetails.SelectedDetail.MaskType == TextureType.Static)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Mask", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        // Scene objects are allowed in this field, as the last argument of
                        // ObjectField is true.
                        descriptionDetails.SelectedDetail.Mask = (Texture2D)EditorGUILayout.ObjectField(descriptionDetails.SelectedDetail.Mask, typeof(Texture2D), true);
                        if (descriptionDetails.SelectedDetail.Mask != null)
                        {
                            // Only textures that have an asset path with a texture importer pass
                            // the next check; for those that are not readable the Read/Write flag
                            // is set and the asset is reimported at once, with a warning logged.
                            string texturePath = AssetDatabase.GetAssetPath(descriptionDetails.SelectedDetail.Mask);
                            TextureImporter textureImporter = AssetImporter.GetAtPath(texturePath) as TextureImporter;
                            if (textureImporter != null && !textureImporter.isReadable)
                            {
                                textureImporter.isReadable = true;
                                AssetDatabase.ImportAsset(texturePath, ImportAssetOptions.ForceUpdate);
                                Debug.LogWarning(@"Texture has been made readable automatically, you can prevent this by setting the Read/Write flag in the texture settings.");
                            }
                        }
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Noisemap Resolution", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                        // Resolution is stored as a power of two and shown as a popup index equal
                        // to log2 minus 6; for example 256 gives log2 8, index 2, and choosing
                        // index 3 stores 2 to the power 9, which is 512.
                        descriptionDetails.SelectedDetail.MaskNoisemapResolution = (int)Math.Pow(2, 6 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(descriptionDetails.SelectedDetail.MaskNoisemapResolution), 2) - 6, Enum.GetNames(typeof(NoisemapResolution))));
                        GUILayout.EndHorizontal();
                        // The render texture and the readable texture are created together when
                        // either is missing, both square at the chosen resolution.
                        if (descriptionDetails.SelectedDetail.NoiseRenderTextureMask == null || descriptionDetails.SelectedDetail.NoiseTextureMask == null)
                        {
                            descriptionDetails.SelectedDetail.NoiseRenderTextureMask = new RenderTexture(descriptionDetails.SelectedDetail.MaskNoisemapResolution, descriptionDetails.SelectedDetail.MaskNoisemapResolution, 0);
                            descriptionDetails.SelectedDetail.NoiseTextureMask = new Texture2D(descriptionDetails.SelectedDetail.MaskNoisemapResolution, descriptionDetails.SelectedDetail.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }
                        // A resolution change is detected by comparing the render texture width
                        // only; both textures are then destroyed immediately and recreated at the
                        // new size.
                        if (descriptionDetails.SelectedDetail.NoiseRenderTextureMask.width != descriptionDetails.SelectedDetail.MaskNoisemapResolution)
                        {
                            UnityEngine.Object.DestroyImmediate(descriptionDetails.SelectedDetail.NoiseRenderTextureMask);
                            UnityEngine.Object.DestroyImmediate(descriptionDetails.SelectedDetail.NoiseTextureMask);
                            descriptionDetails.SelectedDetail.NoiseRenderTextureMask = new RenderTexture(descriptionDetails.SelectedDetail.MaskNoisemapResolution, descriptionDetails.SelectedDetail.MaskNoisemapResolution, 0);
                            descriptionDetails.SelectedDetail.NoiseTextureMask = new Texture2D(descriptionDetails.SelectedDetail.MaskNoisemapResolution, descriptionDetails.SelectedDetail.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }
                        GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Noise Scale", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        // Slider and number field edit the same value: the slider keeps it within
                        // 0 to 100 and the field shows the clamped value, while a value typed
                        // outside the range is stored as typed and pulled back into range on the
                        // next pass. Every slider and field pair below follows this pattern with
                        // its own range.
                        descriptionDetails.SelectedDetail.MaskNoiseScale = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.MaskNoiseScale, 0.0f, 100.0f);
                        descriptionDetails.SelectedDetail.MaskNoiseScale = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.MaskNoiseScale, 0.0f, 100.0f), new GUILayoutOption[] { GUILayout.MaxWidth(50) });
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Noise Seed", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        // Seed and octave counts are whole numbers, so int sliders are used: seed
                        // 0 to 1024, octaves 1 to 16.
                        descriptionDetails.SelectedDetail.MaskNoiseSeed = EditorGUILayout.IntSlider(descriptionDetails.SelectedDetail.MaskNoiseSeed, 0, 1024);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Noise Octaves", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        descriptionDetails.SelectedDetail.MaskNoiseOctaves = EditorGUILayout.IntSlider(descriptionDetails.SelectedDetail.MaskNoiseOctaves, 1, 16);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Noise Depth", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        descriptionDetails.SelectedDetail.MaskNoiseDepth = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.MaskNoiseDepth, 0.0f, 2.0f);
                        descriptionDetails.SelectedDetail.MaskNoiseDepth = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.MaskNoiseDepth, 0.0f, 2.0f), new GUILayoutOption[] { GUILayout.MaxWidth(50) });
                        GUILayout.EndHorizontal();
                        GUILayout.EndVertical();
                        // The preview box shows the readable noise texture, which is filled by the
                        // noise generator at the end of the method after a change.
                        Texture2D noiseMask = descriptionDetails.SelectedDetail.NoiseTextureMask;
                        GUILayout.Box(noiseMask, new GUILayoutOption[] { GUILayout.Width(UIHelper.UIPreviewDimensionSmall), GUILayout.Height(UIHelper.UIPreviewDimensionSmall) });
                        // The generated noise texture becomes the entry's mask, so the invert and
                        // threshold controls below and the heatmap treat it like a static mask.
                        descriptionDetails.SelectedDetail.Mask = descriptionDetails.SelectedDetail.NoiseTextureMask;
                        EditorGUILayout.EndHorizontal();
                    }
                    // Invert and threshold only apply to an existing mask, so they are hidden
                    // while a static mask is still empty.
                    if (descriptionDetails.SelectedDetail.Mask != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Invert Mask", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                        descriptionDetails.SelectedDetail.InvertMask = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.InvertMask);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Mask Threshold", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                        descriptionDetails.SelectedDetail.MaskThreshold = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.MaskThreshold, 0.0f, 1.0f);
                        descriptionDetails.SelectedDetail.MaskThreshold = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.MaskThreshold, 0.0f, 1.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                        GUILayout.EndHorizontal();
                    }
                }
                else { descriptionDetails.SelectedDetail.Mask = null; }
                GUILayout.EndVertical();

                GUILayout.BeginVertical("FrameBox");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Mean Sea Level Type", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.MeanSeaLevelType = (MeanSeaLevelType)EditorGUILayout.Popup((int)descriptionDetails.SelectedDetail.MeanSeaLevelType, Enum.GetNames(typeof(MeanSeaLevelType)));
                GUILayout.EndHorizontal();
                // The offset control is shown only for sea level types other than Unused, Above
                // and Below.
                if (descriptionDetails.SelectedDetail.MeanSeaLevelType != MeanSeaLevelType.Unused && descriptionDetails.SelectedDetail.MeanSeaLevelType != MeanSeaLevelType.Above && descriptionDetails.SelectedDetail.MeanSeaLevelType != MeanSeaLevelType.Below)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Mean Sea Level Offset", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.CoastOffset = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.CoastOffset, 0.0f, 1.0f);
                    descriptionDetails.SelectedDetail.CoastOffset = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.CoastOffset, 0.0f, 1.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    GUILayout.EndHorizontal();
                }
                // Terrain height uses the same read, edit, write-back range pattern as the scale
                // rows.
                GUILayout.BeginHorizontal();
                GUILayout.Label("Terrain Height", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                float terrainHeightMax = descriptionDetails.SelectedDetail.TerrainHeight.MaxValue;
                float terrainHeightMin = descriptionDetails.SelectedDetail.TerrainHeight.MinValue;
                terrainHeightMin = EditorGUILayout.FloatField(terrainHeightMin, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                EditorGUILayout.MinMaxSlider(ref terrainHeightMin, ref terrainHeightMax, descriptionDetails.SelectedDetail.TerrainHeight.Min, descriptionDetails.SelectedDetail.TerrainHeight.Max);
                terrainHeightMax = EditorGUILayout.FloatField(terrainHeightMax, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                descriptionDetails.SelectedDetail.TerrainHeight.SetMaxValue(terrainHeightMax);
                descriptionDetails.SelectedDetail.TerrainHeight.SetMinValue(terrainHeightMin);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Terrain Height Smoothness", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.TerrainHeightSmoothness = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.TerrainHeightSmoothness, -1.0f, 1.0f);
                descriptionDetails.SelectedDetail.TerrainHeightSmoothness = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.TerrainHeightSmoothness, -1.0f, 1.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();

                GUILayout.BeginVertical("FrameBox");
                // The warning is drawn before the toggle, so it reflects the value stored on the
                // previous pass and appears when follow sun is on but the general settings have no
                // sun.
                if (descriptionDetails.SelectedDetail.FollowSun && WorldCreator.Window.UIGeneral.Settings.Sun == null)
                {
                    UIHelper.MessageGUI("You need to set a sun transform when sun follow is enabled otherwise this will be ignored.", MessageType.Warning, true, false, string.Empty);
                }
                GUILayout.BeginHorizontal();
                GUILayout.Label("Follow Sun", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.FollowSun = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.FollowSun);
                GUILayout.EndHorizontal();
                // Follow sun replaces the slope controls; the slope range and smoothness stay
                // stored on the entry but are not shown while it is on.
                if (descriptionDetails.SelectedDetail.FollowSun)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Invert Sun", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.InvertSunDirection = EditorGUILayout.Toggle(descriptionDetails.SelectedDetail.InvertSunDirection);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Follow Sun Soothness", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    // The follow sun value is kept between 1 and 100 by the slider and the clamped
                    // field.
                    descriptionDetails.SelectedDetail.FollowSunThreshold = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.FollowSunThreshold, 1.0f, 100.0f);
                    descriptionDetails.SelectedDetail.FollowSunThreshold = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.FollowSunThreshold, 1.0f, 100.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    GUILayout.EndHorizontal();
                }
                else
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Terrain Slope", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    float terrainSlopeMax = descriptionDetails.SelectedDetail.TerrainSlope.MaxValue;
                    float terrainSlopeMin = descriptionDetails.SelectedDetail.TerrainSlope.MinValue;
                    terrainSlopeMin = EditorGUILayout.FloatField(terrainSlopeMin, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    EditorGUILayout.MinMaxSlider(ref terrainSlopeMin, ref terrainSlopeMax, descriptionDetails.SelectedDetail.TerrainSlope.Min, descriptionDetails.SelectedDetail.TerrainSlope.Max);
                    terrainSlopeMax = EditorGUILayout.FloatField(terrainSlopeMax, new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    descriptionDetails.SelectedDetail.TerrainSlope.SetMaxValue(terrainSlopeMax);
                    descriptionDetails.SelectedDetail.TerrainSlope.SetMinValue(terrainSlopeMin);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Terrain Slope Smoothness", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.TerrainSlopeSmoothness = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.TerrainSlopeSmoothness, -1.0f, 1.0f);
                    descriptionDetails.SelectedDetail.TerrainSlopeSmoothness = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.TerrainSlopeSmoothness, -1.0f, 1.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical("FrameBox");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Cavity Type", new GUILayoutOption[] { GUILayout.MaxWidth(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.CavityType = (CavityType)EditorGUILayout.Popup((int)descriptionDetails.SelectedDetail.CavityType, Enum.GetNames(typeof(CavityType)));
                GUILayout.EndHorizontal();
                // Steps, step size and strength are shown only when a cavity type other than None
                // is chosen.
                if (descriptionDetails.SelectedDetail.CavityType != CavityType.None)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Steps", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.CavitySteps = EditorGUILayout.IntSlider(descriptionDetails.SelectedDetail.CavitySteps, 1, 20);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Step Size", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.CavityStepSize = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.CavityStepSize, 0.0f, 10.0f);
                    descriptionDetails.SelectedDetail.CavityStepSize = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.CavityStepSize, 0.0f, 10.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Strength", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                    descriptionDetails.SelectedDetail.CavityStrength = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.CavityStrength, 0.0f, 10.0f);
                    descriptionDetails.SelectedDetail.CavityStrength = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.CavityStrength, 0.0f, 10.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical("FrameBox");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Noise Spread", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                // Noise spread and occurrence are always shown for an enabled entry with a
                // texture, whatever the other positioning options are.
                descriptionDetails.SelectedDetail.NoiseSpread = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.NoiseSpread, 0.0f, 10.0f);
                descriptionDetails.SelectedDetail.NoiseSpread = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.NoiseSpread, 0.0f, 10.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Occurence", new GUILayoutOption[] { GUILayout.Width(UIHelper.UILabelWidth) });
                descriptionDetails.SelectedDetail.Occurence = GUILayout.HorizontalSlider(descriptionDetails.SelectedDetail.Occurence, 0.0f, 1.0f);
                descriptionDetails.SelectedDetail.Occurence = EditorGUILayout.FloatField(Mathf.Clamp(descriptionDetails.SelectedDetail.Occurence, 0.0f, 1.0f), new GUILayoutOption[] { GUILayout.MaxWidth(44) });
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();

                // Closes the Positioning block opened before the texture distribution group.
                GUILayout.EndVertical();
            }

            // GUI.changed is set by any control edited in this pass, so the refresh below runs
            // after any edit, not only edits to the fields it copies.
            if (GUI.changed && descriptionDetails.SelectedDetail != null)
            {
                // The heatmap preview is rebuilt here only when heatmaps are visualized and
                // realtime terrain generation is off.
                if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                {
                    // The description copies the current terrain heightmap, the general mean sea
                    // level and the selected entry's placement settings.
                    HeatmapDescription description = new HeatmapDescription();
                    description.HeightMap = WindowMain.Generator.Heightmap;
                    description.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;
                    description.CavityStepSize = descriptionDetails.SelectedDetail.CavityStepSize;
                    description.CavitySteps = descriptionDetails.SelectedDetail.CavitySteps;
                    description.CavityStrength = descriptionDetails.SelectedDetail.CavityStrength;
                    // The cavity type is passed as a signed number: None is 0, Convex is 1 and
                    // Concave is -1.
                    switch (descriptionDetails.SelectedDetail.CavityType)
                    {
                        case CavityType.None: description.CavityType = 0; break;
                        case CavityType.Convex: description.CavityType = 1; break;
                        case CavityType.Concave: description.CavityType = -1; break;
                    }
                    description.FollowSun = descriptionDetails.SelectedDetail.FollowSun;
                    description.FollowSunSmoothness = descriptionDetails.SelectedDetail.FollowSunThreshold;
                    description.InvertMask = descriptionDetails.SelectedDetail.InvertMask;
                    description.InvertSunDirection = descriptionDetails.SelectedDetail.InvertSunDirection;
                    description.Mask = descriptionDetails.SelectedDetail.Mask;
                    description.MaskThreshold = descriptionDetails.SelectedDetail.MaskThreshold;
                    description.MeanSeaLevelType = descriptionDetails.SelectedDetail.MeanSeaLevelType;
                    description.TerrainHeight = descriptionDetails.SelectedDetail.TerrainHeight;
                    description.TerrainHeightSmoothness = descriptionDetails.SelectedDetail.TerrainHeightSmoothness;
                    description.TerrainSlope = descriptionDetails.SelectedDetail.TerrainSlope;
                    description.TerrainSlopeSmoothness = descriptionDetails.SelectedDetail.TerrainSlopeSmoothness;
                    description.DistributionTextureEnabled = descriptionDetails.SelectedDetail.EnableTextureDistribution;
                    description.DistributionTextureIndex = descriptionDetails.SelectedDetail.SelectedTextureDistributionIndex;
                    // Weight is fixed at 1 for this single-entry preview.
                    description.WeightMultiplicator = 1.0f;
                    // The result goes into the heatmap preview texture held by the generate panel.
                    WindowMain.HeatmapGenerator.Generate(description, WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, false);
                }
                // The noise mask is regenerated from the entry's scale, seed, octaves and depth
                // only when both noise textures exist and the mask type is not Unused; a static
                // mask is passed to the same call whenever the noise textures were created
                // earlier.
                if (descriptionDetails.SelectedDetail.NoiseRenderTextureMask != null && descriptionDetails.SelectedDetail.NoiseTextureMask != null && descriptionDetails.SelectedDetail.MaskType != TextureType.Unused)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(descriptionDetails.SelectedDetail.NoiseRenderTextureMask, descriptionDetails.SelectedDetail.NoiseTextureMask, descriptionDetails.SelectedDetail.MaskNoiseScale, descriptionDetails.SelectedDetail.MaskNoiseSeed, descriptionDetails.SelectedDetail.MaskNoiseOctaves, descriptionDetails.SelectedDetail.MaskNoiseDepth);
                }
            }
        }

        #endregion
    }
}
