// The "MainMenu" scene, built in code as the engine would load it from its scene file.
using UnityEngine;

namespace Host
{
    public static class MenuScene
    {
        public const string Name = "MainMenu";

        public static void Build()
        {
        }
    }
}
