using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The prefabs the game loads through Resources: the enemies of Data/Enemy (Enemy/ + prefabName),
    /// the towers of Data/Card (prefabName), the spells (Spells/ + name) and the pickups, each a
    /// GameObject with the game's components.
    /// </summary>
    public static class Prefabs
    {
        static readonly Dictionary<string, Type> Enemies = new Dictionary<string, Type>
        {
            { "LittleChicka", typeof(EnemyChicka) }, { "FastChicka", typeof(EnemyChicka) }, { "Chicka", typeof(EnemyChicka) },
            { "ChickaBoulderKicker", typeof(EnemyChickaBoulderKicker) }, { "ChickaBoulderCatcher", typeof(EnemyChickaBoulderCatcher) },
            { "ChickaCaster", typeof(EnemyChickaCaster) }, { "ChickaSuicidal", typeof(EnemyChickaSuicidal) },
            { "Assassin", typeof(EnemyAssassin) }, { "TowerDestroyer", typeof(EnemyChicka) }, { "BigChicka", typeof(EnemyChicka) },
            { "GiantChicka", typeof(EnemyChicka) }, { "Ship", typeof(EnemyShip) }, { "ShipBoss", typeof(EnemyShip) },
            { "FlyingChicka", typeof(EnemyFlying) }, { "FlyingAttack", typeof(EnemyFlyingAttack) }, { "Dragon", typeof(EnemyDragon) },
            { "Balloon", typeof(EnemyBalloon) }, { "Bird", typeof(EnemyFlying) }, { "Zeppelin", typeof(EnemyZeppelin) },
            { "IceBall", typeof(EnemyChicka) },
        };

        /// <summary>Tower prefabs by card group: the weapon each group carries.</summary>
        static readonly Dictionary<string, Type> TowerWeapons = new Dictionary<string, Type>
        {
            { "Ballista", typeof(Ballista) }, { "Cannon", typeof(Ballista) }, { "Thrower", typeof(Ballista) },
            { "Rockfall", typeof(Rockfall) }, { "Hammer", typeof(Rockfall) }, { "GoldMaker", typeof(GoldMaker) },
            { "Tower", typeof(BeamWeapon) }, { "Trap", typeof(WeaponWithDamage) }, { "Spinner", typeof(WeaponWithDamage) },
            { "Bomb", typeof(WeaponWithDamage) },
        };

        /// <summary>Prefabs the Main scene refers to (not loaded by path; registered under Scene/).</summary>
        public static GameObject spawnPoint, house;

        public static void Register()
        {
            spawnPoint = Asset("Scene/SpawnPoint", typeof(EnemySpawnPoint));
            house = Asset("Scene/House", typeof(Rigidbody), typeof(BoxCollider), typeof(House));

            foreach (string[] row in Rows("Data/Enemy"))
            {
                Type enemy;
                if (Enemies.TryGetValue(row[3], out enemy))
                {
                    Asset("Enemy/" + row[3], typeof(Rigidbody), typeof(CapsuleCollider), enemy);
                }
            }

            foreach (string[] row in Rows("Data/Card"))
            {
                Type weapon;
                List<Type> components = new List<Type> { typeof(Rigidbody), typeof(BoxCollider), typeof(Tower) };
                if (TowerWeapons.TryGetValue(row[5], out weapon))
                {
                    components.Add(weapon);
                }
                Asset(Constants.WEAPON_PREFAB_LOCATION + row[4], components.ToArray());
            }

            Battle.RegisterPrefabs();
            Asset("Spells/Repair");
            Asset("Spells/Lightning", typeof(Lightning));
            Asset("Spells/Meteor", typeof(Meteor));
            Asset("Spells/MeteorStorm", typeof(MeteorStorm));
            Asset("EndlessDropItem", typeof(SelfDeactivator));
            Asset("GoldRushChestbox", typeof(GoldRushDrop));
        }

        static readonly Dictionary<Type, GameObject> Slots = new Dictionary<Type, GameObject>();

        /// <summary>The slot prefab (Scene/ + type name) that a screen's list is made of.</summary>
        public static GameObject Slot(Type type)
        {
            GameObject prefab;
            if (!Slots.TryGetValue(type, out prefab))
            {
                prefab = Asset("Scene/" + type.Name, type);
                Slots[type] = prefab;
            }
            return prefab;
        }

        /// <summary>Builds the prefab inactive so its scripts don't wake, then makes it the asset at path.</summary>
        public static GameObject Asset(string path, params Type[] components)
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

        /// <summary>The comma-separated rows of a data file in Resources, without the # header.</summary>
        public static IEnumerable<string[]> Rows(string path)
        {
            TextAsset text = Resources.Load<TextAsset>(path);
            foreach (string line in text.text.Split('\n'))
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
