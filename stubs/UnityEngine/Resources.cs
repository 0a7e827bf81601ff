// Stand-in for the Unity engine's Resources, TextAsset, WWW and AssetBundle (headless: files under Resources/ beside the program).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Resources/<path>.txt is a TextAsset, .wav an AudioClip, .png a Texture2D; null when absent.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                Object o;
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".txt":
                        o = new TextAsset { text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
                        break;
                    case ".wav":
                        o = new AudioClip();
                        break;
                    case ".png":
                        o = new Texture2D();
                        break;
                    default:
                        continue;
                }
                o.name = Path.GetFileName(path);
                return o;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public class AssetBundle : Object
    {
        // Headless: no bundle holds anything.
        public Object Load(string name)
        {
            return null;
        }
    }

    // Reads a local file URL at once; anything else fails, as there is no network here.
    public class WWW
    {
        public readonly string error;

        public WWW(string url)
        {
            try
            {
                if (!File.Exists(new Uri(url).LocalPath))
                {
                    error = "Couldn't open file " + url;
                }
            }
            catch (UriFormatException e)
            {
                error = e.Message;
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public AssetBundle assetBundle
        {
            get { return error == null ? new AssetBundle() : null; }
        }
    }
}
