using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: plays the Unity player's part. Registers the scenes and prefabs, starts the game server's
    /// stand-in where ServerSettings points, loads Loader, runs the frames for the seconds given (default 5) and
    /// quits as the player does (OnApplicationQuit, the prefs saved); the engine's Debug prints the log.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
            Scenes.Register();
            GameServer.Start(new System.Uri(Resources.Load<ServerSettings>("ServerSettings").domain).Port);
            SceneManager.LoadScene("Loader");
            Engine.RunSeconds(seconds);
            Application.Quit();
            GameServer.Stop();
            return 0;
        }
    }
}
