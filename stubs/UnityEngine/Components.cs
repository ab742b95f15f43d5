// Stand-in for the engine's (UnityEngine's) built-in components and services: cameras that cast
// rays both ways, box colliders and raycasts, layers, renderers and materials, animation clips
// whose time runs, textures that encode to PNG, and the immediate-mode GUI. There is no renderer:
// a camera draws nothing, so what it renders stays black.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        // Nothing is drawn: the stand-in has no renderer.
        public void Render()
        {
        }

        static float Aspect => (float)Screen.width / Screen.height;
        float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // The camera looks along its +Z.
        public Ray ScreenPointToRay(Vector3 point)
        {
            float nx = 2f * point.x / Screen.width - 1f, ny = 2f * point.y / Screen.height - 1f;
            Quaternion r = transform.rotation;
            if( orthographic )
                return new Ray(transform.position + r * new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, 0f), r * new Vector3(0f, 0f, 1f));
            return new Ray(transform.position, r * new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float sx = orthographic ? orthographicSize : l.z * TanHalfFov;
            return new Vector3((l.x / (sx * Aspect) + 1f) / 2f * Screen.width, (l.y / sx + 1f) / 2f * Screen.height, l.z);
        }
    }

    // A box: centre and size in the object's space, scaled by its scale; rotation is ignored.
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Hit(Ray ray, out float distance)
        {
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(transform.lossyScale, size);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - Math.Abs(s.x) / 2, c.y - Math.Abs(s.y) / 2, c.z - Math.Abs(s.z) / 2 };
            float[] hi = { c.x + Math.Abs(s.x) / 2, c.y + Math.Abs(s.y) / 2, c.z + Math.Abs(s.z) / 2 };
            for( int i = 0; i < 3; i++ )
            {
                if( d[i] == 0f )
                {
                    if( o[i] < lo[i] || o[i] > hi[i] ) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public static class Physics
    {
        // The nearest enabled collider of an active object on a layer of the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach( var o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0) )
                foreach( var c in o.components.OfType<Collider>() )
                    if( c.enabled && c.Hit(ray, out float t) && t <= distance && t < hitInfo.distance )
                        hitInfo = new RaycastHit { collider = c, distance = t };
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        // The project's layer names, by number.
        public static readonly string[] names = "Default,TransparentFX,Ignore Raycast,,Water".Split(',').Concat(new string[27]).ToArray();
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        public int lightmapIndex = 255;
        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float v) ? v : 0f;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public bool enabled;
        public float speed = 1f;
        public float time;
        public int layer;
        public float weight;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
        public bool isPlaying => states.Values.Any(s => s.enabled);

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
            this.clip ??= clip;
        }

        // An enabled state's time runs; past the clip's end it stops and goes back to 0.
        internal void Step(float deltaTime)
        {
            foreach( var s in states.Values.Where(s => s.enabled) )
            {
                s.time += deltaTime * s.speed;
                if( s.time > s.length || s.time < 0f )
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        readonly int channels;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
        {
            this.width = width;
            this.height = height;
            channels = format == TextureFormat.RGB24 ? 3 : 4;
            pixels = new byte[width * height * channels];
        }

        // Copies the rectangle of the active render target, black as nothing is drawn, to (x, y).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if( RenderTexture.active == null )
                throw new InvalidOperationException("ReadPixels needs an active render target");
            for( int row = 0; row < (int)source.height && destY + row < height; row++ )
                for( int col = 0; col < (int)source.width && destX + col < width; col++ )
                    for( int k = 0; k < channels; k++ )
                        pixels[((destY + row) * width + destX + col) * channels + k] = (byte)(k == 3 ? 255 : 0);
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, (byte)(channels == 3 ? 2 : 6), 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using( var z = new ZLibStream(data, CompressionLevel.Optimal, true) )
                for( int row = height - 1; row >= 0; row-- )
                {
                    z.WriteByte(0);
                    z.Write(pixels, row * width * channels, width * channels);
                }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach( byte b in body )
            {
                crc ^= b;
                for( int k = 0; k < 8; k++ )
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)~crc));
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        // What this frame's OnGUI drew, each with the colour it was drawn in.
        public static readonly List<(Rect rect, Texture texture, Color color)> drawn = new List<(Rect, Texture, Color)>();
        public static Color color = Color.white;
        public static Color contentColor = Color.white;

        /// <summary>
        /// Draws nothing, unlike Unity. It only records the rect, texture and current GUI.color,
        /// and ignores the scale mode, blending and aspect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) =>
            drawn.Add((position, image, color));
    }
}
