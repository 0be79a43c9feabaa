using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;
using System.IO;
using System.Text;
using System.Threading;

namespace WorldCreatorEngine.Editor
{
    /// <summary>
    /// The export windows.
    /// Contains all elements to export the heightmap to an image format or a raw format
    /// </summary>
    public class WindowExport : EditorWindow
    {

        /// <summary>
        /// The selected terrain.
        /// </summary>
        private Terrain SelectedTerrain;

        /// <summary>
        /// The number of horizontal file streaming.
        /// </summary>
        private int HorizontalCount = 1;

        /// <summary>
        /// The number of vertical file streaming.
        /// </summary>
        private int VerticalCount = 1;

        /// <summary>
        /// The types.
        /// </summary>
        private string[] Types = { "PNG", "JPEG", "RAW 8 bit", "RAW 16 bit", "OBJ" };

        /// <summary>
        /// The type of the image (selected index).
        /// </summary>
        private int ImageType = 0;

        /// <summary>
        /// The values for the faces
        /// </summary>
        private string[] FaceValues = { "Triangles", "Quads" };

        /// <summary>
        /// The faces (selected index)
        /// </summary>
        private int FaceIndex = 0;

        /// <summary>
        /// The values for mesh complexity
        /// </summary>
        private string[] ComplexityValues = { "1:1", "1:2", "1:4", "1:8", "1:16" };

        /// <summary>
        /// The mesh complexity
        /// </summary>
        private int MeshComplexity = 0;

        /// <summary>
        /// The byte orders
        /// </summary>
        private string[] ByteOrders = { "Little Endian", "Big Endian" };

        /// <summary>
        /// The byte order (selected index)
        /// </summary>
        private int ByteOrderIndex = 0;

        /// <summary>
        /// The extensions
        /// </summary>
        private string[] Extensions = { "png", "jpg", "raw", "r16", "obj" };

        /// <summary>
        /// Draws the window.
        /// </summary>
        public void OnGUI()
        {

            // Drop if no terrain.
            if (WindowMain.SelectedTerrain == null)
            {
                // WindowMain holds a GameObject, and a Terrain component is still needed, so both
                // missing cases show the same warning.
                UIHelper.MessageGUI("Select a World Creator terrain to export.", MessageType.Warning, true, false, string.Empty);
                return;
            }

            // Find terrain
            SelectedTerrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();

            // Still drop when no selected terrain
            if (SelectedTerrain == null)
            {
                UIHelper.MessageGUI("Select a World Creator terrain to export.", MessageType.Warning, true, false, string.Empty);
                return;
            }

            // Set float array of heights
            float[,] heights = SelectedTerrain.terrainData.GetHeights(0, 0, SelectedTerrain.terrainData.heightmapWidth, SelectedTerrain.terrainData.heightmapHeight);

            // Show GUI layout
            EditorGUILayout.BeginVertical();
            
            // Horizontal width
            int horizontalStreamingWidth = (heights.GetLength(0) - 1) / HorizontalCount + 1;

            // Vertical width
            int verticalStreamingWidth = (heights.GetLength(1) - 1) / VerticalCount + 1;

            // Separate
            EditorGUILayout.Separator();

            // Is a count requested
            if (HorizontalCount != 1 || VerticalCount != 1)
            {

                // Show the data
                EditorGUILayout.LabelField(string.Format("Width: {0} in {1} files of {2}", heights.GetLength(1), VerticalCount, verticalStreamingWidth));
                // GetHeights returns [row, column], so HorizontalCount splits rows and is shown
                // under Height, and VerticalCount splits columns and is shown under Width.
                EditorGUILayout.LabelField(string.Format("Height: {0} in {1} files of {2}", heights.GetLength(0), HorizontalCount, horizontalStreamingWidth));
            }
            else
            {
                // Show normal data
                EditorGUILayout.LabelField("Width: " + heights.GetLength(1));
                EditorGUILayout.LabelField("Height: " + heights.GetLength(0));
            }

            // Separate
            EditorGUILayout.Separator();

            // More layout
            EditorGUILayout.BeginVertical(GUILayout.Height(30));

            // Label
            GUILayout.Label("Type");

            // Type popup
            ImageType = EditorGUILayout.Popup(ImageType, Types);

            // Bit dings
            if (ImageType == 3)
            {
                // Only "RAW 16 bit" (index 3) gets a byte order, because the 8-bit format has one
                // byte per sample.
                ByteOrderIndex = EditorGUILayout.Popup(ByteOrderIndex, ByteOrders);
            }

            // End vertical layout
            EditorGUILayout.EndVertical();

            // Separate
            EditorGUILayout.Separator();

            // Is it a image format
            if (ImageType < 4)
            {
                // Slider for horizontal streaming
                HorizontalCount = Mathf.Clamp(EditorGUILayout.IntField("Horizontal Files", HorizontalCount), 1, 32);

                // Slider for vertical streaming
                VerticalCount = Mathf.Clamp(EditorGUILayout.IntField("Vertical Files", VerticalCount), 1, 32);
            }

            // Is it obj
            else if (ImageType == 4)
            {

                // Label
                GUILayout.Label("Mesh Complexity");

                // Complexity values
                MeshComplexity = EditorGUILayout.Popup(MeshComplexity, ComplexityValues);

                // Separate
                EditorGUILayout.Separator();

                // Label
                GUILayout.Label("Faces");

                // Faces
                FaceIndex = EditorGUILayout.Popup(FaceIndex, FaceValues);
            }

            // Flexible layout
            GUILayout.FlexibleSpace();

            // Button style
            GUIStyle buttonStyle = new GUIStyle("Button");
            buttonStyle.fontSize = 10;

            // Is export requested
            if (GUILayout.Button("Export", buttonStyle, GUILayout.Height(20)))
            {

                // Called when user wants to save the image.
                string path = EditorUtility.SaveFilePanel("Export Heightmap", string.Empty, "Heightmap." + Extensions[ImageType], Extensions[ImageType]);

                // Path is not empty
                if (!string.IsNullOrEmpty(path))
                {

                    // Normal type
                    if (ImageType < 4)
                    {

                        // Export heightmap
                        Export(path, horizontalStreamingWidth, verticalStreamingWidth, heights);
                    }

                    // OBJ
                    else if (ImageType == 4)
                    {

                        // Export mesh
                        Export(path, FaceIndex == 0);
                    }

                    // Import assets
                    AssetDatabase.Refresh();

                    // Close controller
                    Close();
                }
            }

            // Done
            EditorGUILayout.EndVertical();
        }

        /// <summary>
        /// Exports a resource file.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <param name="horizontalStreamingWidth">Width of the horizontal streaming.</param>
        /// <param name="verticalStreamingWidth">Width of the vertical streaming.</param>
        /// <param name="heights">The heights.</param>
        private void Export(string fullPath, int horizontalStreamingWidth, int verticalStreamingWidth, float[,] heights)
        {

            // Filename without extension
            string filename = Path.GetFileNameWithoutExtension(fullPath);

            // Etsnion only
            string extension = Path.GetExtension(fullPath);

            // Directory name only
            string directory = Path.GetDirectoryName(fullPath);

            // Loop over horizontals
            for (int ver = 0; ver < HorizontalCount; ver++)
            {

                // Loop over verticals
                for (int hor = 0; hor < VerticalCount; hor++)
                {

                    // Give the filename indicators
                    if (HorizontalCount > 1 || VerticalCount > 1)
                    {

                        // Adjust with index
                        fullPath = string.Format("{0}/{1}_{2}_{3}{4}", directory, filename, HorizontalCount - ver - 1, hor, extension);
                    }

                    // Determine start X and Y
                    int startX = ver * (horizontalStreamingWidth - 1);
                    // Each step back by one sample lets neighbouring tiles share their edge row
                    // and column. For 513 rows in 2 files, the width is 512 / 2 + 1 = 257, the
                    // starts are 0 and 256, and both files hold row 256. The file name set above
                    // counts rows from the other end (HorizontalCount - ver - 1).
                    int startY = hor * (verticalStreamingWidth - 1);

                    // The last tiles take the rest of the heightmap
                    int tileHeight = ver == HorizontalCount - 1 ? heights.GetLength(0) - startX : horizontalStreamingWidth;
                    // The last tile takes whatever the integer division lost. For 513 rows in 3
                    // files, the width is 171, the starts are 0, 170 and 340, and the last tile is
                    // 513 - 340 = 173 rows.
                    int tileWidth = hor == VerticalCount - 1 ? heights.GetLength(1) - startY : verticalStreamingWidth;

                    // Export
                    switch (ImageType)
                    {
                        // Cases follow the order of Types, and index 4 (OBJ) is routed to the mesh
                        // overload in OnGUI. Column values (tileWidth, startY) are passed before
                        // row values (tileHeight, startX).
                        case 0:

                            // Export the heightmap
                            HeightmapExporter.ExportImage(fullPath, heights, ImageFormat.PNG, tileWidth, tileHeight, startY, startX);
                            break;
                        case 1:

                            // Export the heightmap
                            HeightmapExporter.ExportImage(fullPath, heights, ImageFormat.JPEG, tileWidth, tileHeight, startY, startX);
                            break;
                        case 2:

                            // Export the heightmap
                            HeightmapExporter.ExportRawByte(fullPath, heights, tileWidth, tileHeight, startY, startX);
                            break;
                        case 3:

                            // Export the heightmap
                            HeightmapExporter.ExportRawUShort(fullPath, heights, ByteOrderIndex == 1, tileWidth, tileHeight, startY, startX);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Exports the mesh.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <param name="useTriFill">if set to <c>true</c> [use tri fill].</param>
        private void Export(string fullPath, bool useTriFill)
        {
            // Show the progress bar
            EditorUtility.DisplayProgressBar("Exporting Mesh", "Building the mesh...", 0);

            // Init collections
            Vector2[] uvs;
            Vector3[] vertices;
            int[] faces;

            // Update sizes
            int width = SelectedTerrain.terrainData.heightmapWidth;
            // Both are sample counts, one more than the number of cells along each side.
            int height = SelectedTerrain.terrainData.heightmapHeight;
            Vector3 scale = SelectedTerrain.terrainData.size;

            // Determine complexity value
            int complexity = (int) Mathf.Pow(2, MeshComplexity);

            // Update scale and re-check heights
            scale = new Vector3(scale.x / (width - 1) * complexity, scale.y, scale.z / (height - 1) * complexity);
            // The 2^MeshComplexity factor maps the popup indices 0 to 4 onto steps of 1, 2, 4, 8
            // and 16. X and Z become world units per output step, and Y stays the full terrain
            // height because the sampled heights are normalized to 0..1. For a 1000-unit terrain
            // with 513 samples at step 2, that is 1000 / 512 * 2 = 3.90625.
            float[,] heights = SelectedTerrain.terrainData.GetHeights(0, 0, width, height);

            // Determine UV divider
            Vector2 uvDivider = new Vector2(1f / (width - 1), 1f / (height - 1));

            // Resize
            width = (width - 1) / complexity + 1;
            // Vertex counts after skipping samples, so (513 - 1) / 4 + 1 = 129. Samples past the
            // last full step are dropped when width - 1 is not a multiple of the step.
            height = (height - 1) / complexity + 1;

            // Create collections
            vertices = new Vector3[width * height];
            // Vertices and UVs are row-major at hor * width + ver, and the face loops rely on that
            // layout. UVs use the original sample index over the original width - 1, so they span
            // 0..1 at every step.
            uvs = new Vector2[width * height];

            // Init faces
            if (useTriFill)
            {
                // Six indices per cell, two triangles each, over (width - 1) * (height - 1) cells.
                faces = new int[(width - 1) * (height - 1) * 6];
            }
            else
            {
                // Four indices per cell, one quad each.
                faces = new int[(width - 1) * (height - 1) * 4];
            }

            // Loop over heights
            for (int hor = 0; hor < height; hor++)
            {

                // Loop over other axis as well
                for (int ver = 0; ver < width; ver++)
                {

                    // Build vertices
                    vertices[hor * width + ver] = Vector3.Scale(scale, new Vector3(-hor, heights[ver * complexity, hor * complexity], ver)) + SelectedTerrain.gameObject.transform.position;

                    // Build UVs
                    uvs[hor * width + ver] = Vector2.Scale(new Vector2(ver * complexity, hor * complexity), uvDivider);
                }
            }

            // Determine faces
            int index = 0;
            // Both fills write exactly faces.Length indices, because each cell is visited once.
            if (useTriFill)
            {
                for (int fh = 0; fh < height - 1; fh++)
                {
                    for (int fv = 0; fv < width - 1; fv++)
                    {
                        // Triangle 1
                        faces[index++] = fh * width + fv;
                        faces[index++] = (fh + 1) * width + fv;
                        faces[index++] = fh * width + fv + 1;

                        // Triangle 2
                        faces[index++] = (fh + 1) * width + fv;
                        faces[index++] = (fh + 1) * width + fv + 1;
                        faces[index++] = fh * width + fv + 1;
                    }
                }
            }
            else
            {
                // The corners go around the cell: start, next row, diagonal, next column.
                for (int fh = 0; fh < height - 1; fh++)
                {
                    for (int fv = 0; fv < width - 1; fv++)
                    {
                        // Quad
                        faces[index++] = fh * width + fv;
                        faces[index++] = (fh + 1) * width + fv;
                        faces[index++] = (fh + 1) * width + fv + 1;
                        faces[index++] = fh * width + fv + 1;
                    }
                }
            }

            // Write mesh
            StreamWriter writer = new StreamWriter(fullPath);
            // float.ToString follows the current culture, and a comma decimal separator would
            // break the OBJ number format. The culture is saved here to be restored after writing.
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            // Export mesh
            try
            {
                // Write header
                writer.WriteLine("# WCE Export" + System.Environment.NewLine);

                // Point to english culture!!
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

                // Init counters
                ProgressIndex = 0;
                // ProgressMax counts vertex and UV lines plus face lines, divided by ProgressStep.
                // For 129 x 129 triangles that is (16641 * 2 + 32768) / 500 = 132. Progress
                // compares before incrementing, so the bar redraws every ProgressStep + 1 calls.
                ProgressUpdater = 0;
                ProgressMax = (vertices.Length * 2 + (useTriFill ? faces.Length / 3 : faces.Length / 4)) / ProgressStep;

                // Loop over vertices and write them away
                for (int ver = 0; ver < vertices.Length; ver++)
                {
                    // The capacity is only an initial size, and the builder grows when a line is
                    // longer.
                    StringBuilder builder = new StringBuilder("v ", 20);
                    builder.Append(vertices[ver].x.ToString()).Append(' ').Append(vertices[ver].y.ToString()).Append(' ').Append(vertices[ver].z.ToString());
                    writer.WriteLine(builder);
                }

                // Loop over vertices and write them away
                for (int uv = 0; uv < uvs.Length; uv++)
                {

                    // Refresh remainder
                    Progress();

                    // UV lines are written in the same order as the vertex lines, so a vertex and
                    // its UV share one index.
                    StringBuilder builder = new StringBuilder("vt ", 22);
                    builder.Append(uvs[uv].x.ToString()).Append(' ').Append(uvs[uv].y.ToString());
                    writer.WriteLine(builder);
                }

                // Process faces
                if (useTriFill == true)
                {

                    // Process
                    for (int f = 0; f < faces.Length; f += 3)
                    {

                        // Refresh remainder
                        Progress();

                        // OBJ indices start at 1, hence the + 1. The same index serves as both v
                        // and vt because both arrays use one layout.
                        StringBuilder builder = new StringBuilder("f ", 43);
                        builder.Append(faces[f] + 1).Append('/').Append(faces[f] + 1).Append(' ').Append(faces[f + 1] + 1).Append('/').Append(faces[f + 1] + 1).Append(' ').Append(faces[f + 2] + 1).Append('/').Append(faces[f + 2] + 1);
                        writer.WriteLine(builder);
                    }
                }
                else
                {

                    // Process
                    for (int f = 0; f < faces.Length; f += 4)
                    {

                        // Refresh remainder
                        Progress();

                        // Same v/vt pairing as the triangle case, with four corners.
                        StringBuilder builder = new StringBuilder("f ", 57);
                        builder.Append(faces[f] + 1).Append('/').Append(faces[f] + 1).Append(' ').Append(faces[f + 1] + 1).Append('/').Append(faces[f + 1] + 1).Append(' ').Append(faces[f + 2] + 1).Append('/').Append(faces[f + 2] + 1).Append(' ').Append(faces[f + 3] + 1).Append('/').Append(faces[f + 3] + 1);
                        writer.WriteLine(builder);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Log error
                Debug.Log("Mesh export failed: " + ex.Message);
            }

            // Close writer
            writer.Close();
            // Restored after the catch, so the culture also comes back when writing fails inside
            // the try.
            Thread.CurrentThread.CurrentCulture = culture;

            // Empty progress
            EditorUtility.DisplayProgressBar("Exporting Mesh", "Done", 1f);

            // Kill it
            EditorUtility.ClearProgressBar();
        }

        /// <summary>
        /// Progress updater
        /// </summary>
        private void Progress()
        {

            // Increase indexer
            if (ProgressIndex++ == ProgressStep)
            {

                // Reset indexer
                ProgressIndex = 0;

                // Draw the bar
                EditorUtility.DisplayProgressBar("Exporting Mesh", string.Empty, Mathf.InverseLerp(0, ProgressMax, ++ProgressUpdater));
            }
        }

        /// <summary>
        /// The maximal progress index
        /// </summary>
        private int ProgressMax = 0;

        /// <summary>
        /// The progress updater.
        /// </summary>
        private int ProgressUpdater = 1;
        /// <summary>
        /// The progress index
        /// </summary>
        private int ProgressIndex = 0;

        /// <summary>
        /// The progress step.
        /// </summary>
        private int ProgressStep = 500;
    }
}
