namespace WorldCreatorEngine.Editor
{
    /// <summary>
    /// The string lookup of the export window, by key.
    /// </summary>
    internal static class p
    {
        public static string cu(int key)
        {
            switch (key)
            {
                case -390124780: return "Select a World Creator terrain to export.";
                case -390124802: return "Width: {0} in {1} files of {2}";
                case -390124848: return "Height: {0} in {1} files of {2}";
                case -390124878: return "Width: ";
                case -390124923: return "Height: ";
                case -390124908: return "Type";
                case -390124950: return "Horizontal Files";
                case -390124989: return "Vertical Files";
                case -390124968: return "Mesh Complexity";
                case -390125000: return "Faces";
                case -390125028: return "Button";
                case -390125087: return "Export";
                case -390125070: return "Export Heightmap";
                case -390125107: return "Heightmap.";
                case -390125094: return "{0}/{1}_{2}_{3}{4}";
                case -390125136: return "Exporting Mesh";
                case -390125164: return "Building the mesh...";
                case -390125219: return "v ";
                case -390125278: return "vt ";
                case -390125272: return "f ";
                case -390125263: return "Mesh export failed: ";
                case -390125289: return "Exporting Mesh";
                case -390125334: return "Done";
                case -390125365: return "Exporting Mesh";
                default: throw new System.ArgumentOutOfRangeException("key");
            }
        }
    }
}
