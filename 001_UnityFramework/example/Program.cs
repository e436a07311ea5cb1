// Example of UnityFramework on the engine stand-in: loads a text, a texture bundle and a game
// object bundle from a folder through UFResource, pools the game object through UFRuntime, and
// drives the frame loop until the three callbacks came.
using System;
using System.IO;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

namespace Example
{
    /// <summary>
    /// Usage: dotnet run --project 001_UnityFramework/example -- FOLDER
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example FOLDER");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(folder);
            WriteIfMissing(Path.Combine(folder, "hello.txt"), "Hello from UnityFramework!\n");
            WriteIfMissing(Path.Combine(folder, "icon.bundle"), "Texture\n");
            WriteIfMissing(Path.Combine(folder, "cube.bundle"), "GameObject\n");

            UFResource.SetDebug(false);
            string text = null;
            Texture texture = null;
            GameObject cube = null;
            UFResource.ReqText("file://" + Path.Combine(folder, "hello.txt"), t => text = t);
            UFResource.ReqTexture("file://" + Path.Combine(folder, "icon.bundle"), t => texture = t);
            UFResource.ReqGameObject("file://" + Path.Combine(folder, "cube.bundle"), go => cube = go);

            for (int frame = 0; frame < 100 && (text == null || texture == null || cube == null); frame++)
            {
                EngineLoop.Tick(0.1f);
            }
            if (text == null || texture == null || cube == null)
            {
                Console.Error.WriteLine("Not every callback came within 100 frames.");
                return 1;
            }

            GameObject instance = UFRuntime.Instantiate(cube, true);
            Console.WriteLine("Text: " + text.Trim());
            Console.WriteLine("Texture: " + texture.name);
            Console.WriteLine("GameObject: " + cube.name + ", instance: " + instance.name);
            UFRuntime.Destroy(instance);
            EngineLoop.Tick(0.1f);
            Console.WriteLine("Instance back in the pool, active: " + instance.activeSelf);
            return 0;
        }

        private static void WriteIfMissing(string path, string content)
        {
            if (!File.Exists(path))
            {
                File.WriteAllText(path, content);
            }
        }
    }
}
