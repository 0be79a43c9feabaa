/*
 * Draws the tree placement panel of an editor window with Unity's immediate-mode GUI, so every
 * control is rebuilt and read back on each GUI pass. GUITrees edits two shared objects:
 * settingTrees holds the tree list and the placement seed, and descriptionTrees holds the
 * selection indices, the preview arrays and the selected tree and sub-mesh. After the seed and the
 * tree list, it calls TreesSetting for the selected tree's basic settings, then draws the filter
 * blocks and the sub-tree list. When a control changed, it ends by rebuilding a heatmap preview
 * and the tree's noise mask. The early returns for a disabled tree, a missing prefab or a disabled
 * sub-mesh skip that refresh.
 */
using System;
using System.Linq;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Data;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.UI
{
    public sealed partial class UIObjects
    {
        #region Trees

        /// <summary>
        /// Runs once per GUI pass. Every Begin call for a layout group must meet its matching End
        /// on every path, including the early returns, or Unity reports mismatched layout groups.
        /// On those early returns the method closes only the groups still open at that point.
        /// </summary>
        private void GUITrees()
        {
            EditorGUILayout.Separator();

            EditorGUILayout.BeginHorizontal();
            {
                //Random Seed
                GUILayout.Label(WindowMain.MainStrings.UIObjectsRandomSeed, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                // The toggle decides the next row: when it is off the seed can be typed, and when
                // it is on the seed is replaced on every pass.
                settingTrees.RandomSeed = EditorGUILayout.Toggle(settingTrees.RandomSeed);
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            {
                //Seed
                if (!settingTrees.RandomSeed)
                {
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsSeed, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    // The typed seed is kept only while RandomSeed is off. Turning the toggle on
                    // overwrites it on the next pass.
                    settingTrees.Seed = EditorGUILayout.IntField(settingTrees.Seed);
                }
                else
                {
                    // Runs on every repaint and layout pass while the toggle is on, so the stored
                    // seed keeps changing until the toggle is turned off. The value is bounded by
                    // int.MaxValue.
                    settingTrees.Seed = MathHelper.Random.Next(int.MaxValue);
                }
            }
            EditorGUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            {
                //Add new tree prefab
                GameObject prefab = null;
                
                GUILayout.Label(WindowMain.MainStrings.UIObjectsAdd, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                // Names the next control so that FocusTextInControl can later move keyboard focus
                // to this field by name when the selection changes.
                GUI.SetNextControlName(WindowMain.MainStrings.UIObjectsAdd);
                // The false argument limits the field to assets, so scene objects cannot be
                // dropped here.
                prefab = (GameObject)EditorGUILayout.ObjectField(prefab, typeof(GameObject), false);
                
                if (prefab != null)
                {
                    // Appends a fresh description and selects it right away. With three trees in
                    // the list, the new one lands at index 3 and SelectedIndex becomes 3, so the
                    // grid and settings below show the new tree in this same pass.
                    settingTrees.Trees.Add(new TreeDescription());
                    descriptionTrees.SelectedIndex = settingTrees.Trees.Count - 1;
                    // The prefab is set only after the description is added, and it is written
                    // through the new index rather than through a local reference.
                    settingTrees.Trees[descriptionTrees.SelectedIndex].Prefab = prefab;
                }
            }
            GUILayout.EndHorizontal();
            //Loop through all tree prefabs
            if (settingTrees.Trees.Count > 0)
            {
                //Store preview references of all the tree prefabs
                descriptionTrees.TexturePreviews = new Texture[settingTrees.Trees.Count];
                for (int counter = 0; counter < settingTrees.Trees.Count; counter++)
                {
                    // The previews array is rebuilt each pass with one slot per tree.
                    // AssetPreview.GetAssetPreview loads previews asynchronously, so a slot can be
                    // null until Unity has built that preview, and the grid shows an empty cell
                    // until then.
                    descriptionTrees.TexturePreviews[counter] = AssetPreview.GetAssetPreview(settingTrees.Trees[counter].Prefab);
                }

                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    // The column count is floor((window width - 5) / (UIPreviewDimensionSmall +
                    // 6)). For a 400 pixel wide window and a preview size of 64, that is floor(395
                    // / 70) = 5 columns, and the grid wraps to more rows as trees are added.
                    descriptionTrees.SelectedIndex = GUILayout.SelectionGrid(descriptionTrees.SelectedIndex, descriptionTrees.TexturePreviews, (int)(Math.Floor((WorldCreator.Window.position.width - 5) / (UIHelper.UIPreviewDimensionSmall + 6))), WindowMain.StyleImage, GUILayout.ExpandWidth(true));
                    // Focus moves only on the pass where the grid index differs from the one
                    // stored last pass. This takes keyboard focus off any field still being edited
                    // for the previously selected tree.
                    if (descriptionTrees.SelectedIndex != descriptionTrees.SelectedIndexPrevious)
                        EditorGUI.FocusTextInControl(WindowMain.MainStrings.UIObjectsAdd);
                    // Updated after the comparison, so the next pass compares against this pass's
                    // choice.
                    descriptionTrees.SelectedIndexPrevious = descriptionTrees.SelectedIndex;
                }
                GUILayout.EndVertical();

                //Store a reference of the selected tree prefab
                descriptionTrees.SelectedTree = settingTrees.Trees[descriptionTrees.SelectedIndex];

                //Duplicate and remove operations for the selected tree
                EditorGUILayout.BeginHorizontal();
                {
                    //Slightly pushes the buttons to the right.
                    GUILayout.FlexibleSpace();

                    //Copies the selected tree in a new instance.
                    if (GUILayout.Button(WindowMain.MainStrings.UIObjectsDuplicate) && descriptionTrees.SelectedTree != null)
                    {
                        // The button call comes first in the condition so that it is drawn on
                        // every pass; the null check runs only after a click. The copy is appended
                        // at the end of the list, and the selection stays on the original.
                        settingTrees.Trees.Add(descriptionTrees.SelectedTree.Duplicate());
                    }
                    //Removes the selected tree.
                    if (GUILayout.Button(WindowMain.MainStrings.UIObjectsRemove, GUILayout.Width(70)))
                    {
                        // Removes by reference, then moves the selection one step back. With index
                        // 2 selected in a list of three, the selection becomes 1. Removing index 0
                        // gives -1, which the next check raises to 0.
                        settingTrees.Trees.Remove(descriptionTrees.SelectedTree);
                        // SelectedTree still refers to the removed object for the rest of this
                        // pass, so the controls below keep editing it until the next pass reads
                        // the list again.
                        descriptionTrees.SelectedIndex--;
                        // Keeps the index from going negative. When the list becomes empty, the
                        // Count check skips this whole block on the next pass.
                        if (descriptionTrees.SelectedIndex < 0)
                            descriptionTrees.SelectedIndex = 0;

                        //Note: We have to empty the previews array, otherwise we end up with Unity errors.
                        descriptionTrees.TexturePreviews = settingTrees.Trees.Count == 0 ? null : new Texture[settingTrees.Trees.Count];
                    }
                    //Removes all trees.
                    if (GUILayout.Button(WindowMain.MainStrings.UIObjectsRemoveAll) && EditorUtility.DisplayDialog(WindowMain.MainStrings.UIObjectsRemoveAll, WindowMain.MainStrings.UIObjectsRemoveConfirm, WindowMain.MainStrings.UIDialogYes, WindowMain.MainStrings.UIDialogNo))
                    {
                        // Clears every tree only after the confirmation dialog returns true.
                        // SelectedIndex keeps its old value, but the next add sets it to the new
                        // last index.
                        settingTrees.Trees.Clear();
                    }
                }
                EditorGUILayout.EndHorizontal();

                GUILayout.BeginHorizontal(WindowMain.StyleBlock);
                {
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsIsEnabled, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    // Written on the selected tree itself, so each tree keeps its own enabled
                    // flag.
                    descriptionTrees.SelectedTree.IsEnabled = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.IsEnabled);
                }
                GUILayout.EndHorizontal();
                // A disabled tree shows only this toggle. Returning here also skips the sub-tree
                // list and the refresh at the end of the method.
                if (!descriptionTrees.SelectedTree.IsEnabled)
                    return;
                // The two final flags are passed to UIHelper.MessageGUI unchanged in each call in
                // this file.
                UIHelper.MessageGUI(WindowMain.MainStrings.UIObjectsSettingsMessage, MessageType.Info, true, false);
                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsSettings, WindowMain.StyleLabelBold, GUILayout.Width(UIHelper.UILabelWidth));
                    // TreesSetting closes the block it opened before returning false, so only the
                    // block opened just above is closed here.
                    if (!TreesSetting())
                    {
                        GUILayout.EndVertical();
                        return;
                    }
                }
                GUILayout.EndVertical();
                UIHelper.MessageGUI(WindowMain.MainStrings.UIObjectsPositioningMessage, MessageType.Info, true, false);
                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsColorMapFilter, WindowMain.StyleLabelBold, GUILayout.Width(UIHelper.UILabelWidth));
                    // The color map filter is offered only when the texturing panel has at least
                    // one texture description.
                    if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count != 0)
                    {
                        GUILayout.BeginVertical(WindowMain.StyleBlock);
                        {
                            if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count != 0)
                            {
                                GUILayout.BeginHorizontal();
                                {
                                    GUILayout.Label(WindowMain.MainStrings.UIObjectsEnableTextureDistribution, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                                    descriptionTrees.SelectedTree.EnableTextureDistribution = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.EnableTextureDistribution);
                                }
                                GUILayout.EndHorizontal();

                                // The texture picker is drawn only while distribution is enabled.
                                // The chosen index stays stored on the tree while the picker is
                                // hidden.
                                if (descriptionTrees.SelectedTree.EnableTextureDistribution)
                                {
                                    EditorGUILayout.Separator();

                                    // Lays the textures out in rows of eight. With 19 textures
                                    // this gives ceil(19 / 8) = 3 rows, and in the last row j =
                                    // 0..2 give indices 16 to 18, so j = 3 gives 19 and breaks.
                                    for (int i = 0; i < Math.Ceiling(WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count / 8d); i++)
                                    {
                                        GUILayout.BeginHorizontal();
                                        for (int j = 0; j < 8; j++)
                                        {
                                            // Despite its name, this is the flat texture index for
                                            // row i, column j.
                                            var max = i*8 + j;
                                            if (max >= WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count)
                                                break;

                                            // Called once for every texture button drawn, before
                                            // that texture's preview is looked up.
                                            LoadTexturesForReliefTerrainPack();

                                            // The preview is taken from the texture description's
                                            // MapDiffuse, fetched again on every pass.
                                            Texture texturePreview =
                                                AssetPreview.GetAssetPreview(
                                                    WorldCreator.Window.UITexturing.Settings.TextureDescriptions[max]
                                                        .MapDiffuse);

                                            // The stored index picks the selected style, so the
                                            // chosen texture stays highlighted on each pass.
                                            var previewStyle = max == descriptionTrees.SelectedTree.SelectedTextureDistributionIndex
                                                ? UIHelper.StyleButtonSelected
                                                : UIHelper.StyleButtonDeSelected;

                                            // Each texture is a 44 by 44 button, and clicking it
                                            // stores its flat index on the selected tree.
                                            if (GUILayout.Button(texturePreview, previewStyle,
                                                GUILayout.Width(44), GUILayout.Height(44)))
                                            {
                                                descriptionTrees.SelectedTree.SelectedTextureDistributionIndex = max;
                                            }
                                        }
                                        GUILayout.EndHorizontal();
                                    }
                                }
                            }
                            else
                            {
                                descriptionTrees.SelectedTree.EnableTextureDistribution = false;
                                descriptionTrees.SelectedTree.SelectedTextureDistributionIndex = 0;
                            }
                        }
                        GUILayout.EndVertical();
                    }

                    GUILayout.BeginVertical(WindowMain.StyleBlock);
                    {
                        //Mask Type
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskType, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        // The popup lists the enum's names and returns the position that was
                        // picked. Casting that position back to TextureType is correct only while
                        // the enum values run 0, 1, 2 in declaration order.
                        descriptionTrees.SelectedTree.MaskType = (TextureType)EditorGUILayout.Popup((int)descriptionTrees.SelectedTree.MaskType, Enum.GetNames(typeof(TextureType)));
                        GUILayout.EndHorizontal();

                        //Mask Texture (Static)
                        if (descriptionTrees.SelectedTree.MaskType != TextureType.Unused)
                        {
                            // Static mask mode takes a texture asset. Every other mode except
                            // Unused falls to the noise map branch below.
                            if (descriptionTrees.SelectedTree.MaskType == TextureType.Static)
                            {
                                GUILayout.BeginHorizontal();
                                GUILayout.Label(WindowMain.MainStrings.UIObjectsMask, GUILayout.Width(UIHelper.UILabelWidth));
                                // The true argument also allows scene objects. After this call the
                                // field may also hold the noise texture that noise mode assigned
                                // earlier.
                                descriptionTrees.SelectedTree.Mask = (Texture2D)EditorGUILayout.ObjectField(descriptionTrees.SelectedTree.Mask, typeof(Texture2D), true);
                                if(descriptionTrees.SelectedTree.Mask != null) // make sure the texture settings are good.
    		                    {
                                    // A texture created in memory has no asset path, and no
                                    // importer is found for it. The null check then skips the
                                    // import settings.
                                    string path = AssetDatabase.GetAssetPath(descriptionTrees.SelectedTree.Mask);
                                    var textureImporter = (TextureImporter)TextureImporter.GetAtPath(path);
                                    if (textureImporter != null && textureImporter.isReadable == false)
                                    {
                                        // The Read/Write flag lets script code read the texture's
                                        // pixel data. The asset is reimported with ForceUpdate so
                                        // the change applies now, and a warning in the console
                                        // reports the change.
                                        textureImporter.isReadable = true;
                                        AssetDatabase.ImportAsset(path, ImportAssetOptions.ForceUpdate);
                                        Debug.LogWarning(WindowMain.MainStrings.UIObjectsMaskTextureChanged);
                                    }
                                }
                                GUILayout.EndHorizontal();
                            }
                            else // Noisemap settings
                            {
                                GUILayout.BeginHorizontal();
                                GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskNoisemapResolution, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                                // The popup position maps to 2^(6 + position), so position 0 is
                                // 64. A resolution of 256 has log2 = 8 and shows at position 2;
                                // picking position 3 stores 2^9 = 512. A resolution that is not a
                                // power of two is shown at the truncated log position.
                                descriptionTrees.SelectedTree.MaskNoisemapResolution = (int)Math.Pow(2, 6 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(descriptionTrees.SelectedTree.MaskNoisemapResolution), 2) - 6, Enum.GetNames(typeof(NoisemapResolution))));
                                GUILayout.EndHorizontal();
                                // The noise textures are created lazily, both at the current
                                // resolution: a render texture with no depth buffer and an ARGB32
                                // texture without mipmaps.
                                if (descriptionTrees.SelectedTree.NoiseRenderTextureMask == null || descriptionTrees.SelectedTree.NoiseTextureMask == null)
                                {
                                    descriptionTrees.SelectedTree.NoiseRenderTextureMask = new RenderTexture(descriptionTrees.SelectedTree.MaskNoisemapResolution, descriptionTrees.SelectedTree.MaskNoisemapResolution, 0);
                                    descriptionTrees.SelectedTree.NoiseTextureMask = new Texture2D(descriptionTrees.SelectedTree.MaskNoisemapResolution, descriptionTrees.SelectedTree.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                                }
                                // Only the render texture's width is checked, because both
                                // textures are always created together at the same size. A
                                // mismatch means the resolution popup changed.
                                if (descriptionTrees.SelectedTree.NoiseRenderTextureMask.width !=
                                    descriptionTrees.SelectedTree.MaskNoisemapResolution)
                                {
                                    // DestroyImmediate is used because this is editor code, and
                                    // both textures are released before being replaced at the new
                                    // size.
                                    UnityEngine.Object.DestroyImmediate(descriptionTrees.SelectedTree.NoiseRenderTextureMask);
                                    UnityEngine.Object.DestroyImmediate(descriptionTrees.SelectedTree.NoiseTextureMask);
                                    descriptionTrees.SelectedTree.NoiseRenderTextureMask = new RenderTexture(descriptionTrees.SelectedTree.MaskNoisemapResolution, descriptionTrees.SelectedTree.MaskNoisemapResolution, 0);
                                    descriptionTrees.SelectedTree.NoiseTextureMask = new Texture2D(descriptionTrees.SelectedTree.MaskNoisemapResolution, descriptionTrees.SelectedTree.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                                }

                                GUILayout.BeginHorizontal();
                                {
                                    GUILayout.BeginVertical();
                                    {
                                        GUILayout.BeginHorizontal();
                                        GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskNoiseScale, GUILayout.Width(UIHelper.UILabelWidth));
                                        // Slider and field edit the same value: the slider result
                                        // is clamped to 0 to 100, then the field may take a typed
                                        // value. A typed 150 is stored for the rest of this pass,
                                        // and the clamp pulls it back to 100 on the next pass.
                                        descriptionTrees.SelectedTree.MaskNoiseScale = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.MaskNoiseScale, 0, 100);
                                        descriptionTrees.SelectedTree.MaskNoiseScale = Mathf.Clamp(descriptionTrees.SelectedTree.MaskNoiseScale, 0, 100);
                                        descriptionTrees.SelectedTree.MaskNoiseScale = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.MaskNoiseScale, GUILayout.MaxWidth(50));
                                        GUILayout.EndHorizontal();

                                        GUILayout.BeginHorizontal();
                                        GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskNoiseSeed, GUILayout.Width(UIHelper.UILabelWidth));
                                        // Mask noise seed slider, from 0 to 2^10 = 1024.
                                        descriptionTrees.SelectedTree.MaskNoiseSeed = EditorGUILayout.IntSlider(descriptionTrees.SelectedTree.MaskNoiseSeed, 0, Convert.ToInt32(Math.Pow(2d, 10)));
                                        GUILayout.EndHorizontal();

                                        GUILayout.BeginHorizontal();
                                        GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskNoiseOctaves, GUILayout.Width(UIHelper.UILabelWidth));
                                        // Octave count limited by the slider to 1 to 16.
                                        descriptionTrees.SelectedTree.MaskNoiseOctaves = EditorGUILayout.IntSlider(descriptionTrees.SelectedTree.MaskNoiseOctaves, 1, 16);
                                        GUILayout.EndHorizontal();

                                        GUILayout.BeginHorizontal();
                                        GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskNoiseDepth, GUILayout.Width(UIHelper.UILabelWidth));
                                        // Depth slider from 0 to 2, with the same clamp-then-field
                                        // pattern as the scale.
                                        descriptionTrees.SelectedTree.MaskNoiseDepth = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.MaskNoiseDepth, 0, 2);
                                        descriptionTrees.SelectedTree.MaskNoiseDepth = Mathf.Clamp(descriptionTrees.SelectedTree.MaskNoiseDepth, 0, 2);
                                        descriptionTrees.SelectedTree.MaskNoiseDepth = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.MaskNoiseDepth, GUILayout.MaxWidth(50));
                                        GUILayout.EndHorizontal();
                                    }
                                    GUILayout.EndVertical();
                                    // Shows the generated noise texture at the small preview size.
                                    // It is refreshed at the end of the method when something
                                    // changed.
                                    GUILayout.Box(descriptionTrees.SelectedTree.NoiseTextureMask, GUILayout.Width(UIHelper.UIPreviewDimensionSmall), GUILayout.Height(UIHelper.UIPreviewDimensionSmall));
                                    // In noise mode the mask is pointed at the generated texture
                                    // on every pass. This replaces any static texture chosen
                                    // before, so the mask filter and the heatmap read the noise.
                                    descriptionTrees.SelectedTree.Mask = descriptionTrees.SelectedTree.NoiseTextureMask;
                                }
                                EditorGUILayout.EndHorizontal();
                            }

                            // Invert and threshold appear for any mask source, static or noise,
                            // once a mask texture is present.
                            if (descriptionTrees.SelectedTree.Mask != null)
                            {
                                //Mask invert and threshold
                                GUILayout.BeginHorizontal();
                                GUILayout.Label(WindowMain.MainStrings.UIObjectsInvert, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                                descriptionTrees.SelectedTree.InvertMask = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.InvertMask);
                                GUILayout.EndHorizontal();

                                GUILayout.BeginHorizontal();
                                GUILayout.Label(WindowMain.MainStrings.UIObjectsMaskThreshold, GUILayout.Width(UIHelper.UILabelWidth));
                                // Threshold is kept in 0 to 1. A typed value outside that range is
                                // pulled back in on the next pass.
                                descriptionTrees.SelectedTree.MaskThreshold = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.MaskThreshold, 0, 1);
                                descriptionTrees.SelectedTree.MaskThreshold = Mathf.Clamp(descriptionTrees.SelectedTree.MaskThreshold, 0, 1);
                                descriptionTrees.SelectedTree.MaskThreshold = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.MaskThreshold, GUILayout.MaxWidth(44));
                                GUILayout.EndHorizontal();
                            }
                        }
                        else
                        {
                            //Map mask to nothing (null) if not enabled
                            descriptionTrees.SelectedTree.Mask = null;
                        }
                    }
                    GUILayout.EndVertical();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterMeanSeaLevel, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    // Popup position is cast to MeanSeaLevelType the same way as the mask type, so
                    // the enum must also be numbered 0, 1, 2 in order.
                    descriptionTrees.SelectedTree.MeanSeaLevelType = (MeanSeaLevelType)EditorGUILayout.Popup((int)descriptionTrees.SelectedTree.MeanSeaLevelType, Enum.GetNames(typeof(MeanSeaLevelType)));
                    GUILayout.EndHorizontal();

                    // The coast offset is shown only for the MeanSeaLevelType choices other than
                    // Unused, Above and Below.
                    if (descriptionTrees.SelectedTree.MeanSeaLevelType != MeanSeaLevelType.Unused && descriptionTrees.SelectedTree.MeanSeaLevelType != MeanSeaLevelType.Above && descriptionTrees.SelectedTree.MeanSeaLevelType != MeanSeaLevelType.Below)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterMeanSeaLevelOffset, GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionTrees.SelectedTree.CoastOffset = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.CoastOffset, 0, 1);
                        descriptionTrees.SelectedTree.CoastOffset = Mathf.Clamp(descriptionTrees.SelectedTree.CoastOffset, 0, 1);
                        descriptionTrees.SelectedTree.CoastOffset = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.CoastOffset, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }

                    //Terrain Height
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterTerrainHeight, GUILayout.Width(UIHelper.UILabelWidth));
                    // Min/max pattern: the current range is read into locals, the min field, the
                    // MinMaxSlider and the max field all edit those locals, and both are written
                    // back at the end. A field edit and a slider drag in the same pass therefore
                    // combine. The slider's outer bounds come from the range's own Min and Max.
                    float terrainHeightMax = descriptionTrees.SelectedTree.TerrainHeight.MaxValue;
                    float terrainHeightMin = descriptionTrees.SelectedTree.TerrainHeight.MinValue;
                    terrainHeightMin = EditorGUILayout.FloatField(terrainHeightMin, GUILayout.MaxWidth(44));
                    EditorGUILayout.MinMaxSlider(ref terrainHeightMin, ref terrainHeightMax, descriptionTrees.SelectedTree.TerrainHeight.Min, descriptionTrees.SelectedTree.TerrainHeight.Max);
                    terrainHeightMax = EditorGUILayout.FloatField(terrainHeightMax, GUILayout.MaxWidth(44));
                    descriptionTrees.SelectedTree.TerrainHeight.SetMaxValue(terrainHeightMax);
                    descriptionTrees.SelectedTree.TerrainHeight.SetMinValue(terrainHeightMin);
                    GUILayout.EndHorizontal();

                    //Terrain Height Smoothness
                    GUILayout.BeginHorizontal();

                    GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterTerrainSmoothness, GUILayout.Width(UIHelper.UILabelWidth));
                    // Smoothness runs from -1 to 1. The slider result is clamped, and the field
                    // result is checked against that range on the next pass.
                    descriptionTrees.SelectedTree.TerrainHeightSmoothness = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.TerrainHeightSmoothness, -1, 1);
                    descriptionTrees.SelectedTree.TerrainHeightSmoothness = Mathf.Clamp(descriptionTrees.SelectedTree.TerrainHeightSmoothness, -1, 1);
                    descriptionTrees.SelectedTree.TerrainHeightSmoothness = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.TerrainHeightSmoothness, GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    // Checked before the toggle is drawn, so the warning reflects the FollowSun
                    // value stored on the previous pass. It appears when sun direction is used but
                    // the general settings have no Sun set.
                    if (descriptionTrees.SelectedTree.FollowSun && WorldCreator.Window.UIGeneral.Settings.Sun == null)
                    {
                        UIHelper.MessageGUI(WindowMain.MainStrings.UIObjectsSunMissingMessage, MessageType.Warning, true, false);
                    }
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsUseSunDirection, GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionTrees.SelectedTree.FollowSun = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.FollowSun);
                    GUILayout.EndHorizontal();

                    // Sun direction replaces the slope controls in the panel. The slope range and
                    // smoothness stay stored while hidden, and the heatmap still receives them.
                    if (descriptionTrees.SelectedTree.FollowSun)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterInvertSunDirection, GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionTrees.SelectedTree.InvertSunDirection = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.InvertSunDirection);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsThreshold, GUILayout.Width(UIHelper.UILabelWidth));
                        // This threshold is what the heatmap request at the end passes as
                        // FollowSunSmoothness.
                        descriptionTrees.SelectedTree.FollowSunThreshold = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.FollowSunThreshold, 0, 1);
                        descriptionTrees.SelectedTree.FollowSunThreshold = Mathf.Clamp(descriptionTrees.SelectedTree.FollowSunThreshold, 0, 1);
                        descriptionTrees.SelectedTree.FollowSunThreshold = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.FollowSunThreshold, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        //Terrain Slope
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterTerrainSlope, GUILayout.Width(UIHelper.UILabelWidth));
                        // Same min/max read, edit and write-back pattern as the terrain height,
                        // applied to the slope range.
                        float terrainSlopeMax = descriptionTrees.SelectedTree.TerrainSlope.MaxValue;
                        float terrainSlopeMin = descriptionTrees.SelectedTree.TerrainSlope.MinValue;
                        terrainSlopeMin = EditorGUILayout.FloatField(terrainSlopeMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref terrainSlopeMin, ref terrainSlopeMax, descriptionTrees.SelectedTree.TerrainSlope.Min, descriptionTrees.SelectedTree.TerrainSlope.Max);
                        terrainSlopeMax = EditorGUILayout.FloatField(terrainSlopeMax, GUILayout.MaxWidth(44));
                        descriptionTrees.SelectedTree.TerrainSlope.SetMaxValue(terrainSlopeMax);
                        descriptionTrees.SelectedTree.TerrainSlope.SetMinValue(terrainSlopeMin);
                        GUILayout.EndHorizontal();

                        //Terrain Slope Smoothness
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsTerrainSlopeSmoothness, GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionTrees.SelectedTree.TerrainSlopeSmoothness = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.TerrainSlopeSmoothness, -1, 1);
                        descriptionTrees.SelectedTree.TerrainSlopeSmoothness = Mathf.Clamp(descriptionTrees.SelectedTree.TerrainSlopeSmoothness, -1, 1);
                        descriptionTrees.SelectedTree.TerrainSlopeSmoothness = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.TerrainSlopeSmoothness, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndVertical();

                //Cavity filtering
                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    //Cavity type
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsFilterCavityType, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    // Cast from the popup position as for the other enum popups. Choosing None
                    // hides the cavity settings below.
                    descriptionTrees.SelectedTree.CavityType = (CavityType)EditorGUILayout.Popup((int)descriptionTrees.SelectedTree.CavityType, Enum.GetNames(typeof(CavityType)));
                    GUILayout.EndHorizontal();

                    if (descriptionTrees.SelectedTree.CavityType != CavityType.None)
                    {
                        // Cavity steps
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsCavityFilterCavitySteps, GUILayout.Width(UIHelper.UILabelWidth));
                        // Cavity step count as an integer slider from 1 to 20.
                        descriptionTrees.SelectedTree.CavitySteps = EditorGUILayout.IntSlider(descriptionTrees.SelectedTree.CavitySteps, 1, 20);
                        GUILayout.EndHorizontal();


                        // Cavity step size
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsCavityFilterCavityStepSize, GUILayout.Width(UIHelper.UILabelWidth));
                        // Step size and strength share a 0 to 10 range, each clamped after its
                        // slider.
                        descriptionTrees.SelectedTree.CavityStepSize = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.CavityStepSize, 0, 10);
                        descriptionTrees.SelectedTree.CavityStepSize = Mathf.Clamp(descriptionTrees.SelectedTree.CavityStepSize, 0, 10);
                        descriptionTrees.SelectedTree.CavityStepSize = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.CavityStepSize, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();


                        // Cavity strength
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsCavityFilterCavityStrength, GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionTrees.SelectedTree.CavityStrength = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.CavityStrength, 0, 10);
                        descriptionTrees.SelectedTree.CavityStrength = Mathf.Clamp(descriptionTrees.SelectedTree.CavityStrength, 0, 10);
                        descriptionTrees.SelectedTree.CavityStrength = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.CavityStrength, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    //Chance
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsChance, GUILayout.Width(UIHelper.UILabelWidth));
                    // The chance value runs from 0 to 100, clamped after the slider.
                    descriptionTrees.SelectedTree.Occurence = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.Occurence, 0, 100);
                    descriptionTrees.SelectedTree.Occurence = Mathf.Clamp(descriptionTrees.SelectedTree.Occurence, 0, 100);
                    descriptionTrees.SelectedTree.Occurence = EditorGUILayout.FloatField(descriptionTrees.SelectedTree.Occurence, GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();

                    //Density Size
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsDensity, GUILayout.Width(UIHelper.UILabelWidth));
                    // Density is an int, so the float slider result is truncated. 200.7 becomes
                    // 200. The slider and clamp keep it in 64 to 512, but a value typed into the
                    // field is stored until the next pass clamps it.
                    descriptionTrees.SelectedTree.Density = (int)GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.Density, 64, 512);
                    descriptionTrees.SelectedTree.Density = Mathf.Clamp(descriptionTrees.SelectedTree.Density, 64, 512);
                    descriptionTrees.SelectedTree.Density = EditorGUILayout.IntField(descriptionTrees.SelectedTree.Density, GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                UIHelper.MessageGUI(WindowMain.MainStrings.UIObjectsSubTreesMessage, MessageType.Info, true, false);
                // The extra warning appears only when the selected tree has at least one sub-tree.
                if (descriptionTrees.SelectedTree.SubMeshes.Count > 0)
                    UIHelper.MessageGUI(WindowMain.MainStrings.UIObjectsWarning, MessageType.Warning, true, false);
                GUILayout.BeginVertical(WindowMain.StyleBlock);
                {
                    GUILayout.Label(WindowMain.MainStrings.UIObjectsSubTrees, WindowMain.StyleLabelBold, GUILayout.Width(UIHelper.UILabelWidth));
                    EditorGUILayout.Separator();

                    GUILayout.BeginHorizontal();
                    {
                        //Add new tree prefab
                        GameObject prefab = null;
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsAdd, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        // Gives this field the same control name as the main add field.
                        GUI.SetNextControlName(WindowMain.MainStrings.UIObjectsAdd);
                        prefab = (GameObject)EditorGUILayout.ObjectField(prefab, typeof(GameObject), false);

                        if (prefab != null)
                        {
                            descriptionTrees.SelectedTree.SubMeshes.Add(new SubMeshDescription());
                            // Selects the new entry. A tree with two sub-meshes gets the new one
                            // at index 2.
                            descriptionTrees.SelectedSubMeshIndex = descriptionTrees.SelectedTree.SubMeshes.Count - 1;
                            descriptionTrees.SelectedTree.SubMeshes[descriptionTrees.SelectedSubMeshIndex].Prefab = prefab;
                        }
                    }
                    GUILayout.EndHorizontal();
                    //Loop through all tree prefabs
                    if (descriptionTrees.SelectedTree.SubMeshes.Count > 0)
                    {
                        // SelectedSubMeshIndex lives on descriptionTrees and is shared by all
                        // trees. After switching to a tree with fewer sub-meshes, for example from
                        // index 3 to a tree with two, it would be out of range, so it is reset to
                        // the first entry.
                        if (descriptionTrees.SelectedSubMeshIndex > descriptionTrees.SelectedTree.SubMeshes.Count - 1)
                        {
                            descriptionTrees.SelectedSubMeshIndex = 0;
                            descriptionTrees.SelectedSubMesh = descriptionTrees.SelectedTree.SubMeshes[0];
                        }

                        //Store preview references of all the tree prefabs
                        descriptionTrees.TexturePreviewsSubMesh = new Texture[descriptionTrees.SelectedTree.SubMeshes.Count];
                        for (int counter = 0; counter < descriptionTrees.SelectedTree.SubMeshes.Count; counter++)
                        {
                            // Rebuilt each pass like the main previews, and a slot can be null
                            // until its asset preview is ready.
                            descriptionTrees.TexturePreviewsSubMesh[counter] = AssetPreview.GetAssetPreview(descriptionTrees.SelectedTree.SubMeshes[counter].Prefab);
                        }

                        GUILayout.BeginVertical(WindowMain.StyleBlock);
                        {
                            // Uses the same column formula as the main tree grid.
                            descriptionTrees.SelectedSubMeshIndex = GUILayout.SelectionGrid(descriptionTrees.SelectedSubMeshIndex, descriptionTrees.TexturePreviewsSubMesh, (int)(Math.Floor((WorldCreator.Window.position.width - 5) / (UIHelper.UIPreviewDimensionSmall + 6))), WindowMain.StyleImage, GUILayout.ExpandWidth(true));
                            // As in the main grid, focus moves to the named add field only when
                            // the sub-tree selection changed since the last pass.
                            if (descriptionTrees.SelectedSubMeshIndex != descriptionTrees.SelectedSubMeshIndexPrevious)
                                EditorGUI.FocusTextInControl(WindowMain.MainStrings.UIObjectsAdd);
                            descriptionTrees.SelectedSubMeshIndexPrevious = descriptionTrees.SelectedSubMeshIndex;
                        }
                        GUILayout.EndVertical();

                        //Store a reference of the selected tree prefab
                        descriptionTrees.SelectedSubMesh = descriptionTrees.SelectedTree.SubMeshes[descriptionTrees.SelectedSubMeshIndex];

                        //Duplicate and remove operations for the selected tree
                        EditorGUILayout.BeginHorizontal();
                        {
                            //Slightly pushes the buttons to the right.
                            GUILayout.FlexibleSpace();

                            //Removes the selected tree.
                            if (GUILayout.Button(WindowMain.MainStrings.UIObjectsRemove, GUILayout.Width(70)))
                            {
                                // Removes by reference and steps the index back, stopping at 0.
                                // Removing index 0 gives -1, which becomes 0.
                                descriptionTrees.SelectedTree.SubMeshes.Remove(descriptionTrees.SelectedSubMesh);
                                descriptionTrees.SelectedSubMeshIndex--;
                                if (descriptionTrees.SelectedSubMeshIndex < 0)
                                    descriptionTrees.SelectedSubMeshIndex = 0;

                                //Note: We have to empty the previews array, otherwise we end up with Unity errors.
                                descriptionTrees.TexturePreviewsSubMesh = descriptionTrees.SelectedTree.SubMeshes.Count == 0 ? null : new Texture[descriptionTrees.SelectedTree.SubMeshes.Count];
                            }
                            //Removes all trees.
                            if (GUILayout.Button(WindowMain.MainStrings.UIObjectsRemoveAll) && EditorUtility.DisplayDialog(WindowMain.MainStrings.UIObjectsRemoveAll, WindowMain.MainStrings.UIObjectsRemoveSubTreesConfirm, WindowMain.MainStrings.UIDialogYes, WindowMain.MainStrings.UIDialogNo))
                            {
                                // Clears all sub-trees of the selected tree after confirmation.
                                // The other trees keep their sub-trees.
                                descriptionTrees.SelectedTree.SubMeshes.Clear();
                            }
                        }
                        EditorGUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        {
                            GUILayout.Label(WindowMain.MainStrings.UIObjectsIsEnabled, GUILayout.MaxWidth(UIHelper.UILabelWidth));
                            // Each sub-tree has its own enabled flag, stored on that sub-mesh
                            // description.
                            descriptionTrees.SelectedSubMesh.IsEnabled = EditorGUILayout.Toggle(descriptionTrees.SelectedSubMesh.IsEnabled);
                        }
                        GUILayout.EndHorizontal();

                        // Closes the sub-tree block that is still open before returning. Like the
                        // other early returns, this skips the refresh at the end of the method.
                        if (!descriptionTrees.SelectedSubMesh.IsEnabled)
                        { GUILayout.EndVertical(); return; }

                        //Add new tree prefab
                        GUILayout.BeginHorizontal();
                        {
                            GUILayout.Label(WindowMain.MainStrings.UIObjectsSubTreesPrefab, GUILayout.Width(UIHelper.UILabelWidth));
                            // Lets the sub-tree's prefab be replaced after it was added through
                            // the drop slot.
                            descriptionTrees.SelectedSubMesh.Prefab = (GameObject)EditorGUILayout.ObjectField(descriptionTrees.SelectedSubMesh.Prefab, typeof(GameObject), false);
                        }
                        GUILayout.EndHorizontal();

                        // Without a prefab only the fields above are drawn. The block is closed
                        // before returning, as for a disabled sub-tree.
                        if (descriptionTrees.SelectedSubMesh.Prefab == null)
                        { GUILayout.EndVertical(); return; }

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsSubHeightOffset, GUILayout.Width(UIHelper.UILabelWidth));
                        // Sub-tree height offset from -1 to 40, clamped after the slider.
                        descriptionTrees.SelectedSubMesh.HeightOffset = GUILayout.HorizontalSlider(descriptionTrees.SelectedSubMesh.HeightOffset, -1, 40);
                        descriptionTrees.SelectedSubMesh.HeightOffset = Mathf.Clamp(descriptionTrees.SelectedSubMesh.HeightOffset, -1, 40);
                        descriptionTrees.SelectedSubMesh.HeightOffset = EditorGUILayout.FloatField(descriptionTrees.SelectedSubMesh.HeightOffset, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsLockHeightScale, GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionTrees.SelectedSubMesh.LockHeightScaleToWidthScale = EditorGUILayout.Toggle(descriptionTrees.SelectedSubMesh.LockHeightScaleToWidthScale);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsHeightScale, GUILayout.Width(UIHelper.UILabelWidth));
                        // Height scale for the sub-tree, edited through min and max fields around
                        // a MinMaxSlider.
                        float heightScaleMax = descriptionTrees.SelectedSubMesh.HeightScale.MaxValue;
                        float heightScaleMin = descriptionTrees.SelectedSubMesh.HeightScale.MinValue;
                        heightScaleMin = EditorGUILayout.FloatField(heightScaleMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref heightScaleMin, ref heightScaleMax, descriptionTrees.SelectedSubMesh.HeightScale.Min, descriptionTrees.SelectedSubMesh.HeightScale.Max);
                        heightScaleMax = EditorGUILayout.FloatField(heightScaleMax, GUILayout.MaxWidth(44));
                        descriptionTrees.SelectedSubMesh.HeightScale.SetMaxValue(heightScaleMax);
                        descriptionTrees.SelectedSubMesh.HeightScale.SetMinValue(heightScaleMin);
                        // While locked, the height range is copied into the width range. If height
                        // becomes 0.8 to 1.2, width is set to 0.8 to 1.2 as well.
                        if (descriptionTrees.SelectedSubMesh.LockHeightScaleToWidthScale)
                        {
                            descriptionTrees.SelectedSubMesh.WidthScale.SetMaxValue(heightScaleMax);
                            descriptionTrees.SelectedSubMesh.WidthScale.SetMinValue(heightScaleMin);
                        }
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsWidthScale, GUILayout.Width(UIHelper.UILabelWidth));
                        // The width row reads WidthScale after the height row may already have
                        // written it in this pass.
                        float widthScaleMax = descriptionTrees.SelectedSubMesh.WidthScale.MaxValue;
                        float widthScaleMin = descriptionTrees.SelectedSubMesh.WidthScale.MinValue;
                        widthScaleMin = EditorGUILayout.FloatField(widthScaleMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref widthScaleMin, ref widthScaleMax, descriptionTrees.SelectedSubMesh.WidthScale.Min, descriptionTrees.SelectedSubMesh.WidthScale.Max);
                        widthScaleMax = EditorGUILayout.FloatField(widthScaleMax, GUILayout.MaxWidth(44));
                        descriptionTrees.SelectedSubMesh.WidthScale.SetMaxValue(widthScaleMax);
                        descriptionTrees.SelectedSubMesh.WidthScale.SetMinValue(widthScaleMin);
                        // The reverse copy, so an edit on either row is mirrored to the other
                        // while locked.
                        if (descriptionTrees.SelectedSubMesh.LockHeightScaleToWidthScale)
                        {
                            descriptionTrees.SelectedSubMesh.HeightScale.SetMaxValue(widthScaleMax);
                            descriptionTrees.SelectedSubMesh.HeightScale.SetMinValue(widthScaleMin);
                        }
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsSubTreesOffset, GUILayout.Width(UIHelper.UILabelWidth));
                        // Offset range for the sub-tree, using the same min/max pattern.
                        float rangeMax = descriptionTrees.SelectedSubMesh.Range.MaxValue;
                        float rangeMin = descriptionTrees.SelectedSubMesh.Range.MinValue;
                        rangeMin = EditorGUILayout.FloatField(rangeMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref rangeMin, ref rangeMax, descriptionTrees.SelectedSubMesh.Range.Min, descriptionTrees.SelectedSubMesh.Range.Max);
                        rangeMax = EditorGUILayout.FloatField(rangeMax, GUILayout.MaxWidth(44));
                        descriptionTrees.SelectedSubMesh.Range.SetMaxValue(rangeMax);
                        descriptionTrees.SelectedSubMesh.Range.SetMinValue(rangeMin);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsSubTreesChange, GUILayout.Width(UIHelper.UILabelWidth));
                        // Sub-tree chance from 0 to 100, clamped after the slider.
                        descriptionTrees.SelectedSubMesh.Chance = GUILayout.HorizontalSlider(descriptionTrees.SelectedSubMesh.Chance, 0, 100);
                        descriptionTrees.SelectedSubMesh.Chance = Mathf.Clamp(descriptionTrees.SelectedSubMesh.Chance, 0, 100);
                        descriptionTrees.SelectedSubMesh.Chance = EditorGUILayout.FloatField(descriptionTrees.SelectedSubMesh.Chance, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label(WindowMain.MainStrings.UIObjectsSubTreesCount, GUILayout.Width(UIHelper.UILabelWidth));
                        // The count range is edited as floats through the same min/max pattern as
                        // the other ranges.
                        float countMax = descriptionTrees.SelectedSubMesh.Count.MaxValue;
                        float countMin = descriptionTrees.SelectedSubMesh.Count.MinValue;
                        countMin = EditorGUILayout.FloatField(countMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref countMin, ref countMax, descriptionTrees.SelectedSubMesh.Count.Min, descriptionTrees.SelectedSubMesh.Count.Max);
                        countMax = EditorGUILayout.FloatField(countMax, GUILayout.MaxWidth(44));
                        descriptionTrees.SelectedSubMesh.Count.SetMaxValue(countMax);
                        descriptionTrees.SelectedSubMesh.Count.SetMinValue(countMin);
                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndVertical();
            }

            //Refresh the heatmap preview and the noise mask after changes
            if (GUI.changed && descriptionTrees.SelectedTree != null)
            {
                // The heatmap is rebuilt here only when heatmap visualisation is on and realtime
                // terrain generation is off.
                if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                {
                    // A new request object is filled on each refresh from the current heightmap,
                    // the mean sea level and the selected tree's filter settings.
                    HeatmapDescription heatmapDescription = new HeatmapDescription();
                    heatmapDescription.HeightMap = WindowMain.Generator.Heightmap;
                    heatmapDescription.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;
                    heatmapDescription.CavityStepSize = descriptionTrees.SelectedTree.CavityStepSize;
                    heatmapDescription.CavitySteps = descriptionTrees.SelectedTree.CavitySteps;
                    heatmapDescription.CavityStrength = descriptionTrees.SelectedTree.CavityStrength;
                    // The cavity enum is turned into an integer for the generator: None gives 0,
                    // Convex gives 1 and Concave gives -1. Any other value leaves the request's
                    // default.
                    switch (descriptionTrees.SelectedTree.CavityType)
                    {
                        case CavityType.None:
                            heatmapDescription.CavityType = 0;
                            break;
                        case CavityType.Convex:
                            heatmapDescription.CavityType = 1;
                            break;
                        case CavityType.Concave:
                            heatmapDescription.CavityType = -1;
                            break;
                    }
                    heatmapDescription.FollowSun = descriptionTrees.SelectedTree.FollowSun;
                    // The sun threshold slider value is passed in the field named
                    // FollowSunSmoothness.
                    heatmapDescription.FollowSunSmoothness = descriptionTrees.SelectedTree.FollowSunThreshold;
                    heatmapDescription.InvertMask = descriptionTrees.SelectedTree.InvertMask;
                    heatmapDescription.InvertSunDirection = descriptionTrees.SelectedTree.InvertSunDirection;
                    heatmapDescription.Mask = descriptionTrees.SelectedTree.Mask;
                    heatmapDescription.MaskThreshold = descriptionTrees.SelectedTree.MaskThreshold;
                    heatmapDescription.MeanSeaLevelType = descriptionTrees.SelectedTree.MeanSeaLevelType;
                    heatmapDescription.TerrainHeight = descriptionTrees.SelectedTree.TerrainHeight;
                    heatmapDescription.TerrainHeightSmoothness = descriptionTrees.SelectedTree.TerrainHeightSmoothness;
                    heatmapDescription.TerrainSlope = descriptionTrees.SelectedTree.TerrainSlope;
                    heatmapDescription.TerrainSlopeSmoothness = descriptionTrees.SelectedTree.TerrainSlopeSmoothness;
                    // The color map choice is passed even when the distribution toggle is off; the
                    // enabled flag is sent alongside it.
                    heatmapDescription.DistributionTextureEnabled = descriptionTrees.SelectedTree.EnableTextureDistribution;
                    heatmapDescription.DistributionTextureIndex = descriptionTrees.SelectedTree.SelectedTextureDistributionIndex;
                    // Fixed at 1 for this preview request.
                    heatmapDescription.WeightMultiplicator = 1f;
                    // Writes the result into the generate panel's heatmap preview texture.
                    WindowMain.HeatmapGenerator.Generate(heatmapDescription, WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, false);
                }
                // The noise mask is rewritten whenever both noise textures exist and a mask type
                // is in use. This includes Static mode if noise textures were created while the
                // tree was in noise mode.
                if (descriptionTrees.SelectedTree.NoiseRenderTextureMask != null && descriptionTrees.SelectedTree.NoiseTextureMask != null && descriptionTrees.SelectedTree.MaskType != TextureType.Unused)
                {
                    // Renders noise into the render texture and writes it to the preview texture,
                    // using the tree's scale, seed, octaves and depth.
                    WindowMain.NoiseGenerator.WriteToTexture(descriptionTrees.SelectedTree.NoiseRenderTextureMask, descriptionTrees.SelectedTree.NoiseTextureMask, descriptionTrees.SelectedTree.MaskNoiseScale, descriptionTrees.SelectedTree.MaskNoiseSeed, descriptionTrees.SelectedTree.MaskNoiseOctaves, descriptionTrees.SelectedTree.MaskNoiseDepth);
                }
            }
        }

        #endregion

        #region Tree description
        
        /// <summary>
        /// Draws the selected tree's prefab, color, scale, rotation and radius inside its own
        /// block. It returns false with that block already closed when the tree has no prefab, and
        /// the caller then stops drawing; otherwise it returns true. The caller must still close
        /// any group it opened itself.
        /// </summary>
        private bool TreesSetting()
        {
            // Scratch values reused by every range row: _x holds a range's max, and _y or _z its
            // min. Each row reloads them before use, so nothing carries over between rows.
            float _x, _y, _z;

            GUILayout.BeginVertical(WindowMain.StyleBlock);

            //Prefab
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsPrefab, GUILayout.Width(UIHelper.UILabelWidth));
            // Asset-only field, so a scene object cannot become the tree's prefab.
            descriptionTrees.SelectedTree.Prefab = (GameObject)EditorGUILayout.ObjectField(descriptionTrees.SelectedTree.Prefab, typeof(GameObject), false);
            EditorGUILayout.EndHorizontal();

            // Closes this method's own block before reporting the missing prefab.
            if (descriptionTrees.SelectedTree.Prefab == null)
            {
                GUILayout.EndVertical();
                return false;
            }

            //Color
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsColor, GUILayout.Width(UIHelper.UILabelWidth));
            descriptionTrees.SelectedTree.Color = EditorGUILayout.ColorField(descriptionTrees.SelectedTree.Color);
            GUILayout.EndHorizontal();

            //Color range
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsColorRange, GUILayout.Width(UIHelper.UILabelWidth));
            // Color range uses the min/max pattern: read the range, edit it through a field, the
            // slider and another field, then write max and min back.
            _x = descriptionTrees.SelectedTree.ColorRange.MaxValue;
            _y = descriptionTrees.SelectedTree.ColorRange.MinValue;
            _y = EditorGUILayout.FloatField(_y, GUILayout.MaxWidth(44));
            EditorGUILayout.MinMaxSlider(ref _y, ref _x, descriptionTrees.SelectedTree.ColorRange.Min, descriptionTrees.SelectedTree.ColorRange.Max);
            _x = EditorGUILayout.FloatField(_x, GUILayout.MaxWidth(44));
            descriptionTrees.SelectedTree.ColorRange.SetMaxValue(_x);
            descriptionTrees.SelectedTree.ColorRange.SetMinValue(_y);
            GUILayout.EndHorizontal();

            //Lock height scale to width scale
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsLockHeightScale, GUILayout.Width(UIHelper.UILabelWidth));
            descriptionTrees.SelectedTree.LockHeightScaleToWidthScale = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.LockHeightScaleToWidthScale);
            GUILayout.EndHorizontal();

            //Height scale
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsHeightScale, GUILayout.Width(UIHelper.UILabelWidth));
            // Height scale range for the tree itself, with the lock flag above applied after
            // write-back.
            _x = descriptionTrees.SelectedTree.HeightScale.MaxValue;
            _y = descriptionTrees.SelectedTree.HeightScale.MinValue;
            _y = EditorGUILayout.FloatField(_y, GUILayout.MaxWidth(44));
            EditorGUILayout.MinMaxSlider(ref _y, ref _x, descriptionTrees.SelectedTree.HeightScale.Min, descriptionTrees.SelectedTree.HeightScale.Max);
            _x = EditorGUILayout.FloatField(_x, GUILayout.MaxWidth(44));
            descriptionTrees.SelectedTree.HeightScale.SetMaxValue(_x);
            descriptionTrees.SelectedTree.HeightScale.SetMinValue(_y);

            // While locked, the width range takes the height values just written. Width 0.5 to 2
            // and height 1 to 1.5 become width 1 to 1.5.
            if (descriptionTrees.SelectedTree.LockHeightScaleToWidthScale)
            {
                descriptionTrees.SelectedTree.WidthScale.SetMaxValue(_x);
                descriptionTrees.SelectedTree.WidthScale.SetMinValue(_y);
            }

            GUILayout.EndHorizontal();

            //Width scale
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsWidthScale, GUILayout.Width(UIHelper.UILabelWidth));
            _x = descriptionTrees.SelectedTree.WidthScale.MaxValue;
            // The width row uses _z for its min, then mirrors both values back into height while
            // locked. An edit on either row ends up on both.
            _z = descriptionTrees.SelectedTree.WidthScale.MinValue;
            _z = EditorGUILayout.FloatField(_z, GUILayout.MaxWidth(44));
            EditorGUILayout.MinMaxSlider(ref _z, ref _x, descriptionTrees.SelectedTree.WidthScale.Min, descriptionTrees.SelectedTree.WidthScale.Max);
            _x = EditorGUILayout.FloatField(_x, GUILayout.MaxWidth(44));
            descriptionTrees.SelectedTree.WidthScale.SetMaxValue(_x);
            descriptionTrees.SelectedTree.WidthScale.SetMinValue(_z);

            if (descriptionTrees.SelectedTree.LockHeightScaleToWidthScale)
            {
                descriptionTrees.SelectedTree.HeightScale.SetMaxValue(_x);
                descriptionTrees.SelectedTree.HeightScale.SetMinValue(_z);
            }

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsRandomRotation, GUILayout.Width(UIHelper.UILabelWidth));
            // The random rotation flag is stored here, while the rotation range below is drawn
            // whatever this flag is set to.
            descriptionTrees.SelectedTree.RandomRotation = EditorGUILayout.Toggle(descriptionTrees.SelectedTree.RandomRotation);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsRotation, GUILayout.Width(UIHelper.UILabelWidth));
            // Rotation range edited with the same min/max read, edit and write-back steps.
            _x = descriptionTrees.SelectedTree.Rotation.MaxValue;
            _y = descriptionTrees.SelectedTree.Rotation.MinValue;
            _y = EditorGUILayout.FloatField(_y, GUILayout.MaxWidth(44));
            EditorGUILayout.MinMaxSlider(ref _y, ref _x, descriptionTrees.SelectedTree.Rotation.Min, descriptionTrees.SelectedTree.Rotation.Max);
            _x = EditorGUILayout.FloatField(_x, GUILayout.MaxWidth(44));
            descriptionTrees.SelectedTree.Rotation.SetMaxValue(_x);
            descriptionTrees.SelectedTree.Rotation.SetMinValue(_y);
            GUILayout.EndHorizontal();
            //Radius
            GUILayout.BeginHorizontal();
            GUILayout.Label(WindowMain.MainStrings.UIObjectsRadius, GUILayout.Width(UIHelper.UILabelWidth));
            // Radius is kept in 0 to 500. The field shows a clamped value, but a typed value
            // beyond 500 is stored until the clamp after the slider pulls it back on the next
            // pass.
            descriptionTrees.SelectedTree.Radius = GUILayout.HorizontalSlider(descriptionTrees.SelectedTree.Radius, 0, 500);
            descriptionTrees.SelectedTree.Radius = Mathf.Clamp(descriptionTrees.SelectedTree.Radius, 0, 500);
            descriptionTrees.SelectedTree.Radius = EditorGUILayout.FloatField(Mathf.Clamp(descriptionTrees.SelectedTree.Radius, 0, 500), GUILayout.MaxWidth(44));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
            // Reached only when the prefab is set and every row has been drawn.
            return true;
        }

        #endregion
    }
}
