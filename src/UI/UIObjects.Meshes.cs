/*
 * Draws the editor panel that manages the list of prefab placements held in settingMeshes and
 * edits the placement rules of the entry selected in descriptionMeshes, rebuilding every control
 * on each GUI pass. Dropping a GameObject into the empty Objects field appends a new entry and
 * selects it. The preview grid, Duplicate, Remove and Clear then act on that list. The selected
 * entry's scale, rotation, radius, mask, spawn height, slope or sun, cavity and occurrence values
 * are read and written back in place. After the controls, if anything changed, the entry's rules
 * refresh the heatmap preview and its noise mask is regenerated.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Utilities;
using Object = UnityEngine.Object;

namespace WorldCreatorEngine.UI
{
	public sealed partial class UIObjects 
    {
        /// <summary>
        /// Runs once per editor GUI pass, layout and repaint alike. Every control is rebuilt from
        /// the current values in settingMeshes and descriptionMeshes, and every edit is written
        /// straight back into those objects. Between passes, descriptionMeshes keeps the selection
        /// index, the previous index, the selected entry and the preview array.
        /// </summary>
        private void GUIMeshes()
        {
            EditorGUILayout.Separator();

            // Styles are created fresh on each pass from the current skin; this bold copy is used
            // for the Prefab and Texture section headings.
            var labelStyle = new GUIStyle(GUI.skin.label);
            labelStyle.fontStyle = FontStyle.Bold;

            // Fixing both sides to the small preview dimension keeps every grid cell square, and
            // the same dimension is used below to work out how many cells fit in one row.
            var previewButtonStyle = new GUIStyle(GUI.skin.button);
            previewButtonStyle.fixedWidth = UIHelper.UIPreviewDimensionSmall;
            previewButtonStyle.fixedHeight = UIHelper.UIPreviewDimensionSmall;

            /* Seed */
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Randomize Seed", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // The toggle is read first because it decides which of the two seed branches below
            // runs on this same pass.
            settingMeshes.RandomSeed = EditorGUILayout.Toggle(settingMeshes.RandomSeed);
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            // With the toggle off, the user types the seed. With it on, no seed field is drawn at
            // all.
            if (!settingMeshes.RandomSeed)
            {   
                GUILayout.Label("Seed", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                settingMeshes.Seed = EditorGUILayout.IntField(settingMeshes.Seed); 
            }
            else
            {
                // While the toggle is on, Seed is overwritten with a fresh value from 0 to
                // Int32.MaxValue minus one on every pass, so the stored seed is whatever the
                // latest pass drew.
                settingMeshes.Seed = MathHelper.Random.Next(Int32.MaxValue);
            }
            EditorGUILayout.EndHorizontal();
         
            /* Gameobjects */
            GUILayout.BeginHorizontal(); // BEGIN Objects Item Add
            // Starting from null on each pass makes this field always show empty, so it works as a
            // drop slot: any GameObject assigned to it is consumed in the same pass and the field
            // shows empty again on the next.
            GameObject gameObject = null;
            GUILayout.Label("Objects", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // Names the drop slot so the selection grid below can move keyboard focus to it by
            // this name.
            GUI.SetNextControlName("UIObjectsDescriptionMeshesSelectionGrid");
            // The false argument limits the field to assets, so objects from the open scene cannot
            // be dropped in.
            gameObject = (GameObject)EditorGUILayout.ObjectField(gameObject, typeof(GameObject), false);
            if (gameObject != null)
            {
                // The new entry is appended and then selected; with two meshes already in the list
                // it lands at index 2 and SelectedIndex becomes 2, so the settings below show the
                // new entry on this very pass.
                settingMeshes.Meshes.Add(new MeshDescription());
                descriptionMeshes.SelectedIndex = settingMeshes.Meshes.Count - 1;
                settingMeshes.Meshes[descriptionMeshes.SelectedIndex].Prefab = gameObject;
            }
            GUILayout.EndHorizontal(); // END Objects Item Add

            // With an empty list the whole editing section is skipped and SelectedMesh is not
            // reassigned, so it keeps whatever reference the change handling at the end of the
            // method then checks.
            if (settingMeshes.Meshes.Count != 0)
            {
                // The preview array is rebuilt on every pass so its length matches the mesh count
                // and slot i shows mesh i, which the index returned by the selection grid depends
                // on. AssetPreview can return null while a preview is still loading, leaving that
                // cell blank until a later pass.
                descriptionMeshes.TexturePreviews = new Texture[settingMeshes.Meshes.Count];
                for (int i = 0; i < settingMeshes.Meshes.Count; i++)
                {
                    descriptionMeshes.TexturePreviews[i] = AssetPreview.GetAssetPreview(settingMeshes.Meshes[i].Prefab);
                }

                GUILayout.BeginVertical("box"); // BEGIN Objects Item Grid
                // SelectionGrid returns the index of a clicked cell, or hands back the incoming
                // index when nothing was clicked.
                descriptionMeshes.SelectedIndex = GUILayout.SelectionGrid(descriptionMeshes.SelectedIndex, descriptionMeshes.TexturePreviews,
                    (int)Math.Floor(WorldCreator.Window.position.width-5f)/(UIHelper.UIPreviewDimensionSmall+6), previewButtonStyle, GUILayout.ExpandWidth(true));
                // Comparing with the index stored on the previous pass tells a fresh click apart
                // from an unchanged selection.
                if (descriptionMeshes.SelectedIndex != descriptionMeshes.SelectedIndexPrevious)
                {
                    // When the selection changes, keyboard focus moves to the named drop slot, so
                    // it leaves whichever field of the previously shown entry held it.
                    EditorGUI.FocusTextInControl("UIObjectsDescriptionMeshesSelectionGrid");
                }
                // Stored for the comparison on the next pass.
                descriptionMeshes.SelectedIndexPrevious = descriptionMeshes.SelectedIndex;
                GUILayout.EndVertical(); // END Objects Item Grid

                // Every control below edits this object in place through the reference taken from
                // the list.
                descriptionMeshes.SelectedMesh = settingMeshes.Meshes[descriptionMeshes.SelectedIndex];

                EditorGUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();

                // The copy is appended at the end of the list while the selection stays on the
                // original entry.
                if (GUILayout.Button("Duplicate") && descriptionMeshes.SelectedMesh != null)
                {
                    settingMeshes.Meshes.Add(descriptionMeshes.SelectedMesh.Duplicate());
                }

                if (GUILayout.Button("Remove", GUILayout.Width(70f)))
                {
                    // Remove deletes the selected object by reference. The selection then steps
                    // back one place and is clamped at zero: removing index 2 of three entries
                    // selects index 1, and removing index 0 keeps index 0.
                    settingMeshes.Meshes.Remove(descriptionMeshes.SelectedMesh);
                    descriptionMeshes.SelectedIndex -= 1;
                    if (descriptionMeshes.SelectedIndex < 0)
                    {
                        descriptionMeshes.SelectedIndex = 0;
                    }

                    // The preview array is resized to the new count, or set to null when the list
                    // is now empty; the top of this section rebuilds it from the list on the next
                    // pass either way.
                    descriptionMeshes.TexturePreviews = settingMeshes.Meshes.Count == 0
                        ? null
                        : new Texture[settingMeshes.Meshes.Count];
                }

                if (GUILayout.Button("Clear"))
                {
                    // A confirmation dialog guards Clear; answering No leaves the list untouched.
                    if (EditorUtility.DisplayDialog("Clear", "Do you really want to clean all settings?", "Yes",
                        "No"))
                    {
                        settingMeshes.Meshes.Clear();
                    } 
                }
                EditorGUILayout.EndHorizontal();

                GUILayout.BeginHorizontal("box"); // BEGIN Objects Item Enabled
                GUILayout.Label("Include", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                // Include decides whether any of the remaining settings are drawn for this entry.
                descriptionMeshes.SelectedMesh.IsEnabled =
                    EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.IsEnabled);
                GUILayout.EndHorizontal(); // END Objects Item Enabled

                // An excluded entry shows only its Include toggle. Every layout group opened so
                // far is already closed here, so returning keeps Begin and End calls paired. The
                // return also skips the change handling at the end of the method, so no heatmap or
                // noise refresh happens on this pass.
                if (!descriptionMeshes.SelectedMesh.IsEnabled)
                {
                    return;
                }
                
                UIHelper.MessageGUI("Prefab", MessageType.Info);

                GUILayout.BeginVertical("box"); // BEGIN Objects - Prefab
                GUILayout.Label("Prefab", labelStyle, GUILayout.Width(UIHelper.UILabelWidth));

                GUILayout.BeginVertical("box"); // BEGIN Objects - Prefab Settings
                GUILayout.BeginHorizontal();
                GUILayout.Label("Gameobject", GUILayout.Width(UIHelper.UILabelWidth));
                // Unlike the drop slot above, this field shows the current prefab, so assigning a
                // different one replaces the prefab of the selected entry instead of adding a new
                // entry.
                descriptionMeshes.SelectedMesh.Prefab = (GameObject)EditorGUILayout.ObjectField(descriptionMeshes.SelectedMesh.Prefab, typeof(GameObject), false);
                EditorGUILayout.EndHorizontal();

                // Without a prefab the rest of the settings stay hidden. The two open vertical
                // groups are closed before returning because Unity's layout needs each Begin call
                // matched by an End in the same pass. This return also skips the change handling
                // at the end.
                if (descriptionMeshes.SelectedMesh.Prefab == null)
                {
                    GUILayout.EndVertical(); // END Objects - Prefab Settings
                    GUILayout.EndVertical(); // END Objects - Prefab
                    return;
                }

                /* Scaling */
                GUILayout.BeginHorizontal();
                GUILayout.Label("Scale Lock", GUILayout.Width(UIHelper.UILabelWidth));
                // When locked, the height and width range blocks below copy their values into each
                // other.
                descriptionMeshes.SelectedMesh.LockHeightScaleToWidthScale =
                    EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.LockHeightScaleToWidthScale);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Height Offset", GUILayout.Width(UIHelper.UILabelWidth));
                // The slider and the number field edit the same value: the slider result feeds the
                // field, and the field shows it clamped to -10..10. A number typed outside that
                // range is stored for this pass, then drawn clamped and stored clamped from the
                // next pass on.
                descriptionMeshes.SelectedMesh.HeightOffset =
                    GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.HeightOffset, -10, 10);
                descriptionMeshes.SelectedMesh.HeightOffset =
                    EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.HeightOffset, -10, 10),
                        GUILayout.MaxWidth(44f));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Height Scale", GUILayout.Width(UIHelper.UILabelWidth));
                // Each range row reads the current min and max, lets the left field, then the
                // MinMaxSlider limited by the range's own Min and Max bounds, then the right field
                // edit them in turn, and writes max before min.
                var heightMax = descriptionMeshes.SelectedMesh.HeightScale.MaxValue;
                var heightMin = descriptionMeshes.SelectedMesh.HeightScale.MinValue;
                heightMin = EditorGUILayout.FloatField(heightMin, GUILayout.MaxWidth(44f));
                // MinMaxSlider updates heightMin and heightMax through the ref parameters when its
                // handles are dragged.
                EditorGUILayout.MinMaxSlider(ref heightMin, ref heightMax, descriptionMeshes.SelectedMesh.HeightScale.Min, descriptionMeshes.SelectedMesh.HeightScale.Max);
                heightMax = EditorGUILayout.FloatField(heightMax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.HeightScale.SetMaxValue(heightMax);
                descriptionMeshes.SelectedMesh.HeightScale.SetMinValue(heightMin);
                // With the lock on, the height range is copied onto width here, and the width
                // block then copies its values back onto height. If only height changed, width
                // picks up the new values and the copy back changes nothing. If only width
                // changed, its values overwrite height. Either way both ranges are handed the same
                // min and max by the end of the pass.
                if (descriptionMeshes.SelectedMesh.LockHeightScaleToWidthScale)
                {
                    descriptionMeshes.SelectedMesh.WidthScale.SetMaxValue(heightMax);
                    descriptionMeshes.SelectedMesh.WidthScale.SetMinValue(heightMin);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Width Scale", GUILayout.Width(UIHelper.UILabelWidth));
                var widthMax = descriptionMeshes.SelectedMesh.WidthScale.MaxValue;
                var widthMin = descriptionMeshes.SelectedMesh.WidthScale.MinValue;
                widthMin = EditorGUILayout.FloatField(widthMin, GUILayout.MaxWidth(44f));
                EditorGUILayout.MinMaxSlider(ref widthMin, ref widthMax, descriptionMeshes.SelectedMesh.WidthScale.Min, descriptionMeshes.SelectedMesh.WidthScale.Max);
                widthMax = EditorGUILayout.FloatField(widthMax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.WidthScale.SetMaxValue(widthMax);
                descriptionMeshes.SelectedMesh.WidthScale.SetMinValue(widthMin);
                if (descriptionMeshes.SelectedMesh.LockHeightScaleToWidthScale)
                {
                    descriptionMeshes.SelectedMesh.HeightScale.SetMaxValue(widthMax);
                    descriptionMeshes.SelectedMesh.HeightScale.SetMinValue(widthMin);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Rotation X", GUILayout.Width(UIHelper.UILabelWidth));
                // The three rotation rows repeat the range pattern, one per axis, with no lock
                // linking them.
                var rotationXmax = descriptionMeshes.SelectedMesh.RotationX.MaxValue;
                var rotationXmin = descriptionMeshes.SelectedMesh.RotationX.MinValue;
                rotationXmin = EditorGUILayout.FloatField(rotationXmin, GUILayout.MaxWidth(44f));
                EditorGUILayout.MinMaxSlider(ref rotationXmin, ref rotationXmax, descriptionMeshes.SelectedMesh.RotationX.Min, descriptionMeshes.SelectedMesh.RotationX.Max);
                rotationXmax = EditorGUILayout.FloatField(rotationXmax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.RotationX.SetMaxValue(rotationXmax);
                descriptionMeshes.SelectedMesh.RotationX.SetMinValue(rotationXmin);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Rotation Y", GUILayout.Width(UIHelper.UILabelWidth));
                var rotationYmax = descriptionMeshes.SelectedMesh.RotationY.MaxValue;
                var rotationYmin = descriptionMeshes.SelectedMesh.RotationY.MinValue;
                rotationYmin = EditorGUILayout.FloatField(rotationYmin, GUILayout.MaxWidth(44f));
                EditorGUILayout.MinMaxSlider(ref rotationYmin, ref rotationYmax, descriptionMeshes.SelectedMesh.RotationY.Min, descriptionMeshes.SelectedMesh.RotationY.Max);
                rotationYmax = EditorGUILayout.FloatField(rotationYmax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.RotationY.SetMaxValue(rotationYmax);
                descriptionMeshes.SelectedMesh.RotationY.SetMinValue(rotationYmin);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Rotation Z", GUILayout.Width(UIHelper.UILabelWidth));
                var rotationZmax = descriptionMeshes.SelectedMesh.RotationZ.MaxValue;
                var rotationZmin = descriptionMeshes.SelectedMesh.RotationZ.MinValue;
                rotationZmin = EditorGUILayout.FloatField(rotationZmin, GUILayout.MaxWidth(44f));
                EditorGUILayout.MinMaxSlider(ref rotationZmin, ref rotationZmax, descriptionMeshes.SelectedMesh.RotationZ.Min, descriptionMeshes.SelectedMesh.RotationZ.Max);
                rotationZmax = EditorGUILayout.FloatField(rotationZmax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.RotationZ.SetMaxValue(rotationZmax);
                descriptionMeshes.SelectedMesh.RotationZ.SetMinValue(rotationZmin);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Radius", GUILayout.Width(UIHelper.UILabelWidth));
                // Same slider and field pairing as Height Offset, clamped to 0..500.
                descriptionMeshes.SelectedMesh.Radius =
                    GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.Radius, 0, 500);
                descriptionMeshes.SelectedMesh.Radius =
                    EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.Radius, 0, 500),
                        GUILayout.MaxWidth(44f));
                GUILayout.EndHorizontal();

                GUILayout.EndVertical(); // END Objects - Prefab Settings

                GUILayout.EndVertical(); // END Objects - Prefab

                UIHelper.MessageGUI("Spawning", MessageType.Info);

                GUILayout.BeginVertical("box"); // BEGIN Spawning
                GUILayout.Label("Texture", labelStyle, GUILayout.Width(UIHelper.UILabelWidth));

                /* Texture Distribution */
                if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count != 0)
                {
                    GUILayout.BeginVertical("box");
                    if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count != 0)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Texture Distribution", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        descriptionMeshes.SelectedMesh.EnableTextureDistribution =
                            EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.EnableTextureDistribution);
                        GUILayout.EndHorizontal();

                        if (descriptionMeshes.SelectedMesh.EnableTextureDistribution)
                        {
                            EditorGUILayout.Separator();

                            // One row per eight textures, rounded up. Ten textures give ceil(10 /
                            // 8) = 2 rows, and the second row holds only indexes 8 and 9 because
                            // the check below drops indexes past the count.
                            for (var i = 0;
                                i <
                                Math.Ceiling((float)WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count / 8d);
                                i++)
                            {
                                GUILayout.BeginHorizontal();
                                for (var j = 0; j < 8; j++)
                                {
                                    // Flattens row i and column j into a texture index; row 1,
                                    // column 1 gives 9.
                                    var currentIndex = i*8 + j;
                                    if (currentIndex < WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count)
                                    {
                                        LoadTexturesForReliefTerrainPack();

                                        // The button face is the asset preview of that texture
                                        // description's diffuse map.
                                        Texture textureDistributionPreview = AssetPreview.GetAssetPreview(WorldCreator.Window.UITexturing.Settings.TextureDescriptions[currentIndex].MapDiffuse);

                                        // The stored index is drawn with the selected style and
                                        // every other cell with the deselected style. Clicking a
                                        // cell stores its index, which is kept even when
                                        // distribution is switched off.
                                        var distributionStyle = currentIndex == descriptionMeshes.SelectedMesh.SelectedTextureDistributionIndex
                                            ? UIHelper.StyleButtonSelected
                                            : UIHelper.StyleButtonDeSelected;
                                        if (GUILayout.Button(textureDistributionPreview, distributionStyle, GUILayout.Width(44), GUILayout.Height(44)))
                                        {
                                            descriptionMeshes.SelectedMesh.SelectedTextureDistributionIndex = currentIndex;
                                        }
                                    }
                                }
                                GUILayout.EndHorizontal();
                            }
                        }
                    }
                    else
                    {
                        descriptionMeshes.SelectedMesh.EnableTextureDistribution = false;
                        descriptionMeshes.SelectedMesh.SelectedTextureDistributionIndex = 0;
                    }
                    GUILayout.EndVertical();
                }

                GUILayout.BeginVertical("box"); 

                /* Texturing */
                GUILayout.BeginHorizontal();
                GUILayout.Label("Mask Type", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                // The popup works on positions. Casting its result back to TextureType is correct
                // only while the enum's values run 0, 1, 2 and so on in the order Enum.GetNames
                // returns them. The same holds for the MeanSeaLevelType and CavityType popups
                // below.
                descriptionMeshes.SelectedMesh.MaskType =
                    (TextureType)EditorGUILayout.Popup((int)descriptionMeshes.SelectedMesh.MaskType,
                        Enum.GetNames(typeof(TextureType)));
                GUILayout.EndHorizontal();

                if (descriptionMeshes.SelectedMesh.MaskType != TextureType.Unused)
                {
                    // A Static mask takes a texture asset; any other type except Unused builds a
                    // noise mask instead.
                    if (descriptionMeshes.SelectedMesh.MaskType == TextureType.Static)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Mask Texture", GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionMeshes.SelectedMesh.Mask =
                            (Texture2D)
                                EditorGUILayout.ObjectField(descriptionMeshes.SelectedMesh.Mask,
                                    typeof(Texture2D), true);
                        if (descriptionMeshes.SelectedMesh.Mask != null)
                        {
                            // A texture picked as mask is made CPU-readable. If its importer has
                            // isReadable off, the flag is set and the asset is reimported at once
                            // with a forced update, and a console warning is logged. The null
                            // check covers objects that have no TextureImporter.
                            var assetPath = AssetDatabase.GetAssetPath(descriptionMeshes.SelectedMesh.Mask);
                            var textureImporter = (TextureImporter)AssetImporter.GetAtPath(assetPath);

                            if (textureImporter != null && !textureImporter.isReadable)
                            {
                                textureImporter.isReadable = true;
                                AssetDatabase.ImportAsset(assetPath, ImportAssetOptions.ForceUpdate);
                                Debug.LogWarning("Texture was not readable. Reimported to serve sufficient parameters.");
                            }
                        }
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();

                        GUILayout.Label("Noisemap Resolution", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        // The resolution is stored as a power of two, and the popup works on
                        // exponents offset by 6. A stored 256 has log2 of 8 and shows entry 2;
                        // picking entry 3 stores 2^(6+3) = 512. Entry 0 therefore maps to 64.
                        descriptionMeshes.SelectedMesh.MaskNoisemapResolution =
                            (int)
                                Math.Pow(2,
                                    6 +
                                    EditorGUILayout.Popup(
                                        (int)Math.Log(descriptionMeshes.SelectedMesh.MaskNoisemapResolution, 2.0) - 6,
                                        Enum.GetNames(typeof (NoisemapResolution))));

                        GUILayout.EndHorizontal();

                        // Both mask textures are created at the chosen resolution whenever either
                        // is missing. The RenderTexture has no depth buffer, and the Texture2D is
                        // ARGB32 without mipmaps.
                        if (descriptionMeshes.SelectedMesh.NoiseRenderTextureMask == null ||
                            descriptionMeshes.SelectedMesh.NoiseTextureMask == null)
                        {
                            descriptionMeshes.SelectedMesh.NoiseRenderTextureMask = new RenderTexture(
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution,
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution, 0);
                            descriptionMeshes.SelectedMesh.NoiseTextureMask = new Texture2D(
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution,
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        // Only the RenderTexture width is compared, since the code here always
                        // creates both textures together at the same square size. After a
                        // resolution change, the old pair is destroyed immediately before a new
                        // pair at the new size replaces it.
                        if (descriptionMeshes.SelectedMesh.NoiseRenderTextureMask.width !=
                            descriptionMeshes.SelectedMesh.MaskNoisemapResolution)
                        {
                            UnityEngine.Object.DestroyImmediate(descriptionMeshes.SelectedMesh.NoiseRenderTextureMask);
                            UnityEngine.Object.DestroyImmediate(descriptionMeshes.SelectedMesh.NoiseTextureMask);
                            descriptionMeshes.SelectedMesh.NoiseRenderTextureMask = new RenderTexture(
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution,
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution, 0);
                            descriptionMeshes.SelectedMesh.NoiseTextureMask = new Texture2D(
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution,
                                descriptionMeshes.SelectedMesh.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        GUILayout.BeginHorizontal();

                        GUILayout.BeginVertical();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Scale", GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionMeshes.SelectedMesh.MaskNoiseScale =
                            GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.MaskNoiseScale, 0f, 100f);
                        descriptionMeshes.SelectedMesh.MaskNoiseScale =
                            EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.MaskNoiseScale, 0f, 100f),
                                GUILayout.MaxWidth(50f));
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Seed", GUILayout.Width(UIHelper.UILabelWidth));
                        // The noise seed is limited to 0..1024 by the slider, independent of the
                        // entry list's Seed above.
                        descriptionMeshes.SelectedMesh.MaskNoiseSeed =
                            EditorGUILayout.IntSlider(descriptionMeshes.SelectedMesh.MaskNoiseSeed, 0,
                                1024);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Octaves", GUILayout.Width(UIHelper.UILabelWidth));
                        // Octaves are limited to 1..16.
                        descriptionMeshes.SelectedMesh.MaskNoiseOctaves =
                            EditorGUILayout.IntSlider(descriptionMeshes.SelectedMesh.MaskNoiseOctaves, 1, 16);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Depth", GUILayout.Width(UIHelper.UILabelWidth));
                        descriptionMeshes.SelectedMesh.MaskNoiseDepth =
                            GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.MaskNoiseDepth, 0, 2);
                        descriptionMeshes.SelectedMesh.MaskNoiseDepth =
                            EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.MaskNoiseDepth, 0, 2),
                                GUILayout.MaxWidth(50f));
                        GUILayout.EndHorizontal();
                        GUILayout.EndVertical();
                        // Shows the CPU-side noise texture as a preview square. Its pixels are
                        // written by the noise generator in the change handling at the end of the
                        // method, so edits appear from the pass after they are made.
                        GUILayout.Box(descriptionMeshes.SelectedMesh.NoiseTextureMask,
                            GUILayout.Width(UIHelper.UIPreviewDimensionSmall),
                            GUILayout.Height(UIHelper.UIPreviewDimensionSmall));

                        // Pointing Mask at the noise texture lets the Invert and Threshold
                        // controls below, and the heatmap description, use the generated noise as
                        // the mask.
                        descriptionMeshes.SelectedMesh.Mask = descriptionMeshes.SelectedMesh.NoiseTextureMask;

                        EditorGUILayout.EndHorizontal();
                    }

                    // Invert and Threshold appear only once a mask exists. For a Static mask, that
                    // means a texture has been picked.
                    if (descriptionMeshes.SelectedMesh.Mask != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Invert Mask", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        descriptionMeshes.SelectedMesh.InvertMask =
                            EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.InvertMask);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Threshold", GUILayout.Width(UIHelper.UILabelWidth));
                        // Threshold uses the same slider and field pairing, clamped to 0..1.
                        descriptionMeshes.SelectedMesh.MaskThreshold =
                            GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.MaskThreshold, 0f, 1f);
                        descriptionMeshes.SelectedMesh.MaskThreshold =
                            EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.MaskThreshold, 0f, 1f),
                                GUILayout.MaxWidth(44f));
                        GUILayout.EndHorizontal();
                    }
                }
                else
                {
                    // Choosing Unused drops any mask reference, so the heatmap description
                    // receives a null mask.
                    descriptionMeshes.SelectedMesh.Mask = null;
                }
                GUILayout.EndVertical(); 

                GUILayout.BeginVertical("box"); // BEGIN Spawn Height
                /* Mean Sea Level Type */
                GUILayout.BeginHorizontal();
                GUILayout.Label("Spawn Height", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                descriptionMeshes.SelectedMesh.MeanSeaLevelType = (MeanSeaLevelType) EditorGUILayout.Popup((int) descriptionMeshes.SelectedMesh.MeanSeaLevelType,
                    Enum.GetNames(typeof (MeanSeaLevelType)));
                GUILayout.EndHorizontal();

                /* Coast Offset */
                if (descriptionMeshes.SelectedMesh.MeanSeaLevelType != MeanSeaLevelType.Unused &&
                    descriptionMeshes.SelectedMesh.MeanSeaLevelType != MeanSeaLevelType.Above &&
                    descriptionMeshes.SelectedMesh.MeanSeaLevelType != MeanSeaLevelType.Below)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Coast Offset", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.CoastOffset =
                        GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.CoastOffset, 0f, 1f);
                    descriptionMeshes.SelectedMesh.CoastOffset =
                        EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.CoastOffset, 0f, 1f),
                            GUILayout.MaxWidth(44f));
                    GUILayout.EndHorizontal();
                }
                
                /* Terrain Height */
                GUILayout.BeginHorizontal();
                GUILayout.Label("Terrain Height", GUILayout.Width(UIHelper.UILabelWidth));
                // Same range pattern as the scale rows, limited by the TerrainHeight range's own
                // Min and Max bounds.
                var terrainHeightMax = descriptionMeshes.SelectedMesh.TerrainHeight.MaxValue;
                var terrainHeightMin = descriptionMeshes.SelectedMesh.TerrainHeight.MinValue;
                terrainHeightMin = EditorGUILayout.FloatField(terrainHeightMin, GUILayout.MaxWidth(44f));
                EditorGUILayout.MinMaxSlider(ref terrainHeightMin, ref terrainHeightMax, descriptionMeshes.SelectedMesh.TerrainHeight.Min, descriptionMeshes.SelectedMesh.TerrainHeight.Max);
                terrainHeightMax = EditorGUILayout.FloatField(terrainHeightMax, GUILayout.MaxWidth(44f));
                descriptionMeshes.SelectedMesh.TerrainHeight.SetMaxValue(terrainHeightMax);
                descriptionMeshes.SelectedMesh.TerrainHeight.SetMinValue(terrainHeightMin);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Slope Smoothness", GUILayout.Width(UIHelper.UILabelWidth));
                // Slider and field pairing clamped to -1..1.
                descriptionMeshes.SelectedMesh.TerrainHeightSmoothness = GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.TerrainHeightSmoothness, -1, 1);
                descriptionMeshes.SelectedMesh.TerrainHeightSmoothness =
                    EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.TerrainHeightSmoothness, -1, 1), GUILayout.MaxWidth(44f));
                GUILayout.EndHorizontal();

                GUILayout.EndVertical(); // END Spawn Height

                GUILayout.BeginVertical("box"); // BEGIN Slope
                // The warning reads the Follow Sun value stored before the toggle below is drawn,
                // so it reflects the previous pass. It fires when no Sun is set in the general
                // settings.
                if (descriptionMeshes.SelectedMesh.FollowSun && WorldCreator.Window.UIGeneral.Settings.Sun == null)
                {
                    UIHelper.MessageGUI("You enabled Follow Sun i setting but no Sun was selected.", MessageType.Warning);
                }
                GUILayout.BeginHorizontal();
                GUILayout.Label("Follow Sun", GUILayout.Width(UIHelper.UILabelWidth));

                descriptionMeshes.SelectedMesh.FollowSun = EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.FollowSun);
                GUILayout.EndHorizontal();

                // With Follow Sun on, the sun controls replace the slope range. The slope values
                // stay stored and still go into the heatmap description.
                if (descriptionMeshes.SelectedMesh.FollowSun)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Invert Direction", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.InvertSunDirection = EditorGUILayout.Toggle(descriptionMeshes.SelectedMesh.InvertSunDirection);
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Angle Smoothness", GUILayout.Width(UIHelper.UILabelWidth));
                    // Angle Smoothness is kept in FollowSunThreshold, clamped to 1..100, and the
                    // heatmap receives it as FollowSunSmoothness.
                    descriptionMeshes.SelectedMesh.FollowSunThreshold =
                        GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.FollowSunThreshold, 1f, 100f);
                    descriptionMeshes.SelectedMesh.FollowSunThreshold =
                        EditorGUILayout.FloatField(
                            Mathf.Clamp(descriptionMeshes.SelectedMesh.FollowSunThreshold, 1f, 100f),
                            GUILayout.MaxWidth(44f));
                    GUILayout.EndHorizontal();
                }
                else
                {
                    /* Slope */
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Slope", GUILayout.Width(UIHelper.UILabelWidth));
                    var slopeMax = descriptionMeshes.SelectedMesh.TerrainSlope.MaxValue;
                    var slopeMin = descriptionMeshes.SelectedMesh.TerrainSlope.MinValue;
                    slopeMin = EditorGUILayout.FloatField(slopeMin, GUILayout.MaxWidth(44f));
                    // Same range pattern, limited by TerrainSlope's Min and Max bounds.
                    EditorGUILayout.MinMaxSlider(ref slopeMin, ref slopeMax, descriptionMeshes.SelectedMesh.TerrainSlope.Min, descriptionMeshes.SelectedMesh.TerrainSlope.Max);
                    slopeMax = EditorGUILayout.FloatField(slopeMax, GUILayout.MaxWidth(44f));
                    descriptionMeshes.SelectedMesh.TerrainSlope.SetMaxValue(slopeMax);
                    descriptionMeshes.SelectedMesh.TerrainSlope.SetMinValue(slopeMin);
                    GUILayout.EndHorizontal();

                    /* Slope Smoothness */
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Slope Smoothness", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.TerrainSlopeSmoothness = GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.TerrainSlopeSmoothness, -1, 1);
                    descriptionMeshes.SelectedMesh.TerrainSlopeSmoothness =
                        EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.TerrainSlopeSmoothness, -1, 1), GUILayout.MaxWidth(44f));
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical(); // END Slope

                GUILayout.BeginVertical("box"); // BEGIN Cavity
                GUILayout.BeginHorizontal();
                GUILayout.Label("Cavity Type", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                descriptionMeshes.SelectedMesh.CavityType = (CavityType)EditorGUILayout.Popup((int)descriptionMeshes.SelectedMesh.CavityType,
                    Enum.GetNames(typeof(CavityType)));
                GUILayout.EndHorizontal();

                // Steps, step size and strength are shown only when a cavity type is chosen. Their
                // values are kept while hidden and are still copied into the heatmap description.
                if (descriptionMeshes.SelectedMesh.CavityType != CavityType.None)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Steps", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.CavitySteps = EditorGUILayout.IntSlider(descriptionMeshes.SelectedMesh.CavitySteps, 1, 20);
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Step Size", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.CavityStepSize = GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.CavityStepSize, 0, 10);
                    descriptionMeshes.SelectedMesh.CavityStepSize =
                        EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.CavityStepSize, 0, 10),
                            GUILayout.MaxWidth(44f));
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cavity Strength", GUILayout.Width(UIHelper.UILabelWidth));
                    descriptionMeshes.SelectedMesh.CavityStrength = GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.CavityStrength, 0, 10);
                    descriptionMeshes.SelectedMesh.CavityStrength =
                        EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.CavityStrength, 0, 10),
                            GUILayout.MaxWidth(44f));
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical(); // END Cavity

                GUILayout.BeginVertical("box"); // BEGIN Accumulation
                GUILayout.BeginHorizontal();
                GUILayout.Label("Occurence", GUILayout.Width(UIHelper.UILabelWidth));
                // Occurrence uses the slider and field pairing clamped to 0..100.
                descriptionMeshes.SelectedMesh.Occurence = GUILayout.HorizontalSlider(descriptionMeshes.SelectedMesh.Occurence,
                    0, 100);
                descriptionMeshes.SelectedMesh.Occurence =
                    EditorGUILayout.FloatField(Mathf.Clamp(descriptionMeshes.SelectedMesh.Occurence, 0, 100),
                        GUILayout.MaxWidth(44f));
                GUILayout.EndHorizontal();
                GUILayout.EndVertical(); // END Accumulation

                GUILayout.EndVertical(); // END Spawning
            }

            // GUI.changed turns true when a control edited a value during this pass. The
            // SelectedMesh check guards the case where no entry has been selected yet.
            if (GUI.changed && descriptionMeshes.SelectedMesh != null)
            {
                // The heatmap is rebuilt here only when heatmap visualisation is on and realtime
                // terrain generation is off.
                if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps &&
                    !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                {
                    // A new description is built on each change. It takes the generator's current
                    // heightmap and the global mean sea level, plus every placement rule of the
                    // selected entry.
                    var heatmapDescription = new HeatmapDescription();
                    heatmapDescription.HeightMap = WindowMain.Generator.Heightmap;
                    heatmapDescription.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;
                    heatmapDescription.CavityStepSize = descriptionMeshes.SelectedMesh.CavityStepSize;
                    heatmapDescription.CavitySteps = descriptionMeshes.SelectedMesh.CavitySteps;
                    heatmapDescription.CavityStrength = descriptionMeshes.SelectedMesh.CavityStrength;
                    // The cavity type becomes a signed number: None gives 0, Convex 1 and Concave
                    // -1.
                    switch (descriptionMeshes.SelectedMesh.CavityType)
                    {
                        case CavityType.None: heatmapDescription.CavityType = 0;
                            break;
                        case CavityType.Convex: heatmapDescription.CavityType = 1;
                            break;
                        case CavityType.Concave: heatmapDescription.CavityType = -1;
                            break;
                    }

                    heatmapDescription.FollowSun = descriptionMeshes.SelectedMesh.FollowSun;
                    heatmapDescription.FollowSunSmoothness = descriptionMeshes.SelectedMesh.FollowSunThreshold;
                    heatmapDescription.InvertMask = descriptionMeshes.SelectedMesh.InvertMask;
                    heatmapDescription.InvertSunDirection = descriptionMeshes.SelectedMesh.InvertSunDirection;
                    heatmapDescription.Mask = descriptionMeshes.SelectedMesh.Mask;
                    heatmapDescription.MaskThreshold = descriptionMeshes.SelectedMesh.MaskThreshold;
                    heatmapDescription.MeanSeaLevelType = descriptionMeshes.SelectedMesh.MeanSeaLevelType;
                    heatmapDescription.TerrainHeight = descriptionMeshes.SelectedMesh.TerrainHeight;
                    heatmapDescription.TerrainHeightSmoothness = descriptionMeshes.SelectedMesh.TerrainHeightSmoothness;
                    heatmapDescription.TerrainSlope = descriptionMeshes.SelectedMesh.TerrainSlope;
                    heatmapDescription.TerrainSlopeSmoothness = descriptionMeshes.SelectedMesh.TerrainSlopeSmoothness;
                    heatmapDescription.DistributionTextureEnabled =
                        descriptionMeshes.SelectedMesh.EnableTextureDistribution;
                    heatmapDescription.DistributionTextureIndex =
                        descriptionMeshes.SelectedMesh.SelectedTextureDistributionIndex;
                    // The selected entry is previewed with a fixed weight of 1.
                    heatmapDescription.WeightMultiplicator = 1.0f ;

                        // Generate writes into the heatmap preview texture held by the Generate
                        // panel's description.
                        WindowMain.HeatmapGenerator.Generate(heatmapDescription,
                            WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, false);
                }

                // The noise preview is refreshed whenever both mask textures exist and the mask
                // type is not Unused. This includes Static, so noise textures created earlier are
                // still rewritten after switching to a static mask. Scale, seed, octaves and depth
                // come from the selected entry.
                if (descriptionMeshes.SelectedMesh.NoiseRenderTextureMask != null &&
                    descriptionMeshes.SelectedMesh.NoiseTextureMask != null &&
                    descriptionMeshes.SelectedMesh.MaskType != TextureType.Unused)
                {
                    /* Update Noise Preview */
                    WindowMain.NoiseGenerator.WriteToTexture(descriptionMeshes.SelectedMesh.NoiseRenderTextureMask,
                        descriptionMeshes.SelectedMesh.NoiseTextureMask, descriptionMeshes.SelectedMesh.MaskNoiseScale,
                        descriptionMeshes.SelectedMesh.MaskNoiseSeed, descriptionMeshes.SelectedMesh.MaskNoiseOctaves,
                        descriptionMeshes.SelectedMesh.MaskNoiseDepth);
                }
            }
        }
    }
}
