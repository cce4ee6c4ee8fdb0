// Stand-in for the Unity engine (UnityEngine): not the real engine; only the members the game's scripts call, plus the host calls of Engine.
// This file: the assets (GUISkin, Material, Texture, Texture2D) and Resources, which hands out blank placeholders.

using System;

namespace UnityEngine
{
    public class GUISkin : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    // There is no art here: every load is a blank placeholder named after the path.
    public static class Resources
    {
        public const int PlaceholderWidth = 128;
        public const int PlaceholderHeight = 32;

        // A blank Texture2D of 128 x 32.
        public static Object Load(string path)
        {
            return new Texture2D(PlaceholderWidth, PlaceholderHeight) { name = path };
        }

        // A blank placeholder of that type: a Texture2D for Texture/Texture2D/Object, a prefab GameObject outside the scene
        // for GameObject (not found by Find, gets no messages, survives level loads), else a new instance of the type.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return Load(path);
            if (systemTypeInstance == typeof(GameObject)) return new GameObject(false, path);
            if (!typeof(Object).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance)
                || systemTypeInstance.IsAbstract)
                return null;
            var placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = path;
            return placeholder;
        }

        public static void UnloadUnusedAssets() { }
    }
}
