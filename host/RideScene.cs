// The ride scenes ("Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night"), built in code as the engine would
// load them from their scene files.
using UnityEngine;

namespace Host
{
    public static class RideScene
    {
        public static void Build(string sceneName)
        {
        }
    }
}
