/*
 * Shows an editor window that lists the available filters as cards in a two-column scrolling grid
 * and adds the one the user picks to a mask's filter list. Init stores the target mask and opens
 * the window. Unity then calls OnGUI on each repaint, which draws every filter's name, library,
 * optional preview, description, type and GPU and threading flags from its IFilter. Clicking a
 * card's button adds that filter to the mask and closes the window, so each opening adds one
 * filter.
 */
namespace WorldCreatorEngine.Editor
{
    using System;
    using System.Collections.Generic;
    using UnityEditor;
    using UnityEngine;
    using WorldCreatorEngine.Enumerations;
    using WorldCreatorEngine.Filters;
    using WorldCreatorEngine.Filters.Basic;
    using WorldCreatorEngine.Masks;
    using WorldCreatorEngine.Utilities;

    /// <summary>
    /// Serves as a window for choosing filters.
    /// </summary>
    public class WindowFilters : EditorWindow
    {
        #region Variables
        /// <summary>
        /// Represents the mask for which a filter will be chosen.
        /// </summary>
        private Mask mask;

        /// <summary>
        /// Represents the scroll position for viewing the filters.
        /// </summary>
        private Vector2 scrollPos;

        /// <summary>
        /// Represents a list of available filters.
        /// </summary>
        private readonly List<IFilter> filters = new List<IFilter> { new FilterBasic() };
        #endregion

        /// <summary>
        /// Generate the UI for the Filters-Window.
        /// </summary>
        public void OnGUI()
        {
            // Styles are rebuilt on every OnGUI call. The rich-text flag makes the color and size
            // tags in the boxes below render instead of showing as plain text.
            var buttonStyle = new GUIStyle(GUI.skin.button) { fontSize = 13 };
            var buttonClassic = new GUIStyle(GUI.skin.box) { richText = true };
            var labelsStyle = new GUIStyle(GUI.skin.box) { richText = true };
            var richTextDescription = UIHelper.RichTextDescriptionColor;

            // Every element is 370 wide, so each card forms a fixed-width column and two cards fit
            // side by side.
            GUILayoutOption[] buttonSize = { GUILayout.Width(370), GUILayout.Height(23) };
            GUILayoutOption[] axisSize = { GUILayout.Width(370), GUILayout.Height(26) };
            GUILayoutOption[] descriptionSize = { GUILayout.Width(370), GUILayout.Height(50) };

            // The returned position is stored back in the field so the scroll offset lasts between
            // repaints.
            this.scrollPos = EditorGUILayout.BeginScrollView(this.scrollPos);
            GUILayout.BeginVertical();

            // The row count is ceil(count / 2). With 3 filters this gives 2 rows. On the second
            // row, j = 1 yields index 3, which breaks out and leaves one card on that row.
            for (int i = 0; i < (int)Math.Ceiling((double)this.filters.Count / 2); i++)
            {
                GUILayout.BeginHorizontal();

                for (int j = 0; j < 2; j++)
                {
                    int index = (i * 2) + j;
                    if (index >= this.filters.Count)
                    {
                        break;
                    }

                    IFilter filter = this.filters[index];
                    GUILayout.BeginVertical();
                    // The description color from UIHelper is inserted after '#' in the color tag.
                    GUILayout.Box("<color=#" + richTextDescription + "><size=12>" + "Name: " + filter.Name + "</size></color>", buttonClassic, axisSize);
                    // The 'WorldCreator ' prefix is removed, so a library named 'WorldCreator
                    // Basic' shows as 'Basic'.
                    GUILayout.Box("<color=#" + richTextDescription + "><size=12>" + "Library: " + filter.Library.Replace("WorldCreator ", string.Empty) + "</size></color>", buttonClassic, buttonSize);
                    // The preview box is drawn only when the filter supplies a texture, so cards
                    // can differ in height.
                    if (filter.Preview != null)
                    {
                        Texture preview = filter.Preview;
                        GUILayout.Box(preview, GUILayout.Width(370));
                    }

                    GUILayout.Box("<color=#" + richTextDescription + "><size=12>" + "Description: " + filter.Description + "</size></color>", labelsStyle, descriptionSize);
                    GUILayout.BeginHorizontal("Box");
                    // Enum.GetName returns null for a value not defined in FilterType, which
                    // leaves the label as just 'Type: '.
                    var type = "Type: " + Enum.GetName(typeof(FilterType), filter.FilterType);
                    GUILayout.Label(type, GUILayout.Width(362));
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal("Box");
                    var gpupowered = "GPUPowered: " + (filter.IsGPUPowered ? "Yes" : "No");
                    GUILayout.Label(gpupowered, GUILayout.Width(362));
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal("Box");
                    var multithreaded = "MultiThreaded: " + (filter.IsMultiThreaded ? "Yes" : "No");
                    GUILayout.Label(multithreaded, GUILayout.Width(362));
                    GUILayout.EndHorizontal();

                    bool buttonDisabled = false;
                    string buttonLabel = "Use Filter: " + filter.Name;
                    if (GUILayout.Button(buttonLabel, buttonStyle, GUILayout.Width(370), GUILayout.Height(35)))
                    {
                        if (buttonDisabled)
                        {
                            EditorUtility.DisplayDialog("Filter Error", "You can only chose 1 filter at a time. Please wait for the current filter to stop baking before you can try to add a new one!", "Ok");
                        }
                        else
                        {
                            // The mask must already be set by Init. The instance added is the one
                            // held in the filters list. Closing right after adding ends the
                            // window, so the filter is added once per opening.
                            this.mask.Filters.Add(filter);
                            this.Close();
                        }
                    }

                    GUILayout.EndVertical();
                }

                GUILayout.EndHorizontal();
                EditorGUILayout.Separator();
            }

            GUILayout.EndVertical();
            EditorGUILayout.EndScrollView();
        }

        /// <summary>
        /// Initialize the specified mask.
        /// </summary>
        /// <param name="mask">Mask.</param>
        public void Init(Mask mask)
        {
            // Show opens the window after the mask is stored, so OnGUI draws with a target already
            // set.
            this.mask = mask;
            this.Show();
        }
    }
}
