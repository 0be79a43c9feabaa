/*
 * Draws an editor panel for a list of detail mesh placement descriptions and writes every edit
 * straight into the shared settings object, while selection, preview textures and the chosen entry
 * are kept in a separate description object. The panel is built in immediate-mode GUI, so the
 * whole method runs again on each GUI pass and rebuilds its controls from the stored values. An
 * object picker appends meshes, a preview grid picks the entry being edited, and add, remove and
 * clear buttons reshape the list. The selected entry's prefab, scale, mask, sea level, height,
 * slope or sun, cavity, noise and occurrence fields follow. When any control changed and an entry
 * is selected, the method ends by rebuilding the heatmap preview from that entry and rendering its
 * noise mask texture.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using WorldCreatorEngine.Data;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Utilities;
using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine.UI
{
	public sealed partial class UIObjects
	{
		/// <summary>
		/// Builds the detail mesh section for one GUI pass; it returns early when the selected
		/// entry is disabled or has no prefab, and those early returns also skip the heatmap and
		/// noise refresh at the end.
		/// </summary>
		private void GUIDetailMeshes()
		{
			// Labels
			GUIStyle styleLabel = new GUIStyle (EditorStyles.boldLabel);
			styleLabel.fontStyle = FontStyle.Bold;
			// Icon Buttons
			GUIStyle styleIconButton = new GUIStyle (EditorStyles.miniButton);
			// The fixed square size of the grid buttons is also used in the column count of the
			// preview grid below, so both must stay in step.
			styleIconButton.fixedWidth = UIHelper.UIPreviewDimensionSmall;
			styleIconButton.fixedHeight = UIHelper.UIPreviewDimensionSmall;

			EditorGUILayout.Separator ();
			UIHelper.MessageGUI (Messages.MESSAGE_OBJECTS_INFO, MessageType.Warning, true, false);

			/// Random Seed
			EditorGUILayout.BeginHorizontal ();
			GUILayout.Label (Labels.LABEL_RANDOM_SEED, GUILayout.MaxWidth (UIHelper.UILabelWidth));
			// With the random toggle on, no seed field is shown and the seed is replaced on every
			// pass this method runs.
			settingDetailMeshes.RandomSeed = EditorGUILayout.Toggle (settingDetailMeshes.RandomSeed);
			EditorGUILayout.EndHorizontal ();
			EditorGUILayout.BeginHorizontal ();
			if (!settingDetailMeshes.RandomSeed) {
				GUILayout.Label (Labels.LABEL_SEED, GUILayout.MaxWidth (UIHelper.UILabelWidth));
				settingDetailMeshes.Seed = EditorGUILayout.IntField (settingDetailMeshes.Seed);
			} else {
				// Draws a fresh value in the range 0 to Int32.MaxValue - 1 each pass, so the
				// stored seed keeps changing for as long as the toggle stays on.
				settingDetailMeshes.Seed = MathHelper.Random.Next (Int32.MaxValue);
			}
			EditorGUILayout.EndHorizontal ();

			/// Add Single Detail Mesh
			GUILayout.BeginHorizontal ();
			// The local starts as null on every pass, so the object field acts as an empty drop
			// slot that is never non-null for more than the single pass in which an object is
			// picked.
			GameObject detailMesh = null;
			GUILayout.Label (Labels.LABEL_ADD_DETAIL_MESH, GUILayout.MaxWidth (UIHelper.UILabelWidth));
			// The control name is used again when the grid selection changes, to move keyboard
			// focus onto this field.
			GUI.SetNextControlName (ControlNames.CONTROL_NAME_DETAIL_MESH_SELECTED);
			detailMesh = (GameObject)EditorGUILayout.ObjectField (detailMesh, typeof(GameObject), false);
			// A picked object becomes a new entry at the end of the list and is selected at once,
			// so the editor below opens on it in the same pass.
			if (detailMesh != null) {
				settingDetailMeshes.DetailMeshes.Add (new DetailMeshDescription ());
				descriptionDetailMeshes.SelectedIndex = settingDetailMeshes.DetailMeshes.Count - 1;
				// The new entry is reached through the updated selected index, which is Count - 1
				// and therefore the entry just appended.
				settingDetailMeshes.DetailMeshes [descriptionDetailMeshes.SelectedIndex].Prefab = detailMesh;
			}
			GUILayout.EndHorizontal ();

			/// Detail Mesh Editor
			if (settingDetailMeshes.DetailMeshes.Count != 0) {
				/// Update Previews
				descriptionDetailMeshes.TexturePreviews = new Texture[settingDetailMeshes.DetailMeshes.Count];
				for (int index = 0; index < settingDetailMeshes.DetailMeshes.Count; index++) {
					// AssetPreview.GetAssetPreview can return null while Unity is still generating
					// a preview, so grid buttons may be blank for a few passes before their images
					// appear.
					descriptionDetailMeshes.TexturePreviews [index] = AssetPreview.GetAssetPreview (settingDetailMeshes.DetailMeshes [index].Prefab);
				}
				/// UI
				GUILayout.BeginVertical (StyleGroup.StyleFoldout);
				// The column count is floor((window width - 5) / (preview size + 6)); for example,
				// a width of 405 and a preview size of 44 give floor(400 / 50) = 8 buttons per
				// row.
				descriptionDetailMeshes.SelectedIndex = GUILayout.SelectionGrid (descriptionDetailMeshes.SelectedIndex, descriptionDetailMeshes.TexturePreviews, (int)Math.Floor ((WorldCreator.Window.position.width - 5) / (double)(UIHelper.UIPreviewDimensionSmall + 6)), styleIconButton, GUILayout.ExpandWidth (true));
				// Comparing with the previous index detects a new grid choice; focus then moves to
				// the named drop field, so a text field still being edited for the old entry loses
				// focus instead of carrying its text onto the new one.
				if (descriptionDetailMeshes.SelectedIndex != descriptionDetailMeshes.SelectedIndexPrevious) {
					EditorGUI.FocusTextInControl (ControlNames.CONTROL_NAME_DETAIL_MESH_SELECTED);
				}
				// The previous index is saved only after the comparison, so the change is detected
				// for exactly one pass.
				descriptionDetailMeshes.SelectedIndexPrevious = descriptionDetailMeshes.SelectedIndex;
				GUILayout.EndVertical ();
				/// Set Reference
				descriptionDetailMeshes.SelectedDetailMesh = settingDetailMeshes.DetailMeshes [descriptionDetailMeshes.SelectedIndex];
				/// Buttons Add / Remove
				EditorGUILayout.BeginHorizontal ();
				GUILayout.FlexibleSpace ();
				// The selected entry's Duplicate() result is appended at the end while the
				// selection stays on the original.
				if (GUILayout.Button (Buttons.BUTTON_ADD) && descriptionDetailMeshes.SelectedDetailMesh != null) {
					settingDetailMeshes.DetailMeshes.Add (descriptionDetailMeshes.SelectedDetailMesh.Duplicate ());
				}
				// Removes the selected entry by reference and moves the selection one step back,
				// clamped at zero.
				if (GUILayout.Button (Buttons.BUTTON_REMOVE, GUILayout.Width (70))) {
					settingDetailMeshes.DetailMeshes.Remove (descriptionDetailMeshes.SelectedDetailMesh);
					// For example, with three entries and index 2 selected, removal leaves two
					// entries and index 1; with index 0 selected the index goes to -1 and is then
					// raised back to 0.
					descriptionDetailMeshes.SelectedIndex--;
					if (descriptionDetailMeshes.SelectedIndex < 0) {
						descriptionDetailMeshes.SelectedIndex = 0;
					}
					// After removal the preview array is resized to the new count, or set to null
					// when the list has just become empty.
					descriptionDetailMeshes.TexturePreviews = settingDetailMeshes.DetailMeshes.Count == 0 ? null : new Texture[settingDetailMeshes.DetailMeshes.Count];
				}
				// The && short-circuits, so the confirmation dialog only opens when Clear was
				// pressed, and the list is only emptied when the user confirms.
				if (GUILayout.Button (Buttons.BUTTON_CLEAR) && EditorUtility.DisplayDialog (Buttons.BUTTON_CLEAR, Messages.MESSAGE_OBJECTS_CLEAR, Buttons.BUTTON_YES, Buttons.BUTTON_NO)) {
					settingDetailMeshes.DetailMeshes.Clear ();
				}
				EditorGUILayout.EndHorizontal ();
				/// General Parameters
				GUILayout.BeginHorizontal (StyleGroup.StyleFoldout);
				GUILayout.Label (Labels.LABEL_DETAIL_MESH_IS_ENABLED, GUILayout.MaxWidth (UIHelper.UILabelWidth));
				// The enable toggle is always shown; turning it off hides every other setting of
				// this entry.
				descriptionDetailMeshes.SelectedDetailMesh.IsEnabled = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.IsEnabled);
				GUILayout.EndHorizontal ();
				// When the entry is disabled, the else branch at the end returns, which also skips
				// the heatmap and noise refresh.
				if (descriptionDetailMeshes.SelectedDetailMesh.IsEnabled) {
					UIHelper.MessageGUI (Messages.MESSAGE_OBJECTS_DETAIL_MESH_INFO, MessageType.Info, true, false);

					// This vertical group and the next one must both be closed on either branch of
					// the prefab check so that layout groups stay balanced.
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.Label (Labels.LABEL_DETAIL_MESH, styleLabel, GUILayout.Width (UIHelper.UILabelWidth));
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_PREFAB, GUILayout.Width (UIHelper.UILabelWidth));
					descriptionDetailMeshes.SelectedDetailMesh.Prefab = (GameObject)EditorGUILayout.ObjectField (descriptionDetailMeshes.SelectedDetailMesh.Prefab, typeof(GameObject), false);
					EditorGUILayout.EndHorizontal ();
					// The remaining mesh settings, and the whole spawn section, are shown only
					// once a prefab is assigned.
					if (descriptionDetailMeshes.SelectedDetailMesh.Prefab != null) {
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_BILLBOARD, GUILayout.Width (UIHelper.UILabelWidth));
						// The billboard flag, both tint colours and the lock flag are written
						// straight onto the selected entry with no further checks.
						descriptionDetailMeshes.SelectedDetailMesh.Billboard = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.Billboard);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_COLOR_HEALTHY, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.ColorHealthy = EditorGUILayout.ColorField (descriptionDetailMeshes.SelectedDetailMesh.ColorHealthy);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_COLOR_DRY, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.ColorDry = EditorGUILayout.ColorField (descriptionDetailMeshes.SelectedDetailMesh.ColorDry);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_LOCK_HEIGHT_SCALE_TO_WIDTH_SCALE, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.LockHeightScaleToWidthScale = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.LockHeightScaleToWidthScale);
						GUILayout.EndHorizontal ();
						/// Scale
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_HEIGHT_SCALE, GUILayout.Width (UIHelper.UILabelWidth));
						// The current min and max are copied into locals because MinMaxSlider
						// takes them by ref; both the slider and the two number fields can change
						// them before they are written back.
						float maxHeight = descriptionDetailMeshes.SelectedDetailMesh.HeightScale.MaxValue;
						float minHeight = descriptionDetailMeshes.SelectedDetailMesh.HeightScale.MinValue;
						minHeight = EditorGUILayout.FloatField (minHeight, GUILayout.MaxWidth (44.0f));
						// The slider's limits come from the range object's own Min and Max, while
						// MinValue and MaxValue hold the chosen sub-range.
						EditorGUILayout.MinMaxSlider (ref minHeight, ref maxHeight, descriptionDetailMeshes.SelectedDetailMesh.HeightScale.Min, descriptionDetailMeshes.SelectedDetailMesh.HeightScale.Max);
						maxHeight = EditorGUILayout.FloatField (maxHeight, GUILayout.MaxWidth (44.0f));
						descriptionDetailMeshes.SelectedDetailMesh.HeightScale.SetMaxValue (maxHeight);
						descriptionDetailMeshes.SelectedDetailMesh.HeightScale.SetMinValue (minHeight);
						// With the lock on, the height range just chosen is also written into the
						// width range, so the width row below opens with the same values.
						if (descriptionDetailMeshes.SelectedDetailMesh.LockHeightScaleToWidthScale) {
							descriptionDetailMeshes.SelectedDetailMesh.WidthScale.SetMaxValue (maxHeight);
							descriptionDetailMeshes.SelectedDetailMesh.WidthScale.SetMinValue (minHeight);
						}
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_WIDTH_SCALE, GUILayout.Width (UIHelper.UILabelWidth));
						float maxWidth = descriptionDetailMeshes.SelectedDetailMesh.WidthScale.MaxValue;
						float minWidth = descriptionDetailMeshes.SelectedDetailMesh.WidthScale.MinValue;
						minWidth = EditorGUILayout.FloatField (minWidth, GUILayout.MaxWidth (44.0f));
						EditorGUILayout.MinMaxSlider (ref minWidth, ref maxWidth, descriptionDetailMeshes.SelectedDetailMesh.WidthScale.Min, descriptionDetailMeshes.SelectedDetailMesh.WidthScale.Max);
						maxWidth = EditorGUILayout.FloatField (maxWidth, GUILayout.MaxWidth (44.0f));
						descriptionDetailMeshes.SelectedDetailMesh.WidthScale.SetMaxValue (maxWidth);
						descriptionDetailMeshes.SelectedDetailMesh.WidthScale.SetMinValue (minWidth);
						// The width row copies back into height under the lock, so whichever row
						// the user edited sets both ranges in this pass.
						if (descriptionDetailMeshes.SelectedDetailMesh.LockHeightScaleToWidthScale) {
							descriptionDetailMeshes.SelectedDetailMesh.HeightScale.SetMaxValue (maxWidth);
							descriptionDetailMeshes.SelectedDetailMesh.HeightScale.SetMinValue (minWidth);
						}
						GUILayout.EndHorizontal ();
					} else {
						GUILayout.EndVertical ();
						GUILayout.EndVertical ();
						return;
					}
					GUILayout.EndVertical ();
					GUILayout.EndVertical ();
					// Everything from here to the end of the enabled branch sits in one vertical
					// group that is closed just before the else.
					UIHelper.MessageGUI (Messages.MESSAGE_OBJECTS_SPAWN_INFO, MessageType.Info, true, false);
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.Label (Labels.LABEL_SPAWN, styleLabel, GUILayout.Width (UIHelper.UILabelWidth));
					/// Texture Distribution
					if (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count != 0) {
						GUILayout.BeginVertical (StyleGroup.StyleFoldout);
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_TEXTURE_DISTRIBUTION, GUILayout.MaxWidth (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.EnableTextureDistribution = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.EnableTextureDistribution);
						GUILayout.EndHorizontal ();
						if (descriptionDetailMeshes.SelectedDetailMesh.EnableTextureDistribution) {
							EditorGUILayout.Separator ();
							// Textures are laid out eight per row, giving ceil(count / 8) rows;
							// for example, 10 textures give 2 rows, and the second row stops after
							// indexes 8 and 9.
							for (int outerIndex = 0; outerIndex < Math.Ceiling (WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count / 8.0); outerIndex++) {
								GUILayout.BeginHorizontal ();
								for (int innerIndex = 0; innerIndex < 8; innerIndex++) {
									int index = (outerIndex * 8) + innerIndex;
									// The break ends only the inner loop, which cuts the last row
									// short when the count is not a multiple of 8.
									if (index >= WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Count) {
										break;
									}
									LoadTexturesForReliefTerrainPack ();
									Texture preview = AssetPreview.GetAssetPreview (WorldCreator.Window.UITexturing.Settings.TextureDescriptions [index].MapDiffuse);
									// The button matching the stored index is drawn with the
									// selected style, and clicking any button stores its index as
									// the distribution texture.
									if (GUILayout.Button (preview, (index == descriptionDetailMeshes.SelectedDetailMesh.SelectedTextureDistributionIndex) ? UIHelper.StyleButtonSelected : UIHelper.StyleButtonDeSelected, GUILayout.Width (44), GUILayout.Height (44))) {
										descriptionDetailMeshes.SelectedDetailMesh.SelectedTextureDistributionIndex = index;
									}
								}
								GUILayout.EndHorizontal ();
							}
						}
						GUILayout.EndVertical ();
					}
					/// Mask
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_MASK, GUILayout.MaxWidth (UIHelper.UILabelWidth));
					// The popup maps list position to enum value by casting, which holds only
					// while the enum's values are 0, 1, 2 and so on in the same order as its
					// names.
					descriptionDetailMeshes.SelectedDetailMesh.MaskType = (TextureType)EditorGUILayout.Popup ((int)descriptionDetailMeshes.SelectedDetailMesh.MaskType, Enum.GetNames (typeof(TextureType)));
					GUILayout.EndHorizontal ();
					if (descriptionDetailMeshes.SelectedDetailMesh.MaskType != TextureType.Unused) {

						// A static mask is a user-chosen Texture2D; every other used mask type
						// falls through to the generated noise mask in the else branch.
						if (descriptionDetailMeshes.SelectedDetailMesh.MaskType == TextureType.Static) {
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_TEXTURE, GUILayout.Width (UIHelper.UILabelWidth));
							descriptionDetailMeshes.SelectedDetailMesh.Mask = (Texture2D)EditorGUILayout.ObjectField (descriptionDetailMeshes.SelectedDetailMesh.Mask, typeof(Texture2D), true);
							if (descriptionDetailMeshes.SelectedDetailMesh.Mask != null) {
								// The importer is looked up from the asset's path so its import
								// settings can be checked.
								string path = AssetDatabase.GetAssetPath (descriptionDetailMeshes.SelectedDetailMesh.Mask);
								TextureImporter textureImporter = (TextureImporter)AssetImporter.GetAtPath (path);
								// A mask that is not marked readable is switched to readable and
								// force-reimported, since Unity only allows CPU pixel reads on
								// readable textures; a warning is logged each time this happens.
								if (textureImporter != null && !textureImporter.isReadable) {
									textureImporter.isReadable = true;
									AssetDatabase.ImportAsset (path, ImportAssetOptions.ForceUpdate);
									Debug.LogWarning (Messages.MESSAGE_OBJECTS_MASK_IMPORT);
								}
							}
							GUILayout.EndHorizontal ();
						} else {
							/// Noise Preview
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_NOISEMAP_RESOLUTION, GUILayout.MaxWidth (UIHelper.UILabelWidth));
							// The resolution is kept as a pixel size, and popup entry i stands for
							// 2^(6 + i); for example, 256 gives log2 = 8 and entry 2, and picking
							// entry 3 stores 512.
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution = (int)Math.Pow (2, 6 + EditorGUILayout.Popup ((int)Math.Log (Convert.ToDouble (descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution), 2) - 6, Enum.GetNames (typeof(NoisemapResolution))));
							GUILayout.EndHorizontal ();
							// The noise textures are created lazily at the chosen size the first
							// time either one is missing.
							if (descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask == null || descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask == null) {
								descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask = new RenderTexture (descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, 0);
								descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask = new Texture2D (descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, TextureFormat.ARGB32, false);
							}
							// A size change is detected from the render texture's width alone;
							// both textures are then destroyed and recreated at the new size.
							if (descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask.width != descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution) {
								UnityEngine.Object.DestroyImmediate (descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask);
								UnityEngine.Object.DestroyImmediate (descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask);
								descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask = new RenderTexture (descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, 0);
								descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask = new Texture2D (descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, descriptionDetailMeshes.SelectedDetailMesh.MaskNoisemapResolution, TextureFormat.ARGB32, false);
							}
							GUILayout.BeginHorizontal ();
							GUILayout.BeginVertical ();
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_SCALE, GUILayout.Width (UIHelper.UILabelWidth));
							// Each value here is edited by a slider and a number field; the field
							// shows the value clamped to the slider range, so a typed value
							// outside that range is stored for one pass and then pulled back into
							// range on the next.
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseScale = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseScale, 0.0f, 100.0f);
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseScale = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseScale, 0.0f, 100.0f), GUILayout.MaxWidth (50.0f));
							GUILayout.EndHorizontal ();
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_SEED, GUILayout.Width (UIHelper.UILabelWidth));
							// The noise seed is kept between 0 and 1024, and octaves between 1 and
							// 16, by their integer sliders.
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseSeed = EditorGUILayout.IntSlider (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseSeed, 0, 1024);
							GUILayout.EndHorizontal ();
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_OCTAVES, GUILayout.Width (UIHelper.UILabelWidth));
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseOctaves = EditorGUILayout.IntSlider (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseOctaves, 1, 16);
							GUILayout.EndHorizontal ();
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_DEPTH, GUILayout.Width (UIHelper.UILabelWidth));
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseDepth = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseDepth, 0.0f, 2.0f);
							descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseDepth = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseDepth, 0.0f, 2.0f), GUILayout.MaxWidth (50.0f));
							GUILayout.EndHorizontal ();
							GUILayout.EndVertical ();
							// The box shows the noise texture; its pixels are written only in the
							// deferred step at the end of the method, so a change shows up on the
							// following repaint.
							GUILayout.Box (descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask, GUILayout.Width (UIHelper.UIPreviewDimensionSmall), GUILayout.Height (UIHelper.UIPreviewDimensionSmall));
							// The generated noise texture is assigned as the entry's mask, so the
							// invert and threshold controls below and the heatmap both use it like
							// a static mask.
							descriptionDetailMeshes.SelectedDetailMesh.Mask = descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask;
							GUILayout.EndHorizontal ();
						}

						// Invert and threshold are offered only when a mask exists, which for the
						// static type means a texture has been picked.
						if (descriptionDetailMeshes.SelectedDetailMesh.Mask != null) {
							/// Invert Mask
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_MASK_INVERT, GUILayout.MaxWidth (UIHelper.UILabelWidth));
							descriptionDetailMeshes.SelectedDetailMesh.InvertMask = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.InvertMask);
							GUILayout.EndHorizontal ();
							/// Mask Threhold
							GUILayout.BeginHorizontal ();
							GUILayout.Label (Labels.LABEL_MASK_THRESHOLD, GUILayout.Width (UIHelper.UILabelWidth));
							// The threshold is kept between 0 and 1 by the same slider and
							// clamped-field pattern.
							descriptionDetailMeshes.SelectedDetailMesh.MaskThreshold = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.MaskThreshold, 0.0f, 1.0f);
							descriptionDetailMeshes.SelectedDetailMesh.MaskThreshold = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.MaskThreshold, 0f, 1f), GUILayout.MaxWidth (44.0f));
							GUILayout.EndHorizontal ();
						}
					} else {
						// Choosing Unused clears the mask reference, so neither the heatmap nor
						// anything reading the entry later sees the old mask.
						descriptionDetailMeshes.SelectedDetailMesh.Mask = null;
					}
					GUILayout.EndVertical ();
					/// Sea Level
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_MEAN_SEA_LEVEL_TYPE, GUILayout.MaxWidth (UIHelper.UILabelWidth));
					descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType = (MeanSeaLevelType)(EditorGUILayout.Popup ((int)descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType, Enum.GetNames (typeof(MeanSeaLevelType))));
					GUILayout.EndHorizontal ();
					// The coast offset is shown for every sea level type other than Unused, Above
					// and Below.
					if (descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType != MeanSeaLevelType.Unused
					    && descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType != MeanSeaLevelType.Above
					    && descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType != MeanSeaLevelType.Below) {
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_COAST_OFFSET, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.CoastOffset = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.CoastOffset, 0.0f, 1.0f);
						descriptionDetailMeshes.SelectedDetailMesh.CoastOffset = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.CoastOffset, 0f, 1f), GUILayout.MaxWidth (44.0f));
						GUILayout.EndHorizontal ();
					}
					/// Height
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_TERRAIN_HEIGHT, GUILayout.Width (UIHelper.UILabelWidth));
					// The terrain height range uses the same ref-local, slider and number field
					// pattern as the scale ranges, but with no lock.
					float maxTerrainHeight = descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.MaxValue;
					float minTerrainHeight = descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.MinValue;
					minTerrainHeight = EditorGUILayout.FloatField (minTerrainHeight, GUILayout.MaxWidth (44.0f));
					EditorGUILayout.MinMaxSlider (ref minTerrainHeight, ref maxTerrainHeight, descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.Min, descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.Max);
					maxTerrainHeight = EditorGUILayout.FloatField (maxTerrainHeight, GUILayout.MaxWidth (44.0f));
					descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.SetMaxValue (maxTerrainHeight);
					descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight.SetMinValue (minTerrainHeight);
					GUILayout.EndHorizontal ();
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_TERRAIN_HEIGHT_SMOOTHNESS, GUILayout.Width (UIHelper.UILabelWidth));
					// Smoothness values here and for slope may be negative, from -1 to 1.
					descriptionDetailMeshes.SelectedDetailMesh.TerrainHeightSmoothness = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.TerrainHeightSmoothness, -1.0f, 1.0f);
					descriptionDetailMeshes.SelectedDetailMesh.TerrainHeightSmoothness = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.TerrainHeightSmoothness, -1f, 1f), GUILayout.MaxWidth (44.0f));
					GUILayout.EndHorizontal ();
					GUILayout.EndVertical ();
					/// Slope
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					// The warning is checked before the toggle is drawn, so it reflects the
					// follow-sun value stored on the previous pass.
					if (descriptionDetailMeshes.SelectedDetailMesh.FollowSun && WorldCreator.Window.UIGeneral.Settings.Sun == null) {
						UIHelper.MessageGUI (Messages.MESSAGE_OBJECTS_SUN_MISSING, MessageType.Warning, true, false);
					}
					/// Sun
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_FOLLOW_SUN, GUILayout.Width (UIHelper.UILabelWidth));
					descriptionDetailMeshes.SelectedDetailMesh.FollowSun = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.FollowSun);
					GUILayout.EndHorizontal ();
					// With follow-sun on, the sun threshold controls replace the slope range; the
					// threshold is kept between 1 and 100 and is passed to the heatmap as its
					// smoothness.
					if (descriptionDetailMeshes.SelectedDetailMesh.FollowSun) {
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_INVERT_SUN_DIRECTION, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.InvertSunDirection = EditorGUILayout.Toggle (descriptionDetailMeshes.SelectedDetailMesh.InvertSunDirection);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_SUN_THRESHOLD, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.FollowSunThreshold = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.FollowSunThreshold, 1.0f, 100.0f);
						descriptionDetailMeshes.SelectedDetailMesh.FollowSunThreshold = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.FollowSunThreshold, 1f, 100f), GUILayout.MaxWidth (44.0f));
						GUILayout.EndHorizontal ();
					} else {
						/// Slope
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_TERRAIN_SLOPE, GUILayout.Width (UIHelper.UILabelWidth));
						// The slope range is edited only when follow-sun is off, though its stored
						// values are still passed to the heatmap either way.
						float maxSlope = descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.MaxValue;
						float minSlope = descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.MinValue;
						minSlope = EditorGUILayout.FloatField (minSlope, GUILayout.MaxWidth (44.0f));
						EditorGUILayout.MinMaxSlider (ref minSlope, ref maxSlope, descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.Min, descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.Max);
						maxSlope = EditorGUILayout.FloatField (maxSlope, GUILayout.MaxWidth (44.0f));
						descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.SetMaxValue (maxSlope);
						descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope.SetMinValue (minSlope);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_TERRAIN_SLOPE_SMOOTHNESS, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.TerrainSlopeSmoothness = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.TerrainSlopeSmoothness, -1.0f, 1.0f);
						descriptionDetailMeshes.SelectedDetailMesh.TerrainSlopeSmoothness = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.TerrainSlopeSmoothness, -1f, 1f), GUILayout.MaxWidth (44.0f));
						GUILayout.EndHorizontal ();
					}
					GUILayout.EndVertical ();
					/// Cavity
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_CAVITY_TYPE, GUILayout.MaxWidth (UIHelper.UILabelWidth));
					descriptionDetailMeshes.SelectedDetailMesh.CavityType = (CavityType)EditorGUILayout.Popup ((int)descriptionDetailMeshes.SelectedDetailMesh.CavityType, Enum.GetNames (typeof(CavityType)));
					GUILayout.EndHorizontal ();
					// Cavity steps, step size and strength are shown only for a cavity type other
					// than None.
					if (descriptionDetailMeshes.SelectedDetailMesh.CavityType != CavityType.None) {
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_CAVITY_STEPS, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.CavitySteps = EditorGUILayout.IntSlider (descriptionDetailMeshes.SelectedDetailMesh.CavitySteps, 1, 20);
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_CAVITY_STEP_SIZE, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.CavityStepSize = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.CavityStepSize, 0.0f, 10.0f);
						descriptionDetailMeshes.SelectedDetailMesh.CavityStepSize = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.CavityStepSize, 0.0f, 10.0f), GUILayout.MaxWidth (44.0f));
						GUILayout.EndHorizontal ();
						GUILayout.BeginHorizontal ();
						GUILayout.Label (Labels.LABEL_CAVITY_STRENGTH, GUILayout.Width (UIHelper.UILabelWidth));
						descriptionDetailMeshes.SelectedDetailMesh.CavityStrength = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.CavityStrength, 0.0f, 10.0f);
						descriptionDetailMeshes.SelectedDetailMesh.CavityStrength = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.CavityStrength, 0.0f, 10.0f), GUILayout.MaxWidth (44.0f));
						GUILayout.EndHorizontal ();
					}
					GUILayout.EndVertical ();
					/// Noise
					GUILayout.BeginVertical (StyleGroup.StyleFoldout);
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_NOISE_SPREAD, GUILayout.Width (UIHelper.UILabelWidth));
					descriptionDetailMeshes.SelectedDetailMesh.NoiseSpread = GUILayout.HorizontalSlider (descriptionDetailMeshes.SelectedDetailMesh.NoiseSpread, 0.0f, 10.0f);
					descriptionDetailMeshes.SelectedDetailMesh.NoiseSpread = EditorGUILayout.FloatField (Mathf.Clamp (descriptionDetailMeshes.SelectedDetailMesh.NoiseSpread, 0.0f, 10.0f), GUILayout.MaxWidth (44.0f));
					GUILayout.EndHorizontal ();
					/// Spawn Settings
					GUILayout.BeginHorizontal ();
					GUILayout.Label (Labels.LABEL_OCCURENCE, GUILayout.Width (UIHelper.UILabelWidth));
					// Occurrence is cast to int for the slider, so it is always stored as a whole
					// number from 0 to 10.
					descriptionDetailMeshes.SelectedDetailMesh.Occurence = EditorGUILayout.IntSlider ((int)descriptionDetailMeshes.SelectedDetailMesh.Occurence, 0, 10);
					GUILayout.EndHorizontal ();
					GUILayout.EndVertical ();
					// This closes the spawn group opened after the mesh settings; the previous
					// line closes the noise group.
					GUILayout.EndVertical ();
				} else {
					// A disabled entry ends the method here, so edits that only toggle the entry
					// off do not refresh the heatmap or the noise mask.
					return;
				}
			}
			/// Deferred Assignments				
			if (GUI.changed && descriptionDetailMeshes.SelectedDetailMesh != null) {
				// Heatmap Visualization
				if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled) {
					// A new description is filled from the selected entry together with the
					// generator's current heightmap and the general mean sea level.
					HeatmapDescription heatmapDescription = new HeatmapDescription ();
					heatmapDescription.HeightMap = WindowMain.Generator.Heightmap;
					heatmapDescription.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;
					heatmapDescription.CavityStepSize = descriptionDetailMeshes.SelectedDetailMesh.CavityStepSize;
					heatmapDescription.CavitySteps = descriptionDetailMeshes.SelectedDetailMesh.CavitySteps;
					heatmapDescription.CavityStrength = descriptionDetailMeshes.SelectedDetailMesh.CavityStrength;
					// The cavity type is passed as a sign: None gives 0, Convex gives 1 and
					// Concave gives -1.
					switch (descriptionDetailMeshes.SelectedDetailMesh.CavityType) {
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
					heatmapDescription.FollowSun = descriptionDetailMeshes.SelectedDetailMesh.FollowSun;
					heatmapDescription.FollowSunSmoothness = descriptionDetailMeshes.SelectedDetailMesh.FollowSunThreshold;
					heatmapDescription.InvertMask = descriptionDetailMeshes.SelectedDetailMesh.InvertMask;
					heatmapDescription.InvertSunDirection = descriptionDetailMeshes.SelectedDetailMesh.InvertSunDirection;
					heatmapDescription.Mask = descriptionDetailMeshes.SelectedDetailMesh.Mask;
					heatmapDescription.MaskThreshold = descriptionDetailMeshes.SelectedDetailMesh.MaskThreshold;
					heatmapDescription.MeanSeaLevelType = descriptionDetailMeshes.SelectedDetailMesh.MeanSeaLevelType;
					heatmapDescription.TerrainHeight = descriptionDetailMeshes.SelectedDetailMesh.TerrainHeight;
					heatmapDescription.TerrainHeightSmoothness = descriptionDetailMeshes.SelectedDetailMesh.TerrainHeightSmoothness;
					heatmapDescription.TerrainSlope = descriptionDetailMeshes.SelectedDetailMesh.TerrainSlope;
					heatmapDescription.TerrainSlopeSmoothness = descriptionDetailMeshes.SelectedDetailMesh.TerrainSlopeSmoothness;
					heatmapDescription.DistributionTextureEnabled = descriptionDetailMeshes.SelectedDetailMesh.EnableTextureDistribution;
					heatmapDescription.DistributionTextureIndex = descriptionDetailMeshes.SelectedDetailMesh.SelectedTextureDistributionIndex;
					// The weight is fixed at 1 for this single-entry preview.
					heatmapDescription.WeightMultiplicator = 1f;
					// The result is written into the shared heatmap preview texture held by the
					// generate panel's description.
					WindowMain.HeatmapGenerator.Generate (heatmapDescription, WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, false);
				}
				// Noise
				if (descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask != null && descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask != null
				    && descriptionDetailMeshes.SelectedDetailMesh.MaskType != TextureType.Unused) {
					// The noise generator receives the render texture and the readable texture
					// together with the scale, seed, octaves and depth currently set on the entry.
					WindowMain.NoiseGenerator.WriteToTexture (descriptionDetailMeshes.SelectedDetailMesh.NoiseRenderTextureMask, descriptionDetailMeshes.SelectedDetailMesh.NoiseTextureMask, descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseScale, descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseSeed, descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseOctaves, descriptionDetailMeshes.SelectedDetailMesh.MaskNoiseDepth);
				}
			}
		}
	}
}
