// Stand-in for the Unity engine (UnityEngine), its modules that the game's scripts call: WWW and
// asset bundles, Resources, cameras, textures, shaders and GUI, audio, physics data and math. A
// plain stand-in: nothing is rendered, played or simulated; what the engine was asked to do is kept
// where the host can see it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>file:// reads the file, http(s):// does a GET; both are done when constructed.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private byte[] bytes;
        private AssetBundle bundle;
        public string error;
        public float progress;

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : http.GetByteArrayAsync(uri).Result;
                progress = 1;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public AssetBundle assetBundle
        {
            get { return bundle ?? (bundle = AssetBundle.Read(bytes)); }
        }

        public void Dispose()
        {
            bytes = null;
        }
    }

    /// <summary>The stand-in's bundle is a text file whose first line names its main asset, a GameObject.</summary>
    public class AssetBundle : Object
    {
        public Object mainAsset;

        internal static AssetBundle Read(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return null;
            var assetName = Encoding.UTF8.GetString(bytes).Split('\n')[0].Trim();
            return new AssetBundle { mainAsset = assetName.Length == 0 ? null : new GameObject(assetName, false) };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                DestroyImmediate(mainAsset);
        }
    }

    public static class Resources
    {
        private static readonly string[] soundExtensions = { ".wav", ".ogg", ".mp3" };

        /// <summary>A file named path.* under Resources/ of dataPath, as an AudioClip or a GameObject.</summary>
        public static Object Load(string path)
        {
            var folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            if (soundExtensions.Contains(Path.GetExtension(file)))
                return new AudioClip { name = name };
            return new GameObject(name, false);
        }
    }

    public enum RenderingPath { UsePlayerSettings, Forward, DeferredShading }

    public class Camera : Component
    {
        public RenderingPath renderingPath;
        public RenderTexture targetTexture;
        internal bool rendering;

        public void CopyFrom(Camera other)
        {
            renderingPath = other.renderingPath;
            targetTexture = other.targetTexture;
        }

        /// <summary>Records on the target texture which shader drew it.</summary>
        public void RenderWithShader(Shader shader, string replacementTag)
        {
            if (rendering)
                Debug.LogError("A camera cannot render while it is rendering; render from a copy");
            else if (targetTexture != null)
                targetTexture.renderedWith = shader;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public Shader renderedWith;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public static class GUI
    {
        /// <summary>What was drawn where in this frame.</summary>
        public static readonly List<KeyValuePair<Rect, Texture>> drawn = new List<KeyValuePair<Rect, Texture>>();

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn.Add(new KeyValuePair<Rect, Texture>(position, image));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>The clip playing now, null when stopped.</summary>
        public AudioClip playing;

        public void PlayOneShot(AudioClip clip)
        {
            playing = clip;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }
}
