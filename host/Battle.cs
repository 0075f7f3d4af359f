using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The battle's scene content and prefabs: the map blocks the generators stack (ground layer 12,
    /// with the ClickDetection of their placement), the tap catcher of the play field, the build
    /// indicators, the bolt the ballistas fire and the parts of the tower prefabs.
    /// </summary>
    public static class Battle
    {
        const int GroundLayer = 12, EnemyLayer = 9, BulletLayer = 10, IgnoreRaycastLayer = 2;

        static GameObject _blockTop, _blockSide, _blockPath;

        /// <summary>Called once from Prefabs.Register, after the towers of Data/Card are registered.</summary>
        public static void RegisterPrefabs()
        {
            _blockTop = Block("Scene/BlockTop", CardData.PlacementType.TopBlock);
            _blockSide = Block("Scene/BlockSide", CardData.PlacementType.SideBlock);
            // The generator puts path tiles on layer 13; their tappable top is a child on the ground layer.
            _blockPath = Prefab("Scene/BlockPath");
            Transform pathTop = Block("Scene/BlockPathTop", CardData.PlacementType.Path).transform;
            pathTop.SetParent(_blockPath.transform, false);

            // The ballista's bolt: a trigger on the bullet layer, flying straight, gone after 2 s.
            GameObject bolt = Prefab(Constants.BULLET_PREFAB_LOCATION + "Bolt", typeof(Rigidbody), typeof(SphereCollider), typeof(Bullet), typeof(SelfDeactivator));
            bolt.layer = BulletLayer;
            bolt.GetComponent<Rigidbody>().useGravity = false;
            bolt.GetComponent<SphereCollider>().isTrigger = true;
            bolt.GetComponent<SphereCollider>().radius = 0.25f;
            bolt.GetComponent<Bullet>().explosionOnDamage = false;
            bolt.GetComponent<SelfDeactivator>().duration = 2f;

            foreach (string[] row in Rows("Data/Card"))
            {
                GameObject tower = Resources.Load<GameObject>(Constants.WEAPON_PREFAB_LOCATION + row[4]);
                if (null == tower)
                {
                    continue;
                }
                if (tower.GetComponent<Ballista>() != null)
                {
                    BallistaParts(tower, bolt);
                }
                else if (row[5] == "Block")
                {
                    // A block is built like a tower and is a top surface for the next one.
                    tower.AddComponent<Weapon>();
                    tower.AddComponent<ClickDetection>().placementType = CardData.PlacementType.TopBlock;
                    tower.layer = GroundLayer;
                }
                if (row[8] == "TopBlock")
                {
                    Scenes.New("GroundChecker", tower.transform, typeof(MeshRenderer), typeof(WeaponGroundPlaceableChecker)).transform.localPosition = Vector3.up * 0.1f;
                }
            }
        }

        /// <summary>The aimer (a trigger the size of the range) turns to the first enemy; the turret fires a bolt at it.</summary>
        static void BallistaParts(GameObject tower, GameObject bolt)
        {
            GameObject aim = Scenes.New("Aim", tower.transform, typeof(SphereCollider), typeof(EnemyAimer), typeof(RocketMaker));
            aim.layer = IgnoreRaycastLayer;
            aim.transform.localPosition = Vector3.up * 0.5f;
            aim.GetComponent<SphereCollider>().isTrigger = true;
            Transform target = Scenes.New("BulletAim", aim.transform).transform;
            target.localPosition = Vector3.forward;

            RocketMaker rocketMaker = aim.GetComponent<RocketMaker>();
            Scenes.Set(rocketMaker, "_bulletPrefab", bolt.transform);
            Scenes.Set(rocketMaker, "_turretTF", aim.transform);
            Scenes.Set(rocketMaker, "_bulletAimTF", target);
            Scenes.Set(rocketMaker, "_enemyAimer", aim.GetComponent<EnemyAimer>());
            Scenes.Set(rocketMaker, "_firingRate", 1f);
            Scenes.Set(rocketMaker, "_bulletSpeed", 10f);
            Scenes.Set(aim.GetComponent<EnemyAimer>(), "_detectLayer", EnemyLayer);

            Ballista ballista = tower.GetComponent<Ballista>();
            Scenes.Set(ballista, "_aimCollider", aim.GetComponent<SphereCollider>());
            Scenes.Set(ballista, "_rocketMaker", rocketMaker);
        }

        /// <summary>Called from Scenes.BuildMain after the world: the blocks of each habitat, the tap catcher and the build indicators.</summary>
        public static void BuildScene()
        {
            foreach (WorldMapController env in UnityEngine.Object.FindObjectsOfType<WorldMapController>())
            {
                env.blockTopPrefab = _blockTop;
                env.blockSidePrefab = _blockSide;
                env.blockPathPrefab = _blockPath;
                env.blockPathCornerPrefab = _blockPath;
            }

            // NGUI sends OnClick to this full-screen collider for a tap on the play field.
            Scenes.New("UIClickDetection", null, typeof(BoxCollider), typeof(UIClickDetection));

            TowerConstructor constructor = UnityEngine.Object.FindObjectOfType<TowerConstructor>();
            foreach (string field in new[] { "_topIndicatorGO", "_sideIndicatorGO", "_topBigIndicatorGO" })
            {
                GameObject indicator = Scenes.New(field.Trim('_'), constructor.transform, typeof(PreviewTower));
                indicator.SetActive(false);
                Scenes.Set(constructor, field, indicator);
            }
        }

        static GameObject Block(string path, CardData.PlacementType placement)
        {
            GameObject block = Prefab(path, typeof(BoxCollider), typeof(ClickDetection));
            block.layer = GroundLayer;
            block.GetComponent<ClickDetection>().placementType = placement;
            return block;
        }

        /// <summary>Builds the prefab inactive so its scripts don't wake, then makes it the asset at path.</summary>
        static GameObject Prefab(string path, params Type[] components)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            go.SetActive(false);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            Resources.Register(path, go);
            go.SetActive(true);
            return go;
        }

        static System.Collections.Generic.IEnumerable<string[]> Rows(string path)
        {
            foreach (string line in Resources.Load<TextAsset>(path).text.Split('\n'))
            {
                string l = line.Trim();
                if (l.Length > 0 && !l.StartsWith("#"))
                {
                    yield return l.Split(',');
                }
            }
        }
    }
}
