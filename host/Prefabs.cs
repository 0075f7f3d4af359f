using System;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The prefabs the game loads through Resources: the enemies of Data/Enemy (Enemy/ + prefabName),
    /// the towers of Data/Card (prefabName), the spells (Spells/ + name), the gadgets of Data/Gadget
    /// (Gadgets/ + prefabName) and the pickups, each a GameObject with the game's components.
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

        /// <summary>The script of each gadget's scene object: it places itself at the house or on the map.</summary>
        static readonly Dictionary<GadgetType, Type> Gadgets = new Dictionary<GadgetType, Type>
        {
            { GadgetType.FloatingLand2x, typeof(FloatingLandsX2) }, { GadgetType.FloatingLand4x, typeof(FloatingLandsX4) },
            { GadgetType.FloatingLandLine, typeof(FloatingLandsLine) }, { GadgetType.FloatingLandLine2x, typeof(FloatingLandsLinex2) },
            { GadgetType.ShipLure, typeof(ShipLure) }, { GadgetType.WoodenFence, typeof(Fence) }, { GadgetType.StoneFence, typeof(Fence) },
            { GadgetType.SpikeFence, typeof(Fence) }, { GadgetType.TeslaWindow, typeof(HouseWeaponAddOn) },
            { GadgetType.CannonRoof, typeof(HouseWeaponAddOn) }, { GadgetType.BallistaRoof, typeof(HouseWeaponAddOn) },
            { GadgetType.SpellCaster, typeof(Gadget) },
        };

        /// <summary>Prefabs the Main scene refers to (not loaded by path; registered under Scene/).</summary>
        public static GameObject spawnPoint, house;

        public static void Register()
        {
            spawnPoint = Asset("Scene/SpawnPoint", typeof(EnemySpawnPoint));
            house = Asset("Scene/House", typeof(Rigidbody), typeof(BoxCollider), typeof(House));
            // The house layer, which the enemies' bullets and tower detectors look for beside the towers'.
            house.layer = Battle.HouseLayer;

            // The flying attackers' shot: a trigger flying straight that hurts the tower it hits, gone after 2 s.
            GameObject shot = Asset(Constants.BULLET_PREFAB_LOCATION + "EnemyBullet", typeof(Rigidbody), typeof(SphereCollider), typeof(EnemyBullet), typeof(SelfDeactivator));
            shot.GetComponent<Rigidbody>().useGravity = false;
            shot.GetComponent<SphereCollider>().isTrigger = true;
            shot.GetComponent<SelfDeactivator>().duration = 2f;
            foreach (EnemyData data in DatabaseManager.GetDatas<EnemyData>())
            {
                Type enemy;
                if (Enemies.TryGetValue(data.prefabName, out enemy))
                {
                    EnemyFlyingAttack attacker = Asset("Enemy/" + data.prefabName, typeof(Rigidbody), typeof(CapsuleCollider), enemy).GetComponent<EnemyFlyingAttack>();
                    if (null != attacker)
                    {
                        AttackerParts(attacker, shot.transform);
                    }
                }
            }

            foreach (CardData card in DatabaseManager.GetDatas<CardData>())
            {
                Type weapon;
                List<Type> components = new List<Type> { typeof(Rigidbody), typeof(BoxCollider), typeof(Tower) };
                if (TowerWeapons.TryGetValue(card.group.ToString(), out weapon))
                {
                    components.Add(weapon);
                }
                Asset(card.prefabName, components.ToArray());
            }

            foreach (GadgetData gadget in DatabaseManager.GetDatas<GadgetData>())
            {
                Type script;
                if (Gadgets.TryGetValue(gadget.type, out script))
                {
                    Component c = Asset("Gadgets/" + gadget.prefabName, script).GetComponent(script);
                    if (c is HouseWeaponAddOn || c is Gadget)
                    {
                        Scenes.Set(c, "_gadgetType", gadget.type);
                    }
                }
            }

            Battle.RegisterPrefabs();
            // The roofs' turret fires the ballista's bolt at enemies near the house; the tesla window's beam zaps them.
            foreach (string roof in new[] { "CannonRoof", "BallistaRoof" })
            {
                GameObject go = Resources.Load<GameObject>("Gadgets/" + roof);
                go.AddComponent<RocketMaker>();
                Battle.TurretParts(go, Resources.Load<GameObject>(Constants.BULLET_PREFAB_LOCATION + "Bolt"), 4f, 10f);
            }
            GameObject tesla = Resources.Load<GameObject>("Gadgets/TeslaWindow");
            tesla.layer = Battle.IgnoreRaycastLayer;
            tesla.AddComponent<SphereCollider>().isTrigger = true;
            tesla.GetComponent<SphereCollider>().radius = 4f;
            tesla.AddComponent<AutoBeam>();
            // The repair heals at once; lightning and meteor strike with a bullet (its damage set on enable)
            // where tapped and are gone after a second; the revive's meteor storm strikes round the house.
            Asset("Spells/Repair", typeof(FortifyTowers));
            GameObject lightning = Asset("Spells/Lightning", typeof(Lightning), typeof(SelfDeactivator));
            SpellBullet(lightning.transform.Find("_sphereCollider").gameObject, 3f);
            GameObject meteor = Asset("Spells/Meteor", typeof(Meteor), typeof(SelfDeactivator));
            SpellBullet(Scenes.New("Bullet", meteor.transform.Find("_holderTF")), 5f);
            GameObject storm = Asset("Spells/MeteorStorm", typeof(MeteorStorm));
            SpellBullet(storm.transform.Find("_bulletGO").gameObject, 5f).damage = 300000;
            Asset("EndlessDropItem", typeof(SelfDeactivator));
            Asset("GoldRushChestbox", typeof(GoldRushDrop));
            // The label FloatingText shows its text on.
            Asset("FloatingText", typeof(UILabel));
        }

        /// <summary>
        /// A flying attacker's parts: the RocketMaker on its turret, shooting the shot where the turret looks
        /// when it attacks (the zeppelin's volley), and, but for the zeppelin, the tower detector: a trigger
        /// with its own kinematic body, so only the detector hears of what enters it.
        /// </summary>
        static void AttackerParts(EnemyFlyingAttack attacker, Transform shot)
        {
            Transform turret = attacker.transform.Find("_turretTF");
            RocketMaker rocketMaker = turret.gameObject.AddComponent<RocketMaker>();
            turret.Find("_bulletAimTF").localPosition = Vector3.forward;
            Scenes.Set(rocketMaker, "_bulletPrefab", shot);
            Scenes.Set(rocketMaker, "_bulletSpeed", 5f);
            Scenes.Set(rocketMaker, "_firingRate", 0f);
            Scenes.Set(attacker, "_rocketMaker", rocketMaker);
            if (attacker is EnemyZeppelin)
            {
                Scenes.Set(attacker, "_rocketMakers", new[] { rocketMaker });
                return;
            }
            GameObject detector = Scenes.New("TowerDetector", attacker.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(EnemyTowerDetector));
            detector.GetComponent<Rigidbody>().isKinematic = true;
            detector.GetComponent<SphereCollider>().isTrigger = true;
            detector.GetComponent<SphereCollider>().radius = 2f;
            Scenes.Set(attacker, "_towerDector", detector.GetComponent<EnemyTowerDetector>());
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

        /// <summary>Makes go a spell's bullet: a trigger sphere of the radius on the bullet layer, spent by no hit.</summary>
        static Bullet SpellBullet(GameObject go, float radius)
        {
            go.layer = Battle.BulletLayer;
            SphereCollider area = null != go.GetComponent<SphereCollider>() ? go.GetComponent<SphereCollider>() : go.AddComponent<SphereCollider>();
            area.isTrigger = true;
            area.radius = radius;
            Bullet bullet = go.AddComponent<Bullet>();
            Scenes.Set(bullet, "_invulunerable", true);
            return bullet;
        }
    }
}
