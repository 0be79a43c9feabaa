/*
 * Builds a terrain heightmap on the GPU, then either writes it into a Unity terrain or shows it on
 * a mesh preview, and finally drives texturing and object placement. Generate and GeneratePreview
 * share one pipeline. GenerateComputeBuffers sizes the compute buffers.
 * GenerateInputBufferMinMaxPyramid fills per-level copies of an optional input terrain.
 * GenerateDataSplatting grows the heightmap by doubling a step size from 1 up to the resolution,
 * running mask filters and combine and weld kernels at each size. GenerateMinMaxPyramid finishes
 * the pass, after which the full path reads the GPU buffer back into TerrainData heights while the
 * preview path binds that buffer to a material. All stages share the buffer fields, so
 * GenerateComputeBuffers must run before any dispatch step.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Processors;
using WorldCreatorEngine.UI;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine
{
  /// <summary>
  /// Owns every compute buffer it allocates; Dispose releases them and destroys the preview object.
  /// </summary>
  internal sealed class Generator : IGenerator
  {
    /// <summary>
    /// Main heightmap with one float (stride 4) per cell, Resolution² in size. It is bound as
    /// Source for filters and as Buffer for the combine, weld and splatting kernels, and the
    /// preview material reads it directly.
    /// </summary>
    protected ComputeBuffer buffer;
    /// <summary>
    /// Scratch buffer of the same size, passed to filters as Tmp, bound as BufferTmp by the combine
    /// and splatting kernels and as Buffer by MinMaxDown.
    /// </summary>
    protected ComputeBuffer bufferTmp;
    /// <summary>
    /// Holds two floats and is recreated on every GenerateComputeBuffers call; every MinMax and
    /// splatting kernel binds it as MinMax.
    /// </summary>
    protected ComputeBuffer minMaxBuffer;
    /// <summary>
    /// Resolution² buffer that the weld kernels bind as Input; it is shared between the first mask
    /// and the masks after it.
    /// </summary>
    protected ComputeBuffer inputBuffer;
    /// <summary>
    /// Heights sized (Resolution+1)², one more per side than the GPU buffer. ApplyHeightmapData
    /// fills it, and UpdateHeightmapTexture replaces it with a read from the terrain.
    /// </summary>
    protected float[,] sourceData;
    private Terrain terrain;
    private Material heightMapMaterial;
    private Texture2D heightmap;
    private readonly UIGeneral general;
    private readonly UITexturing texturing;
    private readonly UIObjects vegetation;
    private List<float[,]> inputDataBuffer;
    private ComputeShader taskWeldTexture;
    private ComputeShader taskCombineTerrain;
    private ComputeShader taskTexture;
    /// <summary>
    /// Staging array of Resolution² floats that receives the GPU readback in ApplyHeightmapData.
    /// </summary>
    private float[] minMaxData;
    /// <summary>
    /// One kernel index per InputTerrainOperationType name, in the order Enum.GetNames returns.
    /// GenerateDataSplatting indexes it by casting the enum value to int, so the indices only line
    /// up while the enum values run 0 to n−1.
    /// </summary>
    private int[] taskApplyInputTerrainKernels;
    private int kernelSplattingFace;
    private int kernelMinMaxUp;
    private int kernelSplattingEdge;
    private int kernelMinMaxDown;
    private int kernelMinMaxFinish;
    private int kernelSplattingCopy;
    /// <summary>
    /// Pyramid of square copies of the input terrain. Entry i has 2^(i+1) cells per side, so the
    /// last entry matches the input resolution.
    /// </summary>
    private List<ComputeBuffer> buffersInput;
    private readonly TexturingGenerator texturingGenerator;
    private readonly ObjectsGenerator objectsGenerator;

    /// <summary>
    /// Loads the heightmap shader and three compute shaders from Resources by name and caches their
    /// kernel indices once, so later dispatches only set buffers and uniforms.
    /// </summary>
    public Generator(UIGeneral general, UITexturing texturing, UIObjects objects)
    {
      this.general = general;
      this.texturing = texturing;
      this.vegetation = objects;
      this.inputDataBuffer = new List<float[,]>();
      this.heightMapMaterial = new Material(Resources.Load<Shader>("HeightMapRenderer"));
      this.taskCombineTerrain = Resources.Load<ComputeShader>("InputTerrainTasks");
      this.taskWeldTexture = Resources.Load<ComputeShader>("WeldTerrainTexture");
      this.taskTexture = Resources.Load<ComputeShader>("MinMax");
      this.kernelMinMaxUp = this.taskTexture.FindKernel("kernelMinMaxUp");
      this.kernelSplattingCopy = this.taskTexture.FindKernel("kernelSplattingCopy");
      this.kernelSplattingEdge = this.taskTexture.FindKernel("kernelSplattingEdge");
      this.kernelSplattingFace = this.taskTexture.FindKernel("kernelSplattingFace");
      this.kernelMinMaxFinish = this.taskTexture.FindKernel("kernelMinMaxFinish");
      this.kernelMinMaxDown = this.taskTexture.FindKernel("kernelMinMaxDown");
      // Each operation type name needs a matching "kernelCombine" + name kernel in
      // InputTerrainTasks.
      string[] names = Enum.GetNames(typeof (InputTerrainOperationType));
      this.taskApplyInputTerrainKernels = new int[names.Length];
      for (int index = 0; index < names.Length; ++index)
        this.taskApplyInputTerrainKernels[index] = this.taskCombineTerrain.FindKernel("kernelCombine" + names[index]);
      this.texturingGenerator = new TexturingGenerator();
      this.objectsGenerator = new ObjectsGenerator();
    }

    public UIObjects Vegetation
    {
      get { return this.vegetation; }
    }

    public UIGeneral General
    {
      get { return this.general; }
    }

    public UITexturing Texturing
    {
      get { return this.texturing; }
    }

    public float[,] SourceData
    {
      get { return this.sourceData; }
    }

    public Texture2D Heightmap
    {
      get { return this.heightmap; }
    }

    /// <summary>
    /// Fills buffersInput from the input terrain or texture. The full-resolution heights go into
    /// the last level, and each coarser level is then derived from the next finer one by the
    /// CombineCopyTerrain kernel. GenerateComputeBuffers must run first for the same input, because
    /// it sizes the list.
    /// </summary>
    private void GenerateInputBufferMinMaxPyramid()
    {
      // With no input source for the chosen type there is nothing to copy, and buffersInput stays
      // as GenerateComputeBuffers left it.
      if (this.general.Settings.InputTerrain == null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || this.general.Settings.InputTerrainTexture == null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
        return;
      int kernel = this.taskCombineTerrain.FindKernel("CombineCopyTerrain");
      int inputResolution;
      float[,] source;
      if (this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain)
      {
        // Unity heightmaps have 2^n+1 samples per side, so subtracting one gives a power of two,
        // e.g. 513 → 512, which is the side of the last pyramid level.
        inputResolution = this.general.Settings.InputTerrain.terrainData.heightmapResolution - 1;
        source = this.general.Settings.InputTerrain.terrainData.GetHeights(0, 0, inputResolution, inputResolution);
      }
      else
      {
        // The texture is treated as square using its width; each pixel at row*width+column becomes
        // its grayscale value.
        inputResolution = this.general.Settings.InputTerrainTexture.width;
        Color[] pixels = this.general.Settings.InputTerrainTexture.GetPixels();
        source = new float[inputResolution, inputResolution];
        for (int row = 0; row < inputResolution; ++row)
        {
          for (int column = 0; column < inputResolution; ++column)
            source[row, column] = pixels[row * inputResolution + column].grayscale;
        }
      }
      this.buffersInput[this.buffersInput.Count - 1].SetData(source);
      // Walks from the second-finest level down to level 0, so the level it reads from is already
      // filled. Resolution is the finer level's side, 2^(index+2), and Step is half of that, the
      // side being written. For a 512 input with nine levels, index 7 (side 256) reads index 8
      // with Resolution 512, Step 256 and ceil(512/32/2) = 8 groups per axis.
      for (int index = this.buffersInput.Count - 2; index >= 0; --index)
      {
        int levelResolution = (int) Mathf.Pow(2f, index + 2);
        int threadGroups = Mathf.CeilToInt(levelResolution / 32f / 2f);
        this.taskCombineTerrain.SetBuffer(kernel, "Buffer", this.buffersInput[index]);
        this.taskCombineTerrain.SetBuffer(kernel, "InputBuffer", this.buffersInput[index + 1]);
        this.taskCombineTerrain.SetInt("Resolution", levelResolution);
        this.taskCombineTerrain.SetInt("Step", levelResolution / 2);
        this.taskCombineTerrain.Dispatch(kernel, threadGroups, threadGroups, 1);
      }
    }

    /// <summary>
    /// Resets the per-run GPU state and returns the description the filters receive.
    /// Heightmap-sized buffers are reallocated only when the resolution changes, so at the same
    /// size they, and the material bindings to them, persist between runs. Input levels and the
    /// min-max buffer are rebuilt on every call.
    /// </summary>
    private IProcessDescription GenerateComputeBuffers(
      int heightmapResolution,
      int seed)
    {
      if (this.buffersInput != null)
      {
        foreach (ComputeBuffer computeBuffer in this.buffersInput)
          computeBuffer.Release();
      }
      this.buffersInput = new List<ComputeBuffer>();
      this.minMaxBuffer?.Release();
      this.minMaxBuffer = new ComputeBuffer(2, 4);
      // Comparing cell counts catches any resolution change. The CPU arrays are resized together
      // with the buffers so the indexing in ApplyHeightmapData matches the buffer.
      if (this.buffer == null || heightmapResolution * heightmapResolution != this.buffer.count)
      {
        this.buffer?.Release();
        this.buffer = new ComputeBuffer(heightmapResolution * heightmapResolution, 4);
        this.bufferTmp?.Release();
        this.bufferTmp = new ComputeBuffer(heightmapResolution * heightmapResolution, 4);
        this.inputBuffer?.Release();
        this.inputBuffer = new ComputeBuffer(heightmapResolution * heightmapResolution, 4);
        this.sourceData = new float[heightmapResolution + 1, heightmapResolution + 1];
        this.minMaxData = new float[heightmapResolution * heightmapResolution];
      }
      if (this.general.Settings.InputTerrain != null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || this.general.Settings.InputTerrainTexture != null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
      {
        int inputResolution;
        if (this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain)
          inputResolution = this.general.Settings.InputTerrain.terrainData.heightmapResolution - 1;
        else
          inputResolution = this.general.Settings.InputTerrainTexture.width;
        // One level per power of two up to the input size. A 512 input gives log2 = 9 levels with
        // sides 2, 4, …, 512; the cast truncates, so a 600 input (log2 ≈ 9.23) also gives 9
        // levels.
        int levelCount = (int) Mathf.Log(inputResolution, 2f);
        int newLevelCount = levelCount - this.buffersInput.Count;
        for (int index = 0; index < levelCount && index < newLevelCount; ++index)
        {
          int levelResolution = (int) Mathf.Pow(2f, index + 1);
          this.buffersInput.Add(new ComputeBuffer(levelResolution * levelResolution, 4));
        }
        // Trims the list from the end whenever it holds more than levelCount entries.
        int surplusCount = this.buffersInput.Count - levelCount;
        for (int index = 0; index < surplusCount; ++index)
        {
          this.buffersInput[this.buffersInput.Count - 1].Release();
          this.buffersInput.RemoveAt(this.buffersInput.Count - 1);
        }
      }
      // The description carries the shared buffers, resolution and seed; StepSize, Filter and the
      // real dimensions are filled in by GenerateDataSplatting.
      return new ProcessDescriptionGPU()
      {
        Source = this.buffer,
        Tmp = this.bufferTmp,
        Resolution = heightmapResolution,
        Seed = seed
      };
    }

    /// <summary>
    /// Builds the heightmap coarse to fine. At each step size the base filter runs, the matching
    /// input level is combined in, the remaining filters of every enabled mask run, the masks are
    /// welded, and the min-max kernels refresh. Returns at once when there are no masks, since the
    /// base filter is taken from the first mask.
    /// </summary>
    private void GenerateDataSplatting(
      List<Mask> masks,
      IProcessDescription generatorDescription)
    {
      if (masks.Count == 0)
        return;
      // The first loop only counts steps for the progress bar: one per doubling plus one per
      // enabled filter whose level weight exceeds float.Epsilon, leaving out the base filter. A
      // resolution of 512 gives 9 doublings, so at least 9 steps.
      float progress = 0.0f;
      int stepCount = 0;
      int resolution = 1;
      while (resolution < generatorDescription.Resolution)
      {
        ++stepCount;
        resolution *= 2;
        int level = (int) Mathf.Log(resolution, 2f);
        for (int indexMask = 0; indexMask < this.general.Settings.Masks.Count; ++indexMask)
        {
          Mask mask = this.general.Settings.Masks[indexMask];
          if (mask.IsEnabled)
          {
            for (int indexFilter = 0; indexFilter < mask.Filters.Count; ++indexFilter)
            {
              IFilter filter = mask.Filters[indexFilter];
              if (indexMask != 0 || indexFilter != 0)
              {
                if (filter.IsEnabled && filter.Levels[level - 1].AsFloat() > float.Epsilon)
                  ++stepCount;
              }
            }
          }
        }
      }
      // progress is still zero here, so each step advances the bar by 1/stepCount.
      float progressStep = (1f - progress) / stepCount;
      generatorDescription.StepSize = 1;
      generatorDescription.CurrentWidth = WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      generatorDescription.CurrentHeight = WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight;
      // A single-group dispatch with only MinMax bound, made once before the first step size.
      this.taskTexture.SetBuffer(this.kernelMinMaxUp, "MinMax", this.minMaxBuffer);
      this.taskTexture.Dispatch(this.kernelMinMaxUp, 1, 1, 1);
      // Filter 0 of the first mask is the base filter, which runs at every step size without
      // checking its level weight or IsEnabled.
      IFilter baseFilter = masks[0].Filters[0];
      while (generatorDescription.StepSize < generatorDescription.Resolution)
      {
        generatorDescription.Filter = baseFilter;
        if (!WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
        {
          EditorUtility.DisplayProgressBar("Terrain generation is running", "Base: Running filter on step size " + generatorDescription.StepSize, progress);
          progress += progressStep;
        }
        baseFilter.Process(generatorDescription);
        generatorDescription.StepSize *= 2;
        // level follows the doubled step: after processing at step 1, StepSize becomes 2 and level
        // is 1, so arrays indexed with level − 1 start at entry 0. ceil(StepSize/32) groups per
        // axis cover a StepSize² grid, e.g. 1 group up to 32 and 16 groups at 512.
        int level = (int) Mathf.Log(generatorDescription.StepSize, 2f);
        int threadGroups = Mathf.CeilToInt(generatorDescription.StepSize / 32f);
        if (this.general.Settings.InputTerrain != null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || this.general.Settings.InputTerrainTexture != null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
        {
          // Input levels exist only up to the input's own size, so no combine runs after StepSize
          // passes it. buffersInput[level − 1] has side 2^level, the same as the current StepSize.
          if (level <= this.buffersInput.Count)
          {
            int kernel = this.taskApplyInputTerrainKernels[(int) this.general.Settings.InputTerrainOperationType];
            this.taskCombineTerrain.SetBuffer(kernel, "Buffer", this.buffer);
            this.taskCombineTerrain.SetBuffer(kernel, "BufferTmp", this.bufferTmp);
            this.taskCombineTerrain.SetBuffer(kernel, "InputBuffer", this.buffersInput[level - 1]);
            this.taskCombineTerrain.SetInt("Step", generatorDescription.StepSize);
            this.taskCombineTerrain.SetInt("Resolution", generatorDescription.Resolution);
            // The blend factor is the global strength times this level's weight, e.g. 0.5 × 0.8 =
            // 0.4.
            this.taskCombineTerrain.SetFloat("InputCombineFactor", this.general.Settings.InputTerrainStrength * this.general.Settings.InputTerrainLevelStrengths[level - 1].AsFloat());
            this.taskCombineTerrain.Dispatch(kernel, threadGroups, threadGroups, 1);
          }
        }
        for (int indexMask = 0; indexMask < masks.Count; ++indexMask)
        {
          Mask mask = masks[indexMask];
          if (mask.IsEnabled)
          {
            // The first mask starts at filter 1 because its filter 0 has already run as the base
            // filter.
            for (int indexFilter = indexMask == 0 ? 1 : 0; indexFilter < masks[indexMask].Filters.Count; ++indexFilter)
            {
              IFilter filter = masks[indexMask].Filters[indexFilter];
              // A level weight at or below float.Epsilon skips the filter at this step size, which
              // matches how the progress steps were counted.
              if (!(filter.Levels[level - 1].AsFloat() <= float.Epsilon))
              {
                generatorDescription.Filter = filter;
                if (filter != null && filter.IsEnabled)
                {
                  if (!WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                  {
                    EditorUtility.DisplayProgressBar("Terrain generation is running", "Base: Running filter on step size " + generatorDescription.StepSize, progress);
                    progress += progressStep;
                  }
                  filter.Process(generatorDescription);
                }
              }
            }
            // The first mask uses the Set kernels: WeldTextureSet on buffer if it has a texture,
            // and WeldTextureSetOutput with inputBuffer as Input when more masks follow. Later
            // masks use the Add kernels with the same Input, taking WeldVoidTextureAdd when they
            // have no texture. Mask order therefore decides which mask sets and which ones add.
            if (indexMask == 0)
            {
              if (mask.Texture != null)
              {
                int kernel = this.taskWeldTexture.FindKernel("WeldTextureSet");
                this.taskWeldTexture.SetTexture(kernel, "Texture", mask.Texture);
                this.taskWeldTexture.SetBuffer(kernel, "Buffer", this.buffer);
                this.taskWeldTexture.SetFloat("Weight", mask.Weight);
                this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
                this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
                this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
                this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
                this.taskWeldTexture.Dispatch(kernel, threadGroups, threadGroups, 1);
              }
              if (masks.Count > 1)
              {
                int kernel = this.taskWeldTexture.FindKernel("WeldTextureSetOutput");
                this.taskWeldTexture.SetBuffer(kernel, "Input", this.inputBuffer);
                this.taskWeldTexture.SetBuffer(kernel, "Buffer", this.buffer);
                this.taskWeldTexture.SetFloat("Weight", mask.Weight);
                this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
                this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
                this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
                this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
                this.taskWeldTexture.Dispatch(kernel, threadGroups, threadGroups, 1);
              }
            }
            else if (mask.Texture == null)
            {
              int kernel = this.taskWeldTexture.FindKernel("WeldVoidTextureAdd");
              this.taskWeldTexture.SetBuffer(kernel, "Input", this.inputBuffer);
              this.taskWeldTexture.SetBuffer(kernel, "Buffer", this.buffer);
              this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
              this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
              this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
              this.taskWeldTexture.SetFloat("Weight", mask.Weight);
              this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
              this.taskWeldTexture.Dispatch(kernel, threadGroups, threadGroups, 1);
            }
            else
            {
              int kernel = this.taskWeldTexture.FindKernel("WeldTextureAdd");
              this.taskWeldTexture.SetTexture(kernel, "Texture", mask.Texture);
              this.taskWeldTexture.SetBuffer(kernel, "Input", this.inputBuffer);
              this.taskWeldTexture.SetBuffer(kernel, "Buffer", this.buffer);
              this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
              this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
              this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
              this.taskWeldTexture.SetFloat("Weight", mask.Weight);
              this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
              this.taskWeldTexture.Dispatch(kernel, threadGroups, threadGroups, 1);
            }
          }
        }
        // The copy pass uses half the current step for its group count, while the Step uniform
        // gets the full StepSize; StepSize 8 gives 4, so one group per axis. ComputeShader.SetInt
        // applies to every kernel of that shader, which is why Step and Resolution are set again
        // right before each dispatch.
        int stepSize = generatorDescription.StepSize / 2;
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "Buffer", this.buffer);
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "BufferTmp", this.bufferTmp);
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "MinMax", this.minMaxBuffer);
        this.taskTexture.SetInt("Step", generatorDescription.StepSize);
        this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
        int copyThreadGroups = Mathf.CeilToInt(stepSize / 32f);
        this.taskTexture.Dispatch(this.kernelSplattingCopy, copyThreadGroups, copyThreadGroups, 1);
        int minMaxBufferToggle = 0;
        // Halves stepSize down to 1 with one edge pass per halving, flipping
        // TerrainMinMaxBufferToggle between 0 and 1. For StepSize 8 the passes use 2 and then 1,
        // with toggles 0 and 1.
        while (stepSize > 1)
        {
          stepSize >>= 1;
          this.taskTexture.SetBuffer(this.kernelSplattingEdge, "BufferTmp", this.bufferTmp);
          this.taskTexture.SetBuffer(this.kernelSplattingEdge, "MinMax", this.minMaxBuffer);
          this.taskTexture.SetInt("Step", stepSize);
          this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
          this.taskTexture.SetInt("TerrainMinMaxBufferToggle", minMaxBufferToggle);
          int edgeThreadGroups = Mathf.CeilToInt(stepSize / 32f);
          this.taskTexture.Dispatch(this.kernelSplattingEdge, edgeThreadGroups, edgeThreadGroups, 1);
          minMaxBufferToggle = minMaxBufferToggle == 0 ? 1 : 0;
        }
        // MinMaxDown runs as a single group over bufferTmp and closes this step size's min-max
        // work.
        this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
        this.taskTexture.SetBuffer(this.kernelMinMaxDown, "Buffer", this.bufferTmp);
        this.taskTexture.SetBuffer(this.kernelMinMaxDown, "MinMax", this.minMaxBuffer);
        this.taskTexture.Dispatch(this.kernelMinMaxDown, 1, 1, 1);
      }
    }

    /// <summary>
    /// Runs the face kernel over the finished heightmap in buffer with ceil(resolution/32) groups
    /// per axis, e.g. 16×16 for 512. It also binds minMaxBuffer, so it has to follow
    /// GenerateDataSplatting.
    /// </summary>
    private void GenerateMinMaxPyramid(int resolution)
    {
      this.taskTexture.SetBuffer(this.kernelSplattingFace, "Buffer", this.buffer);
      this.taskTexture.SetBuffer(this.kernelSplattingFace, "MinMax", this.minMaxBuffer);
      this.taskTexture.SetInt("Resolution", resolution);
      int threadGroups = Mathf.CeilToInt(resolution / 32f);
      this.taskTexture.Dispatch(this.kernelSplattingFace, threadGroups, threadGroups, 1);
    }

    /// <summary>
    /// Finds the preview object by name or instantiates the prefab from Resources, then scales it
    /// uniformly to the real width. It gets the heightmap material bound to buffer, so the preview
    /// shows what the compute passes wrote without a CPU readback.
    /// </summary>
    private void CreatePreviewTerrain(int heightmapResolution, int terrainRealWidth)
    {
      // Resolution 512 with a real width of 1000 gives 32/512 × 1000 = 62.5.
      WorldCreator.UnityTerrainWidth = 32f / heightmapResolution * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WindowMain.PreviewTerrain = GameObject.Find("WorldCreatorPreview");
      if (WindowMain.PreviewTerrain == null)
      {
        WindowMain.PreviewTerrain = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("WorldCreatorPreview"));
        WindowMain.PreviewTerrain.name = "WorldCreatorPreview";
      }
      // GeneratePreview later overwrites this position relative to the selected terrain.
      WindowMain.PreviewTerrain.transform.localPosition = new Vector3(terrainRealWidth, 0.0f, terrainRealWidth) * 0.5f;
      WindowMain.PreviewTerrain.transform.localScale = new Vector3(terrainRealWidth, terrainRealWidth, terrainRealWidth);
      WindowMain.PreviewTerrain.GetComponent<MeshRenderer>().material = this.heightMapMaterial;
      // The multiplier is the terrain height divided by the width used as scale, e.g. 200 / 1000 =
      // 0.2.
      this.heightMapMaterial.SetFloat("_HeightMultiplicator", WorldCreator.UnityTerrainHeight / terrainRealWidth);
      this.heightMapMaterial.SetBuffer("_HeightmapBuffer", this.buffer);
    }

    /// <summary>
    /// Reuses the selected GameObject, or creates one with a Terrain and a TerrainCollider, then
    /// attaches a fresh TerrainData built from the settings. It also saves the project XML and
    /// writes the TerrainData as an asset. It must run before ApplyHeightmapData, which writes
    /// heights into this TerrainData.
    /// </summary>
    private void SetupUnityTerrain(int heightmapResolution, int terrainRealWidth)
    {
      WorldCreator.UnityTerrainWidth = 32f / heightmapResolution * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      if (WindowMain.SelectedTerrain != null)
      {
        this.terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
      }
      else
      {
        WindowMain.SelectedTerrain = new GameObject("WorldCreatorTerrain");
        WindowMain.SelectedTerrain.AddComponent<TerrainCollider>();
        this.terrain = WindowMain.SelectedTerrain.AddComponent<Terrain>();
      }
      this.terrain.materialType = Terrain.MaterialType.BuiltInLegacyDiffuse;
      this.terrain.heightmapPixelError = 1f;
      // A new TerrainData is made on every run, and the collider and the terrain receive the same
      // instance.
      TerrainData terrainData = new TerrainData();
      terrainData.size = new Vector3(WorldCreator.UnityTerrainWidth, WorldCreator.UnityTerrainHeight, WorldCreator.UnityTerrainWidth);
      terrainData.heightmapResolution = this.general.Settings.HeightmapResolution;
      terrainData.baseMapResolution = 512;
      terrainData.alphamapResolution = this.general.Settings.ControlmapResolution;
      terrainData.SetDetailResolution(this.general.Settings.DetailmapResolution, 16);
      terrainData.wavingGrassAmount = 0.15f;
      terrainData.wavingGrassStrength = 0.5f;
      terrainData.wavingGrassSpeed = 1f;
      WindowMain.SelectedTerrain.GetComponent<TerrainCollider>().terrainData = terrainData;
      WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData = terrainData;
      TexturingGenerator.ResetMaterial();
      // The reference path is fixed the first time from the GameObject's instance ID and is reused
      // on later runs.
      if (WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>() == null)
      {
        WindowMain.SelectedTerrain.AddComponent<WorldCreatorReference>();
        WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path = Application.dataPath + "/WorldCreator/Terrain_" + WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
        WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename = "WorldCreator/Terrain_" + WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
      }
      this.terrain.heightmapPixelError = this.general.Settings.PixelError;
      this.terrain.basemapDistance = this.general.Settings.BasemapDistance;
      ProjectHelper.SaveAsXML(WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path);
      // The asset path drops ".xml" from Filename, giving "Assets/WorldCreator/Terrain_<id>.asset"
      // beside the saved XML.
      AssetDatabase.CreateAsset(this.terrain.terrainData, "Assets/" + WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename.Replace(".xml", string.Empty));
    }

    /// <summary>
    /// Rebinds buffer to the preview material and passes it the heightmap resolution.
    /// </summary>
    private void SetShaderBuffers()
    {
      this.heightMapMaterial.SetBuffer("_HeightmapBuffer", this.buffer);
      this.heightMapMaterial.SetFloat("_TerrainRezolution", this.general.Settings.HeightmapResolution);
    }

    /// <summary>
    /// Reads the GPU heightmap back and writes it to the selected terrain. The buffer holds
    /// Resolution² values, while sourceData has one more per side. Values are copied into the
    /// top-left block, then the last column and then the last row are copied from their neighbours.
    /// At 512, index row*512+column fills [0..511, 0..511], followed by column 512 and then row
    /// 512.
    /// </summary>
    private void ApplyHeightmapData()
    {
      this.buffer.GetData(this.minMaxData);
      int length = this.sourceData.GetLength(0);
      for (int row = 0; row < length - 1; ++row)
      {
        for (int column = 0; column < length - 1; ++column)
          this.sourceData[row, column] = this.minMaxData[row * (length - 1) + column];
      }
      // Column first, then row: the row pass copies [511,512] into the corner [512,512], and by
      // then that cell already holds a real height.
      for (int index = 0; index < length; ++index)
        this.sourceData[index, length - 1] = this.sourceData[index, length - 2];
      for (int index = 0; index < length; ++index)
        this.sourceData[length - 1, index] = this.sourceData[length - 2, index];
      // Needs WindowMain.SelectedTerrain, which SetupUnityTerrain creates when it is missing.
      WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.SetHeights(0, 0, this.sourceData);
    }

    /// <summary>
    /// Runs the stages chosen by the GeneratorType flags. The Terrain flag regenerates heights end
    /// to end. Every later stage needs a selected terrain, and the method returns early without
    /// one. Texturing is skipped when there are no texture descriptions. Existing objects are
    /// cleared on every call that has a terrain, before the tree, detail, detail mesh and mesh
    /// flags are each checked.
    /// </summary>
    public void Generate(GeneratorType generatorType)
    {
      // Re-enables the terrain that GeneratePreview disables.
      if (WindowMain.SelectedTerrain != null)
        WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = true;
      WorldCreator.UnityTerrainWidth = 32f / this.general.Settings.HeightmapResolution * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      if ((generatorType & GeneratorType.Terrain) != GeneratorType.None)
      {
        IProcessDescription generatorDescription = this.GenerateComputeBuffers(this.general.Settings.HeightmapResolution, this.general.Settings.Seed);
        this.GenerateInputBufferMinMaxPyramid();
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Setting up unity terrain", 0.0f);
        this.SetupUnityTerrain(this.general.Settings.HeightmapResolution, this.general.Settings.TerrainDimension);
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Setting up unity terrain", 1f);
        this.GenerateDataSplatting(this.general.Settings.Masks, generatorDescription);
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Generating MinMax pyramid", 0.0f);
        this.GenerateMinMaxPyramid(this.general.Settings.HeightmapResolution);
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Generating MinMax pyramid", 1f);
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Applying heightmap", 0.0f);
        this.ApplyHeightmapData();
        EditorUtility.DisplayProgressBar("Terrain generation is running", "Applying heightmap", 1f);
      }
      if (WindowMain.SelectedTerrain == null)
        return;
      // Fetched again because the Terrain stage may not have run in this call.
      this.terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
      // The heightmap texture is rebuilt on each call that reaches this point, before texturing or
      // object placement.
      this.UpdateHeightmapTexture();
      if ((generatorType & GeneratorType.Texturing) != GeneratorType.None && this.texturing.Settings.TextureDescriptions.Count != 0)
      {
        this.ApplyMaterialValues();
        this.texturingGenerator.GenerateTexturing(this.terrain, this.general, this.texturing);
      }
      this.objectsGenerator.Clear();
      if ((generatorType & GeneratorType.Trees) != GeneratorType.None)
        this.objectsGenerator.GenerateTrees(this.terrain, this.general, this.vegetation);
      if ((generatorType & GeneratorType.Details) != GeneratorType.None)
        this.objectsGenerator.GenerateDetails(this.terrain, this.general, this.vegetation);
      if ((generatorType & GeneratorType.DetailMeshes) != GeneratorType.None)
        this.objectsGenerator.GenerateDetailMeshes(this.terrain, this.general, this.vegetation);
      if ((generatorType & GeneratorType.Meshes) == GeneratorType.None)
        return;
      this.objectsGenerator.GenerateMeshes(this.terrain, this.general, this.vegetation);
    }

    /// <summary>
    /// Runs the same GPU stages as Generate but without reading the heights back. The real terrain
    /// is disabled, and the preview object shows buffer through its material.
    /// </summary>
    public void GeneratePreview()
    {
      if (WindowMain.SelectedTerrain != null)
        WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = false;
      IProcessDescription description = this.GenerateComputeBuffers(this.general.Settings.HeightmapResolution, this.general.Settings.Seed);
      this.GenerateInputBufferMinMaxPyramid();
      this.CreatePreviewTerrain(this.general.Settings.HeightmapResolution, this.general.Settings.TerrainRealWidth);
      this.GenerateDataSplatting(this.general.Settings.Masks, description);
      this.GenerateMinMaxPyramid(this.general.Settings.HeightmapResolution);
      this.SetShaderBuffers();
      // Places the preview's corner at the selected terrain's position, or at the origin without
      // one, by offsetting half of its x and z scale.
      Vector3 halfSize = new Vector3(WindowMain.PreviewTerrain.transform.localScale.x, 0.0f, WindowMain.PreviewTerrain.transform.localScale.z) * 0.5f;
      WindowMain.PreviewTerrain.transform.position = (WindowMain.SelectedTerrain != null ? WindowMain.SelectedTerrain.transform.position : Vector3.zero) + halfSize;
    }

    public void ApplyMaterialValues()
    {
      this.texturingGenerator.ApplyMaterialValues(this.terrain, this.general, this.texturing);
    }

    /// <summary>
    /// Copies the terrain's heights into an RFloat texture of Resolution² pixels, with height in
    /// the red channel, and reuses the texture while its size is unchanged. It calls
    /// GenerateComputeBuffers, which rebuilds the input levels and the min-max buffer as a side
    /// effect. this.terrain must already be set.
    /// </summary>
    public void UpdateHeightmapTexture()
    {
      IProcessDescription description = this.GenerateComputeBuffers(this.general.Settings.HeightmapResolution, this.general.Settings.Seed);
      // Reads (Resolution+1)² heights; only the first Resolution rows and columns reach the
      // texture.
      this.sourceData = this.terrain.terrainData.GetHeights(0, 0, this.general.Settings.HeightmapResolution + 1, this.general.Settings.HeightmapResolution + 1);
      if (this.heightmap != null && this.heightmap.width != description.Resolution)
        this.heightmap = null;
      if (this.heightmap == null)
        this.heightmap = new Texture2D(description.Resolution, description.Resolution, TextureFormat.RFloat, false, true);
      this.heightmap.filterMode = FilterMode.Trilinear;
      this.heightmap.wrapMode = TextureWrapMode.Clamp;
      Color[] pixels = new Color[description.Resolution * description.Resolution];
      for (int row = 0; row < description.Resolution; ++row)
      {
        for (int column = 0; column < description.Resolution; ++column)
          pixels[row * description.Resolution + column] = new Color(this.sourceData[row, column], 0.0f, 0.0f);
      }
      this.heightmap.SetPixels(pixels);
      this.heightmap.Apply();
    }

    /// <summary>
    /// Releases every compute buffer and nulls its field, so a later GenerateComputeBuffers
    /// reallocates it, then destroys the preview object if one exists.
    /// </summary>
    public void Dispose()
    {
      if (this.buffersInput != null)
      {
        foreach (ComputeBuffer computeBuffer in this.buffersInput)
          computeBuffer.Release();
        this.buffersInput.Clear();
      }
      if (this.inputBuffer != null)
      {
        this.inputBuffer.Release();
        this.inputBuffer = null;
      }
      if (this.minMaxBuffer != null)
      {
        this.minMaxBuffer.Release();
        this.minMaxBuffer = null;
      }
      if (this.buffer != null)
      {
        this.buffer.Release();
        this.buffer = null;
      }
      if (this.bufferTmp != null)
      {
        this.bufferTmp.Release();
        this.bufferTmp = null;
      }
      if (WindowMain.PreviewTerrain == null)
        return;
      UnityEngine.Object.DestroyImmediate(WindowMain.PreviewTerrain);
      WindowMain.PreviewTerrain = null;
    }
  }
}
