// Stand-in for the Unity engine (not Unity's code): built-in components. Nothing is drawn or
// played here: renderers keep their state and a size the host gives, sounds only keep whether
// they play, images are blank, and animators keep their parameters and run the clips the host
// defines.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace UnityEngine {

    public class Renderer : Component {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Vector2 size = Vector2.one;
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }
    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "Sprite", texture = texture }; }
    }

    public enum TextureFormat { RGB24 = 3 }

    // A blank image: ReadPixels has no screen to read, so the pixels stay white.
    public class Texture2D : Object {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
        }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG() {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) {
                raw.WriteByte(0);
                for (int x = 0; x < width * 3; x++) raw.WriteByte(255);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            writeInt(header, (uint)width); writeInt(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            chunk(png, "IHDR", header.ToArray());
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw.ToArray());
            chunk(png, "IDAT", zipped.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void writeInt(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
        static void chunk(Stream s, string type, byte[] data) {
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            writeInt(s, (uint)data.Length);
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { head, data })
                foreach (byte b in part) {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            writeInt(s, crc ^ 0xFFFFFFFF);
        }
    }

    public class TextAsset : Object {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class ParticleSystem : Component {
        public float startLifetime = 1;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour {
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        [NonSerialized] float startAt = -1;
        public void Play() { isPlaying = true; startAt = -1; }
        public void PlayDelayed(float delay) { isPlaying = false; startAt = Time.time + delay; }
        public void Stop() { isPlaying = false; startAt = -1; }
        internal override void tick() { if (startAt >= 0 && Time.time >= startAt) Play(); }
    }

    // A clip of the host's animator assets: entered when a parameter takes a value, it runs for
    // length seconds, drives a float field of the object's scripts from 0 to 1 on the way, and
    // sends an end message to the object when it finishes.
    public class AnimatorClip {
        public string parameter;
        public object value;
        public float length;
        public string drivenField;
        public string endMessage;
    }

    public class RuntimeAnimatorController : Object {
        public List<AnimatorClip> clips = new List<AnimatorClip>();
        public RuntimeAnimatorController add(string parameter, object value, float length, string drivenField = null, string endMessage = null) {
            clips.Add(new AnimatorClip { parameter = parameter, value = value, length = length, drivenField = drivenField, endMessage = endMessage });
            return this;
        }
    }

    // Clips run one per parameter, like layers, so a highlight does not cut a move short.
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<string, KeyValuePair<AnimatorClip, float>> running = new Dictionary<string, KeyValuePair<AnimatorClip, float>>();

        public void SetBool(string name, bool value) { set(name, value, false); }
        public void SetInteger(string name, int value) { set(name, value, false); }
        public void SetTrigger(string name) { set(name, true, true); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        void set(string name, object value, bool trigger) {
            bool changed = !parameters.TryGetValue(name, out object old) || !old.Equals(value);
            parameters[name] = value;
            if (!(changed || trigger) || runtimeAnimatorController == null) return;
            running.Remove(name);
            foreach (AnimatorClip clip in runtimeAnimatorController.clips) {
                if (clip.parameter == name && clip.value.Equals(value)) {
                    running[name] = new KeyValuePair<AnimatorClip, float>(clip, Time.time);
                    drive(clip, 0);
                    if (trigger) parameters.Remove(name);
                    return;
                }
            }
        }

        internal override void tick() {
            foreach (var entry in new List<KeyValuePair<string, KeyValuePair<AnimatorClip, float>>>(running)) {
                AnimatorClip clip = entry.Value.Key;
                float t = clip.length > 0 ? (Time.time - entry.Value.Value) / clip.length : 1;
                drive(clip, Mathf.Clamp01(t));
                if (t < 1) continue;
                running.Remove(entry.Key);
                if (clip.endMessage != null) gameObject.SendMessage(clip.endMessage, SendMessageOptions.DontRequireReceiver);
            }
        }

        void drive(AnimatorClip clip, float value) {
            if (clip.drivenField == null) return;
            foreach (Component c in gameObject.components) {
                FieldInfo f = c.GetType().GetField(clip.drivenField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null && f.FieldType == typeof(float)) f.SetValue(c, value);
            }
        }
    }
}
