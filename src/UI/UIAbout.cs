using UnityEngine;
using UnityEditor;
using System;
using System.Reflection;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.UI
{
    /// <summary> Draws the window that contains credits and some what about the human-being behind this tool etc.. </summary>
    [Serializable]
    public sealed class UIAbout
    {
        #region Fields

        /// <summary>
        /// This field holds the scroll offset between calls. BeginScrollView returns the updated
        /// offset on each pass.
        /// </summary>
        [SerializeField]
        private Vector2 scrollPosition;

        #endregion Fields

        #region Sprites

        /// <summary>
        /// The sprite fields are serialized, but Draw overwrites all of them on every call.
        /// </summary>
        [SerializeField]
        private Sprite logoWorldCreator;

        [SerializeField]
        private Sprite logoGameTextures;

        [SerializeField]
        private Sprite logoYouTube;

        [SerializeField]
        private Sprite logoFacebook;

        [SerializeField]
        private Sprite logoTwitter;

        [SerializeField]
        private Sprite logoGooglePlus;

        #endregion Sprites

        #region draw

        /// <summary> Draws the window that contains credits and some what about the human-being behind this tool etc.. </summary>
        public void Draw()
        {
            // Every sprite is loaded from Resources on every call. HasProLicense chooses between
            // the pro and free logo paths. Resources.Load returns null for a missing asset, which
            // the null checks below handle.
            this.logoWorldCreator = Resources.Load<Sprite>(Application.HasProLicense() ? "Logos/WCE_Logo_Pro_512x101" : "Logos/WCE_Logo_Free_512x101");
            this.logoGameTextures = Resources.Load<Sprite>(Application.HasProLicense() ? "Logos/WCE_Logo_Pro" : "Logos/WorldCreatorFreeLogo");
            this.logoYouTube = Resources.Load<Sprite>("Logos/WCE_Youtube");
            this.logoFacebook = Resources.Load<Sprite>("Logos/WCE_Facebook");
            this.logoTwitter = Resources.Load<Sprite>("Logos/WCE_Twitter");
            this.logoGooglePlus = Resources.Load<Sprite>("Logos/WCE_Googleplus");

            EditorGUILayout.BeginVertical();

            scrollPosition = EditorGUILayout.BeginScrollView(scrollPosition);

            // These styles are copies of the skin styles, so setting fontSize and richText does
            // not change the shared skin. They are recreated on each call.
            GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontSize = 18;

            GUIStyle descriptionBoxStyle = new GUIStyle(GUI.skin.box);
            // richText is needed for the size, b and color tags in the boxes to render instead of
            // showing as text.
            descriptionBoxStyle.richText = true;

            // All three text boxes share these options so they stretch to the available width and
            // height.
            GUILayoutOption[] options = new GUILayoutOption[2] { GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true) };

            if (this.logoWorldCreator != null)
                if (GUILayout.Button(this.logoWorldCreator.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("http://www.terrain-tool.example");

            // The version comes from the executing assembly's version.
            // UIHelper.RichTextDescriptionColor is placed right after '#' in a color tag, so it
            // has to be hex digits.
            GUILayout.Box("<size=14><b>World Creator</b></size> <color=#" + UIHelper.RichTextDescriptionColor + ">__V" + Assembly.GetExecutingAssembly().GetName().Version + "\nCopyright (c) All Rights Reserved 2016</color>", descriptionBoxStyle, options);

            // The four social-network buttons share this horizontal row, which is closed at the
            // EndHorizontal call.
            GUILayout.BeginHorizontal();

            if (this.logoYouTube != null)
                if (GUILayout.Button(this.logoYouTube.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("https://www.youtube.com/channel/example-channel");

            if (this.logoFacebook != null)
                if (GUILayout.Button(this.logoFacebook.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("https://www.facebook.com/example-page");

            if (this.logoTwitter != null)
                if (GUILayout.Button(this.logoTwitter.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("https://twitter.com/example-page");

            if (this.logoGooglePlus != null)
                if (GUILayout.Button(this.logoGooglePlus.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("https://plus.google.com/example-page");

            GUILayout.EndHorizontal();

            GUILayout.Box("<size=14><b>Support:</b></size> <color=#" + UIHelper.RichTextDescriptionColor + ">\n\nSupport Team\nEmail: support@terrain-tool.example</color>", descriptionBoxStyle, options);

            // GUILayout.Button returns true only in the pass where the click happens, so the page
            // opens once per click.
            if (GUILayout.Button("Buy It Now", buttonStyle))
                Application.OpenURL("http://www.terrain-tool.example/buy.html");

            GUILayout.Box("<size=14><b>Models:</b></size> <color=#" + UIHelper.RichTextDescriptionColor + ">\n\n Models 3d via Evermotion:\n\n Arch Models/Arch Prefabs\n\nCopyright: All rights are reserved by the respective owner.</color>", descriptionBoxStyle, options);

            if (this.logoGameTextures != null)
                if (GUILayout.Button(this.logoGameTextures.texture, GUILayout.ExpandWidth(true)))
                    Application.OpenURL("http://www.GameTextures.com/");

            // The scroll view and the vertical group end in reverse order of their Begin calls, as
            // layout nesting requires.
            EditorGUILayout.EndScrollView();

            EditorGUILayout.EndVertical();

            // The flexible space comes after the vertical group, so it takes up leftover space in
            // the enclosing layout.
            GUILayout.FlexibleSpace();
        }

        #endregion draw
    }
}
