using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace Program.Tests
{
    /// <summary>
    /// Runs a test body as a fresh start of the program: the game's assemblies are loaded anew, so every
    /// static of the game and the engine starts as it does when the app is launched; the saved data
    /// (PlayerPrefs, tables copied to persistentDataPath) lives in the folder the test gives; web requests are
    /// answered from the files under the folder it serves, if any.
    /// </summary>
    public static class Fresh
    {
        public static void Run(Action body, string dataPath = null, string reachability = null, string served = null)
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath ?? NewDataPath());
            Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", reachability);
            Environment.SetEnvironmentVariable("UNITY_WWW_PATH", served);
            Environment.SetEnvironmentVariable("UNITY_LOG", "0");
            // Traffic and draws come out the same on every run.
            Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "1");

            AssemblyLoadContext context = new Context();
            try
            {
                Assembly tests = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
                MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
                method.Invoke(null, null);
                // The app is closed, which saves its PlayerPrefs.
                context.Assemblies.First(a => a.GetName().Name == "UnityEngine").GetType("UnityEngine.EngineHost").GetMethod("Quit").Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        public static string NewDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        class Context : AssemblyLoadContext
        {
            public Context() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                // The test framework stays shared, so its assertions are the ones the runner knows.
                if (!File.Exists(path) || name.Name.StartsWith("xunit"))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
