// Placeholder shader: the renderer is stood in here and draws nothing.
Shader "WorldCreator/MaterialOutlinePreview"
{
    SubShader
    {
        Pass { }
    }
}
