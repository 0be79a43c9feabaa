// A stand-in for Unity (UnityEngine): objects, game objects, components and the terrain. Objects, their
// hierarchy and the terrain's data really work; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;
        private readonly int instanceId = Interlocked.Increment(ref lastInstanceId);
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() { return instanceId; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is marked destroyed;
        /// Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null) return;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed() { destroyed = true; }

        public static Object Instantiate(Object original)
        {
            GameObject gameObject = original as GameObject;
            if (gameObject != null) return gameObject.Clone(null);
            // Any other object, a component included, is copied member by member and keeps the
            // same gameObject and name; Unity's Instantiate of a component clones its whole game
            // object and returns that clone's component.
            Object copy = (Object)original.MemberwiseClone();
            typeof(Object).GetField("instanceId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(copy, Interlocked.Increment(ref lastInstanceId));
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            GameObject gameObject = copy as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public void SendMessageUpwards(string methodName)
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component component in t.gameObject.components.ToArray()) UnityEditor.Host.Invoke(component, methodName);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // Parent rotation is ignored and the setter ignores parent scale, unlike Unity: with a
            // parent at the origin scaled 2, setting position to (1,0,0) stores localPosition
            // (1,0,0), and reading it back gives (2,0,0), where Unity gives (1,0,0).
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.localScale, localPosition); }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = worldPosition;
            }
        }

        public int childCount { get { return children.Count(c => c != null); } }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from ElementAt, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children.Where(c => c != null).ElementAt(index); }
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();


        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            lock (sceneObjects) sceneObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool isStatic { get; set; }

        /// <summary>An asset (a loaded prefab) is not in the scene: Find does not see it.</summary>
        internal void MakeAsset() { lock (sceneObjects) sceneObjects.Remove(this); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// No Awake or OnEnable is called on the new component, unlike Unity, which calls them for
        /// a MonoBehaviour added to an active object.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => c != null && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c != null && c.GetType().Name == type);
        }

        /// <summary>Destroys every object of the scene, as opening a new scene does.</summary>
        internal static void DestroyScene()
        {
            List<GameObject> objects;
            lock (sceneObjects) objects = sceneObjects.ToList();
            foreach (GameObject gameObject in objects) DestroyImmediate(gameObject);
        }

        /// <summary>
        /// Matches the whole name only, so a name with "/" finds nothing unless some object bears
        /// exactly that name, whereas Unity follows such a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            lock (sceneObjects) return sceneObjects.FirstOrDefault(o => o != null && o.name == name);
        }

        /// <summary>
        /// No OnDestroy is called on the components, unlike Unity; they are only marked destroyed,
        /// so comparing them with null gives true afterwards, as in Unity.
        /// </summary>
        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            foreach (Component component in components.ToArray()) component.destroyed = true;
            for (int i = transform.childCount - 1; i >= 0; i--) transform.GetChild(i).gameObject.OnDestroyed();
            if (transform.parent != null) transform.parent = null;
            lock (sceneObjects) sceneObjects.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name + (parent == null ? "(Clone)" : string.Empty));
            copy.components.Clear();
            foreach (Component component in components)
            {
                var componentCopy = (Component)Object.Instantiate(component is Transform ? new Transform() : component);
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
            }
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            if (parent != null) copy.transform.parent = parent;
            for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        /// <summary>
        /// Returns the shared material itself; Unity's material getter makes and assigns a copy for
        /// this renderer, so here a change reaches every renderer that shares it.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { }

    public class TerrainCollider : Component
    {
        public TerrainData terrainData { get; set; }
    }

    public class Terrain : Behaviour
    {
        public enum MaterialType { BuiltInStandard, BuiltInLegacyDiffuse, BuiltInLegacySpecular, Custom }

        public TerrainData terrainData { get; set; }
        public Material materialTemplate { get; set; }
        public MaterialType materialType { get; set; }
        public float heightmapPixelError { get; set; } = 5;
        public float basemapDistance { get; set; } = 1000;
        public bool castShadows { get; set; } = true;
        public float treeDistance { get; set; } = 5000;
        public float treeBillboardDistance { get; set; } = 50;
        public float treeCrossFadeLength { get; set; } = 5;
        public int treeMaximumFullLODCount { get; set; } = 50;
        public float detailObjectDistance { get; set; } = 80;
        public float detailObjectDensity { get; set; } = 1;
        public int heightmapMaximumLOD { get; set; }

        public Vector3 GetPosition() { return transform.position; }

        public void AddTreeInstance(TreeInstance instance)
        {
            var instances = new List<TreeInstance>(terrainData.treeInstances) { instance };
            terrainData.treeInstances = instances.ToArray();
        }

        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            var gameObject = new GameObject("Terrain");
            gameObject.AddComponent<Terrain>().terrainData = assignTerrain;
            gameObject.AddComponent<TerrainCollider>().terrainData = assignTerrain;
            return gameObject;
        }
    }

    public sealed class SplatPrototype
    {
        public Texture2D texture { get; set; }
        public Texture2D normalMap { get; set; }
        public Vector2 tileSize { get; set; } = new Vector2(15, 15);
        public Vector2 tileOffset { get; set; }
        public float metallic { get; set; }
        public float smoothness { get; set; }
    }

    public sealed class TreePrototype
    {
        public GameObject prefab { get; set; }
        public float bendFactor { get; set; }
    }

    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public sealed class DetailPrototype
    {
        public GameObject prototype { get; set; }
        public Texture2D prototypeTexture { get; set; }
        public float minWidth { get; set; } = 1;
        public float maxWidth { get; set; } = 2;
        public float minHeight { get; set; } = 1;
        public float maxHeight { get; set; } = 2;
        public float noiseSpread { get; set; } = 0.1f;
        public Color healthyColor { get; set; }
        public Color dryColor { get; set; }
        public DetailRenderMode renderMode { get; set; }
        public bool usePrototypeMesh { get; set; }
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public float rotation;
        public Color32 color;
        public Color32 lightmapColor;
        public int prototypeIndex;
    }

    /// <summary>Keeps heights, alphamaps, prototypes, tree instances and detail layers, and answers from them.</summary>
    public sealed class TerrainData : Object
    {
        private int resolution = 33;
        private Vector3 scale = new Vector3(1, 1, 1);
        private float[,] heights = new float[33, 33];
        private int alphaResolution = 512;
        private float[,,] alphamaps = new float[512, 512, 0];
        private SplatPrototype[] splats = new SplatPrototype[0];
        private int detailRes = 1024;
        private List<int[,]> detailLayers = new List<int[,]>();
        private DetailPrototype[] details = new DetailPrototype[0];

        public int heightmapResolution
        {
            get { return resolution; }
            set
            {
                resolution = Mathf.ClosestPowerOfTwo(Mathf.Clamp(value, 33, 4097) - 1) + 1;
                heights = new float[resolution, resolution];
            }
        }

        public int heightmapWidth { get { return resolution; } }
        public int heightmapHeight { get { return resolution; } }

        public Vector3 size
        {
            get { return new Vector3(scale.x * (resolution - 1), scale.y, scale.z * (resolution - 1)); }
            set { scale = new Vector3(value.x / (resolution - 1), value.y, value.z / (resolution - 1)); }
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
        }

        public float GetHeight(int x, int y)
        {
            return heights[Mathf.Clamp(y, 0, resolution - 1), Mathf.Clamp(x, 0, resolution - 1)] * scale.y;
        }

        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (resolution - 1), fy = Mathf.Clamp01(y) * (resolution - 1);
            int x0 = (int)fx, y0 = (int)fy;
            int x1 = Math.Min(x0 + 1, resolution - 1), y1 = Math.Min(y0 + 1, resolution - 1);
            float tx = fx - x0, ty = fy - y0;
            float bottom = heights[y0, x0] + (heights[y0, x1] - heights[y0, x0]) * tx;
            float top = heights[y1, x0] + (heights[y1, x1] - heights[y1, x0]) * tx;
            return (bottom + (top - bottom) * ty) * scale.y;
        }

        public SplatPrototype[] splatPrototypes
        {
            get { return splats; }
            set
            {
                splats = value ?? new SplatPrototype[0];
                alphamaps = new float[alphaResolution, alphaResolution, splats.Length];
                if (splats.Length > 0)
                    for (int y = 0; y < alphaResolution; y++)
                        for (int x = 0; x < alphaResolution; x++)
                            alphamaps[y, x, 0] = 1;
            }
        }

        public int alphamapLayers { get { return splats.Length; } }

        public int alphamapResolution
        {
            get { return alphaResolution; }
            set
            {
                alphaResolution = Mathf.Clamp(value, 16, 2048);
                splatPrototypes = splats;
            }
        }

        public int alphamapWidth { get { return alphaResolution; } }
        public int alphamapHeight { get { return alphaResolution; } }
        public int baseMapResolution { get; set; } = 1024;

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var result = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++)
                        result[j, i, l] = alphamaps[y + j, x + i, l];
            return result;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (map.GetLength(2) != alphamapLayers) throw new ArgumentException("X or Y base out of bounds. Setting up to " + map.GetLength(2) + " layers, but the terrain has " + alphamapLayers);
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < alphamapLayers; l++)
                        alphamaps[y + j, x + i, l] = map[j, i, l];
        }

        public DetailPrototype[] detailPrototypes
        {
            get { return details; }
            set
            {
                details = value ?? new DetailPrototype[0];
                detailLayers = details.Select(d => new int[detailRes, detailRes]).ToList();
            }
        }

        public int detailResolution { get { return detailRes; } }
        public int detailWidth { get { return detailRes; } }
        public int detailHeight { get { return detailRes; } }

        /// <summary>
        /// The resolutionPerPatch argument is ignored, though Unity uses it as the detail patch
        /// size; reassigning detailPrototypes reallocates every layer, so detail counts set earlier
        /// are lost.
        /// </summary>
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
        {
            detailRes = Mathf.Clamp(detailResolution, 0, 4048);
            detailPrototypes = details;
        }

        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            var result = new int[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    result[y, x] = detailLayers[layer][yBase + y, xBase + x];
            return result;
        }

        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
        {
            for (int y = 0; y < details.GetLength(0); y++)
                for (int x = 0; x < details.GetLength(1); x++)
                    detailLayers[layer][yBase + y, xBase + x] = details[y, x];
        }

        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];
        public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];
        public float wavingGrassStrength { get; set; }
        public float wavingGrassSpeed { get; set; }
        public float wavingGrassAmount { get; set; }
    }
}
