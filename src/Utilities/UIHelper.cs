/*
 * Holds shared editor styling values and one message-box drawer. The static constructor builds the
 * rich-text box style and fixes the preview and label sizes, while the color strings and colors
 * are left for other code to assign. MessageGUI reads those color strings and WorldCreator.Window,
 * so both must be set before it draws.
 */
using UnityEditor;
using UnityEngine;

using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine.Utilities
{
	public static class UIHelper
	{
		#region Fields (14) 

		private static GUIStyle richTextBoxStyle;
		/// <summary>
		/// Hex color digits without a leading '#', since MessageGUI and the reference inspector
		/// prepend it inside a color tag.
		/// </summary>
		public static string RichTextDescriptionColor;
		public static string RichTextDescriptionColorError;
		public static string RichTextDescriptionColorWarning;
		public static string RichTextDescriptionColorHintForPurchase;
		public static Color ContainerLevel01BackgroundColor;
		public static Color ContainerLevel02BackgroundColor;
		public static Color ContainerLevel03BackgroundColor;
		public static Color ButtonSelectedColor;
		public static int UIPreviewMapDimensionLarge;
		public static int UIPreviewDimensionSmall;
		public static int UILabelWidth;
		public static GUIStyle StyleButtonSelected;
		public static GUIStyle StyleButtonDeSelected;

		#endregion Fields 

		#region Constructors (1) 

		static UIHelper()
		{
			// Built from GUI.skin, which Unity exposes only while GUI is being drawn, so this
			// class should first be touched from GUI code.
			richTextBoxStyle = new GUIStyle(GUI.skin.box) { richText = true, alignment = TextAnchor.MiddleLeft };
			UIPreviewMapDimensionLarge = 126;
			UIPreviewDimensionSmall = 69;
			UILabelWidth = 146;
		}

		#endregion Constructors 

		#region Methods (1) 

		// Public Methods (1) 

		/// <summary>
		/// Displays a standardized message box.
		/// </summary>
		public static void MessageGUI(string text, MessageType type, bool boxed = true, bool force = false, string information = "")
		{
			// Each case opens exactly one horizontal group and closes it before break, keeping
			// layout calls paired; any other message type draws nothing.
			switch (type)
			{
				// Info
				case MessageType.Info:

					// Only display when enabled or forced to do so.
					if (!force && !WorldCreator.Window.UIGeneral.Settings.ShowInformation)
					{
						return;
					}

					// A boxed row is wrapped in the "box" style; otherwise the row is drawn bare.
					if(boxed)
					{
						GUILayout.BeginHorizontal("box");
					}
					else
					{
						GUILayout.BeginHorizontal();
					}

					var descriptionInfo = UIHelper.RichTextDescriptionColor;
					// With extra information text, the icon becomes a 36-pixel button whose click
					// opens a modal dialog showing it; otherwise it is a plain 32-pixel icon.
					if(information != string.Empty)
					{
						if(GUILayout.Button(WindowMain.IconInfo, GUILayout.Width(36f)))
						{
							EditorUtility.DisplayDialog("More information", information, "OK");
						}
					}
					else
					{
						GUILayout.Label(WindowMain.IconInfo, GUILayout.Width(32f));
					}
					// Text "Done" with color "AABBCC" becomes <color=#AABBCC>Done</color>, which
					// the rich-text style renders in that color.
					var styleInfo = "<color=#" + descriptionInfo + ">";
					styleInfo += text;
					styleInfo += "</color>";

					GUILayout.Label(styleInfo, richTextBoxStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
					GUILayout.EndHorizontal();
					break;

				// Warning
				case MessageType.Warning:

					// Warning and Error ignore force and information: they always draw, and always
					// with a plain icon.
					if (boxed)
					{
						GUILayout.BeginHorizontal("box");
					}
					else
					{
						GUILayout.BeginHorizontal();
					}

					var descriptionWarning = UIHelper.RichTextDescriptionColorWarning;

					GUILayout.Label(WindowMain.IconWarning, GUILayout.Width(32f));
					var styleWarning = "<color=#" + descriptionWarning + ">";
					styleWarning += text;
					styleWarning += "</color>";

					GUILayout.Label(styleWarning, richTextBoxStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
					GUILayout.EndHorizontal();

					break;

					// Error
				case MessageType.Error:

					if (boxed)
					{
						GUILayout.BeginHorizontal("box");
					}
					else
					{
						GUILayout.BeginHorizontal();
					}

					var descriptionError = UIHelper.RichTextDescriptionColorError;

					GUILayout.Label(WindowMain.IconError, GUILayout.Width(32f));
					var styleError = "<color=#" + descriptionError + ">";
					styleError += text;
					styleError += "</color>";

					GUILayout.Label(styleError, richTextBoxStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
					GUILayout.EndHorizontal();

					break;
			}
		}

		#endregion Methods 
	}
}
