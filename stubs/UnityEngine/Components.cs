// Stand-in for the Unity engine's built-in components: renderers and materials, light, particles,
// animator, audio, camera, textures. No renderer and no sound device: they keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Complex = System.Numerics.Complex;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { foreach (var c in source.colors) colors[c.Key] = c.Value; }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        [NonSerialized] HashSet<Material> owned = new HashSet<Material>();

        /// <summary>Reading gives this renderer's own copies, named name + " (Instance)", made once.</summary>
        public Material[] materials
        {
            get
            {
                owned ??= new HashSet<Material>();
                for (int i = 0; i < shared.Length; i++)
                    if (shared[i] != null && !owned.Contains(shared[i]))
                    {
                        shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                        owned.Add(shared[i]);
                    }
                return (Material[])shared.Clone();
            }
            set => shared = (Material[])value.Clone();
        }
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>Art is not here: a sprite is a named placeholder.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Nothing is rendered: a texture is blank, of its size.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A valid PNG of the texture's size, all black.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            foreach (int v in new[] { width, height }) header.Write(BigEndian((uint)v));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3]);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((uint)data.Length));
            png.Write(typed);
            png.Write(BigEndian(~crc));
        }
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        /// <summary>Nothing is drawn: playing changes nothing.</summary>
        public void Play() { }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>No animation clips here: no state is ever playing.</summary>
        public bool IsName(string name) => false;
    }

    /// <summary>Records its triggers and bools; the host sends the animation events (SendMessage).</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    /// <summary>Sound is not here: a clip is a name and a length in seconds, or mono samples that the host gives at a frequency.</summary>
    public class AudioClip : Object
    {
        public float length { get; }
        internal readonly float[] samples;
        internal readonly int frequency;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public AudioClip(string name, float[] samples, int frequency) : this(name, (float)samples.Length / frequency) { this.samples = samples; this.frequency = frequency; }
    }

    public enum FFTWindow { Hamming }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        float playedAt = float.NegativeInfinity;
        public void Play() => playedAt = Time.unscaledTime;
        /// <summary>Playing until the clip's length has passed.</summary>
        public bool isPlaying => clip != null && Time.unscaledTime < playedAt + clip.length;
        /// <summary>
        /// The playing clip's spectrum, samples.Length magnitudes from 0 Hz up to half the output rate: the Hamming-windowed FFT of
        /// twice as many samples at the output rate from the play position (the time since Play times the clip's frequency), each
        /// the clip's sample at or just before its time, zero past the end. Silent without a playing clip with samples; mute changes nothing.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples);
            if (!isPlaying || clip.samples == null) return;
            int n = 2 * samples.Length;
            double start = (Time.unscaledTime - playedAt) * clip.frequency, step = (double)clip.frequency / AudioSettings.outputSampleRate;
            var x = new Complex[n];
            for (int k = 0; k < n; k++)
            {
                int j = (int)(start + k * step);
                x[k] = (j < clip.samples.Length ? clip.samples[j] : 0) * (0.54 - 0.46 * Math.Cos(2 * Math.PI * k / (n - 1)));
            }
            Fft(x);
            // |X| / n: a sine of amplitude a on a bin gives a / 2 times the window's mean (0.54), 0.27 a.
            for (int i = 0; i < samples.Length; i++) samples[i] = (float)(x[i].Magnitude / n);
        }

        /// <summary>The discrete Fourier transform in place, radix 2: the length is a power of two.</summary>
        static void Fft(Complex[] x)
        {
            int n = x.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                if (i < (j ^= bit)) (x[i], x[j]) = (x[j], x[i]);
            }
            for (int len = 2; len <= n; len *= 2)
                for (int k = 0; k < len / 2; k++)
                {
                    Complex w = Complex.FromPolarCoordinates(1, -2 * Math.PI * k / len);
                    for (int i = k; i < n; i += len)
                    {
                        Complex t = w * x[i + len / 2];
                        x[i + len / 2] = x[i] - t;
                        x[i] += t;
                    }
                }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>The ray from the camera through a screen point, for a perspective camera.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }
}
