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
  internal sealed class Generator : IGenerator
  {
    protected ComputeBuffer buffer;
    protected ComputeBuffer bufferTmp;
    protected ComputeBuffer minMaxBuffer;
    protected ComputeBuffer inputBuffer;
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
    private float[] minMaxData;
    private int[] taskApplyInputTerrainKernels;
    private int kernelSplattingFace;
    private int kernelMinMaxUp;
    private int kernelSplattingEdge;
    private int kernelMinMaxDown;
    private int kernelMinMaxFinish;
    private int kernelSplattingCopy;
    private List<ComputeBuffer> buffersInput;
    private readonly TexturingGenerator texturingGenerator;
    private readonly ObjectsGenerator objectsGenerator;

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

    private void GenerateInputBufferMinMaxPyramid()
    {
      if ((UnityEngine.Object) this.general.Settings.InputTerrain == (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || (UnityEngine.Object) this.general.Settings.InputTerrainTexture == (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
        return;
      int length = this.taskCombineTerrain.FindKernel("CombineCopyTerrain");
      int x;
      float[,] source;
      if (this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain)
      {
        x = this.general.Settings.InputTerrain.terrainData.heightmapResolution - 1;
        source = this.general.Settings.InputTerrain.terrainData.GetHeights(0, 0, x, x);
      }
      else
      {
        x = this.general.Settings.InputTerrainTexture.width;
        Color[] pixels = this.general.Settings.InputTerrainTexture.GetPixels();
        source = new float[x, x];
        for (int index1 = 0; index1 < x; ++index1)
        {
          for (int index2 = 0; index2 < x; ++index2)
            source[index1, index2] = pixels[index1 * x + index2].grayscale;
        }
      }
      this.buffersInput[this.buffersInput.Count - 1].SetData((Array) source);
      for (int index = this.buffersInput.Count - 2; index >= 0; --index)
      {
        int num = (int) Mathf.Pow(2f, (float) (index + 2));
        int threadGroups = Mathf.CeilToInt((float) num / 32f / 2f);
        this.taskCombineTerrain.SetBuffer(length, "Buffer", this.buffersInput[index]);
        this.taskCombineTerrain.SetBuffer(length, "InputBuffer", this.buffersInput[index + 1]);
        this.taskCombineTerrain.SetInt("Resolution", num);
        this.taskCombineTerrain.SetInt("Step", num / 2);
        this.taskCombineTerrain.Dispatch(length, threadGroups, threadGroups, 1);
      }
    }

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
      if ((UnityEngine.Object) this.general.Settings.InputTerrain != (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || (UnityEngine.Object) this.general.Settings.InputTerrainTexture != (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
      {
        int length;
        if (this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain)
          length = this.general.Settings.InputTerrain.terrainData.heightmapResolution - 1;
        else
          length = this.general.Settings.InputTerrainTexture.width;
        int num = (int) Mathf.Log((float) length, 2f);
        int count = num - this.buffersInput.Count;
        for (int index = 0; index < num && index < count; ++index)
        {
          int num2 = (int) Mathf.Pow(2f, (float) (index + 1));
          this.buffersInput.Add(new ComputeBuffer(num2 * num2, 4));
        }
        int num3 = this.buffersInput.Count - num;
        for (int index = 0; index < num3; ++index)
        {
          this.buffersInput[this.buffersInput.Count - 1].Release();
          this.buffersInput.RemoveAt(this.buffersInput.Count - 1);
        }
      }
      return (IProcessDescription) new ProcessDescriptionGPU()
      {
        Source = this.buffer,
        Tmp = this.bufferTmp,
        Resolution = heightmapResolution,
        Seed = seed
      };
    }

    private void GenerateDataSplatting(
      List<Mask> masks,
      IProcessDescription generatorDescription)
    {
      if (masks.Count == 0)
        return;
      float val2 = 0.0f;
      int num1 = 0;
      int resolution = 1;
      while (resolution < generatorDescription.Resolution)
      {
        ++num1;
        resolution *= 2;
        int index = (int) Mathf.Log((float) resolution, 2f);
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
                if (filter.IsEnabled && filter.Levels[index - 1].AsFloat() > float.Epsilon)
                  ++num1;
              }
            }
          }
        }
      }
      float num2 = (1f - val2) / (float) num1;
      generatorDescription.StepSize = 1;
      generatorDescription.CurrentWidth = WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      generatorDescription.CurrentHeight = WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight;
      this.taskTexture.SetBuffer(this.kernelMinMaxUp, "MinMax", this.minMaxBuffer);
      this.taskTexture.Dispatch(this.kernelMinMaxUp, 1, 1, 1);
      IFilter filter1 = masks[0].Filters[0];
      while (generatorDescription.StepSize < generatorDescription.Resolution)
      {
        generatorDescription.Filter = filter1;
        if (!WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
        {
          EditorUtility.DisplayProgressBar("Terrain generation is running", "Base: Running filter on step size " + (object) generatorDescription.StepSize, val2);
          val2 += num2;
        }
        filter1.Process(generatorDescription);
        generatorDescription.StepSize *= 2;
        int index1 = (int) Mathf.Log((float) generatorDescription.StepSize, 2f);
        int threadGroups1 = Mathf.CeilToInt((float) generatorDescription.StepSize / 32f);
        if ((UnityEngine.Object) this.general.Settings.InputTerrain != (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.UnityTerrain || (UnityEngine.Object) this.general.Settings.InputTerrainTexture != (UnityEngine.Object) null && this.general.Settings.InputTerrainType == InputTerrainType.Texture)
        {
          if (index1 <= this.buffersInput.Count)
          {
            int kernel = this.taskApplyInputTerrainKernels[(int) this.general.Settings.InputTerrainOperationType];
            this.taskCombineTerrain.SetBuffer(kernel, "Buffer", this.buffer);
            this.taskCombineTerrain.SetBuffer(kernel, "BufferTmp", this.bufferTmp);
            this.taskCombineTerrain.SetBuffer(kernel, "InputBuffer", this.buffersInput[index1 - 1]);
            this.taskCombineTerrain.SetInt("Step", generatorDescription.StepSize);
            this.taskCombineTerrain.SetInt("Resolution", generatorDescription.Resolution);
            this.taskCombineTerrain.SetFloat("InputCombineFactor", this.general.Settings.InputTerrainStrength * this.general.Settings.InputTerrainLevelStrengths[index1 - 1].AsFloat());
            this.taskCombineTerrain.Dispatch(kernel, threadGroups1, threadGroups1, 1);
          }
        }
        for (int index2 = 0; index2 < masks.Count; ++index2)
        {
          Mask mask = masks[index2];
          if (mask.IsEnabled)
          {
            for (int index3 = index2 == 0 ? 1 : 0; index3 < masks[index2].Filters.Count; ++index3)
            {
              IFilter filter2 = masks[index2].Filters[index3];
              if (!(filter2.Levels[index1 - 1].AsFloat() <= float.Epsilon))
              {
                generatorDescription.Filter = filter2;
                if (filter2 != null && filter2.IsEnabled)
                {
                  if (!WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                  {
                    EditorUtility.DisplayProgressBar("Terrain generation is running", "Base: Running filter on step size " + (object) generatorDescription.StepSize, val2);
                    val2 += num2;
                  }
                  filter2.Process(generatorDescription);
                }
              }
            }
            if (index2 == 0)
            {
              if ((UnityEngine.Object) mask.Texture != (UnityEngine.Object) null)
              {
                int num3 = this.taskWeldTexture.FindKernel("WeldTextureSet");
                this.taskWeldTexture.SetTexture(num3, "Texture", (Texture) mask.Texture);
                this.taskWeldTexture.SetBuffer(num3, "Buffer", this.buffer);
                this.taskWeldTexture.SetFloat("Weight", mask.Weight);
                this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
                this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
                this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
                this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
                this.taskWeldTexture.Dispatch(num3, threadGroups1, threadGroups1, 1);
              }
              if (masks.Count > 1)
              {
                int num3 = this.taskWeldTexture.FindKernel("WeldTextureSetOutput");
                this.taskWeldTexture.SetBuffer(num3, "Input", this.inputBuffer);
                this.taskWeldTexture.SetBuffer(num3, "Buffer", this.buffer);
                this.taskWeldTexture.SetFloat("Weight", mask.Weight);
                this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
                this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
                this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
                this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
                this.taskWeldTexture.Dispatch(num3, threadGroups1, threadGroups1, 1);
              }
            }
            else if ((UnityEngine.Object) mask.Texture == (UnityEngine.Object) null)
            {
              int num3 = this.taskWeldTexture.FindKernel("WeldVoidTextureAdd");
              this.taskWeldTexture.SetBuffer(num3, "Input", this.inputBuffer);
              this.taskWeldTexture.SetBuffer(num3, "Buffer", this.buffer);
              this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
              this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
              this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
              this.taskWeldTexture.SetFloat("Weight", mask.Weight);
              this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
              this.taskWeldTexture.Dispatch(num3, threadGroups1, threadGroups1, 1);
            }
            else
            {
              int num3 = this.taskWeldTexture.FindKernel("WeldTextureAdd");
              this.taskWeldTexture.SetTexture(num3, "Texture", (Texture) mask.Texture);
              this.taskWeldTexture.SetBuffer(num3, "Input", this.inputBuffer);
              this.taskWeldTexture.SetBuffer(num3, "Buffer", this.buffer);
              this.taskWeldTexture.SetInt("Step", generatorDescription.StepSize);
              this.taskWeldTexture.SetInt("Resolution", generatorDescription.Resolution);
              this.taskWeldTexture.SetInt("Invert", mask.InvertMask ? 1 : 0);
              this.taskWeldTexture.SetFloat("Weight", mask.Weight);
              this.taskWeldTexture.SetFloat("Strength", mask.HeightMultiplicator);
              this.taskWeldTexture.Dispatch(num3, threadGroups1, threadGroups1, 1);
            }
          }
        }
        int stepSize = generatorDescription.StepSize / 2;
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "Buffer", this.buffer);
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "BufferTmp", this.bufferTmp);
        this.taskTexture.SetBuffer(this.kernelSplattingCopy, "MinMax", this.minMaxBuffer);
        this.taskTexture.SetInt("Step", generatorDescription.StepSize);
        this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
        int threadGroups2 = Mathf.CeilToInt((float) stepSize / 32f);
        this.taskTexture.Dispatch(this.kernelSplattingCopy, threadGroups2, threadGroups2, 1);
        int index4 = 0;
        while (stepSize > 1)
        {
          stepSize >>= 1;
          this.taskTexture.SetBuffer(this.kernelSplattingEdge, "BufferTmp", this.bufferTmp);
          this.taskTexture.SetBuffer(this.kernelSplattingEdge, "MinMax", this.minMaxBuffer);
          this.taskTexture.SetInt("Step", stepSize);
          this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
          this.taskTexture.SetInt("TerrainMinMaxBufferToggle", index4);
          int threadGroups3 = Mathf.CeilToInt((float) stepSize / 32f);
          this.taskTexture.Dispatch(this.kernelSplattingEdge, threadGroups3, threadGroups3, 1);
          index4 = index4 == 0 ? 1 : 0;
        }
        this.taskTexture.SetInt("Resolution", generatorDescription.Resolution);
        this.taskTexture.SetBuffer(this.kernelMinMaxDown, "Buffer", this.bufferTmp);
        this.taskTexture.SetBuffer(this.kernelMinMaxDown, "MinMax", this.minMaxBuffer);
        this.taskTexture.Dispatch(this.kernelMinMaxDown, 1, 1, 1);
      }
    }

    private void GenerateMinMaxPyramid(int resolution)
    {
      this.taskTexture.SetBuffer(this.kernelSplattingFace, "Buffer", this.buffer);
      this.taskTexture.SetBuffer(this.kernelSplattingFace, "MinMax", this.minMaxBuffer);
      this.taskTexture.SetInt("Resolution", resolution);
      int threadGroups = Mathf.CeilToInt((float) resolution / 32f);
      this.taskTexture.Dispatch(this.kernelSplattingFace, threadGroups, threadGroups, 1);
    }

    private void CreatePreviewTerrain(int heightmapResolution, int terrainRealWidth)
    {
      WorldCreator.UnityTerrainWidth = 32f / (float) heightmapResolution * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WindowMain.PreviewTerrain = GameObject.Find("WorldCreatorPreview");
      if ((UnityEngine.Object) WindowMain.PreviewTerrain == (UnityEngine.Object) null)
      {
        WindowMain.PreviewTerrain = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) Resources.Load<GameObject>("WorldCreatorPreview"));
        WindowMain.PreviewTerrain.name = "WorldCreatorPreview";
      }
      WindowMain.PreviewTerrain.transform.localPosition = new Vector3((float) terrainRealWidth, 0.0f, (float) terrainRealWidth) * 0.5f;
      WindowMain.PreviewTerrain.transform.localScale = new Vector3((float) terrainRealWidth, (float) terrainRealWidth, (float) terrainRealWidth);
      WindowMain.PreviewTerrain.GetComponent<MeshRenderer>().material = this.heightMapMaterial;
      this.heightMapMaterial.SetFloat("_HeightMultiplicator", WorldCreator.UnityTerrainHeight / (float) terrainRealWidth);
      this.heightMapMaterial.SetBuffer("_HeightmapBuffer", this.buffer);
    }

    private void SetupUnityTerrain(int heightmapResolution, int terrainRealWidth)
    {
      WorldCreator.UnityTerrainWidth = 32f / (float) heightmapResolution * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      if ((UnityEngine.Object) WindowMain.SelectedTerrain != (UnityEngine.Object) null)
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
      if ((UnityEngine.Object) WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>() == (UnityEngine.Object) null)
      {
        WindowMain.SelectedTerrain.AddComponent<WorldCreatorReference>();
        WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path = Application.dataPath + "/WorldCreator/Terrain_" + (object) WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
        WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename = "WorldCreator/Terrain_" + (object) WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
      }
      this.terrain.heightmapPixelError = this.general.Settings.PixelError;
      this.terrain.basemapDistance = this.general.Settings.BasemapDistance;
      ProjectHelper.SaveAsXML(WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path);
      AssetDatabase.CreateAsset((UnityEngine.Object) this.terrain.terrainData, "Assets/" + WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename.Replace(".xml", string.Empty));
    }

    private void SetShaderBuffers()
    {
      this.heightMapMaterial.SetBuffer("_HeightmapBuffer", this.buffer);
      this.heightMapMaterial.SetFloat("_TerrainRezolution", (float) this.general.Settings.HeightmapResolution);
    }

    private void ApplyHeightmapData()
    {
      this.buffer.GetData((Array) this.minMaxData);
      int length = this.sourceData.GetLength(0);
      for (int index1 = 0; index1 < length - 1; ++index1)
      {
        for (int index2 = 0; index2 < length - 1; ++index2)
          this.sourceData[index1, index2] = this.minMaxData[index1 * (length - 1) + index2];
      }
      for (int index = 0; index < length; ++index)
        this.sourceData[index, length - 1] = this.sourceData[index, length - 2];
      for (int index = 0; index < length; ++index)
        this.sourceData[length - 1, index] = this.sourceData[length - 2, index];
      WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.SetHeights(0, 0, this.sourceData);
    }

    public void Generate(GeneratorType generatorType)
    {
      if ((UnityEngine.Object) WindowMain.SelectedTerrain != (UnityEngine.Object) null)
        WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = true;
      WorldCreator.UnityTerrainWidth = 32f / (float) this.general.Settings.HeightmapResolution * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
      WorldCreator.UnityTerrainHeight = (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth * (float) WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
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
      if ((UnityEngine.Object) WindowMain.SelectedTerrain == (UnityEngine.Object) null)
        return;
      this.terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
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

    public void GeneratePreview()
    {
      if ((UnityEngine.Object) WindowMain.SelectedTerrain != (UnityEngine.Object) null)
        WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = false;
      IProcessDescription description = this.GenerateComputeBuffers(this.general.Settings.HeightmapResolution, this.general.Settings.Seed);
      this.GenerateInputBufferMinMaxPyramid();
      this.CreatePreviewTerrain(this.general.Settings.HeightmapResolution, this.general.Settings.TerrainRealWidth);
      this.GenerateDataSplatting(this.general.Settings.Masks, description);
      this.GenerateMinMaxPyramid(this.general.Settings.HeightmapResolution);
      this.SetShaderBuffers();
      Vector3 vector3 = new Vector3(WindowMain.PreviewTerrain.transform.localScale.x, 0.0f, WindowMain.PreviewTerrain.transform.localScale.z) * 0.5f;
      WindowMain.PreviewTerrain.transform.position = ((UnityEngine.Object) WindowMain.SelectedTerrain != (UnityEngine.Object) null ? WindowMain.SelectedTerrain.transform.position : Vector3.zero) + vector3;
    }

    public void ApplyMaterialValues()
    {
      this.texturingGenerator.ApplyMaterialValues(this.terrain, this.general, this.texturing);
    }

    public void UpdateHeightmapTexture()
    {
      IProcessDescription description = this.GenerateComputeBuffers(this.general.Settings.HeightmapResolution, this.general.Settings.Seed);
      this.sourceData = this.terrain.terrainData.GetHeights(0, 0, this.general.Settings.HeightmapResolution + 1, this.general.Settings.HeightmapResolution + 1);
      if ((UnityEngine.Object) this.heightmap != (UnityEngine.Object) null && this.heightmap.width != description.Resolution)
        this.heightmap = (Texture2D) null;
      if ((UnityEngine.Object) this.heightmap == (UnityEngine.Object) null)
        this.heightmap = new Texture2D(description.Resolution, description.Resolution, TextureFormat.RFloat, false, true);
      this.heightmap.filterMode = FilterMode.Trilinear;
      this.heightmap.wrapMode = TextureWrapMode.Clamp;
      Color[] pixels = new Color[description.Resolution * description.Resolution];
      for (int index1 = 0; index1 < description.Resolution; ++index1)
      {
        for (int index2 = 0; index2 < description.Resolution; ++index2)
          pixels[index1 * description.Resolution + index2] = new Color(this.sourceData[index1, index2], 0.0f, 0.0f);
      }
      this.heightmap.SetPixels(pixels);
      this.heightmap.Apply();
    }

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
        this.inputBuffer = (ComputeBuffer) null;
      }
      if (this.minMaxBuffer != null)
      {
        this.minMaxBuffer.Release();
        this.minMaxBuffer = (ComputeBuffer) null;
      }
      if (this.buffer != null)
      {
        this.buffer.Release();
        this.buffer = (ComputeBuffer) null;
      }
      if (this.bufferTmp != null)
      {
        this.bufferTmp.Release();
        this.bufferTmp = (ComputeBuffer) null;
      }
      if (!((UnityEngine.Object) WindowMain.PreviewTerrain != (UnityEngine.Object) null))
        return;
      UnityEngine.Object.DestroyImmediate((UnityEngine.Object) WindowMain.PreviewTerrain);
      WindowMain.PreviewTerrain = (GameObject) null;
    }
  }
}
