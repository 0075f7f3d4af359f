using UnityEngine;

namespace Host
{
    /// <summary>
    /// The worlds of the Main scene beside the home town: each a controller with its environment
    /// (generator and prefab set, weather of Data/World) and its wave manager.
    /// </summary>
    public static class Worlds
    {
        static GameObject _whalePrefab;

        /// <summary>The world controllers in WorldType order, as WorldManager indexes them.</summary>
        public static WorldController[] Build(HometownWorldController hometown, Transform world)
        {
            WhaleWorldController whale = Controller<WhaleWorldController>(WorldType.Whale, world, Habitat.Forest, WeatherType.Sunny, typeof(MapGeneratorOriginal));
            // The whale is the map: it carries the house and its own wave manager, which joins the
            // controller when the whale is first spawned (WhaleWaveManager.Start).
            Scenes.Set(whale, "_whalePrefab", WhalePrefab());

            GoldRushWorldController goldRush = Controller<GoldRushWorldController>(WorldType.GoldRush, world, Habitat.Desert, WeatherType.Sunny, typeof(MapGeneratorOriginal));
            goldRush.SetWaveManager(Scenes.New("WaveManager", goldRush.transform, typeof(GoldRushWaveManager)).GetComponent<GoldRushWaveManager>());

            EndlessWorldController endless = Controller<EndlessWorldController>(WorldType.Endless, world, Habitat.Volcano, WeatherType.Rainy, typeof(MapGeneratorOriginal));
            endless.SetWaveManager(NormalWaves<EndlessWaveManager>(endless.transform));

            DungeonWorldController dungeon = Controller<DungeonWorldController>(WorldType.Dungeon, world, Habitat.Tundra, WeatherType.Snowy, typeof(MapGeneratorOriginal));
            dungeon.SetWaveManager(NormalWaves<NormalWaveManager>(dungeon.transform));

            ARWorldController ar = Controller<ARWorldController>(WorldType.AR, world, Habitat.Forest, WeatherType.Sunny, typeof(MapGeneratorAR));
            ar.SetWaveManager(NormalWaves<NormalWaveManager>(ar.transform));

            // The sea around every world's map: the points the ships spawn at and sail along.
            SeaEnemySpawner sea = world.GetComponentInChildren<SeaEnemySpawner>();
            Transform[] seaPoints = new Transform[4];
            for (int i = 0; i < seaPoints.Length; i++)
            {
                seaPoints[i] = Scenes.New("SpawnPoint" + i, sea.transform).transform;
                seaPoints[i].localPosition = Quaternion.Euler(0f, 90f * i, 0f) * new Vector3(0f, 0f, 15f);
            }
            Scenes.Set(sea, "spawnPoints", seaPoints);

            return new WorldController[] { hometown, whale, goldRush, endless, dungeon, ar };
        }

        /// <summary>
        /// The world screen's parts (the slots of its rewards and of its required resources); the dungeon
        /// screen with its slots, and the detail of the dungeon entered.
        /// </summary>
        public static void BuildUI(Transform root)
        {
            UIWorld page = root.GetComponentInChildren<UIWorld>(true);
            Scenes.Set(page, "_cardPrefabGO", Prefabs.Slot(typeof(UICardSlot)));
            Scenes.Set(page, "_resourcePrefabGO", Prefabs.Slot(typeof(UISmallResourceRequirementSlot)));
            Scenes.Set(Scenes.New("UIDungeon", root, typeof(UIDungeon)).GetComponent<UIDungeon>(), "_slotPrefab", Prefabs.Slot(typeof(UIDungeonSlot)));
            Scenes.New("UIDungeonDetail", root, typeof(UIDungeonDetail));
        }

        static T Controller<T>(WorldType type, Transform world, Habitat habitat, WeatherType weather, System.Type generator) where T : WorldController
        {
            T controller = Scenes.New(type.ToString(), world, typeof(T)).GetComponent<T>();
            controller.worldType = type;
            WorldMapController env = Scenes.New(habitat.ToString(), controller.transform, typeof(WorldMapController), generator).GetComponent<WorldMapController>();
            env.generator = (MapGenerator)env.GetComponent(generator);
            env.habitat = habitat;
            env.weatherType = weather;
            env.housePrefab = Prefabs.house;
            Scenes.Set(controller, "_mapControllers", new[] { env });
            return controller;
        }

        /// <summary>A NormalWaveManager of type T with the air waves beside it.</summary>
        static T NormalWaves<T>(Transform parent) where T : NormalWaveManager
        {
            T waves = Scenes.New("WaveManager", parent, typeof(T), typeof(CalriRio.AirWaveManager)).GetComponent<T>();
            Scenes.Set(waves, "_airWaveManager", waves.GetComponent<CalriRio.AirWaveManager>());
            return waves;
        }

        static GameObject WhalePrefab()
        {
            if (null == _whalePrefab)
            {
                _whalePrefab = new GameObject("Whale");
                _whalePrefab.SetActive(false);
                // Its waves are counted and announced, as the scene sets them (AirWaveManager).
                WhaleWaveManager waves = _whalePrefab.AddComponent<WhaleWaveManager>();
                Scenes.Set(waves, "_incrementWave", true);
                Scenes.Set(waves, "_showWaveChangeEffect", true);
                Scenes.New("House", _whalePrefab.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(House)).layer = Battle.HouseLayer;
                // The build spots on its back, around the house, on the ground layer that taps hit.
                for (int i = 0; i < 8; i++)
                {
                    GameObject spot = Scenes.New("BuildSpot" + i, _whalePrefab.transform, typeof(BoxCollider), typeof(TopTowerConstructor));
                    spot.layer = Battle.GroundLayer;
                    spot.transform.localPosition = Quaternion.Euler(0f, 45f * i, 0f) * new Vector3(0f, 0f, 2f);
                }
                Resources.Register("Scene/Whale", _whalePrefab);
                _whalePrefab.SetActive(true);
            }
            return _whalePrefab;
        }
    }
}
