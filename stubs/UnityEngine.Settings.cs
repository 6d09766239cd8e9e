// Plain stand-in for the Unity engine's settings services: screen, cursor, quality, system info, Debug, Gizmos, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;

        public Resolution(int width, int height, int refreshRate) { this.width = width; this.height = height; this.refreshRate = refreshRate; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Screen
    {
        // The display the stand-in pretends to have: sorted like Unity, smallest first.
        static readonly Resolution[] supported =
        {
            new Resolution(1024, 768, 60), new Resolution(1280, 720, 60), new Resolution(1366, 768, 60),
            new Resolution(1600, 900, 60), new Resolution(1920, 1080, 60), new Resolution(1920, 1080, 144),
        };
        static Resolution current = new Resolution(1920, 1080, 60);

        public static int width => current.width;
        public static int height => current.height;
        public static Resolution currentResolution => current;
        public static Resolution[] resolutions => (Resolution[])supported.Clone();
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode
        {
            // Only two modes come back: ExclusiveFullScreen and MaximizedWindow both read back as
            // FullScreenWindow, whereas Unity keeps the mode that was set.
            get => fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            set => fullScreen = value != FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            current = new Resolution(width, height, preferredRefreshRate > 0 ? preferredRefreshRate : current.refreshRate);
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Vulkan in this stub; Unity reports the device actually in use.
        /// </summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Vulkan;
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Console.Error.WriteLine("[log] " + Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("[warn] " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("[error] " + exception);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the game only refers to its own layers by number.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public enum Space { World = 0, Self = 1 }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11,
        Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21,
    }
}
