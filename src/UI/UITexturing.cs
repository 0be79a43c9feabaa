/*
 * Draws the editor panel that edits the terrain's texture list and the placement rules of the
 * selected texture, and exports a colour preview of the terrain's splat weights. Draw runs on
 * every editor GUI pass. It reads and writes the texture list held in settings, and keeps scroll,
 * selection, previews and swap state in description. After any change it regenerates the heatmap
 * preview and the noise textures through generators on the main window. Reordering textures also
 * rewrites the texture indices held by tree, detail, detail mesh and mesh entries elsewhere in the
 * window, and ExportAsRaw, reached only from its button, makes diffuse textures readable for the
 * length of the export.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEditor;
    using UnityEngine;
    using Enumerations;
    using Settings;
    using Utilities;

    /// <summary>
    /// Provides texturing UI.
    /// </summary>
    [Serializable]
    public sealed class UITexturing
    {
        /// <summary>
        /// Description.
        /// </summary>
        [SerializeField]
        private UITexturingDescription description = new UITexturingDescription();

        /// <summary>
        /// Texturing settings.
        /// </summary>
        [SerializeField]
        private UITexturingSettings settings = new UITexturingSettings();

        /// <summary>
        /// Initializes a new instance of the <see cref="UITexturing" /> class.
        /// </summary>
        public UITexturing()
        {
            // Assigns fresh default instances to both fields, the same as their initialisers, so a
            // new panel starts with default view state and default texture settings.
            this.description = new UITexturingDescription();
            this.settings = new UITexturingSettings();
        }

        /// <summary>
        /// Gets or sets texturing settings.
        /// </summary>
        public UITexturingSettings Settings
        {
            get
            {
                // Returns the live settings object rather than a copy, so edits a caller makes to
                // its texture list are what the next Draw pass displays and writes back.
                return this.settings;
            }

            set
            {
                // Replaces the whole settings object; the view state in description, including
                // SelectedIndex, is left as it was, and the next Draw pass works on the list the
                // new object holds.
                this.settings = value;
            }
        }

        /// <summary>
        /// Gets UI description.
        /// </summary>
        public UITexturingDescription Description
        {
            get
            {
                // Exposes the view state (scroll position, selection, previews, switch mode and
                // the selected texture) for other panels to read; only the reference is read-only,
                // and the object itself stays mutable.
                return this.description;
            }
        }

        /// <summary>
        /// Draw UI.
        /// </summary>
        public void Draw()
        {
            // Styles are built anew on every pass: a bold label for section headings, and a button
            // style fixed to the small preview size so every cell of the texture grid is square
            // and the same size.
            GUIStyle styleCenterAlignmentText = new GUIStyle((GUIStyle)"Label");
            styleCenterAlignmentText.fontStyle = FontStyle.Bold;
            GUIStyle styleFixedIcon = new GUIStyle((GUIStyle)"Button");
            styleFixedIcon.fixedWidth = WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall;
            styleFixedIcon.fixedHeight = WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall;

            // The outer vertical group and the scroll view opened here are closed both at the end
            // of the method and in the early return for a disabled texture; any new exit path must
            // close them too, or the layout groups become unbalanced.
            EditorGUILayout.BeginVertical();
            // The scroll position is kept in description so it survives between passes;
            // BeginScrollView returns the position the user has scrolled to.
            this.description.ScrollPosition = EditorGUILayout.BeginScrollView(this.description.ScrollPosition);

            WorldCreatorEngine.Utilities.UIHelper.MessageGUI("Add new texture.", MessageType.Info);
            GUILayout.BeginHorizontal();
            // The picker is bound to a fresh null local on every pass, so it always shows empty
            // and acts as a drop target: it yields a texture only on the pass in which the user
            // picks one.
            Texture2D newTexture = null;
            GUILayout.Label("Diffuse", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
            // Naming the control lets the selection handler below move keyboard focus onto it.
            GUI.SetNextControlName("TextureAdd");
            newTexture = (Texture2D)EditorGUILayout.ObjectField(newTexture, typeof(Texture2D), false);
            // A picked texture appends a new entry, makes it the selection and sets its diffuse
            // map; with three textures already listed, the new entry lands at index 3 and
            // SelectedIndex becomes 3.
            if (newTexture != null)
            {
                this.settings.TextureDescriptions.Add(new TextureDescription());
                // The preview array is sized to the new count here and is rebuilt again below in
                // the same pass.
                this.description.TexturePreviews = new Texture[this.settings.TextureDescriptions.Count];
                this.description.SelectedIndex = this.settings.TextureDescriptions.Count - 1;
                this.settings.TextureDescriptions[this.description.SelectedIndex].MapDiffuse = newTexture;
            }

            GUILayout.EndHorizontal();
            // Everything from the grid down to the weight controls needs at least one texture;
            // with an empty list only the add picker and the scroll view are drawn, and
            // SelectedTexture is not refreshed.
            if (this.settings.TextureDescriptions.Count > 0)
            {
                // Previews are rebuilt from each entry's diffuse map on every pass, so the grid
                // follows reordering, swaps and deletes without extra bookkeeping.
                this.description.TexturePreviews = new Texture[this.settings.TextureDescriptions.Count];
                for (int i = 0; i < this.settings.TextureDescriptions.Count; i++)
                {
                    this.description.TexturePreviews[i] = AssetPreview.GetAssetPreview(this.settings.TextureDescriptions[i].MapDiffuse);
                }

                GUILayout.BeginVertical((GUIStyle)"Box");

                // The column count is the window width minus 5, floored, then integer-divided by
                // the cell size plus 6 pixels of spacing; a window 505 wide with a cell dimension
                // of 64 gives 500 / 70 = 7 columns per row.
                this.description.SelectedIndex = GUILayout.SelectionGrid(
                    this.description.SelectedIndex, 
                    this.description.TexturePreviews, 
                    (int)Math.Floor(WorldCreator.Window.position.width - 5f) / (WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall + 6), 
                    styleFixedIcon, 
                    GUILayout.ExpandWidth(true));

                // When the grid selection changes, keyboard focus moves to the named add picker,
                // taking it off any number field being edited so that field does not keep showing
                // a value typed for the previous texture.
                if (this.description.SelectedIndex != this.description.SelectedIndexPrevious)
                {
                    EditorGUI.FocusTextInControl("TextureAdd");
                }

                // Recording the index after the check makes the comparison above fire once per
                // selection change rather than on every pass.
                this.description.SelectedIndexPrevious = this.description.SelectedIndex;

                // Second half of a swap: once Switch has recorded a source index, the next grid
                // click on a different cell exchanges the diffuse and normal maps of the two
                // entries and ends swap mode, while every other setting of both entries stays in
                // place. Clicking the source cell itself leaves swap mode armed.
                if (this.description.IsSwitchTexturesActive && this.description.SelectedIndex != this.description.SelectedTextureToSwitch)
                {
                    this.description.IsSwitchTexturesActive = false;

                    // A temporary description holds the clicked entry's two maps while they are
                    // overwritten with the source entry's; with source 1 and a click on 4, entry 4
                    // ends with entry 1's maps and entry 1 with entry 4's.
                    TextureDescription switchTextureDescription = new TextureDescription();
                    switchTextureDescription.MapDiffuse = this.settings.TextureDescriptions[this.description.SelectedIndex].MapDiffuse;
                    switchTextureDescription.MapNormal = this.settings.TextureDescriptions[this.description.SelectedIndex].MapNormal;

                    this.settings.TextureDescriptions[this.description.SelectedIndex].MapDiffuse = this.settings.TextureDescriptions[this.description.SelectedTextureToSwitch].MapDiffuse;
                    this.settings.TextureDescriptions[this.description.SelectedIndex].MapNormal = this.settings.TextureDescriptions[this.description.SelectedTextureToSwitch].MapNormal;

                    this.settings.TextureDescriptions[this.description.SelectedTextureToSwitch].MapDiffuse = switchTextureDescription.MapDiffuse;
                    this.settings.TextureDescriptions[this.description.SelectedTextureToSwitch].MapNormal = switchTextureDescription.MapNormal;
                }

                GUILayout.EndVertical();

                // Every control below reads and writes this reference, so edits land on the list
                // entry at SelectedIndex; it is refreshed here because the grid may have just
                // changed the selection.
                this.description.SelectedTexture = this.settings.TextureDescriptions[this.description.SelectedIndex];

                EditorGUILayout.BeginHorizontal();
                // The button is drawn on every pass; the index test only gates the action, so a
                // click on the first entry does nothing.
                if (GUILayout.Button("Move up", GUILayout.Width(70))
                    && this.description.SelectedIndex > 0)
                {
                    // Exchanges the entry with the one above it: the selected texture moves up as
                    // a copy made by Duplicate, and the entry above moves down as the same object.
                    TextureDescription temp = this.description.SelectedTexture.Duplicate();
                    this.settings.TextureDescriptions[this.description.SelectedIndex] = this.settings.TextureDescriptions[this.description.SelectedIndex - 1];
                    this.settings.TextureDescriptions[this.description.SelectedIndex - 1] = temp;

                    // Update distribution
                    foreach (TreeDescription treeDescription in WorldCreator.Window.UIObjects.SettingTrees.Trees)
                    {
                        // Entries with texture distribution enabled refer to a texture by its
                        // index, so any index that pointed at either swapped entry moves with it;
                        // with SelectedIndex 3, an index of 3 becomes 2, an index of 2 becomes 3,
                        // and others stay. The detail, detail mesh and mesh loops apply the same
                        // rule.
                        if (treeDescription.EnableTextureDistribution)
                        {
                            // The else-if keeps an index that was just decremented from being
                            // matched against SelectedIndex - 1 and moved back again.
                            if (this.description.SelectedIndex == treeDescription.SelectedTextureDistributionIndex)
                            {
                                treeDescription.SelectedTextureDistributionIndex--;
                            }
                            else if (this.description.SelectedIndex - 1 == treeDescription.SelectedTextureDistributionIndex)
                            {
                                treeDescription.SelectedTextureDistributionIndex++;
                            }
                        }
                    }

                    foreach (DetailDescription detailDescription in WorldCreator.Window.UIObjects.SettingDetails.Details)
                    {
                        if (detailDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex--;
                            }
                            else if (this.description.SelectedIndex - 1 == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex++;
                            }
                        }
                    }

                    foreach (DetailMeshDescription detailDescription in WorldCreator.Window.UIObjects.SettingDetailMeshes.DetailMeshes)
                    {
                        if (detailDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex--;
                            }
                            else if (this.description.SelectedIndex - 1 == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex++;
                            }
                        }
                    }

                    foreach (MeshDescription meshDescription in WorldCreator.Window.UIObjects.SettingMeshes.Meshes)
                    {
                        if (meshDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == meshDescription.SelectedTextureDistributionIndex)
                            {
                                meshDescription.SelectedTextureDistributionIndex--;
                            }
                            else if (this.description.SelectedIndex - 1 == meshDescription.SelectedTextureDistributionIndex)
                            {
                                meshDescription.SelectedTextureDistributionIndex++;
                            }
                        }
                    }

                    // The selection follows the moved texture to its new slot; the four loops
                    // above must run first because they compare against the index before the move.
                    this.description.SelectedIndex--;
                }

                // Mirror of Move up: active only above the last entry, it swaps the selected entry
                // with the one after it and remaps distribution indices the other way, so with
                // SelectedIndex 3 an index of 3 becomes 4 and an index of 4 becomes 3.
                if (GUILayout.Button("Move down", GUILayout.Width(70))
                    && this.description.SelectedIndex < this.settings.TextureDescriptions.Count - 1)
                {
                    // As in Move up, the selected texture moves as a copy made by Duplicate, and
                    // the entry below moves up as the same object.
                    TextureDescription temp = this.description.SelectedTexture.Duplicate();
                    this.settings.TextureDescriptions[this.description.SelectedIndex] = this.settings.TextureDescriptions[this.description.SelectedIndex + 1];
                    this.settings.TextureDescriptions[this.description.SelectedIndex + 1] = temp;

                    // Update distribution
                    foreach (TreeDescription treeDescription in WorldCreator.Window.UIObjects.SettingTrees.Trees)
                    {
                        if (treeDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == treeDescription.SelectedTextureDistributionIndex)
                            {
                                treeDescription.SelectedTextureDistributionIndex++;
                            }
                            else if (this.description.SelectedIndex + 1 == treeDescription.SelectedTextureDistributionIndex)
                            {
                                treeDescription.SelectedTextureDistributionIndex--;
                            }
                        }
                    }

                    foreach (DetailDescription detailDescription in WorldCreator.Window.UIObjects.SettingDetails.Details)
                    {
                        if (detailDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex++;
                            }
                            else if (this.description.SelectedIndex + 1 == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex--;
                            }
                        }
                    }

                    foreach (DetailMeshDescription detailDescription in WorldCreator.Window.UIObjects.SettingDetailMeshes.DetailMeshes)
                    {
                        if (detailDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex++;
                            }
                            else if (this.description.SelectedIndex + 1 == detailDescription.SelectedTextureDistributionIndex)
                            {
                                detailDescription.SelectedTextureDistributionIndex--;
                            }
                        }
                    }

                    foreach (MeshDescription meshDescription in WorldCreator.Window.UIObjects.SettingMeshes.Meshes)
                    {
                        if (meshDescription.EnableTextureDistribution)
                        {
                            if (this.description.SelectedIndex == meshDescription.SelectedTextureDistributionIndex)
                            {
                                meshDescription.SelectedTextureDistributionIndex++;
                            }
                            else if (this.description.SelectedIndex + 1 == meshDescription.SelectedTextureDistributionIndex)
                            {
                                meshDescription.SelectedTextureDistributionIndex--;
                            }
                        }
                    }
                    // The selection advances with the moved texture, after the remapping loops
                    // have used the old index.
                    this.description.SelectedIndex++;
                }

                GUILayout.FlexibleSpace();

                if (this.description.SelectedTexture != null)
                {
                    GUIStyle styleSwitchTexture = new GUIStyle((GUIStyle)"Button");
                    // While swap mode is armed, the Switch button's text takes the selected colour
                    // as a visible cue for that state.
                    if (this.description.IsSwitchTexturesActive)
                    {
                        styleSwitchTexture.normal.textColor = WorldCreatorEngine.Utilities.UIHelper.ButtonSelectedColor;
                    }

                    if (GUILayout.Button("Switch", styleSwitchTexture))
                    {
                        // Switch toggles swap mode and stores the current index as the source;
                        // pressing it again cancels, and the swap itself happens on the next grid
                        // click, handled earlier in this method.
                        this.description.IsSwitchTexturesActive = !this.description.IsSwitchTexturesActive;
                        this.description.SelectedTextureToSwitch = this.description.SelectedIndex;
                    }
                }

                if (GUILayout.Button("Delete", GUILayout.Width(70)))
                {
                    // Swap mode is dropped before any delete, since deleting shifts the indices
                    // that the stored source refers to.
                    this.description.IsSwitchTexturesActive = false;

                    // With the ReliefTerrainPack material type, deleting the last remaining
                    // texture needs confirmation; in every other case, including that type with
                    // more than one texture, deletion happens at once.
                    if (WorldCreator.Window.UIGeneral.Settings.MaterialType == MaterialType.ReliefTerrainPack && this.settings.TextureDescriptions.Count == 1)
                    {
                        if (EditorUtility.DisplayDialog("Texture change", "Terrain needs to be defined by at least one texture. If deleted another one needs to be assigned. Continue?", "Yes", "No"))
                        {
                            // Removal is by reference to SelectedTexture; the selection then steps
                            // back one and is clamped to 0, so deleting entry 2 of 3 selects entry
                            // 1, and deleting entry 0 keeps 0.
                            this.settings.TextureDescriptions.Remove(this.description.SelectedTexture);
                            this.description.SelectedIndex--;
                            if (this.description.SelectedIndex < 0)
                            {
                                this.description.SelectedIndex = 0;
                            }

                            // The preview array becomes null for an empty list, or an array of the
                            // new length that the next pass refills.
                            this.description.TexturePreviews = this.settings.TextureDescriptions.Count == 0 ? null : new Texture[this.settings.TextureDescriptions.Count];
                        }
                    }
                    else
                    {
                        this.settings.TextureDescriptions.Remove(this.description.SelectedTexture);
                        this.description.SelectedIndex--;
                        if (this.description.SelectedIndex < 0)
                        {
                            this.description.SelectedIndex = 0;
                        }

                        this.description.TexturePreviews = this.settings.TextureDescriptions.Count == 0 ? null : new Texture[this.settings.TextureDescriptions.Count];
                    }
                }

                // Delete all always asks once; with the ReliefTerrainPack material type a second
                // confirmation follows, and declining either dialog keeps the list.
                if (GUILayout.Button("Delete all"))
                {
                    if (EditorUtility.DisplayDialog("Delete all", "All textures will be removed. Continue?", "Yes", "No"))
                    {
                        this.description.IsSwitchTexturesActive = false;

                        if (WorldCreator.Window.UIGeneral.Settings.MaterialType == MaterialType.ReliefTerrainPack)
                        {
                            if (EditorUtility.DisplayDialog("Texture change", "Terrain needs to be defined by at least one texture. If deleted another one needs to be assigned. Continue?", "Yes", "No"))
                            {
                                // Clearing the list means the next pass skips the whole texture
                                // section and shows only the add picker.
                                this.settings.TextureDescriptions.Clear();
                                this.description.TexturePreviews = null;
                            }
                        }
                        else
                        {
                            this.settings.TextureDescriptions.Clear();
                            this.description.TexturePreviews = null;
                        }
                    }
                }

                EditorGUILayout.EndHorizontal();

                if (GUILayout.Button("Save as RAW", GUILayout.ExpandWidth(true)))
                {
                    // SaveFilePanel returns an empty string when the dialog is cancelled, so the
                    // length test skips the export; the suggested file type is png, matching what
                    // ExportAsRaw writes.
                    string path = EditorUtility.SaveFilePanel("Save as RAW", string.Empty, "New Alphamap", "png");

                    if (path.Length > 0)
                    {
                        this.ExportAsRaw(path);
                    }
                }

                GUILayout.BeginHorizontal((GUIStyle)"Box");
                GUILayout.Label("Enabled", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                // Enabled is stored on the selected texture, and the remaining controls appear
                // only while it is set.
                this.description.SelectedTexture.IsEnabled = EditorGUILayout.Toggle(this.description.SelectedTexture.IsEnabled);
                GUILayout.EndHorizontal();

                // For a disabled texture, the scroll view and outer vertical group opened at the
                // top are closed here before returning, which also skips the change handling at
                // the end of the method for this pass.
                if (!this.description.SelectedTexture.IsEnabled)
                {
                    EditorGUILayout.EndScrollView();
                    EditorGUILayout.EndVertical();
                    GUILayout.FlexibleSpace();
                    return;
                }

                WorldCreatorEngine.Utilities.UIHelper.MessageGUI("Each texture gets applied to the terrain. Selected texture is colored on 3D terrain", MessageType.Info);

                GUILayout.BeginVertical((GUIStyle)"Box");
                GUILayout.Label("Maps", styleCenterAlignmentText, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));

                GUILayout.BeginVertical((GUIStyle)"Box");
                // With the ReliefTerrainPack material type only this note is shown; the diffuse
                // and normal pickers, the tile size and the metallic controls below are drawn only
                // for other material types.
                if (WorldCreator.Window.UIGeneral.Settings.MaterialType == MaterialType.ReliefTerrainPack)
                {
                    WorldCreatorEngine.Utilities.UIHelper.MessageGUI("Displayed maps are always 200x200 pixel.", MessageType.Info);
                    EditorGUILayout.Separator();
                }

                GUILayout.BeginHorizontal();
                if (WorldCreator.Window.UIGeneral.Settings.MaterialType != MaterialType.ReliefTerrainPack)
                {
                    GUILayout.BeginVertical();
                    GUILayout.Label("Diffuse", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge));
                    // Large previews come from AssetPreview on every pass; unlike the add picker,
                    // the pickers beneath them allow scene objects and write straight into the
                    // selected texture.
                    Texture2D preview = AssetPreview.GetAssetPreview(this.description.SelectedTexture.MapDiffuse);
                    GUILayout.Box(preview, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge), GUILayout.Height(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge));
                    this.description.SelectedTexture.MapDiffuse = (Texture2D)EditorGUILayout.ObjectField(this.description.SelectedTexture.MapDiffuse, typeof(Texture2D), true);
                    GUILayout.EndVertical();

                    GUILayout.BeginVertical();
                    GUILayout.Label("Normal", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge));
                    Texture2D previewNormal = AssetPreview.GetAssetPreview(this.description.SelectedTexture.MapNormal);
                    GUILayout.Box(previewNormal, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge), GUILayout.Height(WorldCreatorEngine.Utilities.UIHelper.UIPreviewMapDimensionLarge));
                    this.description.SelectedTexture.MapNormal = (Texture2D)EditorGUILayout.ObjectField(this.description.SelectedTexture.MapNormal, typeof(Texture2D), true);
                    GUILayout.EndVertical();
                }

                GUILayout.EndHorizontal();
                GUILayout.EndVertical();

                GUILayout.BeginVertical((GUIStyle)"Box");
                if (WorldCreator.Window.UIGeneral.Settings.MaterialType != MaterialType.ReliefTerrainPack)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Lock to resolution", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    // While locked, the tile size follows the heightmap resolution from the
                    // general settings on every pass and its slider is hidden; once unlocked, the
                    // user's value between 0 and 8192 is kept.
                    this.description.SelectedTexture.LockToResolution = EditorGUILayout.Toggle(this.description.SelectedTexture.LockToResolution);
                    GUILayout.EndHorizontal();

                    if (!this.description.SelectedTexture.LockToResolution)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Tile size", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        // Slider and number field edit the same value: the slider's result is
                        // clamped before it is passed into the field, so a value typed outside 0
                        // to 8192 is brought back into range when the field draws it again. Every
                        // slider-and-field pair below follows this pattern with its own range.
                        this.description.SelectedTexture.TileSize = GUILayout.HorizontalSlider(this.description.SelectedTexture.TileSize, 0, 8192);
                        this.description.SelectedTexture.TileSize = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.TileSize, 0, 8192), GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        this.description.SelectedTexture.TileSize = WorldCreator.Window.UIGeneral.Settings.HeightmapResolution;
                    }

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Metallic", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.Metallic = GUILayout.HorizontalSlider(this.description.SelectedTexture.Metallic, 0, 1);
                    this.description.SelectedTexture.Metallic = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.Metallic, 0f, 1f), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();
                GUILayout.EndVertical();

                WorldCreatorEngine.Utilities.UIHelper.MessageGUI("Define influence area.", MessageType.Info);

                GUILayout.BeginVertical((GUIStyle)"Box");
                GUILayout.Label("Mask", styleCenterAlignmentText, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));

                GUILayout.BeginVertical((GUIStyle)"Box");

                GUILayout.BeginHorizontal();
                GUILayout.Label("Type", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                // Popup indices are cast straight to and from TextureType, so the enum's values
                // must run in the same order as the names from Enum.GetNames; the same holds for
                // the height noise, sea level and cavity popups.
                this.description.SelectedTexture.MaskType = (TextureType)EditorGUILayout.Popup((int)this.description.SelectedTexture.MaskType, Enum.GetNames(typeof(TextureType)));
                GUILayout.EndHorizontal();

                if (this.description.SelectedTexture.MaskType != TextureType.Unused)
                {
                    // Static uses a chosen texture; any other type except Unused builds the mask
                    // from generated noise, shown beside its settings.
                    if (this.description.SelectedTexture.MaskType == TextureType.Static)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Texture", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.Mask = (Texture2D)EditorGUILayout.ObjectField(this.description.SelectedTexture.Mask, typeof(Texture2D), true);
                        if (this.description.SelectedTexture.Mask != null)
                        {
                            // A mask must be readable for its pixels to be used, so the importer
                            // is switched to readable and the asset reimported once; later passes
                            // find it readable and skip this step.
                            string assetPath = AssetDatabase.GetAssetPath(this.description.SelectedTexture.Mask);
                            TextureImporter ti = (TextureImporter)AssetImporter.GetAtPath(assetPath);
                            if (ti != null && !ti.isReadable)
                            {
                                ti.isReadable = true;
                                AssetDatabase.ImportAsset(assetPath, ImportAssetOptions.ForceUpdate);
                                Debug.LogWarning("World Creator modified export params, because the texture wasn't readable.");
                            }
                        }

                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Resolution", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        // The popup index is log2 of the resolution minus 6, and the result is 2
                        // raised to 6 plus the chosen index: 256 shows as entry 2, and choosing
                        // entry 0 yields 64. The number of entries comes from the
                        // NoisemapResolution names.
                        this.description.SelectedTexture.MaskNoisemapResolution = (int)Math.Pow(2, 6 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(this.description.SelectedTexture.MaskNoisemapResolution), 2) - 6, Enum.GetNames(typeof(NoisemapResolution))));
                        GUILayout.EndHorizontal();

                        // Noise targets are created on first use at the chosen resolution: a
                        // render texture with no depth buffer and an ARGB32 texture without
                        // mipmaps.
                        if (this.description.SelectedTexture.NoiseRenderTextureMask == null || this.description.SelectedTexture.NoiseTextureMask == null)
                        {
                            this.description.SelectedTexture.NoiseRenderTextureMask = new RenderTexture(this.description.SelectedTexture.MaskNoisemapResolution, this.description.SelectedTexture.MaskNoisemapResolution, 0);
                            this.description.SelectedTexture.NoiseTextureMask = new Texture2D(this.description.SelectedTexture.MaskNoisemapResolution, this.description.SelectedTexture.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        // Only the width is compared because both objects are square; when the
                        // resolution changes, the old pair is destroyed immediately and a new pair
                        // is made at the new size.
                        if (this.description.SelectedTexture.NoiseRenderTextureMask.width != this.description.SelectedTexture.MaskNoisemapResolution)
                        {
                            UnityEngine.Object.DestroyImmediate(this.description.SelectedTexture.NoiseRenderTextureMask);
                            UnityEngine.Object.DestroyImmediate(this.description.SelectedTexture.NoiseTextureMask);
                            this.description.SelectedTexture.NoiseRenderTextureMask = new RenderTexture(this.description.SelectedTexture.MaskNoisemapResolution, this.description.SelectedTexture.MaskNoisemapResolution, 0);
                            this.description.SelectedTexture.NoiseTextureMask = new Texture2D(this.description.SelectedTexture.MaskNoisemapResolution, this.description.SelectedTexture.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Scale", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.MaskNoiseScale = GUILayout.HorizontalSlider(this.description.SelectedTexture.MaskNoiseScale, 0, 100);
                        this.description.SelectedTexture.MaskNoiseScale = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.MaskNoiseScale, 0, 100), GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Seed", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.MaskNoiseSeed = EditorGUILayout.IntSlider(this.description.SelectedTexture.MaskNoiseSeed, 0, 1024);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Octaves", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.MaskNoiseOctaves = EditorGUILayout.IntSlider(this.description.SelectedTexture.MaskNoiseOctaves, 1, 16);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Depth", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.MaskNoiseDepth = GUILayout.HorizontalSlider(this.description.SelectedTexture.MaskNoiseDepth, 0, 2);
                        this.description.SelectedTexture.MaskNoiseDepth = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.MaskNoiseDepth, 0, 2), GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                        GUILayout.EndVertical();

                        // The preview shows the noise texture, and Mask is pointed at it so later
                        // code reads the mask the same way for static and generated types; its
                        // pixels are written by the noise generator at the end of the method when
                        // the GUI reports a change.
                        Texture2D texNoiseMask = this.description.SelectedTexture.NoiseTextureMask;
                        GUILayout.Box(texNoiseMask, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall), GUILayout.Height(WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall));
                        this.description.SelectedTexture.Mask = this.description.SelectedTexture.NoiseTextureMask;

                        EditorGUILayout.EndHorizontal();
                    }

                    // Invert and strength apply only while a mask texture is present, whether
                    // picked or generated.
                    if (this.description.SelectedTexture.Mask != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Invert", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.InvertMask = EditorGUILayout.Toggle(this.description.SelectedTexture.InvertMask);
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Strength", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.MaskThreshold = GUILayout.HorizontalSlider(this.description.SelectedTexture.MaskThreshold, 0f, 1f);
                        this.description.SelectedTexture.MaskThreshold = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.MaskThreshold, 0, 1), GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }
                }
                else
                {
                    // Unused clears the mask, so the heatmap description built below receives no
                    // mask texture.
                    this.description.SelectedTexture.Mask = null;
                }

                GUILayout.EndVertical();

                GUILayout.BeginVertical((GUIStyle)"Box");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Height factor", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                this.description.SelectedTexture.MeanSeaLevelType = (MeanSeaLevelType)EditorGUILayout.Popup((int)this.description.SelectedTexture.MeanSeaLevelType, Enum.GetNames(typeof(MeanSeaLevelType)));
                GUILayout.EndHorizontal();

                // Coast offset is shown for every sea level type except Unused, Above and Below.
                if (this.description.SelectedTexture.MeanSeaLevelType != MeanSeaLevelType.Unused &&
                    this.description.SelectedTexture.MeanSeaLevelType != MeanSeaLevelType.Above &&
                    this.description.SelectedTexture.MeanSeaLevelType != MeanSeaLevelType.Below)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Coast offset", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.CoastOffset = GUILayout.HorizontalSlider(this.description.SelectedTexture.CoastOffset, 0f, 1f);
                    this.description.SelectedTexture.CoastOffset = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.CoastOffset, 0, 1), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }

                GUILayout.BeginHorizontal();
                GUILayout.Label("Height", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                // The current range is read into locals and edited by a min field, a min-max
                // slider bounded by TerrainHeight.Min and Max, and a max field, then written back,
                // max first; the slider and max field see any min typed earlier in the same pass.
                float maxHeightValue = this.description.SelectedTexture.TerrainHeight.MaxValue;
                float minHeightValue = this.description.SelectedTexture.TerrainHeight.MinValue;
                minHeightValue = EditorGUILayout.FloatField(minHeightValue, GUILayout.MaxWidth(44));
                EditorGUILayout.MinMaxSlider(ref minHeightValue, ref maxHeightValue, this.description.SelectedTexture.TerrainHeight.Min, this.description.SelectedTexture.TerrainHeight.Max);
                maxHeightValue = EditorGUILayout.FloatField(maxHeightValue, GUILayout.MaxWidth(44));
                this.description.SelectedTexture.TerrainHeight.SetMaxValue(maxHeightValue);
                this.description.SelectedTexture.TerrainHeight.SetMinValue(minHeightValue);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Height smoothness", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                this.description.SelectedTexture.TerrainHeightSmoothness = GUILayout.HorizontalSlider(this.description.SelectedTexture.TerrainHeightSmoothness, -1, 1);
                this.description.SelectedTexture.TerrainHeightSmoothness = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.TerrainHeightSmoothness, -1, 1), GUILayout.MaxWidth(44));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Noise", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                // Height noise mirrors the mask block: Static picks a texture that is made
                // readable, other types generate noise into their own render texture and texture
                // pair, and Unused clears HeightNoise.
                this.description.SelectedTexture.HeightNoiseType = (TextureType)EditorGUILayout.Popup((int)this.description.SelectedTexture.HeightNoiseType, Enum.GetNames(typeof(TextureType)));
                GUILayout.EndHorizontal();

                if (this.description.SelectedTexture.HeightNoiseType != TextureType.Unused)
                {
                    if (this.description.SelectedTexture.HeightNoiseType == TextureType.Static)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Texture", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoise = (Texture2D)EditorGUILayout.ObjectField(this.description.SelectedTexture.HeightNoise, typeof(Texture2D), true);
                        if (this.description.SelectedTexture.HeightNoise != null)
                        {
                            string assetPath = AssetDatabase.GetAssetPath(this.description.SelectedTexture.HeightNoise);
                            TextureImporter ti = (TextureImporter)AssetImporter.GetAtPath(assetPath);
                            if (ti != null && !ti.isReadable)
                            {
                                ti.isReadable = true;
                                AssetDatabase.ImportAsset(assetPath, ImportAssetOptions.ForceUpdate);
                                Debug.LogWarning("World Creator modified export params, because the texture wasn't readable.");
                            }
                        }

                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Resolution", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoisemapResolution = (int)Math.Pow(2, 6 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(this.description.SelectedTexture.HeightNoisemapResolution), 2) - 6, Enum.GetNames(typeof(NoisemapResolution))));
                        GUILayout.EndHorizontal();

                        if (this.description.SelectedTexture.NoiseRenderTextureHeight == null || this.description.SelectedTexture.NoiseTextureHeight == null)
                        {
                            this.description.SelectedTexture.NoiseRenderTextureHeight = new RenderTexture(this.description.SelectedTexture.HeightNoisemapResolution, this.description.SelectedTexture.HeightNoisemapResolution, 0);
                            this.description.SelectedTexture.NoiseTextureHeight = new Texture2D(this.description.SelectedTexture.HeightNoisemapResolution, this.description.SelectedTexture.HeightNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        if (this.description.SelectedTexture.NoiseRenderTextureHeight.width != this.description.SelectedTexture.HeightNoisemapResolution)
                        {
                            UnityEngine.Object.DestroyImmediate(this.description.SelectedTexture.NoiseRenderTextureHeight);
                            UnityEngine.Object.DestroyImmediate(this.description.SelectedTexture.NoiseTextureHeight);
                            this.description.SelectedTexture.NoiseRenderTextureHeight = new RenderTexture(this.description.SelectedTexture.HeightNoisemapResolution, this.description.SelectedTexture.HeightNoisemapResolution, 0);
                            this.description.SelectedTexture.NoiseTextureHeight = new Texture2D(this.description.SelectedTexture.HeightNoisemapResolution, this.description.SelectedTexture.HeightNoisemapResolution, TextureFormat.ARGB32, false);
                        }

                        GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Scale", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoiseScale = GUILayout.HorizontalSlider(this.description.SelectedTexture.HeightNoiseScale, 0, 100);
                        this.description.SelectedTexture.HeightNoiseScale = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.HeightNoiseScale, 0, 100), GUILayout.MaxWidth(50));
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Seed", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoiseSeed = EditorGUILayout.IntSlider(this.description.SelectedTexture.HeightNoiseSeed, 0, 1024);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Octaves", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoiseOctaves = EditorGUILayout.IntSlider(this.description.SelectedTexture.HeightNoiseOctaves, 1, 16);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Depth", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                        this.description.SelectedTexture.HeightNoiseDepth = GUILayout.HorizontalSlider(this.description.SelectedTexture.HeightNoiseDepth, 0, 2);
                        this.description.SelectedTexture.HeightNoiseDepth = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.HeightNoiseDepth, 0, 2), GUILayout.MaxWidth(50));
                        GUILayout.EndHorizontal();
                        GUILayout.EndVertical();

                        Texture2D texNoiseMask = this.description.SelectedTexture.NoiseTextureHeight;
                        GUILayout.Box(texNoiseMask, GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall), GUILayout.Height(WorldCreatorEngine.Utilities.UIHelper.UIPreviewDimensionSmall));
                        // HeightNoise points at the generated texture, as Mask does for mask
                        // noise.
                        this.description.SelectedTexture.HeightNoise = this.description.SelectedTexture.NoiseTextureHeight;

                        EditorGUILayout.EndHorizontal();
                    }

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Noise factor", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    // Noise factor is shown for both static and generated height noise.
                    this.description.SelectedTexture.HeightNoiseFactor = GUILayout.HorizontalSlider(this.description.SelectedTexture.HeightNoiseFactor, 0f, 1f);
                    this.description.SelectedTexture.HeightNoiseFactor = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.HeightNoiseFactor, 0, 1), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }
                else
                {
                    this.description.SelectedTexture.HeightNoise = null;
                }

                GUILayout.EndVertical();

                GUILayout.BeginVertical((GUIStyle)"Box");

                // The warning sits above the toggle and tests the value from before this pass's
                // toggle change, so it appears on the pass after Follow sun is switched on while
                // no sun is set.
                if (this.description.SelectedTexture.FollowSun)
                {
                    if (WorldCreator.Window.UIGeneral.Settings.Sun == null)
                    {
                        WorldCreatorEngine.Utilities.UIHelper.MessageGUI("Directional light is needed for this option to work.", MessageType.Warning);
                    }
                }

                GUILayout.BeginHorizontal();
                GUILayout.Label("Follow sun", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                this.description.SelectedTexture.FollowSun = EditorGUILayout.Toggle(this.description.SelectedTexture.FollowSun);
                GUILayout.EndHorizontal();

                if (this.description.SelectedTexture.FollowSun)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Invert direction", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.InvertSunDirection = EditorGUILayout.Toggle(this.description.SelectedTexture.InvertSunDirection);
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Smoothness", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.FollowSunSmoothness = GUILayout.HorizontalSlider(this.description.SelectedTexture.FollowSunSmoothness, 1, 100);
                    this.description.SelectedTexture.FollowSunSmoothness = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.FollowSunSmoothness, 1, 100), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }

                // Slope range and smoothness can be edited only while Follow sun is off; the
                // stored values are kept and are still copied into the heatmap description.
                if (!this.description.SelectedTexture.FollowSun)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Slope", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    // Same read, edit and write sequence as the height range, bounded by
                    // TerrainSlope.Min and Max.
                    float maxSlopeValue = this.description.SelectedTexture.TerrainSlope.MaxValue;
                    float minSlopeValue = this.description.SelectedTexture.TerrainSlope.MinValue;
                    minSlopeValue = EditorGUILayout.FloatField(minSlopeValue, GUILayout.MaxWidth(44));
                    EditorGUILayout.MinMaxSlider(ref minSlopeValue, ref maxSlopeValue, this.description.SelectedTexture.TerrainSlope.Min, this.description.SelectedTexture.TerrainSlope.Max);
                    maxSlopeValue = EditorGUILayout.FloatField(maxSlopeValue, GUILayout.MaxWidth(44));
                    this.description.SelectedTexture.TerrainSlope.SetMaxValue(maxSlopeValue);
                    this.description.SelectedTexture.TerrainSlope.SetMinValue(minSlopeValue);
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Slope smoothness", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.TerrainSlopeSmoothness = GUILayout.HorizontalSlider(this.description.SelectedTexture.TerrainSlopeSmoothness, -1, 1);
                    this.description.SelectedTexture.TerrainSlopeSmoothness = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.TerrainSlopeSmoothness, -1, 1), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();

                GUILayout.BeginVertical((GUIStyle)"Box");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Loop type", GUILayout.MaxWidth(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                // The Loop type popup edits CavityType; steps, step size and strength appear for
                // any type other than None.
                this.description.SelectedTexture.CavityType = (CavityType)EditorGUILayout.Popup((int)this.description.SelectedTexture.CavityType, Enum.GetNames(typeof(CavityType)));
                GUILayout.EndHorizontal();

                if (this.description.SelectedTexture.CavityType != CavityType.None)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Steps", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.CavitySteps = EditorGUILayout.IntSlider(this.description.SelectedTexture.CavitySteps, 1, 20);
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Step size", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.CavityStepSize = GUILayout.HorizontalSlider(this.description.SelectedTexture.CavityStepSize, 0, 10);
                    this.description.SelectedTexture.CavityStepSize = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.CavityStepSize, 0, 10), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Strength", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                    this.description.SelectedTexture.CavityStrength = GUILayout.HorizontalSlider(this.description.SelectedTexture.CavityStrength, 0, 10);
                    this.description.SelectedTexture.CavityStrength = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.CavityStrength, 0f, 10f), GUILayout.MaxWidth(44));
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();

                GUILayout.BeginVertical((GUIStyle)"Box");
                GUILayout.BeginHorizontal();
                GUILayout.Label("Weight multiplicator", GUILayout.Width(WorldCreatorEngine.Utilities.UIHelper.UILabelWidth));
                this.description.SelectedTexture.WeightMultiplicator = GUILayout.HorizontalSlider(this.description.SelectedTexture.WeightMultiplicator, 0f, 10f);
                this.description.SelectedTexture.WeightMultiplicator = EditorGUILayout.FloatField(Mathf.Clamp(this.description.SelectedTexture.WeightMultiplicator, 0f, 10f), GUILayout.MaxWidth(44));
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();
                GUILayout.EndVertical();
            }

            EditorGUILayout.EndScrollView();
            EditorGUILayout.EndVertical();
            GUILayout.FlexibleSpace();

            // Change handling runs after the layout is closed, only when some control changed a
            // value this pass and a texture is selected; it refreshes the preview textures.
            if (GUI.changed && this.description.SelectedTexture != null)
            {
                // The heatmap preview is regenerated only while heatmaps are shown and realtime
                // terrain generation is off.
                if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                {
                    // This local named description shadows the field, so the copies below reach
                    // the field through this.description.
                    HeatmapDescription description = new HeatmapDescription();
                    description.HeightMap = WorldCreatorEngine.Editor.WindowMain.Generator.Heightmap;
                    description.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

                    description.CavityStepSize = this.description.SelectedTexture.CavityStepSize;
                    description.CavitySteps = this.description.SelectedTexture.CavitySteps;
                    description.CavityStrength = this.description.SelectedTexture.CavityStrength;
                    // Cavity type is passed as a signed number: None 0, Convex 1, Concave -1.
                    switch (this.description.SelectedTexture.CavityType)
                    {
                        case CavityType.None:
                            description.CavityType = 0;
                            break;
                        case CavityType.Convex:
                            description.CavityType = 1;
                            break;
                        case CavityType.Concave:
                            description.CavityType = -1;
                            break;
                    }

                    description.FollowSun = this.description.SelectedTexture.FollowSun;
                    description.FollowSunSmoothness = this.description.SelectedTexture.FollowSunSmoothness;
                    description.HeightNoise = this.description.SelectedTexture.HeightNoise;
                    description.HeightNoiseFactor = this.description.SelectedTexture.HeightNoiseFactor;
                    description.InvertMask = this.description.SelectedTexture.InvertMask;
                    description.InvertSunDirection = this.description.SelectedTexture.InvertSunDirection;
                    description.Mask = this.description.SelectedTexture.Mask;
                    description.MaskThreshold = this.description.SelectedTexture.MaskThreshold;
                    description.MeanSeaLevelType = this.description.SelectedTexture.MeanSeaLevelType;
                    // SunDirection comes from the texture's Direction property, not from the sun
                    // light in the general settings.
                    description.SunDirection = this.description.SelectedTexture.Direction;
                    description.TerrainHeight = this.description.SelectedTexture.TerrainHeight;
                    description.TerrainHeightSmoothness = this.description.SelectedTexture.TerrainHeightSmoothness;
                    description.TerrainSlope = this.description.SelectedTexture.TerrainSlope;
                    description.TerrainSlopeSmoothness = this.description.SelectedTexture.TerrainSlopeSmoothness;
                    description.WeightMultiplicator = this.description.SelectedTexture.WeightMultiplicator;

                    // The heatmap is written into the preview texture held by the generate panel.
                    WorldCreatorEngine.Editor.WindowMain.HeatmapGenerator.Generate(
                    description, 
                    WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, 
                    false);
                }

                // Mask noise is rewritten only when both noise objects exist and the mask type is
                // not Unused; the test does not exclude Static, so a Static mask that once had
                // generated noise objects still updates them.
                if (this.description.SelectedTexture.NoiseRenderTextureMask != null && this.description.SelectedTexture.NoiseTextureMask != null && this.description.SelectedTexture.MaskType != TextureType.Unused)
                {
                    WorldCreatorEngine.Editor.WindowMain.NoiseGenerator.WriteToTexture(
                        this.description.SelectedTexture.NoiseRenderTextureMask, 
                        this.description.SelectedTexture.NoiseTextureMask, 
                        this.description.SelectedTexture.MaskNoiseScale, 
                        this.description.SelectedTexture.MaskNoiseSeed, 
                        this.description.SelectedTexture.MaskNoiseOctaves, 
                        this.description.SelectedTexture.MaskNoiseDepth);
                }

                // Height noise is refreshed under the same rule, using its own scale, seed,
                // octaves and depth.
                if (this.description.SelectedTexture.NoiseRenderTextureHeight != null && this.description.SelectedTexture.NoiseTextureHeight != null && this.description.SelectedTexture.HeightNoiseType != TextureType.Unused)
                {
                    WorldCreatorEngine.Editor.WindowMain.NoiseGenerator.WriteToTexture(
                        this.description.SelectedTexture.NoiseRenderTextureHeight, 
                        this.description.SelectedTexture.NoiseTextureHeight, 
                        this.description.SelectedTexture.HeightNoiseScale, 
                        this.description.SelectedTexture.HeightNoiseSeed, 
                        this.description.SelectedTexture.HeightNoiseOctaves, 
                        this.description.SelectedTexture.HeightNoiseDepth);
                }
            }
        }

        /// <summary>
        /// Exports terrain textures as texture.
        /// </summary>
        /// <param name="path">The file path.</param>
        private void ExportAsRaw(string path)
        {
            // Export does nothing unless a selected terrain with a Terrain component, terrain data
            // and splat prototypes is found; no progress bar has been shown yet at these returns.
            if (WorldCreatorEngine.Editor.WindowMain.SelectedTerrain == null)
            {
                return;
            }

            Terrain targetTerrain = WorldCreatorEngine.Editor.WindowMain.SelectedTerrain.GetComponent<Terrain>();

            if (targetTerrain == null)
            {
                return;
            }

            TerrainData terrainData = targetTerrain.terrainData;

            if (terrainData == null)
            {
                return;
            }

            if (terrainData.splatPrototypes == null)
            {
                return;
            }

            // flaggedTexturesImport records for each entry whether nothing needs restoring: true
            // when there is no importer or the diffuse map was already readable, false when this
            // method turns readability on.
            bool[] flaggedTexturesImport = new bool[this.settings.TextureDescriptions.Count];

            for (int t = 0; t < this.settings.TextureDescriptions.Count; t++)
            {
                EditorUtility.DisplayProgressBar("Processing", "Preparation", (float)t / (float)this.settings.TextureDescriptions.Count);
                string assetPath = AssetDatabase.GetAssetPath(this.settings.TextureDescriptions[t].MapDiffuse);
                TextureImporter ti = (TextureImporter)AssetImporter.GetAtPath(assetPath);
                flaggedTexturesImport[t] = ti == null || ti.isReadable;
                // Reading pixels requires readable textures, so each non-readable diffuse map is
                // switched and reimported; these are the list's diffuse maps, while the colours
                // below come from the terrain's splat prototypes.
                if (ti != null && !ti.isReadable)
                {
                    ti.isReadable = true;
                    AssetDatabase.ImportAsset(assetPath, ImportAssetOptions.ForceUpdate);
                }
            }

            // Each splat layer is reduced to one average colour, held in a Vector3 as red, green
            // and blue; a layer without a texture contributes black.
            Vector3[] textureColors = new Vector3[terrainData.splatPrototypes.Length];
            for (int t = 0; t < textureColors.Length; t++)
            {
                EditorUtility.DisplayProgressBar("Processing", "Reading textures", (float)t / (float)textureColors.Length);
                Texture2D tex = terrainData.splatPrototypes[t].texture;

                if (tex == null)
                {
                    textureColors[t] = Vector3.zero;
                    continue;
                }

                // Pixels are read from the last, smallest mipmap level, which keeps the average
                // cheap; for a texture with a single level this is the full texture.
                Color[] pixelColors = tex.GetPixels(tex.mipmapCount - 1);
                Vector3 averageColor = Vector3.zero;
                for (int c = 0; c < pixelColors.Length; c++)
                {
                    averageColor.x += pixelColors[c].r;
                    averageColor.y += pixelColors[c].g;
                    averageColor.z += pixelColors[c].b;
                }

                // Dividing the sum by the pixel count gives the mean: pixels (1, 0, 0) and (0, 0,
                // 1) average to (0.5, 0, 0.5).
                averageColor /= pixelColors.Length;
                textureColors[t] = averageColor;
            }

            // The output matches the alphamap size, uses 24-bit RGB without mipmaps and is created
            // as linear.
            Texture2D previewTexture = new Texture2D(terrainData.alphamapWidth, terrainData.alphamapHeight, TextureFormat.RGB24, false, true);

            // GetAlphamaps returns weights indexed as [y, x, layer] with one layer per splat
            // prototype, which is why textureColors has that length and the inner loop runs over
            // it.
            float[,,] alphaMaps = terrainData.GetAlphamaps(0, 0, terrainData.alphamapWidth, terrainData.alphamapHeight);
            for (int y = 0; y < terrainData.alphamapHeight; y++)
            {
                EditorUtility.DisplayProgressBar("Processing", "Compiling alphamap preview", (float)y / (float)terrainData.alphamapHeight);
                for (int x = 0; x < terrainData.alphamapWidth; x++)
                {
                    Vector3 color = Vector3.zero;
                    for (int layer = 0; layer < textureColors.Length; layer++)
                    {
                        // Each pixel is the weight-blended sum of the layer colours: layer colours
                        // (0.2, 0.6, 0.2) at weight 0.75 and (0.8, 0.4, 0) at 0.25 give (0.35,
                        // 0.55, 0.15).
                        color += textureColors[layer] * alphaMaps[y, x, layer];
                    }

                    previewTexture.SetPixel(x, y, new Color(color.x, color.y, color.z));
                }
            }

            // The preview is encoded as PNG bytes before the temporary texture is destroyed, and
            // the bytes are then written to the chosen path, replacing any existing file.
            byte[] bytes = previewTexture.EncodeToPNG();
            UnityEngine.Object.DestroyImmediate(previewTexture);
            FileStream stream = File.Create(path);
            EditorUtility.DisplayProgressBar("Processing", "Compiling alphamap preview", 0f);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            stream.Close();
            stream.Dispose();
            EditorUtility.DisplayProgressBar("Processing", "Compiling alphamap preview", 1f);
            // Only textures this method made readable, those flagged false, are set back to
            // non-readable and reimported; the indices line up because the list does not change
            // during the export.
            for (int t = 0; t < this.settings.TextureDescriptions.Count; t++)
            {
                EditorUtility.DisplayProgressBar("Processing", "Restoring original texture settings", (float)t / (float)this.settings.TextureDescriptions.Count);
                string assetPath = AssetDatabase.GetAssetPath(this.settings.TextureDescriptions[t].MapDiffuse);
                TextureImporter ti = (TextureImporter)AssetImporter.GetAtPath(assetPath);
                if (ti != null && !flaggedTexturesImport[t])
                {
                    ti.isReadable = false;
                    AssetDatabase.ImportAsset(assetPath, ImportAssetOptions.ForceUpdate);
                }
            }

            // The progress bar is cleared here, at the end of a completed export.
            EditorUtility.ClearProgressBar();
        }
    }
}
