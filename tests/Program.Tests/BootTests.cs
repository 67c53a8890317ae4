using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class BootTests
    {
        [Fact]
        public void ConfigTablesLoadFromResourcesAndAreCopiedToTheDataFolder()
        {
            Fresh.Run(ConfigTables);
        }

        static void ConfigTables()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => CarsData.IsInitialized));
            Assert.Equal(5000, InGameTSVManager.instance.GetCarPrice(1));
            Assert.Equal(0, InGameTSVManager.instance.GetCarPrice(0));
            Assert.Equal(15, CarsData.carsInfo.Length);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "motorcycles.tsv")));
        }
    }
}
