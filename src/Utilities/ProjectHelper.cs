/*
 * Saves the editor's project state to an XML file and restores it from one, reading and writing
 * the settings held by the four panels of WorldCreator.Window. Saving builds one detached element
 * per panel (generate, general, texturing, objects) through a Write method, attaches them under a
 * single project root and writes the tree in one call. Loading parses the whole file first, then
 * four Load methods each find their section by absolute XPath and copy attributes back into the
 * live settings. Each attribute goes through a typed GetValue overload that logs a warning and
 * falls back to a default when the attribute is missing or unparsable. Writer and reader must
 * agree on every attribute name and text format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

using UnityEditor;
using UnityEngine;

using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters;
using WorldCreatorEngine.Filters.Values;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.UI;

namespace WorldCreatorEngine.Utilities
{
	/// <summary>
	/// Helper to save and load project settings
	/// </summary>
	public static partial class ProjectHelper
	{
		/// <summary>
		/// Each accessor goes through WorldCreator.Window on every use, so the window and its
		/// panels must exist whenever a save or load runs. No panel is cached here, so when a
		/// loader replaces a panel's Settings with a new object, the next access already sees the
		/// replacement.
		/// </summary>
		private static UIGeneral UIGeneral { get { return WorldCreator.Window.UIGeneral; } }
		private static UIGenerate UIGenerate { get { return WorldCreator.Window.UIGenerate; } }
		private static UITexturing UITexturing { get { return WorldCreator.Window.UITexturing; } }
		private static UIObjects UIObjects { get { return WorldCreator.Window.UIObjects; } }

		#region Save

		/// <summary>
		/// Save project as XML-File
		/// </summary>
		/// <param name="path">XML-Filepath</param>
		public static void SaveAsXML(string path)
		{
			// The root element is built first but attached to the document last, after all four
			// sections are complete, so the document holds exactly one finished root when it is
			// written.
			XmlDocument document = new XmlDataDocument();

			// project
			var project = document.CreateElement("project");
			var projectVersion = document.CreateAttribute("version");
			projectVersion.Value = "0.2";
			project.Attributes.Append(projectVersion);
			
			// project sections in GUI order
			var generationTab = WriteGenerateSettings(document);
			// Each Write call only builds a detached element from the current panel settings;
			// nothing joins the document until the AppendChild calls below. The loader finds
			// sections by absolute path, not by position, so the section order in the file is free
			// to change.
			var generalTab = WriteGeneralSettings(document);
			var texturingTab = WriteTexturingSettings(document);
			var detailsTab = WriteObjectsSettings(document);
			
			// fill project
			project.AppendChild(generationTab);
			project.AppendChild(generalTab);
			project.AppendChild(texturingTab);
			project.AppendChild(detailsTab);
			// An XmlDocument takes a single root element, so the root is appended once, fully
			// filled. The Save call that follows writes to path and is not wrapped in a try block,
			// so an I/O error reaches the caller.
			document.AppendChild(project);	
			
			// save in file
			document.Save(path);
		}
		
		#endregion
		#region Load

		/// <summary>
		/// Restores all four panels from the file at path. Reading and parsing share one try block,
		/// so a missing file and malformed XML both end in the same dialog and an early return
		/// before any settings change. Only a fully parsed document reaches the four loaders.
		/// </summary>
		public static void LoadFromXML(string path)
		{
			XmlDocument document = new XmlDataDocument();
			// Clearing the resolver stops the parser from fetching external resources, such as a
			// DTD or entities named in the file, so the parsed content comes only from the file
			// itself.
			document.XmlResolver = null;
			try
			{
				using(TextReader reader = new StreamReader(path))
				{
					// load xml content
					document.Load(reader);
					reader.Close();
					reader.Dispose();
				}
			}
			catch(Exception)
			{
				// The dialog is modal and the method returns right after it, so a failed load
				// leaves every panel exactly as it was before the call.
				EditorUtility.DisplayDialog("Update Error!", "There was a problem loading the project.\nCan not find project file or file currupted!", "Ok");
				return;
			}

			// The loaders run in the same order the sections are written, but each finds its own
			// section by path, so none depends on another having run first. The generate, general
			// and texturing loaders replace a panel's Settings with a new object when their
			// section is absent. The objects loader instead logs an error and changes nothing when
			// the trees element is absent.
			LoadGenerateSettings(document);
			LoadGeneralSettings(document);
			LoadTexturingSettings(document);
			LoadObjectsSettings(document);
		}

		#endregion
		#region XML node creation
		
		/// <summary>
		/// Returns a XML element with the generation settings (they are state, so use GUI order)
		/// </summary>
		/// <param name="document">XMLDocument containing the element</param>
		/// <returns>New XML element containing the generation settings</returns>
		private static XmlNode WriteGenerateSettings(XmlDocument document)
		{
			// Six generation flags become attributes of the generate element. bool.ToString writes
			// True or False, which LoadGenerateSettings turns back with Convert.ToBoolean, so
			// these attribute names must match the names read there exactly.
			var generation = document.CreateElement("generate");
			
			// Every attribute node is created by the owning document and then appended to its
			// element. Each setting gets a new node of its own, a pattern that repeats for every
			// setting in the writers below.
			var generationGenerateTerrain = document.CreateAttribute("terrain");
			generationGenerateTerrain.Value = UIGenerate.Settings.IsGenerateTerrain.ToString(); 
			generation.Attributes.Append(generationGenerateTerrain);

			var generationGenerateTexturing = document.CreateAttribute("texturing");
			generationGenerateTexturing.Value = UIGenerate.Settings.IsGenerateTexturing.ToString(); 
			generation.Attributes.Append(generationGenerateTexturing);

			var generationGenerateTrees = document.CreateAttribute("trees");
			generationGenerateTrees.Value = UIGenerate.Settings.IsGenerateTrees.ToString(); 
			generation.Attributes.Append(generationGenerateTrees);

			var generationGenerateDetails = document.CreateAttribute("details");
			generationGenerateDetails.Value = UIGenerate.Settings.IsGenerateDetails.ToString(); 
			generation.Attributes.Append(generationGenerateDetails);

			var generationGenerateDetailMeshes = document.CreateAttribute("detailMeshes");
			generationGenerateDetailMeshes.Value = UIGenerate.Settings.IsGenerateDetailMeshes.ToString(); 
			generation.Attributes.Append(generationGenerateDetailMeshes);

			var generationGenerateMeshes = document.CreateAttribute("meshes");
			generationGenerateMeshes.Value = UIGenerate.Settings.IsGenerateMeshes.ToString(); 
			generation.Attributes.Append(generationGenerateMeshes);

			return generation;
		}

        /// <summary>
        /// Returns a XML element with the general settings
        /// </summary>
        /// <param name="document">XMLDocument containing the element</param>
        /// <returns>New XML element containing the general settings</returns>
        private static XmlNode WriteGeneralSettings(XmlDocument document)
        {
            // One attribute variable is reused throughout the method. Each CreateAttribute call
            // makes a new node before the variable is filled and appended, so reassigning the
            // variable never touches attributes already appended.
            XmlAttribute attribute;
            
            // The general element holds the flat project, terrain, world and material options as
            // attributes. It also gets two children: inputTerrain with its level strengths, and
            // masks with nested filters, values and levels.
            var general = document.CreateElement("general");

            // project options
            attribute = document.CreateAttribute("useGpu");
            // These project flags are read back with fixed defaults of false, except the seed,
            // which defaults to 0. A file written by this method always carries them, so the
            // defaults only apply to hand-edited or older files.
            attribute.Value = UIGeneral.Settings.IsUseGPU.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("realtime");
            attribute.Value = UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("randomSeed");
            attribute.Value = UIGeneral.Settings.IsRandomSeed.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("seed");
            // Integers are written with the plain ToString and read with Convert.ToInt32, and both
            // use the current culture. Float options elsewhere in this method use the invariant
            // culture instead.
            attribute.Value = UIGeneral.Settings.Seed.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("showInformation");
            attribute.Value = UIGeneral.Settings.ShowInformation.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("visualizeHeatmaps");
            // The heatmap flag shares the false default on load. The two heat colors that follow
            // are stored as text, not as numbers.
            attribute.Value = UIGeneral.Settings.IsVisualizeHeatmaps.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("heatMaterialBasicColor");
            // Colors are stored as eight hexadecimal digits for red, green, blue and alpha, with
            // no leading '#'. The loader prepends '#' before parsing. Example: opaque pure red is
            // written as FF0000FF and read back from #FF0000FF.
            attribute.Value = ColorUtility.ToHtmlStringRGBA(UIGeneral.Settings.HeatMaterialBasicColor);
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("heatMaterialHeatColor");
            attribute.Value = ColorUtility.ToHtmlStringRGBA(UIGeneral.Settings.HeatMaterialHeatColor);
            general.Attributes.Append(attribute);
            
            // terrain settings
            attribute = document.CreateAttribute("heightmapResolution");
            // The three resolutions are loaded with the panel's current values as defaults, so a
            // file that lacks them keeps whatever resolution the panel already holds instead of
            // resetting it.
            attribute.Value = UIGeneral.Settings.HeightmapResolution.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("controlmapResolution");
            attribute.Value = UIGeneral.Settings.ControlmapResolution.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("detailmapResolution");
            attribute.Value = UIGeneral.Settings.DetailmapResolution.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("fixedSizeRatio");
            // FixedSizeRatio, like CastShadows further down, is loaded with a fixed default of
            // true, unlike the neighbouring terrain sizes, which keep their current values when
            // absent.
            attribute.Value = UIGeneral.Settings.FixedSizeRatio.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("terrainRealWidth");
            attribute.Value = UIGeneral.Settings.TerrainRealWidth.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("terrainRealHeight");
            attribute.Value = UIGeneral.Settings.TerrainRealHeight.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("pixelError");
            // Floats are formatted with the invariant culture, so the decimal separator is always
            // a point. Under a culture that uses a comma, 0.5 would otherwise become 0,5, while
            // the float GetValue overload parses with the invariant culture.
            attribute.Value = UIGeneral.Settings.PixelError.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("basemapDistance");
            attribute.Value = UIGeneral.Settings.BasemapDistance.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("castShadows");
            // The shadow flag is written as True or False. If it is missing on load, it falls back
            // to true rather than to the panel's current state.
            attribute.Value = UIGeneral.Settings.CastShadows.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("detailDistance");
            attribute.Value = UIGeneral.Settings.DetailDistance.ToString();
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("detailDensity");
            attribute.Value = UIGeneral.Settings.DetailDensity.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);

            // world settings
            attribute = document.CreateAttribute("sunName");
            // The sun is stored as its asset path if it is a project asset, otherwise as the name
            // of its game object. An object that is not an asset yields an empty path, and that
            // empty result triggers the name fallback. On load, FindGameObject tries the text
            // first as an asset path and then as a scene object name, so a sun renamed in the
            // scene is not found again.
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.Sun);
            if(attribute.Value == string.Empty)
            {
                if(UIGeneral.Settings.Sun != null)
                {
                    attribute.Value = UIGeneral.Settings.Sun.gameObject.name;    
                }
            }
            general.Attributes.Append(attribute);
            
            // The instance id is filled in only when a sun is assigned; with no sun, the attribute
            // is appended with an empty value.
            attribute = document.CreateAttribute("sunId");
            if(UIGeneral.Settings.Sun != null)
            {
                attribute.Value = UIGeneral.Settings.Sun.gameObject.GetInstanceID().ToString();  
            }
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("seaPlaneName");
            // The sea plane follows the same asset-path-then-name scheme as the sun, with the null
            // check folded into the condition. On load, the found game object itself is assigned,
            // not a component of it.
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.SeaPlane);
            if(attribute.Value == string.Empty && UIGeneral.Settings.SeaPlane != null)
            {
                attribute.Value = UIGeneral.Settings.SeaPlane.gameObject.name;
            }
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("seaPlaneId");
            if(UIGeneral.Settings.SeaPlane != null)
            {
                attribute.Value = UIGeneral.Settings.SeaPlane.gameObject.GetInstanceID().ToString();
            }
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("meanSeaLevel");
            // The sea level uses the invariant culture and is read back with a default of 0 when
            // missing.
            attribute.Value = UIGeneral.Settings.MeanSeaLevel.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);

            // material settings
            attribute = document.CreateAttribute("materialType");
            // Enum values are written by member name, because string concatenation calls ToString.
            // The loader parses the name back with Enum.Parse, so renaming an enum member makes
            // existing files fall back to the value 0 for that setting.
            attribute.Value = UIGeneral.Settings.MaterialType + "";
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("materialDepthFactor");
            // The material depth and tessellation floats are loaded with the panel's current
            // values as defaults, so a missing attribute leaves the current material tuning
            // untouched.
            attribute.Value = UIGeneral.Settings.MaterialDepthFactor.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialTessellationDisplacementStrength");
            attribute.Value = UIGeneral.Settings.MaterialTessellationDisplacementStrength.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialTessellationMaxDistance");
            attribute.Value = UIGeneral.Settings.MaterialTessellationMaxDistance.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialTessellationMinDistance");
            attribute.Value = UIGeneral.Settings.MaterialTessellationMinDistance.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialTessellationStrength");
            attribute.Value = UIGeneral.Settings.MaterialTessellationStrength.ToString(CultureInfo.InvariantCulture);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialCustom");
            // The custom material and the gradient texture are stored only as asset paths and
            // loaded back with LoadAssetAtPath, with no search fallback, so an asset that is moved
            // within the project loads as null.
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.CustomMaterial);
            general.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("materialGradient");
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.MaterialGradientTexture);
            general.Attributes.Append(attribute);

            // input settings
            var input = document.CreateElement("inputTerrain");

            // The inputTerrain child groups the input-terrain options. The loader reads them only
            // when this element exists; otherwise every input setting keeps its current value.
            attribute = document.CreateAttribute("inputTerrainType");
            attribute.Value = UIGeneral.Settings.InputTerrainType + "";
            input.Attributes.Append(attribute);

            // The input terrain uses the same asset-path-then-name scheme as the sun. The loader
            // takes the Terrain component from whichever game object it finds, so an object
            // without that component ends up as null.
            attribute = document.CreateAttribute("inputTerrain");
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.InputTerrain);
            if(attribute.Value == string.Empty && UIGeneral.Settings.InputTerrain != null)
            {
                attribute.Value = UIGeneral.Settings.InputTerrain.gameObject.name;
            }
            input.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("inputTerrainId");
            if(UIGeneral.Settings.InputTerrain != null)
            {
                attribute.Value = UIGeneral.Settings.InputTerrain.gameObject.GetInstanceID().ToString();
            }
            general.Attributes.Append(attribute);

            attribute = document.CreateAttribute("inputTerrainTexture");
            // The input texture is stored by asset path and loaded by exact path, with no search
            // fallback.
            attribute.Value = AssetDatabase.GetAssetPath(UIGeneral.Settings.InputTerrainTexture);
            input.Attributes.Append(attribute);

            attribute = document.CreateAttribute("operationType");
            // The operation type is written by enum name. If it is missing or unknown, the loader
            // falls back to the enum's 0 value.
            attribute.Value = UIGeneral.Settings.InputTerrainOperationType + "";
            input.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("strength");
            // The strength is written in the invariant culture and defaults to 1.0 on load when
            // absent.
            attribute.Value = UIGeneral.Settings.InputTerrainStrength.ToString(CultureInfo.InvariantCulture);
            input.Attributes.Append(attribute);
            
            // level strengths
            foreach(var levelStrength in UIGeneral.Settings.InputTerrainLevelStrengths)
            {
                // Each level strength becomes a levelStrength child with its name and float value.
                // The loader matches them back to the existing list by name, so the order of these
                // children in the file does not matter.
                var inputLevelStrength = document.CreateElement("levelStrength");
                
                attribute = document.CreateAttribute("name");
                attribute.Value = levelStrength.Name;
                inputLevelStrength.Attributes.Append(attribute);
                
                attribute = document.CreateAttribute("value");
                // AsFloat flattens the value to a float whatever its kind. SetFilterValue converts
                // it back on load to a float, int or bool.
                attribute.Value = levelStrength.AsFloat().ToString(CultureInfo.InvariantCulture);
                inputLevelStrength.Attributes.Append(attribute);
                input.AppendChild(inputLevelStrength);
            }
            
            // fill in
            general.AppendChild(input);

            // mask settings
            var masks = document.CreateElement("masks");
            
            // Masks are written in list order. The loader clears the mask list and appends one
            // mask per element, so a save and load keeps both the order and the count.
            foreach(var mask in UIGeneral.Settings.Masks)
            {
                XmlNode filter;

                // Each mask element carries its own attributes plus one filter child per filter.
                // Filters in turn hold value and level children, giving the nesting masks, mask,
                // filter, then value or level, that the loader walks.
                var newMask = document.CreateElement("mask");
                
                attribute = document.CreateAttribute("enabled");
                attribute.Value = mask.IsEnabled.ToString();
                newMask.Attributes.Append(attribute);
                
                attribute = document.CreateAttribute("name");
                // The mask name is written as is. On load, a mask without a name attribute is
                // named Default.
                attribute.Value = mask.Name;
                newMask.Attributes.Append(attribute);
       
                attribute = document.CreateAttribute("texture");
                // The mask texture is stored by asset path. Unlike the texture maps in the
                // texturing section, the mask loader loads it by exact path only, with no search
                // fallback.
                attribute.Value = AssetDatabase.GetAssetPath(mask.Texture);
                newMask.Attributes.Append(attribute);
                
                attribute = document.CreateAttribute("invertMask");
                attribute.Value = mask.InvertMask.ToString();
                newMask.Attributes.Append(attribute);

                attribute = document.CreateAttribute("weight");
                // Weight and multiplicator are invariant floats that default to 1.0 on load, so a
                // missing value leaves the mask at full effect.
                attribute.Value = mask.Weight.ToString(CultureInfo.InvariantCulture);
                newMask.Attributes.Append(attribute);

                attribute = document.CreateAttribute("multiplicator");
                attribute.Value = mask.HeightMultiplicator.ToString(CultureInfo.InvariantCulture);
                newMask.Attributes.Append(attribute);
            
                foreach(var maskFilter in mask.Filters)
                {
					// The filter element records the filter's name and library. On load, each
					// filter is created as Filters.Basic.FilterBasic, and these two strings are
					// then copied onto it.
					filter = document.CreateElement("filter");
					
					attribute = document.CreateAttribute("enabled");
					attribute.Value = maskFilter.IsEnabled.ToString();
					filter.Attributes.Append(attribute);

					attribute = document.CreateAttribute("name");
					attribute.Value = maskFilter.Name;
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("library");
					attribute.Value = maskFilter.Library;
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("heightRange");
					// Height and slope ranges are written with FloatRange's ToString and read with
					// FloatRange.FromString, so those two must stay inverse to each other for a
					// range to survive a save and load.
					attribute.Value = maskFilter.TerrainHeight.ToString();
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("meanSeaLevelType");
					// The sea-level type is written by enum name here through ToString rather than
					// concatenation; both give the member name.
					attribute.Value = maskFilter.MeanSeaLevelType.ToString();
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("coastOffset");
					// The coast offset and the two smoothness values are invariant floats that
					// default to 0 on load.
					attribute.Value = maskFilter.CoastOffset.ToString(CultureInfo.InvariantCulture);
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("terrainHeightSmoothness");
					attribute.Value = maskFilter.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("terrainSlope");
					attribute.Value = maskFilter.TerrainSlope.ToString();
					filter.Attributes.Append(attribute);
					
					attribute = document.CreateAttribute("terrainSlopeSmoothness");
					attribute.Value = maskFilter.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
					filter.Attributes.Append(attribute);
                
                    // Filter values are written as name and float pairs. On load they are looked
                    // up by name on the newly created filter, so their order in the file does not
                    // matter.
                    foreach(var value in maskFilter.Values)
                    {
                        XmlNode filterValue = document.CreateElement("value");

                        attribute = document.CreateAttribute("name");
                        attribute.Value = value.Name;
                        filterValue.Attributes.Append(attribute);

                        attribute = document.CreateAttribute("value");
                        attribute.Value = value.AsFloat().ToString(CultureInfo.InvariantCulture);
                        filterValue.Attributes.Append(attribute);

                        filter.AppendChild(filterValue);
                    }
                    
					// Levels use the same name and value layout as values, but on load they are
					// looked up through GetFilterLevel instead of GetFilterValue, so the two child
					// names must stay distinct.
					foreach(var level in maskFilter.Levels)
					{
						XmlNode filterLevel = document.CreateElement("level");

						attribute = document.CreateAttribute("name");
						attribute.Value = level.Name;
						filterLevel.Attributes.Append(attribute);

						attribute = document.CreateAttribute("value");
						attribute.Value = level.AsFloat().ToString(CultureInfo.InvariantCulture);
						filterLevel.Attributes.Append(attribute);

						filter.AppendChild(filterLevel);
					}

                    // A filter joins its mask only after its values and levels are attached, and a
                    // mask joins the masks element only after all its filters.
                    newMask.AppendChild(filter);
                }

                masks.AppendChild(newMask);
            }
            // The masks element is appended even when the list is empty. The loader clears the
            // list in either case, so an empty element and a missing one both load as no masks.
            general.AppendChild(masks);

            return general;
        }
		
		/// <summary>
		/// Returns a XML element with the texturing settings
		/// </summary>
		/// <param name="document">XMLDocument containing the element</param>
		/// <returns>New XML element containing the texturing settings</returns>
		private static XmlNode WriteTexturingSettings(XmlDocument document)
		{
			// Texturing is a flat list: one texture element per texture description, in list
			// order, with every option of that description as an attribute.
			XmlAttribute attribute;
			
			var texturing = document.CreateElement("texturing");
			
			// The explicit TextureDescription type in the foreach casts each item. The loader adds
			// descriptions back in file order.
			foreach(TextureDescription textureDescription in UITexturing.Settings.TextureDescriptions)
			{
				var texture = document.CreateElement("texture");
				
				attribute = document.CreateAttribute("map_diffuse");
				// The three texture maps are stored by asset path. On load, a path that no longer
				// loads directly is searched for with AssetHelper. A diffuse map that cannot be
				// found at all drops the whole texture entry, while a missing normal or height map
				// only stays null.
				attribute.Value = AssetDatabase.GetAssetPath(textureDescription.MapDiffuse);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("map_normal");
				attribute.Value = AssetDatabase.GetAssetPath(textureDescription.MapNormal);
				texture.Attributes.Append(attribute);
				
				attribute = document.CreateAttribute("enabled");
				// The enabled flag sits between the maps and is loaded with a default of true, so
				// a texture without it loads as active.
				attribute.Value = textureDescription.IsEnabled.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("map_height");
				attribute.Value = AssetDatabase.GetAssetPath(textureDescription.MapHeight);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskType");
				attribute.Value = textureDescription.MaskType + "";
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskNoisemapResolution");
				// The noisemap resolution is an integer written with ToString. It defaults to 512
				// on load.
				attribute.Value = textureDescription.MaskNoisemapResolution.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("mask");
				attribute.Value = AssetDatabase.GetAssetPath(textureDescription.Mask);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskNoiseScale");
				// Float options in this element use the invariant culture, while integer options
				// such as seeds, octave counts and resolutions use the plain ToString, matching
				// the float and int GetValue overloads respectively.
				attribute.Value = textureDescription.MaskNoiseScale.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskNoiseSeed");
				// The noise seed is an integer. When absent it is replaced by the same fixed
				// constant used for every mask and height noise seed in the loaders.
				attribute.Value = textureDescription.MaskNoiseSeed.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskNoiseOctaves");
				attribute.Value = textureDescription.MaskNoiseOctaves.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskNoiseDepth");
				attribute.Value = textureDescription.MaskNoiseDepth.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("maskThreshold");
				attribute.Value = textureDescription.MaskThreshold.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("invertMask");
				// invertMask and lockToResolution are loaded with defaults of false.
				attribute.Value = textureDescription.InvertMask.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("lockToResolution");
				attribute.Value = textureDescription.LockToResolution.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("tileSize");
				// Tile size, metallic, height offset and height scale are invariant floats that
				// each default to 0 on load.
				attribute.Value = textureDescription.TileSize.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("metallic");
				attribute.Value = textureDescription.Metallic.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightOffset");
				attribute.Value = textureDescription.HeightOffset.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightScale");
				attribute.Value = textureDescription.HeightScale.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("meanSeaLevelType");
				attribute.Value = textureDescription.MeanSeaLevelType + "";
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("coastOffset");
				attribute.Value = textureDescription.CoastOffset.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightRange");
				// TerrainHeight is written under the attribute name heightRange, as in the mask
				// filters and the object sections; every loader reads that same name.
				attribute.Value = textureDescription.TerrainHeight.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseType");
				// The height noise type is written by enum name, separately from maskType, though
				// both are loaded through the same TextureType enum.
				attribute.Value = textureDescription.HeightNoiseType + "";
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoisemapResolution");
				attribute.Value = textureDescription.HeightNoisemapResolution.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoise");
				// The height noise texture is optional. On load, a stored path that fails is
				// searched for, and a failed search leaves it null without skipping the entry.
				attribute.Value = AssetDatabase.GetAssetPath(textureDescription.HeightNoise);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseScale");
				attribute.Value = textureDescription.HeightNoiseScale.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseSeed");
				attribute.Value = textureDescription.HeightNoiseSeed.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseOctaves");
				attribute.Value = textureDescription.HeightNoiseOctaves.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseDepth");
				attribute.Value = textureDescription.HeightNoiseDepth.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("heightNoiseFactor");
				attribute.Value = textureDescription.HeightNoiseFactor.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("terrainHeightSmoothness");
				attribute.Value = textureDescription.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("terrainSlope");
				// The slope range is written through ToString. On load a missing slope becomes the
				// range 0 to 1 through the null default, not the 0 to 90 used for mask filters.
				attribute.Value = textureDescription.TerrainSlope.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("terrainSlopeSmoothness");
				attribute.Value = textureDescription.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("followSun");
				// The sun-following flags default to false on load, and their smoothness defaults
				// to 0.
				attribute.Value = textureDescription.FollowSun.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("invertSunDirection");
				attribute.Value = textureDescription.InvertSunDirection.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("followSunSmoothness");
				attribute.Value = textureDescription.FollowSunSmoothness.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("cavityType");
				// The cavity options default on load to 5 steps of size 10 with strength 1, the
				// same defaults the object loaders use.
				attribute.Value = textureDescription.CavityType + "";
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("cavitySteps");
				attribute.Value = textureDescription.CavitySteps.ToString();
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("cavityStepSize");
				attribute.Value = textureDescription.CavityStepSize.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("cavityStrength");
				attribute.Value = textureDescription.CavityStrength.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				attribute = document.CreateAttribute("weightMultiplicator");
				// The weight multiplicator is the last attribute of each texture element and
				// defaults to 0 on load.
				attribute.Value = textureDescription.WeightMultiplicator.ToString(CultureInfo.InvariantCulture);
				texture.Attributes.Append(attribute);

				texturing.AppendChild(texture);
			}

			return texturing;
		}
		
        /// <summary>
        /// Returns a XML element with the object settings
        /// </summary>
        /// <param name="document">XMLDocument containing the element</param>
        /// <returns>New XML element containing the object settings</returns>
        private static XmlNode WriteObjectsSettings(XmlDocument document)
        {
            XmlNode settings;
            XmlAttribute attribute;
            
            // The objects element gets four children in this order: trees, details, detailmeshes
            // and meshes. Each carries randomSeed and seed attributes and one child element per
            // description.
            var objects = document.CreateElement("objects");

            // trees
            var treesElem = document.CreateElement("trees");
            
            // The tree section's seed settings are attributes of the trees element itself, ahead
            // of the tree children. The same pair of variables is later reused for the details,
            // detail meshes and meshes sections, each time with newly created attributes.
            var seedTrees = document.CreateAttribute("randomSeed");
            seedTrees.Value = UIObjects.SettingTrees.RandomSeed.ToString();
            treesElem.Attributes.Append(seedTrees);
            
            var seedTreesSeed = document.CreateAttribute("seed");
            seedTreesSeed.Value = UIObjects.SettingTrees.Seed.ToString();
            treesElem.Attributes.Append(seedTreesSeed);
            
            foreach(TreeDescription treeDescription in UIObjects.SettingTrees.Trees)
            {
                var tree = document.CreateElement("tree");

                var prefab = document.CreateAttribute("prefab");
                // The prefab path identifies each tree. On load, a non-empty path that neither
                // loads nor is found by the asset search causes the tree to be skipped entirely.
                prefab.Value = AssetDatabase.GetAssetPath(treeDescription.Prefab);
                tree.Attributes.Append(prefab);

                var enabled = document.CreateAttribute("enabled");
                // The enabled flag and texture distribution settings are shared by all four object
                // kinds. On load they default to true, false and index 0 respectively.
                enabled.Value = treeDescription.IsEnabled.ToString();
                tree.Attributes.Append(enabled);

                var enableTextureDistribution = document.CreateAttribute("enableTextureDistribution");
                enableTextureDistribution.Value = treeDescription.EnableTextureDistribution.ToString();
                tree.Attributes.Append(enableTextureDistribution);

                var selectedTextureDistributionIndex = document.CreateAttribute("selectedTextureDistributionIndex");
                selectedTextureDistributionIndex.Value = treeDescription.SelectedTextureDistributionIndex.ToString();
                tree.Attributes.Append(selectedTextureDistributionIndex);

                var maskType = document.CreateAttribute("maskType");
                // The mask type and its noise parameters mirror those of texture descriptions and
                // reuse the same attribute names and load defaults.
                maskType.Value = treeDescription.MaskType + "";
                tree.Attributes.Append(maskType);

                var maskNoisemapResolution = document.CreateAttribute("maskNoisemapResolution");
                maskNoisemapResolution.Value = treeDescription.MaskNoisemapResolution.ToString();
                tree.Attributes.Append(maskNoisemapResolution);

                var mask = document.CreateAttribute("mask");
                // The tree mask is stored by asset path. Its search fallback on load only fills
                // the field, so a missing mask does not drop the tree.
                mask.Value = AssetDatabase.GetAssetPath(treeDescription.Mask);
                tree.Attributes.Append(mask);

                var maskNoiseScale = document.CreateAttribute("maskNoiseScale");
                maskNoiseScale.Value = treeDescription.MaskNoiseScale.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(maskNoiseScale);

                var maskNoiseSeed = document.CreateAttribute("maskNoiseSeed");
                maskNoiseSeed.Value = treeDescription.MaskNoiseSeed.ToString();
                tree.Attributes.Append(maskNoiseSeed);

                var maskNoiseOctaves = document.CreateAttribute("maskNoiseOctaves");
                maskNoiseOctaves.Value = treeDescription.MaskNoiseOctaves.ToString();
                tree.Attributes.Append(maskNoiseOctaves);

                var maskNoiseDepth = document.CreateAttribute("maskNoiseDepth");
                maskNoiseDepth.Value = treeDescription.MaskNoiseDepth.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(maskNoiseDepth);

                var maskThreshold = document.CreateAttribute("maskThreshold");
                maskThreshold.Value = treeDescription.MaskThreshold.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(maskThreshold);

                var invertMask = document.CreateAttribute("invertMask");
                invertMask.Value = treeDescription.InvertMask.ToString();
                tree.Attributes.Append(invertMask);

                var color = document.CreateAttribute("color");
                // The tree tint is stored as an RGBA hex string without '#', read back by
                // prepending '#'.
                color.Value = ColorUtility.ToHtmlStringRGBA(treeDescription.Color);
                tree.Attributes.Append(color);

                var range = document.CreateAttribute("colorRange");
                // ColorRange, HeightScale, WidthScale and Rotation are ranges written through
                // ToString. On load, a missing or unparsable range becomes the range 0 to 1 from
                // the FloatRange fallback.
                range.Value = treeDescription.ColorRange.ToString();
                tree.Attributes.Append(range);

                var lockHeightScaleToWidthScale = document.CreateAttribute("lockHeightScaleToWidthScale");
                lockHeightScaleToWidthScale.Value = treeDescription.LockHeightScaleToWidthScale.ToString();
                tree.Attributes.Append(lockHeightScaleToWidthScale);

                var heightScale = document.CreateAttribute("heightScale");
                heightScale.Value = treeDescription.HeightScale.ToString();
                tree.Attributes.Append(heightScale);

                var widthScale = document.CreateAttribute("widthScale");
                widthScale.Value = treeDescription.WidthScale.ToString();
                tree.Attributes.Append(widthScale);

                var randomRotation = document.CreateAttribute("randomRotation");
                // Random rotation defaults to true on load, as does locking height scale to width
                // scale.
                randomRotation.Value = treeDescription.RandomRotation.ToString();
                tree.Attributes.Append(randomRotation);

                var rotation = document.CreateAttribute("rotation");
                rotation.Value = treeDescription.Rotation.ToString();
                tree.Attributes.Append(rotation);

                var meanSeaLevelType = document.CreateAttribute("meanSeaLevelType");
                meanSeaLevelType.Value = treeDescription.MeanSeaLevelType + "";
                tree.Attributes.Append(meanSeaLevelType);

                var coastOffset = document.CreateAttribute("coastOffset");
                coastOffset.Value = treeDescription.CoastOffset.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(coastOffset);

                var heightRange = document.CreateAttribute("heightRange");
                // The placement filters for height, slope and sun use the same attribute names as
                // in the texturing section. Ranges fall back to 0 to 1, and floats fall back to 0.
                heightRange.Value = treeDescription.TerrainHeight.ToString();
                tree.Attributes.Append(heightRange);

                var terrainHeightSmoothness = document.CreateAttribute("terrainHeightSmoothness");
                terrainHeightSmoothness.Value = treeDescription.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(terrainHeightSmoothness);

                var terrainSlope = document.CreateAttribute("terrainSlope");
                terrainSlope.Value = treeDescription.TerrainSlope.ToString();
                tree.Attributes.Append(terrainSlope);

                var terrainSlopeSmoothness = document.CreateAttribute("terrainSlopeSmoothness");
                terrainSlopeSmoothness.Value = treeDescription.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(terrainSlopeSmoothness);

                var followSun = document.CreateAttribute("followSun");
                followSun.Value = treeDescription.FollowSun.ToString();
                tree.Attributes.Append(followSun);

                var invertSunDirection = document.CreateAttribute("invertSunDirection");
                invertSunDirection.Value = treeDescription.InvertSunDirection.ToString();
                tree.Attributes.Append(invertSunDirection);

                var followSunThreshold = document.CreateAttribute("followSunThreshold");
                followSunThreshold.Value = treeDescription.FollowSunThreshold.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(followSunThreshold);

                var cavityType = document.CreateAttribute("cavityType");
                cavityType.Value = treeDescription.CavityType + "";
                tree.Attributes.Append(cavityType);

                var cavitySteps = document.CreateAttribute("cavitySteps");
                cavitySteps.Value = treeDescription.CavitySteps.ToString();
                tree.Attributes.Append(cavitySteps);

                var cavityStepSize = document.CreateAttribute("cavityStepSize");
                cavityStepSize.Value = treeDescription.CavityStepSize.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(cavityStepSize);

                var cavityStrength = document.CreateAttribute("cavityStrength");
                cavityStrength.Value = treeDescription.CavityStrength.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(cavityStrength);

                var occurence = document.CreateAttribute("occurence");
                // The attribute name occurence is spelled this way in every object section and in
                // every loader, so the spelling must stay the same on both sides.
                occurence.Value = treeDescription.Occurence.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(occurence);

                var density = document.CreateAttribute("density");
                // Density is written with the plain ToString and read through the int overload
                // with a default of 0, so it must stay integral text.
                density.Value = treeDescription.Density.ToString();
                tree.Attributes.Append(density);

                var radius = document.CreateAttribute("radius");
                radius.Value = treeDescription.Radius.ToString(CultureInfo.InvariantCulture);
                tree.Attributes.Append(radius);

                // Sub-meshes go into a subMeshes wrapper inside each tree, one subMesh element
                // each. The loader reads them with the relative path subMeshes/subMesh, so the
                // wrapper name is part of the format.
                var subMeshes = document.CreateElement("subMeshes");
                foreach(SubMeshDescription subMeshDescription in treeDescription.SubMeshes)
                {
                    // settings and the reused prefab, enabled and scale variables each receive
                    // newly created nodes for every sub-mesh, so nothing here is shared with the
                    // tree's own attributes.
                    settings = document.CreateElement("subMesh");

                    prefab = document.CreateAttribute("prefab");
                    prefab.Value = AssetDatabase.GetAssetPath(subMeshDescription.Prefab);
                    settings.Attributes.Append(prefab);

                    enabled = document.CreateAttribute("enabled");
                    enabled.Value = subMeshDescription.IsEnabled.ToString();
                    settings.Attributes.Append(enabled);

                    var heightOffset = document.CreateAttribute("heightOffset");
                    heightOffset.Value = subMeshDescription.HeightOffset.ToString(CultureInfo.InvariantCulture);
                    settings.Attributes.Append(heightOffset);

                    lockHeightScaleToWidthScale = document.CreateAttribute("lockHeightScaleToWidthScale");
                    lockHeightScaleToWidthScale.Value = subMeshDescription.LockHeightScaleToWidthScale.ToString();
                    settings.Attributes.Append(lockHeightScaleToWidthScale);

                    heightScale = document.CreateAttribute("heightScale");
                    heightScale.Value = subMeshDescription.HeightScale.ToString();
                    settings.Attributes.Append(heightScale);

                    widthScale = document.CreateAttribute("widthScale");
                    widthScale.Value = subMeshDescription.WidthScale.ToString();
                    settings.Attributes.Append(widthScale);

                    var subMeshRange = document.CreateAttribute("range");
                    // Range and Count are ranges written through ToString and read with
                    // FloatRange.FromString. Chance is a plain invariant float that defaults to 0.
                    subMeshRange.Value = subMeshDescription.Range.ToString();
                    settings.Attributes.Append(subMeshRange);

                    var chance = document.CreateAttribute("chance");
                    chance.Value = subMeshDescription.Chance.ToString(CultureInfo.InvariantCulture);
                    settings.Attributes.Append(chance);

                    var count = document.CreateAttribute("count");
                    count.Value = subMeshDescription.Count.ToString();
                    settings.Attributes.Append(count);

                    subMeshes.AppendChild(settings);
                }
                // The wrapper is appended even when the tree has no sub-meshes, and only then does
                // the finished tree join the trees element.
                tree.AppendChild(subMeshes);
                treesElem.AppendChild(tree);
            }

            objects.AppendChild(treesElem);
            
            // details
            var detailsElem = document.CreateElement("details");
            
            // seedTrees and seedTreesSeed are reused for the details section. Each call still
            // creates a new attribute that belongs to this element.
            seedTrees = document.CreateAttribute("randomSeed");
            seedTrees.Value = UIObjects.SettingDetails.RandomSeed.ToString();
            detailsElem.Attributes.Append(seedTrees);

            seedTreesSeed = document.CreateAttribute("seed");
            seedTreesSeed.Value = UIObjects.SettingDetails.Seed.ToString();
            detailsElem.Attributes.Append(seedTreesSeed);
            
            foreach(DetailDescription detailDescription in UIObjects.SettingDetails.Details)
            {
                var detail = document.CreateElement("detail");

                attribute = document.CreateAttribute("texture");
                // Details are identified by a texture rather than a prefab. On load the texture is
                // searched for with FindTextureInAssets, and an entry whose non-empty path
                // resolves to nothing is skipped.
                attribute.Value = AssetDatabase.GetAssetPath(detailDescription.Texture);
                detail.Attributes.Append(attribute);

                var enabled = document.CreateAttribute("enabled");
                enabled.Value = detailDescription.IsEnabled.ToString();
                detail.Attributes.Append(enabled);

                var enableTextureDistribution = document.CreateAttribute("enableTextureDistribution");
                enableTextureDistribution.Value = detailDescription.EnableTextureDistribution.ToString();
                detail.Attributes.Append(enableTextureDistribution);

                var selectedTextureDistributionIndex = document.CreateAttribute("selectedTextureDistributionIndex");
                selectedTextureDistributionIndex.Value = detailDescription.SelectedTextureDistributionIndex.ToString();
                detail.Attributes.Append(selectedTextureDistributionIndex);

                var maskType = document.CreateAttribute("maskType");
                maskType.Value = detailDescription.MaskType + "";
                detail.Attributes.Append(maskType);

                var maskNoisemapResolution = document.CreateAttribute("maskNoisemapResolution");
                maskNoisemapResolution.Value = detailDescription.MaskNoisemapResolution.ToString();
                detail.Attributes.Append(maskNoisemapResolution);

                var mask = document.CreateAttribute("mask");
                mask.Value = AssetDatabase.GetAssetPath(detailDescription.Mask);
                detail.Attributes.Append(mask);

                var maskNoiseScale = document.CreateAttribute("maskNoiseScale");
                maskNoiseScale.Value = detailDescription.MaskNoiseScale.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(maskNoiseScale);

                var maskNoiseSeed = document.CreateAttribute("maskNoiseSeed");
                maskNoiseSeed.Value = detailDescription.MaskNoiseSeed.ToString();
                detail.Attributes.Append(maskNoiseSeed);

                var maskNoiseOctaves = document.CreateAttribute("maskNoiseOctaves");
                maskNoiseOctaves.Value = detailDescription.MaskNoiseOctaves.ToString();
                detail.Attributes.Append(maskNoiseOctaves);

                var maskNoiseDepth = document.CreateAttribute("maskNoiseDepth");
                maskNoiseDepth.Value = detailDescription.MaskNoiseDepth.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(maskNoiseDepth);

                var maskThreshold = document.CreateAttribute("maskThreshold");
                maskThreshold.Value = detailDescription.MaskThreshold.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(maskThreshold);

                var invertMask = document.CreateAttribute("invertMask");
                invertMask.Value = detailDescription.InvertMask.ToString();
                detail.Attributes.Append(invertMask);

                var billboard = document.CreateAttribute("billboard");
                // Billboard is loaded with a default of true when the attribute is missing.
                billboard.Value = detailDescription.Billboard.ToString();
                detail.Attributes.Append(billboard);

                var healthy = document.CreateAttribute("colorHealthy");
                // Healthy and dry colors are stored as two RGBA hex strings. Details and detail
                // meshes write the same attribute names, and their two loaders mirror each other.
                healthy.Value = ColorUtility.ToHtmlStringRGBA(detailDescription.ColorHealthy);
                detail.Attributes.Append(healthy);

                var dry = document.CreateAttribute("colorDry");
                dry.Value = ColorUtility.ToHtmlStringRGBA(detailDescription.ColorDry);
                detail.Attributes.Append(dry);

                var lockHeightScaleToWidthScale = document.CreateAttribute("lockHeightScaleToWidthScale");
                lockHeightScaleToWidthScale.Value = detailDescription.LockHeightScaleToWidthScale.ToString();
                detail.Attributes.Append(lockHeightScaleToWidthScale);

                var heightScale = document.CreateAttribute("heightScale");
                heightScale.Value = detailDescription.HeightScale.ToString();
                detail.Attributes.Append(heightScale);

                var widthScale = document.CreateAttribute("widthScale");
                widthScale.Value = detailDescription.WidthScale.ToString();
                detail.Attributes.Append(widthScale);

                var meanSeaLevelType = document.CreateAttribute("meanSeaLevelType");
                meanSeaLevelType.Value = detailDescription.MeanSeaLevelType + "";
                detail.Attributes.Append(meanSeaLevelType);

                var coastOffset = document.CreateAttribute("coastOffset");
                coastOffset.Value = detailDescription.CoastOffset.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(coastOffset);

                var heightRange = document.CreateAttribute("heightRange");
                // Height and slope ranges, along with the smoothness values, follow the same names
                // and fallbacks as the trees.
                heightRange.Value = detailDescription.TerrainHeight.ToString();
                detail.Attributes.Append(heightRange);

                var terrainHeightSmoothness = document.CreateAttribute("terrainHeightSmoothness");
                terrainHeightSmoothness.Value = detailDescription.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(terrainHeightSmoothness);

                var terrainSlope = document.CreateAttribute("terrainSlope");
                terrainSlope.Value = detailDescription.TerrainSlope.ToString();
                detail.Attributes.Append(terrainSlope);

                var terrainSlopeSmoothness = document.CreateAttribute("terrainSlopeSmoothness");
                terrainSlopeSmoothness.Value = detailDescription.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(terrainSlopeSmoothness);

                var followSun = document.CreateAttribute("followSun");
                followSun.Value = detailDescription.FollowSun.ToString();
                detail.Attributes.Append(followSun);

                var invertSunDirection = document.CreateAttribute("invertSunDirection");
                invertSunDirection.Value = detailDescription.InvertSunDirection.ToString();
                detail.Attributes.Append(invertSunDirection);

                var followSunThreshold = document.CreateAttribute("followSunThreshold");
                followSunThreshold.Value = detailDescription.FollowSunThreshold.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(followSunThreshold);

                var cavityType = document.CreateAttribute("cavityType");
                cavityType.Value = detailDescription.CavityType + "";
                detail.Attributes.Append(cavityType);

                var cavitySteps = document.CreateAttribute("cavitySteps");
                cavitySteps.Value = detailDescription.CavitySteps.ToString();
                detail.Attributes.Append(cavitySteps);

                var cavityStepSize = document.CreateAttribute("cavityStepSize");
                cavityStepSize.Value = detailDescription.CavityStepSize.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(cavityStepSize);

                var cavityStrength = document.CreateAttribute("cavityStrength");
                cavityStrength.Value = detailDescription.CavityStrength.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(cavityStrength);

                var noiseSpread = document.CreateAttribute("noiseSpread");
                // noiseSpread appears only in the details and detail-meshes sections. Trees store
                // density and radius instead, and meshes store radius.
                noiseSpread.Value = detailDescription.NoiseSpread.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(noiseSpread);

                var occurence = document.CreateAttribute("occurence");
                occurence.Value = detailDescription.Occurence.ToString(CultureInfo.InvariantCulture);
                detail.Attributes.Append(occurence);

                detailsElem.AppendChild(detail);
            }
            objects.AppendChild(detailsElem);
            
            // detail meshes
            var detailMeshesElem = document.CreateElement("detailmeshes");
            
            // Detail meshes use the all-lowercase names detailmeshes and detailmesh. XML names are
            // case-sensitive, so the loader's XPath must match this spelling exactly.
            seedTrees = document.CreateAttribute("randomSeed");
            seedTrees.Value = UIObjects.SettingDetailMeshes.RandomSeed.ToString();
            detailMeshesElem.Attributes.Append(seedTrees);

            seedTreesSeed = document.CreateAttribute("seed");
            seedTreesSeed.Value = UIObjects.SettingDetailMeshes.Seed.ToString();
            detailMeshesElem.Attributes.Append(seedTreesSeed);
            
            foreach(DetailMeshDescription detailMeshDescription in UIObjects.SettingDetailMeshes.DetailMeshes)
            {
                // A detail mesh is identified by its prefab path and follows the same rule on load
                // as trees and meshes: an unresolvable non-empty path skips the entry.
                var detailMesh = document.CreateElement("detailmesh");

                attribute = document.CreateAttribute("prefab");
                attribute.Value = AssetDatabase.GetAssetPath(detailMeshDescription.Prefab);
                detailMesh.Attributes.Append(attribute);

                var enabled = document.CreateAttribute("enabled");
                enabled.Value = detailMeshDescription.IsEnabled.ToString();
                detailMesh.Attributes.Append(enabled);

                var enableTextureDistribution = document.CreateAttribute("enableTextureDistribution");
                enableTextureDistribution.Value = detailMeshDescription.EnableTextureDistribution.ToString();
                detailMesh.Attributes.Append(enableTextureDistribution);

                var selectedTextureDistributionIndex = document.CreateAttribute("selectedTextureDistributionIndex");
                selectedTextureDistributionIndex.Value = detailMeshDescription.SelectedTextureDistributionIndex.ToString();
                detailMesh.Attributes.Append(selectedTextureDistributionIndex);

                var maskType = document.CreateAttribute("maskType");
                maskType.Value = detailMeshDescription.MaskType + "";
                detailMesh.Attributes.Append(maskType);

                var maskNoisemapResolution = document.CreateAttribute("maskNoisemapResolution");
                maskNoisemapResolution.Value = detailMeshDescription.MaskNoisemapResolution.ToString();
                detailMesh.Attributes.Append(maskNoisemapResolution);

                var mask = document.CreateAttribute("mask");
                mask.Value = AssetDatabase.GetAssetPath(detailMeshDescription.Mask);
                detailMesh.Attributes.Append(mask);

                var maskNoiseScale = document.CreateAttribute("maskNoiseScale");
                maskNoiseScale.Value = detailMeshDescription.MaskNoiseScale.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(maskNoiseScale);

                var maskNoiseSeed = document.CreateAttribute("maskNoiseSeed");
                maskNoiseSeed.Value = detailMeshDescription.MaskNoiseSeed.ToString();
                detailMesh.Attributes.Append(maskNoiseSeed);

                var maskNoiseOctaves = document.CreateAttribute("maskNoiseOctaves");
                maskNoiseOctaves.Value = detailMeshDescription.MaskNoiseOctaves.ToString();
                detailMesh.Attributes.Append(maskNoiseOctaves);

                var maskNoiseDepth = document.CreateAttribute("maskNoiseDepth");
                maskNoiseDepth.Value = detailMeshDescription.MaskNoiseDepth.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(maskNoiseDepth);

                var maskThreshold = document.CreateAttribute("maskThreshold");
                maskThreshold.Value = detailMeshDescription.MaskThreshold.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(maskThreshold);

                var invertMask = document.CreateAttribute("invertMask");
                invertMask.Value = detailMeshDescription.InvertMask.ToString();
                detailMesh.Attributes.Append(invertMask);

                var billboard = document.CreateAttribute("billboard");
                // Detail meshes carry a billboard flag and healthy and dry colors, like plain
                // details, even though they are built from prefabs.
                billboard.Value = detailMeshDescription.Billboard.ToString();
                detailMesh.Attributes.Append(billboard);

                var healthy = document.CreateAttribute("colorHealthy");
                healthy.Value = ColorUtility.ToHtmlStringRGBA(detailMeshDescription.ColorHealthy);
                detailMesh.Attributes.Append(healthy);

                var dry = document.CreateAttribute("colorDry");
                dry.Value = ColorUtility.ToHtmlStringRGBA(detailMeshDescription.ColorDry);
                detailMesh.Attributes.Append(dry);

                var lockHeightScaleToWidthScale = document.CreateAttribute("lockHeightScaleToWidthScale");
                lockHeightScaleToWidthScale.Value = detailMeshDescription.LockHeightScaleToWidthScale.ToString();
                detailMesh.Attributes.Append(lockHeightScaleToWidthScale);

                var heightScale = document.CreateAttribute("heightScale");
                heightScale.Value = detailMeshDescription.HeightScale.ToString();
                detailMesh.Attributes.Append(heightScale);

                var widthScale = document.CreateAttribute("widthScale");
                widthScale.Value = detailMeshDescription.WidthScale.ToString();
                detailMesh.Attributes.Append(widthScale);

                var meanSeaLevelType = document.CreateAttribute("meanSeaLevelType");
                meanSeaLevelType.Value = detailMeshDescription.MeanSeaLevelType + "";
                detailMesh.Attributes.Append(meanSeaLevelType);

                var coastOffset = document.CreateAttribute("coastOffset");
                coastOffset.Value = detailMeshDescription.CoastOffset.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(coastOffset);

                var heightRange = document.CreateAttribute("heightRange");
                heightRange.Value = detailMeshDescription.TerrainHeight.ToString();
                detailMesh.Attributes.Append(heightRange);

                var terrainHeightSmoothness = document.CreateAttribute("terrainHeightSmoothness");
                terrainHeightSmoothness.Value = detailMeshDescription.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(terrainHeightSmoothness);

                var terrainSlope = document.CreateAttribute("terrainSlope");
                terrainSlope.Value = detailMeshDescription.TerrainSlope.ToString();
                detailMesh.Attributes.Append(terrainSlope);

                var terrainSlopeSmoothness = document.CreateAttribute("terrainSlopeSmoothness");
                terrainSlopeSmoothness.Value = detailMeshDescription.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(terrainSlopeSmoothness);

                var followSun = document.CreateAttribute("followSun");
                followSun.Value = detailMeshDescription.FollowSun.ToString();
                detailMesh.Attributes.Append(followSun);

                var invertSunDirection = document.CreateAttribute("invertSunDirection");
                invertSunDirection.Value = detailMeshDescription.InvertSunDirection.ToString();
                detailMesh.Attributes.Append(invertSunDirection);

                var followSunThreshold = document.CreateAttribute("followSunThreshold");
                followSunThreshold.Value = detailMeshDescription.FollowSunThreshold.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(followSunThreshold);

                var cavityType = document.CreateAttribute("cavityType");
                cavityType.Value = detailMeshDescription.CavityType + "";
                detailMesh.Attributes.Append(cavityType);

                var cavitySteps = document.CreateAttribute("cavitySteps");
                cavitySteps.Value = detailMeshDescription.CavitySteps.ToString();
                detailMesh.Attributes.Append(cavitySteps);

                var cavityStepSize = document.CreateAttribute("cavityStepSize");
                cavityStepSize.Value = detailMeshDescription.CavityStepSize.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(cavityStepSize);

                var cavityStrength = document.CreateAttribute("cavityStrength");
                cavityStrength.Value = detailMeshDescription.CavityStrength.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(cavityStrength);

                var noiseSpread = document.CreateAttribute("noiseSpread");
                // noiseSpread and occurence are invariant floats and default to 0 when absent.
                noiseSpread.Value = detailMeshDescription.NoiseSpread.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(noiseSpread);

                var occurence = document.CreateAttribute("occurence");
                occurence.Value = detailMeshDescription.Occurence.ToString(CultureInfo.InvariantCulture);
                detailMesh.Attributes.Append(occurence);

                detailMeshesElem.AppendChild(detailMesh);
            }
            objects.AppendChild(detailMeshesElem);
           
            // meshes
            var meshesElem = document.CreateElement("meshes");
            
            // The meshes section repeats the layout: seed settings on the section element, then
            // one child per description.
            seedTrees = document.CreateAttribute("randomSeed");
            seedTrees.Value = UIObjects.SettingMeshes.RandomSeed.ToString();
            meshesElem.Attributes.Append(seedTrees);

            seedTreesSeed = document.CreateAttribute("seed");
            seedTreesSeed.Value = UIObjects.SettingMeshes.Seed.ToString();
            meshesElem.Attributes.Append(seedTreesSeed);
            
            foreach(MeshDescription meshDescription in UIObjects.SettingMeshes.Meshes)
            {
                var mesh = document.CreateElement("mesh");

                attribute = document.CreateAttribute("prefab");
                // The mesh prefab path is the entry's identity on load, with the same skip rule as
                // the other prefab-based entries.
                attribute.Value = AssetDatabase.GetAssetPath(meshDescription.Prefab);
                mesh.Attributes.Append(attribute);

                var enabled = document.CreateAttribute("enabled");
                enabled.Value = meshDescription.IsEnabled.ToString();
                mesh.Attributes.Append(enabled);

                var enableTextureDistribution = document.CreateAttribute("enableTextureDistribution");
                enableTextureDistribution.Value = meshDescription.EnableTextureDistribution.ToString();
                mesh.Attributes.Append(enableTextureDistribution);

                var selectedTextureDistributionIndex = document.CreateAttribute("selectedTextureDistributionIndex");
                selectedTextureDistributionIndex.Value = meshDescription.SelectedTextureDistributionIndex.ToString();
                mesh.Attributes.Append(selectedTextureDistributionIndex);

                var maskType = document.CreateAttribute("maskType");
                maskType.Value = meshDescription.MaskType + "";
                mesh.Attributes.Append(maskType);

                var maskNoisemapResolution = document.CreateAttribute("maskNoisemapResolution");
                maskNoisemapResolution.Value = meshDescription.MaskNoisemapResolution.ToString();
                mesh.Attributes.Append(maskNoisemapResolution);

                var mask = document.CreateAttribute("mask");
                mask.Value = AssetDatabase.GetAssetPath(meshDescription.Mask);
                mesh.Attributes.Append(mask);

                var maskNoiseScale = document.CreateAttribute("maskNoiseScale");
                maskNoiseScale.Value = meshDescription.MaskNoiseScale.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(maskNoiseScale);

                var maskNoiseSeed = document.CreateAttribute("maskNoiseSeed");
                maskNoiseSeed.Value = meshDescription.MaskNoiseSeed.ToString();
                mesh.Attributes.Append(maskNoiseSeed);

                var maskNoiseOctaves = document.CreateAttribute("maskNoiseOctaves");
                maskNoiseOctaves.Value = meshDescription.MaskNoiseOctaves.ToString();
                mesh.Attributes.Append(maskNoiseOctaves);

                var maskNoiseDepth = document.CreateAttribute("maskNoiseDepth");
                maskNoiseDepth.Value = meshDescription.MaskNoiseDepth.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(maskNoiseDepth);

                var maskThreshold = document.CreateAttribute("maskThreshold");
                maskThreshold.Value = meshDescription.MaskThreshold.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(maskThreshold);

                var invertMask = document.CreateAttribute("invertMask");
                invertMask.Value = meshDescription.InvertMask.ToString();
                mesh.Attributes.Append(invertMask);

                var lockHeightScaleToWidthScale = document.CreateAttribute("lockHeightScaleToWidthScale");
                lockHeightScaleToWidthScale.Value = meshDescription.LockHeightScaleToWidthScale.ToString();
                mesh.Attributes.Append(lockHeightScaleToWidthScale);

                var heightOffset = document.CreateAttribute("heightOffset");
                // Meshes, like sub-meshes, store a float height offset, which defaults to 0 on
                // load.
                heightOffset.Value = meshDescription.HeightOffset.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(heightOffset);

                var heightScale = document.CreateAttribute("heightScale");
                heightScale.Value = meshDescription.HeightScale.ToString();
                mesh.Attributes.Append(heightScale);

                var widthScale = document.CreateAttribute("widthScale");
                widthScale.Value = meshDescription.WidthScale.ToString();
                mesh.Attributes.Append(widthScale);

                var rotationX = document.CreateAttribute("rotationX");
                // Meshes store one rotation range per axis, instead of the single rotation range
                // and random-rotation flag that trees use. Each axis falls back to 0 to 1 on load.
                rotationX.Value = meshDescription.RotationX.ToString();
                mesh.Attributes.Append(rotationX);

                var rotationY = document.CreateAttribute("rotationY");
                rotationY.Value = meshDescription.RotationY.ToString();
                mesh.Attributes.Append(rotationY);

                var rotationZ = document.CreateAttribute("rotationZ");
                rotationZ.Value = meshDescription.RotationZ.ToString();
                mesh.Attributes.Append(rotationZ);

                var meanSeaLevelType = document.CreateAttribute("meanSeaLevelType");
                meanSeaLevelType.Value = meshDescription.MeanSeaLevelType + "";
                mesh.Attributes.Append(meanSeaLevelType);

                var coastOffset = document.CreateAttribute("coastOffset");
                coastOffset.Value = meshDescription.CoastOffset.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(coastOffset);

                var heightRange = document.CreateAttribute("heightRange");
                heightRange.Value = meshDescription.TerrainHeight.ToString();
                mesh.Attributes.Append(heightRange);

                var terrainHeightSmoothness = document.CreateAttribute("terrainHeightSmoothness");
                terrainHeightSmoothness.Value = meshDescription.TerrainHeightSmoothness.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(terrainHeightSmoothness);

                var terrainSlope = document.CreateAttribute("terrainSlope");
                terrainSlope.Value = meshDescription.TerrainSlope.ToString();
                mesh.Attributes.Append(terrainSlope);

                var terrainSlopeSmoothness = document.CreateAttribute("terrainSlopeSmoothness");
                terrainSlopeSmoothness.Value = meshDescription.TerrainSlopeSmoothness.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(terrainSlopeSmoothness);

                var radius = document.CreateAttribute("radius");
                // Radius is an invariant float. Its position among the attributes has no effect,
                // because the loaders look attributes up by name.
                radius.Value = meshDescription.Radius.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(radius);

                var followSun = document.CreateAttribute("followSun");
                followSun.Value = meshDescription.FollowSun.ToString();
                mesh.Attributes.Append(followSun);

                var followSunThreshold = document.CreateAttribute("followSunThreshold");
                followSunThreshold.Value = meshDescription.FollowSunThreshold.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(followSunThreshold);

                var invertSunDirection = document.CreateAttribute("invertSunDirection");
                invertSunDirection.Value = meshDescription.InvertSunDirection.ToString();
                mesh.Attributes.Append(invertSunDirection);

                var cavityType = document.CreateAttribute("cavityType");
                cavityType.Value = meshDescription.CavityType + "";
                mesh.Attributes.Append(cavityType);

                var cavitySteps = document.CreateAttribute("cavitySteps");
                cavitySteps.Value = meshDescription.CavitySteps.ToString();
                mesh.Attributes.Append(cavitySteps);

                var cavityStepSize = document.CreateAttribute("cavityStepSize");
                cavityStepSize.Value = meshDescription.CavityStepSize.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(cavityStepSize);

                var cavityStrength = document.CreateAttribute("cavityStrength");
                cavityStrength.Value = meshDescription.CavityStrength.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(cavityStrength);

                var occurence = document.CreateAttribute("occurence");
                // The occurence attribute closes each mesh element and defaults to 0 on load.
                occurence.Value = meshDescription.Occurence.ToString(CultureInfo.InvariantCulture);
                mesh.Attributes.Append(occurence);

                meshesElem.AppendChild(mesh);
            }
            objects.AppendChild(meshesElem);

            return objects;
        }
        
        #endregion
        #region XML settings loading
        
        /// <summary>
        /// Loads the generation settings from XML
        /// </summary>
        /// <param name="document">XMLDocument loaded</param>
        private static void LoadGenerateSettings(XmlDocument document)
        {
            // The section is found by absolute XPath from the root. A file without a generate
            // element gets a newly constructed settings object, so the previous generation flags
            // are replaced by that object's own initial values.
            var generation = document.SelectSingleNode("/project/generate");
            if(generation == null)
            {
                UIGenerate.Settings = new UIGenerateSettings();
                return;
            }

            // Each flag defaults to false when its attribute is missing or is not boolean text.
            // Convert.ToBoolean ignores letter case, so terrain="true" loads the same as
            // terrain="True".
            UIGenerate.Settings.IsGenerateTerrain       = GetValue(generation.Attributes, "terrain", false);
            UIGenerate.Settings.IsGenerateTexturing     = GetValue(generation.Attributes, "texturing", false);
            UIGenerate.Settings.IsGenerateTrees         = GetValue(generation.Attributes, "trees", false);
            UIGenerate.Settings.IsGenerateDetails       = GetValue(generation.Attributes, "details", false);
            UIGenerate.Settings.IsGenerateDetailMeshes  = GetValue(generation.Attributes, "detailMeshes", false);
            UIGenerate.Settings.IsGenerateMeshes        = GetValue(generation.Attributes, "meshes", false);
        }

        /// <summary>
        /// Loads the general settings from XML
        /// </summary>
        /// <param name="document">XMLDocument loaded</param>
        private static void LoadGeneralSettings(XmlDocument document)
        {
            // As with generation, a missing general element yields a new settings object, and
            // nothing more is read for this panel.
            var general = document.SelectSingleNode("/project/general");
            if(general == null)
            {
                UIGeneral.Settings = new UIGeneralSettings();
                return;
            }

            // settings refers to the panel's live object, so every assignment below changes it in
            // place. Fields whose default is the current value keep it when the attribute is
            // absent. The others fall back to constants such as false, true or 0.
            var settings = UIGeneral.Settings;

            // project options
            settings.IsUseGPU                            = GetValue(general.Attributes, "useGpu", false);
            // Realtime generation and random seed default to false, and the seed below to 0, so a
            // file lacking them switches those options off.
            settings.IsRealtimeTerrainGenerationEnabled  = GetValue(general.Attributes, "realtime", false);
            settings.IsRandomSeed                        = GetValue(general.Attributes, "randomSeed", false);
            // The seed goes through the int overload. Text such as 12.5 fails Convert.ToInt32 and
            // also yields 0, with a warning.
            settings.Seed                                = GetValue(general.Attributes, "seed", 0);
            settings.ShowInformation                     = GetValue(general.Attributes, "showInformation", false);
            settings.IsVisualizeHeatmaps                 = GetValue(general.Attributes, "visualizeHeatmaps", false);
            // The stored hex lacks '#', so one is prepended before parsing. The boolean result of
            // TryParseHtmlString is not checked, and the out parameter is written whether or not
            // the text parses.
            ColorUtility.TryParseHtmlString("#" + GetValue(general.Attributes, "heatMaterialBasicColor", string.Empty),
                                            out settings.HeatMaterialBasicColor);
            ColorUtility.TryParseHtmlString("#" + GetValue(general.Attributes, "heatMaterialHeatColor", string.Empty),
                                            out settings.HeatMaterialHeatColor);

            // terrain settings
            settings.HeightmapResolution                 = GetValue(general.Attributes, "heightmapResolution", settings.HeightmapResolution);
            // Using the current value as the default keeps the panel's resolution when the
            // attribute is absent. Example: a file without controlmapResolution while the panel
            // holds 512 leaves 512 in place and logs one warning.
            settings.ControlmapResolution                = GetValue(general.Attributes, "controlmapResolution", settings.ControlmapResolution);
            settings.DetailmapResolution                 = GetValue(general.Attributes, "detailmapResolution", settings.DetailmapResolution);
            // FixedSizeRatio defaults to true, unlike the terrain sizes around it, which keep
            // their current values.
            settings.FixedSizeRatio                      = GetValue(general.Attributes, "fixedSizeRatio", true);
            settings.TerrainRealWidth                    = GetValue(general.Attributes, "terrainRealWidth", settings.TerrainRealWidth);
            settings.TerrainRealHeight                   = GetValue(general.Attributes, "terrainRealHeight", settings.TerrainRealHeight);
            // The pixel error and basemap distance were written in the invariant culture. They are
            // read through the float overload, which parses with the same culture.
            settings.PixelError                          = GetValue(general.Attributes, "pixelError", settings.PixelError);
            settings.BasemapDistance                     = GetValue(general.Attributes, "basemapDistance", settings.BasemapDistance);
            settings.CastShadows                         = GetValue(general.Attributes, "castShadows", true);
            settings.DetailDistance                      = GetValue(general.Attributes, "detailDistance", settings.DetailDistance);
            settings.DetailDensity                       = GetValue(general.Attributes, "detailDensity", settings.DetailDensity);

            // world settings
            var sun                                      = FindGameObject(GetValue(general.Attributes, "sunName", string.Empty));
            // If the sun text resolves to a game object, its Light component is taken.
            // GetComponent gives null when the object has no light, and an unresolved name also
            // leaves the sun null.
            settings.Sun                                 = sun == null ? null : sun.GetComponent<Light>();
            // The sea plane is assigned the found game object itself. An empty attribute makes
            // FindGameObject return null.
            settings.SeaPlane                            = FindGameObject(GetValue(general.Attributes, "seaPlaneName", string.Empty));
            // The sea level falls back to 0.0 rather than to its current value.
            settings.MeanSeaLevel                        = GetValue(general.Attributes, "meanSeaLevel", 0.0f);

            // material settings
            settings.MaterialType                        = (MaterialType) GetValue(general.Attributes, "materialType", typeof(MaterialType));
            // The enum line above comes through the Type overload, which gives 0 for a missing or
            // unknown name. The material floats here keep their current values when absent.
            settings.MaterialDepthFactor                 = GetValue(general.Attributes, "materialDepthFactor", settings.MaterialDepthFactor);
            settings.MaterialTessellationDisplacementStrength
                                                         = GetValue(general.Attributes, "materialTessellationDisplacementStrength", settings.MaterialTessellationDisplacementStrength);
            settings.MaterialTessellationMaxDistance     = GetValue(general.Attributes, "materialTessellationMaxDistance", settings.MaterialTessellationMaxDistance);
            settings.MaterialTessellationMinDistance     = GetValue(general.Attributes, "materialTessellationMinDistance", settings.MaterialTessellationMinDistance);
            settings.MaterialTessellationStrength        = GetValue(general.Attributes, "materialTessellationStrength", settings.MaterialTessellationStrength);
            // The material and gradient texture load by exact asset path. An empty or outdated
            // path leaves the field null, replacing any previous assignment.
            settings.CustomMaterial                      = AssetDatabase.LoadAssetAtPath<Material>(GetValue(general.Attributes, "materialCustom", string.Empty));
            settings.MaterialGradientTexture             = AssetDatabase.LoadAssetAtPath<Texture2D>(GetValue(general.Attributes, "materialGradient", string.Empty));

            // input settings
            var input = document.SelectSingleNode("/project/general/inputTerrain");
            // The inputTerrain element is looked up on its own. When it is absent, every
            // input-terrain setting, including the level strengths, keeps its current value.
            if(input != null)
            {
                settings.InputTerrainType                = (InputTerrainType) GetValue(input.Attributes, "inputTerrainType", typeof(InputTerrainType));
                // The input terrain resolves like the sun. Its Terrain component is taken, or null
                // is assigned when nothing resolves.
                var inputTerrain                         = FindGameObject(GetValue(input.Attributes, "inputTerrain", string.Empty));
                settings.InputTerrain                    = inputTerrain == null ? null : inputTerrain.GetComponent<Terrain>();
                settings.InputTerrainTexture             = AssetDatabase.LoadAssetAtPath<Texture2D>(GetValue(input.Attributes, "inputTerrainTexture", string.Empty));
                settings.InputTerrainOperationType       = (InputTerrainOperationType) GetValue(input.Attributes, "operationType", typeof(InputTerrainOperationType));
                // The strength defaults to 1.0 when the attribute is missing.
                settings.InputTerrainStrength            = GetValue(input.Attributes, "strength", 1.0f);

                // Saved level strengths are matched to the existing list by name with
                // FilterBase.ByName. The list is not rebuilt, so entries absent from the file keep
                // their values. A saved name with no match makes List.Find return null, which
                // SetFilterValue ignores.
                foreach(XmlNode levelStrength in input.SelectNodes("levelStrength"))
                {
                    SetFilterValue(settings.InputTerrainLevelStrengths.Find(FilterBase.ByName(GetValue(levelStrength.Attributes, "name", string.Empty))),
                                   GetValue(levelStrength.Attributes, "value", 1.0f));
                }
            }

            // mask settings
            settings.Masks.Clear();
            // The mask list is cleared just before this loop. After loading it holds exactly the
            // masks in the file, in file order, and a file without masks leaves it empty.
            foreach(XmlNode maskNode in document.SelectNodes("/project/general/masks/mask"))
            {
                // A mask without a name attribute is named Default. Enabled defaults to true,
                // invertMask to false, and weight and multiplicator to 1.0.
                var mask = new Mask(GetValue(maskNode.Attributes, "name", "Default"));
                mask.IsEnabled                           = GetValue(maskNode.Attributes, "enabled", true);
                // The mask texture loads by exact asset path only. An unresolvable path leaves it
                // null but still adds the mask.
                mask.Texture                             = AssetDatabase.LoadAssetAtPath<Texture2D>(GetValue(maskNode.Attributes, "texture", string.Empty));
                mask.InvertMask                          = GetValue(maskNode.Attributes, "invertMask", false);
                mask.Weight                              = GetValue(maskNode.Attributes, "weight", 1.0f);
                mask.HeightMultiplicator                 = GetValue(maskNode.Attributes, "multiplicator", 1.0f);

                foreach(XmlNode filterNode in maskNode.SelectNodes("filter"))
                {
                    // Every filter is created as a basic filter, whatever library it came from.
                    // The saved name and library strings are copied onto it, and each falls back
                    // to the value the new filter already has.
                    IFilter filter = new Filters.Basic.FilterBasic();
                    filter.IsEnabled                     = GetValue(filterNode.Attributes, "enabled", true);
                    filter.Name                          = GetValue(filterNode.Attributes, "name", filter.Name);
                    filter.Library                       = GetValue(filterNode.Attributes, "library", filter.Library);
                    // A missing height range becomes 0 to 1 through the null default, while a
                    // missing slope range defaults to 0 to 90 just below.
                    filter.TerrainHeight                 = GetValue(filterNode.Attributes, "heightRange", (FloatRange) null);
                    // A missing or unknown sea-level type name becomes the enum's 0 value.
                    filter.MeanSeaLevelType              = (MeanSeaLevelType) GetValue(filterNode.Attributes, "meanSeaLevelType", typeof(MeanSeaLevelType));
                    filter.CoastOffset                   = GetValue(filterNode.Attributes, "coastOffset", 0.0f);
                    filter.TerrainHeightSmoothness       = GetValue(filterNode.Attributes, "terrainHeightSmoothness", 0.0f);
                    filter.TerrainSlope                  = GetValue(filterNode.Attributes, "terrainSlope", new FloatRange(0, 90, 0, 90));
                    filter.TerrainSlopeSmoothness        = GetValue(filterNode.Attributes, "terrainSlopeSmoothness", 0.0f);

                    // Values are set through lookups by saved name on the new filter.
                    // SetFilterValue converts the float to the kind of value found, and a lookup
                    // that yields null leaves the filter unchanged.
                    foreach(XmlNode valueNode in filterNode.SelectNodes("value"))
                    {
                        SetFilterValue(filter.GetFilterValue(GetValue(valueNode.Attributes, "name", string.Empty)),
                                       GetValue(valueNode.Attributes, "value", 0.0f));
                    }

                    // Levels are resolved the same way through GetFilterLevel, defaulting to 0.0
                    // when the value attribute is missing.
                    foreach(XmlNode levelNode in filterNode.SelectNodes("level"))
                    {
                        SetFilterValue(filter.GetFilterLevel(GetValue(levelNode.Attributes, "name", string.Empty)),
                                       GetValue(levelNode.Attributes, "value", 0.0f));
                    }

                    // The filter is added only after all its values and levels are applied, and
                    // the mask joins the panel's list only after all its filters.
                    mask.Filters.Add(filter);
                }

                settings.Masks.Add(mask);
            }
        }

        /// <summary>
        /// Loads the texturing settings from XML
        /// </summary>
        /// <param name="document">XMLDocument loaded</param>
        private static void LoadTexturingSettings(XmlDocument document)
        {
            // A missing texturing element yields a new texturing settings object and ends the load
            // for this panel.
            var texturing = document.SelectSingleNode("/project/texturing");
            if(texturing == null)
            {
                UITexturing.Settings = new UITexturingSettings();
                return;
            }

            // Descriptions are added to the existing TextureDescriptions list, which this method
            // does not clear, so loaded entries follow any entries already present.
            XmlNodeList texturingNodes = document.SelectNodes("/project/texturing/texture");
            
            if(texturingNodes == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }

            // textureFilepath is reused for each asset path read inside the loop.
            string textureFilepath;
            
            for(var i = 0; i < texturingNodes.Count; i++)
            {
                // Each element starts from a new description, so any attribute not set below keeps
                // that type's own initial value.
                var newTextureDescription            = new TextureDescription();
                
                // The diffuse map decides whether an entry survives. A path that loads directly is
                // used. A non-empty path that fails goes to AssetHelper.FindTexture2DInAssets, and
                // if that also finds nothing, continue skips the entry. An empty path keeps the
                // entry with no diffuse map.
                textureFilepath                      = GetValue(texturingNodes[i].Attributes, "map_diffuse", string.Empty);
                newTextureDescription.MapDiffuse     = AssetDatabase.LoadAssetAtPath<Texture2D>(textureFilepath);
                if(newTextureDescription.MapDiffuse == null)
                {
                    if(textureFilepath != string.Empty)
                    {
                        AssetHelper.FindTexture2DInAssets(textureFilepath, out newTextureDescription.MapDiffuse);  
                        if(newTextureDescription.MapDiffuse == null)
                        {
                            continue;
                        }
                    }
                }

                // The normal map uses the same lookup and search as the diffuse map, but a failure
                // only leaves it null; the entry is kept.
                textureFilepath                      = GetValue(texturingNodes[i].Attributes, "map_normal", string.Empty);
                newTextureDescription.MapNormal      = AssetDatabase.LoadAssetAtPath<Texture2D>(textureFilepath);
                if(newTextureDescription.MapNormal == null)
                {
                    if(textureFilepath != string.Empty)
                    {
                        AssetHelper.FindTexture2DInAssets(textureFilepath, out newTextureDescription.MapNormal);  
                    }
                }

                // The height map follows the normal-map rule, with both conditions folded into one
                // test.
                textureFilepath                      = GetValue(texturingNodes[i].Attributes, "map_height", string.Empty);
                newTextureDescription.MapHeight      = AssetDatabase.LoadAssetAtPath<Texture2D>(textureFilepath);
                if(newTextureDescription.MapHeight == null && textureFilepath != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(textureFilepath, out newTextureDescription.MapHeight);  
                }
                
                // A missing or unknown mask type name becomes the enum value 0.
                newTextureDescription.MaskType       = (TextureType) GetValue(texturingNodes[i].Attributes, "maskType", typeof(TextureType));
                // When absent, noisemap resolution defaults to 512, scale to 8, octaves to 10 and
                // threshold to 0.3, and the seed to a fixed constant. The same defaults repeat in
                // every object loader.
                newTextureDescription.MaskNoisemapResolution
                                                     = GetValue(texturingNodes[i].Attributes, "maskNoisemapResolution", 512);
                
                // The mask texture is optional. A failed search leaves it null without skipping
                // the entry.
                textureFilepath                      = GetValue(texturingNodes[i].Attributes, "mask", string.Empty);
                newTextureDescription.Mask           = AssetDatabase.LoadAssetAtPath<Texture2D>(textureFilepath);
                if(newTextureDescription.Mask == null&& textureFilepath != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(textureFilepath, out newTextureDescription.Mask);  
                }
                
                newTextureDescription.MaskNoiseScale = GetValue(texturingNodes[i].Attributes, "maskNoiseScale", 8.0f);
                newTextureDescription.MaskNoiseSeed  = GetValue(texturingNodes[i].Attributes, "maskNoiseSeed", 245123);
                newTextureDescription.MaskNoiseOctaves
                                                     = GetValue(texturingNodes[i].Attributes, "maskNoiseOctaves", 10);
                newTextureDescription.MaskNoiseDepth = GetValue(texturingNodes[i].Attributes, "maskNoiseDepth", 0.0f);
                newTextureDescription.MaskThreshold  = GetValue(texturingNodes[i].Attributes, "maskThreshold", 0.3f);
                newTextureDescription.InvertMask     = GetValue(texturingNodes[i].Attributes, "invertMask", false);
                // Enabled defaults to true, so a texture element without it loads as active.
                newTextureDescription.IsEnabled      = GetValue(texturingNodes[i].Attributes, "enabled", true);
                newTextureDescription.LockToResolution
                                                     = GetValue(texturingNodes[i].Attributes, "lockToResolution", false);
                // Tile size, metallic and the height offset and scale all default to 0 when
                // absent.
                newTextureDescription.TileSize       = GetValue(texturingNodes[i].Attributes, "tileSize", 0.0f);
                newTextureDescription.Metallic       = GetValue(texturingNodes[i].Attributes, "metallic", 0.0f);
                newTextureDescription.HeightOffset   = GetValue(texturingNodes[i].Attributes, "heightOffset", 0.0f);
                newTextureDescription.HeightScale    = GetValue(texturingNodes[i].Attributes, "heightScale", 0.0f);
                // The sea-level type is parsed by name, with 0 as the fallback.
                newTextureDescription.MeanSeaLevelType
                                                     = (MeanSeaLevelType) GetValue(texturingNodes[i].Attributes, "meanSeaLevelType", typeof(MeanSeaLevelType));
                newTextureDescription.CoastOffset    = GetValue(texturingNodes[i].Attributes, "coastOffset", 0.0f);
                // Height and slope ranges fall back to 0 to 1 when missing, through the null
                // default of the FloatRange overload.
                newTextureDescription.TerrainHeight = GetValue(texturingNodes[i].Attributes, "heightRange", (FloatRange) null);
                newTextureDescription.HeightNoiseType
                                                     = (TextureType) GetValue(texturingNodes[i].Attributes, "heightNoiseType", typeof(TextureType));
                newTextureDescription.HeightNoisemapResolution
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoisemapResolution", 512);
                
                // The height noise texture uses the optional lookup rule: it tries the path, then
                // the search, and otherwise stays null.
                textureFilepath                      = GetValue(texturingNodes[i].Attributes, "heightNoise", string.Empty);
                newTextureDescription.HeightNoise    = AssetDatabase.LoadAssetAtPath<Texture2D>(textureFilepath);
                if(newTextureDescription.HeightNoise == null && textureFilepath != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(textureFilepath, out newTextureDescription.HeightNoise);  
                }

                // The height noise defaults differ from the mask noise: a scale of 100 instead of
                // 8, with 512 resolution and 10 octaves as before.
                newTextureDescription.HeightNoiseScale
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoiseScale", 100.0f);
                newTextureDescription.HeightNoiseSeed
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoiseSeed", 245123);
                newTextureDescription.HeightNoiseOctaves
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoiseOctaves", 10);
                newTextureDescription.HeightNoiseDepth
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoiseDepth", 0.0f);
                newTextureDescription.HeightNoiseFactor
                                                     = GetValue(texturingNodes[i].Attributes, "heightNoiseFactor", 0.0f);
                newTextureDescription.TerrainSlope   = GetValue(texturingNodes[i].Attributes, "terrainSlope", (FloatRange) null);
                newTextureDescription.TerrainHeightSmoothness
                                                     = GetValue(texturingNodes[i].Attributes, "terrainHeightSmoothness", 0.0f);
                newTextureDescription.TerrainSlopeSmoothness
                                                     = GetValue(texturingNodes[i].Attributes, "terrainSlopeSmoothness", 0.0f);
                // The sun-following flags default to false, and their smoothness to 0.
                newTextureDescription.FollowSun      = GetValue(texturingNodes[i].Attributes, "followSun", false);
                newTextureDescription.InvertSunDirection
                                                     = GetValue(texturingNodes[i].Attributes, "invertSunDirection", false);
                newTextureDescription.FollowSunSmoothness
                                                     = GetValue(texturingNodes[i].Attributes, "followSunSmoothness", 0.0f);
                // Cavity settings default to 5 steps of size 10 with strength 1 when absent, as in
                // the tree, detail and mesh loaders.
                newTextureDescription.CavityType     = (CavityType) GetValue(texturingNodes[i].Attributes, "cavityType", typeof(CavityType));
                newTextureDescription.CavitySteps    = GetValue(texturingNodes[i].Attributes, "cavitySteps", 5);
                newTextureDescription.CavityStepSize = GetValue(texturingNodes[i].Attributes, "cavityStepSize", 10.0f);
                newTextureDescription.CavityStrength = GetValue(texturingNodes[i].Attributes, "cavityStrength", 1.0f);
                newTextureDescription.WeightMultiplicator
                                                     = GetValue(texturingNodes[i].Attributes, "weightMultiplicator", 0.0f);
                
                // Only entries that passed the diffuse check reach this line. A skipped entry is
                // simply absent from the list.
                UITexturing.Settings.TextureDescriptions.Add(newTextureDescription);
            }
        }

        /// <summary>
        /// Loads the object settings from XML
        /// </summary>
        /// <param name="document">XMLDocument loaded</param>
        private static void LoadObjectsSettings(XmlDocument document)
        {
            // The trees element gates the whole objects section. Without it, the method logs an
            // error and returns, leaving the trees, details, detail meshes and meshes settings all
            // unchanged.
            var trees = document.SelectSingleNode("/project/objects/trees");
            if(trees == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }
            
            var seedTrees = document.SelectSingleNode("/project/objects/trees");
            if(seedTrees == null)
            {
                UIObjects.SettingTrees = new UIObjectsSettingTrees();
                return;
            }

            // The random-seed flag and seed are attributes of the trees element. Trees read from
            // the file are then appended to the existing Trees list, which this method does not
            // clear.
            UIObjects.SettingTrees.RandomSeed = GetValue(seedTrees.Attributes, "randomSeed", false);
            UIObjects.SettingTrees.Seed = GetValue(seedTrees.Attributes, "seed", 0);

            // Trees are collected in document order, so they are appended in the same order they
            // were saved.
            XmlNodeList treesList = document.SelectNodes("/project/objects/trees/tree");
            
            if(treesList == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }

            string stringValue;
            for(var i = 0; i < treesList.Count; i++)
            {
                var treeDescription                  = new TreeDescription();

                // A tree's prefab decides whether it is loaded. A non-empty path that neither
                // loads nor is found by FindGameObjectInAssets skips the tree, while an empty path
                // keeps it with no prefab.
                stringValue                          = GetValue(treesList[i].Attributes, "prefab", string.Empty);
                treeDescription.Prefab               = AssetDatabase.LoadAssetAtPath<GameObject>(stringValue);
                if(treeDescription.Prefab == null && stringValue != string.Empty)
                {
                    AssetHelper.FindGameObjectInAssets(stringValue, out treeDescription.Prefab);
                    if(treeDescription.Prefab == null)
                    {
                        continue;
                    }
                }
                
                // Enabled defaults to true, texture distribution to false and the distribution
                // index to 0.
                treeDescription.IsEnabled            = GetValue(treesList[i].Attributes, "enabled", true);
                treeDescription.EnableTextureDistribution
                                                     = GetValue(treesList[i].Attributes, "enableTextureDistribution", false);
                treeDescription.SelectedTextureDistributionIndex
                                                     = GetValue(treesList[i].Attributes, "selectedTextureDistributionIndex", 0);
                // The mask type parses by name with 0 as the fallback, and the noise options below
                // use the shared texturing defaults.
                treeDescription.MaskType             = (TextureType) GetValue(treesList[i].Attributes, "maskType", typeof(TextureType));
                treeDescription.MaskNoisemapResolution
                                                     = GetValue(treesList[i].Attributes, "maskNoisemapResolution", 512);
                
                // The tree mask is optional. A failed lookup and search leave it null without
                // skipping the tree.
                stringValue                          = GetValue(treesList[i].Attributes, "mask", string.Empty);
                treeDescription.Mask                 = AssetDatabase.LoadAssetAtPath<Texture2D>(stringValue);
                if(treeDescription.Mask == null && stringValue != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(stringValue, out treeDescription.Mask);
                }
                
                treeDescription.MaskNoiseScale       = GetValue(treesList[i].Attributes, "maskNoiseScale", 8.0f);
                treeDescription.MaskNoiseSeed        = GetValue(treesList[i].Attributes, "maskNoiseSeed", 245123);
                treeDescription.MaskNoiseOctaves     = GetValue(treesList[i].Attributes, "maskNoiseOctaves", 10);
                treeDescription.MaskNoiseDepth       = GetValue(treesList[i].Attributes, "maskNoiseDepth", 0.0f);
                treeDescription.MaskThreshold        = GetValue(treesList[i].Attributes, "maskThreshold", 0.3f);
                treeDescription.InvertMask           = GetValue(treesList[i].Attributes, "invertMask", false);

                // The tint hex gets '#' prepended before parsing. The parse result is not checked,
                // and the out parameter writes the field either way.
                ColorUtility.TryParseHtmlString("#" + GetValue(treesList[i].Attributes, "color", string.Empty),
                                                out treeDescription.Color);
                
                // A missing range falls back to 0 to 1 through the null default. This applies to
                // the color, scale and rotation ranges as well as to heights.
                treeDescription.ColorRange           = GetValue(treesList[i].Attributes, "colorRange", (FloatRange) null);
                // Lock height to width defaults to true, and so does random rotation two lines
                // below.
                treeDescription.LockHeightScaleToWidthScale
                                                     = GetValue(treesList[i].Attributes, "lockHeightScaleToWidthScale", true);
                treeDescription.HeightScale          = GetValue(treesList[i].Attributes, "heightScale", (FloatRange) null);
                treeDescription.WidthScale           = GetValue(treesList[i].Attributes, "widthScale", (FloatRange) null);
                treeDescription.RandomRotation       = GetValue(treesList[i].Attributes, "randomRotation", true);
                treeDescription.Rotation             = GetValue(treesList[i].Attributes, "rotation", (FloatRange) null);
                treeDescription.MeanSeaLevelType     = (MeanSeaLevelType) GetValue(treesList[i].Attributes,
                                                                                  "meanSeaLevelType",
                                                                                  typeof(MeanSeaLevelType));
                treeDescription.CoastOffset          = GetValue(treesList[i].Attributes, "coastOffset", 0.0f);
                treeDescription.TerrainHeight       = GetValue(treesList[i].Attributes, "heightRange", (FloatRange) null);
                treeDescription.TerrainSlope        = GetValue(treesList[i].Attributes, "terrainSlope", (FloatRange) null);
                treeDescription.TerrainHeightSmoothness
                                                     = GetValue(treesList[i].Attributes, "terrainHeightSmoothness", 0.0f);
                treeDescription.TerrainSlopeSmoothness
                                                     = GetValue(treesList[i].Attributes, "terrainSlopeSmoothness", 0.0f);
                treeDescription.FollowSun            = GetValue(treesList[i].Attributes, "followSun", false);
                treeDescription.InvertSunDirection   = GetValue(treesList[i].Attributes, "invertSunDirection", false);
                treeDescription.FollowSunThreshold   = GetValue(treesList[i].Attributes, "followSunThreshold", 0.0f);
                // Cavity type, steps, step size and strength use the shared defaults of 0, 5, 10
                // and 1.
                treeDescription.CavityType           = (CavityType) GetValue(treesList[i].Attributes, "cavityType", typeof(CavityType));
                treeDescription.CavitySteps          = GetValue(treesList[i].Attributes, "cavitySteps", 5);
                treeDescription.CavityStepSize       = GetValue(treesList[i].Attributes, "cavityStepSize", 10.0f);
                treeDescription.CavityStrength       = GetValue(treesList[i].Attributes, "cavityStrength", 1.0f);
                treeDescription.Occurence            = GetValue(treesList[i].Attributes, "occurence", 0.0f);
                // Density uses the int overload with a default of 0. Occurrence and radius are
                // floats that default to 0.
                treeDescription.Density              = GetValue(treesList[i].Attributes, "density", 0);
                treeDescription.Radius               = GetValue(treesList[i].Attributes, "radius", 0.0f);
                
                // Sub-meshes are read relative to this tree element, so only its own subMesh
                // children are found.
                XmlNodeList subMeshesList = treesList[i].SelectNodes("subMeshes/subMesh");
                if(subMeshesList != null)
                {
                    for(var j = 0; j < subMeshesList.Count; j++)
                    {
                        var subMeshDescription       = new SubMeshDescription();

                        // A sub-mesh with a non-empty but unresolvable prefab path is skipped by
                        // continue, which moves to the next sub-mesh of the same tree, not to the
                        // next tree.
                        stringValue                  = GetValue(subMeshesList[j].Attributes, "prefab", string.Empty);
                        subMeshDescription.Prefab    = AssetDatabase.LoadAssetAtPath<GameObject>(stringValue);
                        if(subMeshDescription.Prefab == null && stringValue != string.Empty)
                        {
                            AssetHelper.FindGameObjectInAssets(stringValue, out subMeshDescription.Prefab);
                            if(subMeshDescription.Prefab == null)
                            {
                                continue;
                            }
                        }
                        
                        // Enabled and lock height to width both default to true for sub-meshes.
                        subMeshDescription.IsEnabled = GetValue(subMeshesList[j].Attributes, "enabled", true);
                        subMeshDescription.LockHeightScaleToWidthScale
                                                     = GetValue(subMeshesList[j].Attributes,
                                                                "lockHeightScaleToWidthScale",
                                                                true);
                        subMeshDescription.HeightOffset
                                                     = GetValue(subMeshesList[j].Attributes, "heightOffset", 0.0f);
                        subMeshDescription.HeightScale
                                                     = GetValue(subMeshesList[j].Attributes, "heightScale", (FloatRange) null);
                        subMeshDescription.WidthScale
                                                     = GetValue(subMeshesList[j].Attributes, "widthScale", (FloatRange) null);
                        // Range and Count are ranges and become 0 to 1 when missing. Chance
                        // defaults to 0.
                        subMeshDescription.Range     = GetValue(subMeshesList[j].Attributes, "range", (FloatRange) null);
                        subMeshDescription.Chance    = GetValue(subMeshesList[j].Attributes, "chance", 0.0f);
                        subMeshDescription.Count     = GetValue(subMeshesList[j].Attributes, "count", (FloatRange) null);
                        
                        treeDescription.SubMeshes.Add(subMeshDescription);
                    }
                }

                // The tree is added after all its surviving sub-meshes, so a tree can load with
                // fewer sub-meshes than were saved.
                UIObjects.SettingTrees.Trees.Add(treeDescription);
            }
            
            // From here on, each section returns early when its element is missing, after
            // replacing its settings with a new object. A missing details element therefore also
            // stops the detail meshes and meshes sections from being read.
            var seedDetails = document.SelectSingleNode("/project/objects/details");
            if(seedDetails == null)
            {
                UIObjects.SettingDetails = new UIObjectsSettingDetails();
                return;
            }

            // The details seed settings follow the trees pattern, and details are appended to the
            // existing list without clearing it.
            UIObjects.SettingDetails.RandomSeed = GetValue(seedDetails.Attributes, "randomSeed", false);
            UIObjects.SettingDetails.Seed = GetValue(seedDetails.Attributes, "seed", 0);

            XmlNodeList detailList = document.SelectNodes("/project/objects/details/detail");
            
            if(detailList == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }

            for(var i = 0; i < detailList.Count; i++)
            {
                var detailDescription                = new DetailDescription();

                // Details are identified by a texture loaded as a generic Texture and searched for
                // with FindTextureInAssets. A non-empty path that resolves to nothing skips the
                // detail.
                stringValue                          = GetValue(detailList[i].Attributes, "texture", string.Empty);
                detailDescription.Texture            = AssetDatabase.LoadAssetAtPath<Texture>(stringValue);
                if(detailDescription.Texture == null && stringValue != string.Empty)
                {
                    AssetHelper.FindTextureInAssets(stringValue, out detailDescription.Texture);
                    if(detailDescription.Texture == null)
                    {
                        continue;
                    }
                }
                
                detailDescription.IsEnabled          = GetValue(detailList[i].Attributes, "enabled", true);
                detailDescription.EnableTextureDistribution
                                                     = GetValue(detailList[i].Attributes, "enableTextureDistribution", false);
                detailDescription.SelectedTextureDistributionIndex
                                                     = GetValue(detailList[i].Attributes, "selectedTextureDistributionIndex", 0);
                detailDescription.MaskType           = (TextureType) GetValue(detailList[i].Attributes, "maskType", typeof(TextureType));
                detailDescription.MaskNoisemapResolution
                                                     = GetValue(detailList[i].Attributes, "maskNoisemapResolution", 512);
                
                // The detail mask is optional and uses the Texture2D search, unlike the detail's
                // own texture.
                stringValue                          = GetValue(detailList[i].Attributes, "mask", string.Empty);
                detailDescription.Mask               = AssetDatabase.LoadAssetAtPath<Texture2D>(stringValue);
                if(detailDescription.Mask == null && stringValue != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(stringValue, out detailDescription.Mask);
                }
                
                detailDescription.MaskNoiseScale     = GetValue(detailList[i].Attributes, "maskNoiseScale", 8.0f);
                detailDescription.MaskNoiseSeed      = GetValue(detailList[i].Attributes, "maskNoiseSeed", 245123);
                detailDescription.MaskNoiseOctaves   = GetValue(detailList[i].Attributes, "maskNoiseOctaves", 10);
                detailDescription.MaskNoiseDepth     = GetValue(detailList[i].Attributes, "maskNoiseDepth", 0.0f);
                detailDescription.MaskThreshold      = GetValue(detailList[i].Attributes, "maskThreshold", 0.3f);
                detailDescription.InvertMask         = GetValue(detailList[i].Attributes, "invertMask", false);
                // Billboard defaults to true when missing.
                detailDescription.Billboard          = GetValue(detailList[i].Attributes, "billboard", true);
                // Both colors are parsed from hex with '#' prepended. Neither parse result is
                // checked.
                ColorUtility.TryParseHtmlString("#" +
                                                GetValue(detailList[i].Attributes, "colorHealthy", string.Empty),
                                                out detailDescription.ColorHealthy);
                ColorUtility.TryParseHtmlString("#" +
                                                GetValue(detailList[i].Attributes, "colorDry", string.Empty),
                                                out detailDescription.ColorDry);
                detailDescription.LockHeightScaleToWidthScale
                                                     = GetValue(detailList[i].Attributes, "lockHeightScaleToWidthScale", true);
                detailDescription.HeightScale        = GetValue(detailList[i].Attributes, "heightScale", (FloatRange) null);
                detailDescription.WidthScale         = GetValue(detailList[i].Attributes, "widthScale", (FloatRange) null);
                detailDescription.MeanSeaLevelType   = (MeanSeaLevelType) GetValue(detailList[i].Attributes,
                                                                                 "meanSeaLevelType",
                                                                                 typeof(MeanSeaLevelType));
                detailDescription.CoastOffset        = GetValue(detailList[i].Attributes, "coastOffset", 0.0f);
                // Ranges fall back to 0 to 1, and the smoothness and noise spread values fall back
                // to 0.
                detailDescription.TerrainHeight     = GetValue(detailList[i].Attributes, "heightRange", (FloatRange) null);
                detailDescription.TerrainSlope      = GetValue(detailList[i].Attributes, "terrainSlope", (FloatRange) null);
                detailDescription.TerrainHeightSmoothness
                                                     = GetValue(detailList[i].Attributes, "terrainHeightSmoothness", 0.0f);
                detailDescription.TerrainSlopeSmoothness
                                                     = GetValue(detailList[i].Attributes, "terrainSlopeSmoothness", 0.0f);
                detailDescription.NoiseSpread        = GetValue(detailList[i].Attributes, "noiseSpread", 0.0f);
                detailDescription.FollowSun          = GetValue(detailList[i].Attributes, "followSun", false);
                detailDescription.InvertSunDirection = GetValue(detailList[i].Attributes, "invertSunDirection", false);
                detailDescription.FollowSunThreshold = GetValue(detailList[i].Attributes, "followSunThreshold", 0.0f);
                detailDescription.CavityType         = (CavityType) GetValue(detailList[i].Attributes, "cavityType", typeof(CavityType));
                detailDescription.CavitySteps        = GetValue(detailList[i].Attributes, "cavitySteps", 5);
                detailDescription.CavityStepSize     = GetValue(detailList[i].Attributes, "cavityStepSize", 10.0f);
                detailDescription.CavityStrength     = GetValue(detailList[i].Attributes, "cavityStrength", 1.0f);
                detailDescription.Occurence          = GetValue(detailList[i].Attributes, "occurence", 0.0f);

                // Only details that passed the texture check are added.
                UIObjects.SettingDetails.Details.Add(detailDescription);
            }
            
            // A missing detailmeshes element resets that settings object and returns, so the
            // meshes section is then not read.
            var seedDetailMeshes = document.SelectSingleNode("/project/objects/detailmeshes");
            if(seedDetailMeshes == null)
            {
                UIObjects.SettingDetailMeshes = new UIObjectsSettingDetailMeshes();
                return;
            }

            // The detail-mesh seeds follow the same pattern, and detail meshes are appended
            // without clearing the list.
            UIObjects.SettingDetailMeshes.RandomSeed = GetValue(seedDetailMeshes.Attributes, "randomSeed", false);
            UIObjects.SettingDetailMeshes.Seed = GetValue(seedDetailMeshes.Attributes, "seed", 0);
            
            XmlNodeList detailMeshList = document.SelectNodes("/project/objects/detailmeshes/detailmesh");
            
            if(detailMeshList == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }

            for(var i = 0; i < detailMeshList.Count; i++)
            {
                var detailMeshDescription            = new DetailMeshDescription();

                // The prefab path decides survival, as for trees: a non-empty path that is neither
                // loaded nor found skips the entry.
                stringValue                          = GetValue(detailMeshList[i].Attributes, "prefab", string.Empty);
                detailMeshDescription.Prefab         = AssetDatabase.LoadAssetAtPath<GameObject>(stringValue);
                if(detailMeshDescription.Prefab == null && stringValue != string.Empty)
                {
                    AssetHelper.FindGameObjectInAssets(stringValue, out detailMeshDescription.Prefab);
                    if(detailMeshDescription.Prefab == null)
                    {
                        continue;
                    }
                }
                
                detailMeshDescription.IsEnabled      = GetValue(detailMeshList[i].Attributes, "enabled", true);
                detailMeshDescription.EnableTextureDistribution
                                                     = GetValue(detailMeshList[i].Attributes, "enableTextureDistribution", false);
                detailMeshDescription.SelectedTextureDistributionIndex
                                                     = GetValue(detailMeshList[i].Attributes,
                                                                "selectedTextureDistributionIndex",
                                                                0);
                detailMeshDescription.MaskType       = (TextureType) GetValue(detailMeshList[i].Attributes, "maskType", typeof(TextureType));
                detailMeshDescription.MaskNoisemapResolution
                                                     = GetValue(detailMeshList[i].Attributes, "maskNoisemapResolution", 512);

                // The mask is optional and does not affect whether the entry is kept.
                stringValue                          = GetValue(detailMeshList[i].Attributes, "mask", string.Empty);
                detailMeshDescription.Mask           = AssetDatabase.LoadAssetAtPath<Texture2D>(stringValue);
                if(detailMeshDescription.Mask == null && stringValue != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(stringValue, out detailMeshDescription.Mask);
                }
                
                detailMeshDescription.MaskNoiseScale = GetValue(detailMeshList[i].Attributes, "maskNoiseScale", 8.0f);
                detailMeshDescription.MaskNoiseSeed  = GetValue(detailMeshList[i].Attributes, "maskNoiseSeed", 245123);
                detailMeshDescription.MaskNoiseOctaves
                                                     = GetValue(detailMeshList[i].Attributes, "maskNoiseOctaves", 10);
                detailMeshDescription.MaskNoiseDepth = GetValue(detailMeshList[i].Attributes, "maskNoiseDepth", 0.0f);
                detailMeshDescription.MaskThreshold  = GetValue(detailMeshList[i].Attributes, "maskThreshold", 0.3f);
                detailMeshDescription.InvertMask     = GetValue(detailMeshList[i].Attributes, "invertMask", false);
                // Billboard defaults to true here as for details, and the two colors below are
                // parsed the same unchecked way.
                detailMeshDescription.Billboard      = GetValue(detailMeshList[i].Attributes, "billboard", true);
                ColorUtility.TryParseHtmlString("#" +
                                                GetValue(detailMeshList[i].Attributes, "colorHealthy", string.Empty),
                                                out detailMeshDescription.ColorHealthy);
                ColorUtility.TryParseHtmlString("#" +
                                                GetValue(detailMeshList[i].Attributes, "colorDry", string.Empty),
                                                out detailMeshDescription.ColorDry);
                detailMeshDescription.LockHeightScaleToWidthScale
                                                     = GetValue(detailMeshList[i].Attributes,
                                                                "lockHeightScaleToWidthScale",
                                                                true);
                detailMeshDescription.HeightScale    = GetValue(detailMeshList[i].Attributes, "heightScale", (FloatRange) null);
                detailMeshDescription.WidthScale     = GetValue(detailMeshList[i].Attributes, "widthScale", (FloatRange) null);
                detailMeshDescription.MeanSeaLevelType
                                                     = (MeanSeaLevelType) GetValue(detailMeshList[i].Attributes,
                                                                                 "meanSeaLevelType",
                                                                                 typeof(MeanSeaLevelType));
                detailMeshDescription.CoastOffset    = GetValue(detailMeshList[i].Attributes, "coastOffset", 0.0f);
                detailMeshDescription.TerrainHeight = GetValue(detailMeshList[i].Attributes, "heightRange", (FloatRange) null);
                detailMeshDescription.TerrainSlope  = GetValue(detailMeshList[i].Attributes, "terrainSlope", (FloatRange) null);
                detailMeshDescription.TerrainHeightSmoothness
                                                     = GetValue(detailMeshList[i].Attributes, "terrainHeightSmoothness", 0.0f);
                detailMeshDescription.TerrainSlopeSmoothness
                                                     = GetValue(detailMeshList[i].Attributes, "terrainSlopeSmoothness", 0.0f);
                // Noise spread, sun threshold and occurrence default to 0, and the sun flags
                // default to false.
                detailMeshDescription.NoiseSpread    = GetValue(detailMeshList[i].Attributes, "noiseSpread", 0.0f);
                detailMeshDescription.FollowSun      = GetValue(detailMeshList[i].Attributes, "followSun", false);
                detailMeshDescription.FollowSunThreshold
                                                     = GetValue(detailMeshList[i].Attributes, "followSunThreshold", 0.0f);
                detailMeshDescription.InvertSunDirection
                                                     = GetValue(detailMeshList[i].Attributes, "invertSunDirection", false);
                detailMeshDescription.CavityType     = (CavityType) GetValue(detailMeshList[i].Attributes, "cavityType", typeof(CavityType));
                detailMeshDescription.CavitySteps    = GetValue(detailMeshList[i].Attributes, "cavitySteps", 5);
                detailMeshDescription.CavityStepSize = GetValue(detailMeshList[i].Attributes, "cavityStepSize", 10.0f);
                detailMeshDescription.CavityStrength = GetValue(detailMeshList[i].Attributes, "cavityStrength", 1.0f);
                detailMeshDescription.Occurence      = GetValue(detailMeshList[i].Attributes, "occurence", 0.0f);
                
                // Each surviving detail mesh is appended in file order.
                UIObjects.SettingDetailMeshes.DetailMeshes.Add(detailMeshDescription);
            }
            
            // Meshes are the last section, so their absence only resets the meshes settings.
            var seedMeshes = document.SelectSingleNode("/project/objects/meshes");
            if(seedMeshes == null)
            {
                UIObjects.SettingMeshes = new UIObjectsSettingMeshes();
                return;
            }

            // The mesh seeds follow the same pattern, and meshes are appended without clearing the
            // list.
            UIObjects.SettingMeshes.RandomSeed = GetValue(seedMeshes.Attributes, "randomSeed", false);
            UIObjects.SettingMeshes.Seed = GetValue(seedMeshes.Attributes, "seed", 0);

            XmlNodeList meshList = document.SelectNodes("/project/objects/meshes/mesh");
            
            if(meshList == null)
            {
                Debug.LogError("Can not find texturing stack in preset!");
                return;
            }

            for(var i = 0; i < meshList.Count; i++)
            {
                var meshDescription                  = new MeshDescription();

                // The prefab path decides survival: an unresolvable non-empty path skips the mesh.
                stringValue                          = GetValue(meshList[i].Attributes, "prefab", string.Empty);
                meshDescription.Prefab               = AssetDatabase.LoadAssetAtPath<GameObject>(stringValue);
                if(meshDescription.Prefab == null && stringValue != string.Empty)
                {
                    AssetHelper.FindGameObjectInAssets(stringValue, out meshDescription.Prefab);
                    if(meshDescription.Prefab == null)
                    {
                        continue;
                    }
                }
                
                meshDescription.IsEnabled            = GetValue(meshList[i].Attributes, "enabled", true);
                meshDescription.EnableTextureDistribution
                                                     = GetValue(meshList[i].Attributes, "enableTextureDistribution", false);
                meshDescription.SelectedTextureDistributionIndex
                                                     = GetValue(meshList[i].Attributes, "selectedTextureDistributionIndex", 0);
                meshDescription.MaskType             = (TextureType) GetValue(meshList[i].Attributes, "maskType", typeof(TextureType));
                meshDescription.MaskNoisemapResolution
                                                     = GetValue(meshList[i].Attributes, "maskNoisemapResolution", 512);

                stringValue                          = GetValue(meshList[i].Attributes, "mask", string.Empty);
                meshDescription.Mask                 = AssetDatabase.LoadAssetAtPath<Texture2D>(stringValue);
                if(meshDescription.Mask == null && stringValue != string.Empty)
                {
                    AssetHelper.FindTexture2DInAssets(stringValue, out meshDescription.Mask);
                }
                
                meshDescription.MaskNoiseScale       = GetValue(meshList[i].Attributes, "maskNoiseScale", 8.0f);
                meshDescription.MaskNoiseSeed        = GetValue(meshList[i].Attributes, "maskNoiseSeed", 245123);
                meshDescription.MaskNoiseOctaves     = GetValue(meshList[i].Attributes, "maskNoiseOctaves", 10);
                meshDescription.MaskNoiseDepth       = GetValue(meshList[i].Attributes, "maskNoiseDepth", 0.0f);
                meshDescription.MaskThreshold        = GetValue(meshList[i].Attributes, "maskThreshold", 0.3f);
                meshDescription.InvertMask           = GetValue(meshList[i].Attributes, "invertMask", false);
                meshDescription.LockHeightScaleToWidthScale
                                                     = GetValue(meshList[i].Attributes, "lockHeightScaleToWidthScale", true);
                // The height offset defaults to 0, and the scale ranges below default to 0 to 1.
                meshDescription.HeightOffset         = GetValue(meshList[i].Attributes, "heightOffset", 0.0f);
                meshDescription.HeightScale          = GetValue(meshList[i].Attributes, "heightScale", (FloatRange) null);
                meshDescription.WidthScale           = GetValue(meshList[i].Attributes, "widthScale", (FloatRange) null);
                // Each rotation axis is its own range with the 0 to 1 fallback.
                meshDescription.RotationX            = GetValue(meshList[i].Attributes, "rotationX", (FloatRange) null);
                meshDescription.RotationY            = GetValue(meshList[i].Attributes, "rotationY", (FloatRange) null);
                meshDescription.RotationZ            = GetValue(meshList[i].Attributes, "rotationZ", (FloatRange) null);
                meshDescription.MeanSeaLevelType     = (MeanSeaLevelType) GetValue(meshList[i].Attributes,
                                                                                  "meanSeaLevelType",
                                                                                  typeof(MeanSeaLevelType));
                meshDescription.CoastOffset          = GetValue(meshList[i].Attributes, "coastOffset", 0.0f);
                meshDescription.TerrainHeight       = GetValue(meshList[i].Attributes, "heightRange", (FloatRange) null);
                meshDescription.TerrainSlope        = GetValue(meshList[i].Attributes, "terrainSlope", (FloatRange) null);
                meshDescription.TerrainHeightSmoothness
                                                     = GetValue(meshList[i].Attributes, "terrainHeightSmoothness", 0.0f);
                meshDescription.TerrainSlopeSmoothness
                                                     = GetValue(meshList[i].Attributes, "terrainSlopeSmoothness", 0.0f);
                // Radius, sun threshold and occurrence default to 0, and the sun flags to false.
                meshDescription.Radius               = GetValue(meshList[i].Attributes, "radius", 0.0f);
                meshDescription.FollowSun            = GetValue(meshList[i].Attributes, "followSun", false);
                meshDescription.FollowSunThreshold   = GetValue(meshList[i].Attributes, "followSunThreshold", 0.0f);
                meshDescription.InvertSunDirection   = GetValue(meshList[i].Attributes, "invertSunDirection", false);
                meshDescription.CavityType           = (CavityType) GetValue(meshList[i].Attributes, "cavityType", typeof(CavityType));
                meshDescription.CavitySteps          = GetValue(meshList[i].Attributes, "cavitySteps", 5);
                meshDescription.CavityStepSize       = GetValue(meshList[i].Attributes, "cavityStepSize", 10.0f);
                meshDescription.CavityStrength       = GetValue(meshList[i].Attributes, "cavityStrength", 1.0f);
                meshDescription.Occurence            = GetValue(meshList[i].Attributes, "occurence", 0.0f);

                // Each surviving mesh is appended in file order, ending the objects load.
                UIObjects.SettingMeshes.Meshes.Add(meshDescription);
            }
        }
        
        #endregion
        #region XML reading helper
        
        /// <summary>
        /// Returns a float representing the standard value of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="standard">Standard value returned if an error occurs</param>
        /// <returns>Value containing the requested information; or the standard value if an error occurs</returns>
        private static float GetValue(XmlAttributeCollection attributes, string name, float standard)
        {
            // Every failure leads to the fallback. A missing attribute makes the indexer return
            // null, so reading Value throws, and text that is not a number makes Convert.ToSingle
            // throw. Both are caught, logged as a warning and answered with standard. Example:
            // "0.25" gives 0.25 on any machine, while "abc" gives standard.
            try
            {
                return Convert.ToSingle(attributes[name].Value, CultureInfo.InvariantCulture);
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            return standard;
        }
        
        /// <summary>
        /// Returns a integer representing the standard value of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="standard">Standard value returned if an error occurs</param>
        /// <returns>Value containing the requested information; or the standard value if an error occurs</returns>
        private static int GetValue(XmlAttributeCollection attributes, string name, int standard)
        {
            try
            {
                // Convert.ToInt32 uses the current culture and accepts only integer text, so a
                // value such as "3.0" throws and yields standard.
                return Convert.ToInt32(attributes[name].Value);
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            return standard;
        }
        
        /// <summary>
        /// Returns a string representing the standard value of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="standard">Standard value returned if an error occurs</param>
        /// <returns>Value containing the requested information; or the standard value if an error occurs</returns>
        private static string GetValue(XmlAttributeCollection attributes, string name, string standard)
        {
            try
            {
                // A missing attribute makes the indexer return null, and reading Value then
                // throws, so standard comes back with a warning. An attribute that is present with
                // empty text returns the empty string, not standard.
                return attributes[name].Value;
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            return standard;
        }

        /// <summary>
        /// Returns a bool representing the standard value of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="standard">Standard value returned if an error occurs</param>
        /// <returns>Value containing the requested information; or the standard value if an error occurs</returns>
        private static bool GetValue(XmlAttributeCollection attributes, string name, bool standard)
        {
            try
            {
                // Convert.ToBoolean accepts True or False in any letter case with surrounding
                // white space. Anything else, such as 1 or yes, throws and yields standard.
                return Convert.ToBoolean(attributes[name].Value);
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            return standard;
        }
        /// <summary>
        /// Returns a FloatRange representing the standard value of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="standard">Standard value returned if an error occurs</param>
        /// <returns>Value containing the requested information; or the standard value (a full range if none is given) if an error occurs</returns>
        private static FloatRange GetValue(XmlAttributeCollection attributes, string name, FloatRange standard)
        {
            try
            {
                // Parsing is left to FloatRange.FromString. Any exception it throws, like the null
                // reference from a missing attribute, leads to the fallback.
                return FloatRange.FromString(attributes[name].Value);
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            // A null standard is replaced by a new range built from 0, 1, 0 and 1, so on the
            // failure path callers passing null still receive a non-null range. Each failed call
            // gets its own instance, so entries never share one range object.
            return standard ?? new FloatRange(0.0f, 1.0f, 0.0f, 1.0f);
        }

        /// <summary>
        /// Returns the enum value of the given type, as integer, of the attribute with the given name
        /// </summary>
        /// <param name="attributes">XMLAttributes in which to look for the attribute</param>
        /// <param name="name">Name of the attribute</param>
        /// <param name="type">Enum type of the value</param>
        /// <returns>Value containing the requested information; or 0 if an error occurs</returns>
        private static int GetValue(XmlAttributeCollection attributes, string name, Type type)
        {
            try
            {
                // Enum.Parse reads the member name the writers produced and also accepts numeric
                // text, and the boxed result is cast to int. A missing, empty or unknown name
                // throws and gives 0, which the caller casts back to its enum type.
                return (int) Enum.Parse(type, attributes[name].Value);
            }
            catch(Exception)
            {
                Debug.LogWarning("Can not find value '" + name + "' use standard value!");
            }

            return 0;
        }

        /// <summary>
        /// Returns the game object of the given asset path, or else the scene object of the given name
        /// </summary>
        private static GameObject FindGameObject(string nameOrPath)
        {
            // An empty string ends the search at once with null, so empty name attributes never
            // reach the asset database or the scene.
            if(nameOrPath == string.Empty)
            {
                return null;
            }

            // The text is tried first as an asset path, then, if nothing loads, as a scene object
            // name through GameObject.Find. This matches the writers, which store an asset path
            // when there is one and otherwise the object's name.
            return AssetDatabase.LoadAssetAtPath<GameObject>(nameOrPath) ?? GameObject.Find(nameOrPath);
        }

        /// <summary>
        /// Sets a filter value (float, int or bool) that was saved as float; a value that is not found is left out
        /// </summary>
        private static void SetFilterValue(IFilterValue filterValue, float value)
        {
            // Values are stored as floats whatever their kind, so this converts them back by
            // runtime type. Floats take the value directly, ints are truncated toward zero by the
            // cast, and bools become true for any nonzero value. Example: 2.9 sets an int to 2 and
            // a bool to true. A null filterValue matches none of the is checks, so nothing is set.
            if(filterValue is IFilterValueFloat)
            {
                ((IFilterValueFloat) filterValue).Value = value;
            }
            else if(filterValue is IFilterValueInt)
            {
                ((IFilterValueInt) filterValue).Value = (int) value;
            }
            else if(filterValue is IFilterValueBool)
            {
                ((IFilterValueBool) filterValue).Value = value != 0;
            }
        }

        #endregion
    }
}
