using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The battle's scene content and prefabs: the map blocks the generators stack (ground layer 12,
    /// with the ClickDetection of their placement), the tap catcher of the play field, the build
    /// indicators, the bolts, rocks and smashes the turrets fire and the parts of the tower prefabs.
    /// </summary>
    public static class Battle
    {
        public const int GroundLayer = 12, EnemyLayer = 9, BulletLayer = 10, IgnoreRaycastLayer = 2, HouseLayer = 11;

        static GameObject _blockTop, _blockSide, _blockPath, _balloon;

        /// <summary>Called once from Prefabs.Register, after the towers of Data/Card are registered.</summary>
        public static void RegisterPrefabs()
        {
            _blockTop = Block("Scene/BlockTop", CardData.PlacementType.TopBlock);
            Faces(_blockTop.transform);
            // A side block is built on only through its faces.
            _blockSide = Prefabs.Asset("Scene/BlockSide", typeof(BoxCollider));
            _blockSide.layer = GroundLayer;
            Faces(_blockSide.transform);
            // The generator puts path tiles on layer 13; their tappable top is a child on the ground layer.
            _blockPath = Prefabs.Asset("Scene/BlockPath");
            Transform pathTop = Block("Scene/BlockPathTop", CardData.PlacementType.Path).transform;
            pathTop.SetParent(_blockPath.transform, false);

            // The helper balloon's chest: on the ground layer, so the play field's tap reaches it.
            _balloon = Prefabs.Asset("Scene/HelperBalloon", typeof(SphereCollider), typeof(HelperBalloon));
            _balloon.layer = GroundLayer;

            // The ballista's bolt: a trigger on the bullet layer, flying straight, gone after 2 s.
            GameObject bolt = Prefabs.Asset(Constants.BULLET_PREFAB_LOCATION + "Bolt", typeof(Rigidbody), typeof(SphereCollider), typeof(Bullet), typeof(SelfDeactivator));
            bolt.layer = BulletLayer;
            bolt.GetComponent<Rigidbody>().useGravity = false;
            bolt.GetComponent<SphereCollider>().isTrigger = true;
            bolt.GetComponent<SphereCollider>().radius = 0.25f;
            bolt.GetComponent<Bullet>().explosionOnDamage = false;
            bolt.GetComponent<SelfDeactivator>().duration = 2f;

            // The rockfall's rock: a falling trigger on the bullet layer with a solid body to land and roll
            // on, gone once it stops (or after 3 s).
            GameObject rock = Prefabs.Asset(Constants.BULLET_PREFAB_LOCATION + "Rock", typeof(Rigidbody), typeof(SphereCollider), typeof(Boulder), typeof(SelfDeactivator));
            rock.layer = BulletLayer;
            rock.GetComponent<SphereCollider>().isTrigger = true;
            rock.GetComponent<SphereCollider>().radius = 0.3f;
            rock.GetComponent<Boulder>().attackType = AttackType.Boulder;
            rock.GetComponent<Boulder>().explosionOnDamage = false;
            rock.GetComponent<SelfDeactivator>().duration = 3f;
            Scenes.New("Body", rock.transform, typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 0.25f;
            rock.transform.Find("Body").gameObject.layer = IgnoreRaycastLayer;

            // The hammer's smash: a short blunt blow that stuns.
            GameObject smash = Prefabs.Asset(Constants.BULLET_PREFAB_LOCATION + "Smash", typeof(Rigidbody), typeof(SphereCollider), typeof(Bullet), typeof(Stunner), typeof(SelfDeactivator));
            smash.layer = BulletLayer;
            smash.GetComponent<Rigidbody>().useGravity = false;
            smash.GetComponent<SphereCollider>().isTrigger = true;
            smash.GetComponent<Bullet>().attackType = AttackType.Blunt;
            smash.GetComponent<Bullet>().explosionOnDamage = false;
            smash.GetComponent<SelfDeactivator>().duration = 0.4f;

            foreach (CardData card in CalriRio.DatabaseManager.GetDatas<CardData>())
            {
                GameObject tower = Resources.Load<GameObject>(card.prefabName);
                if (null == tower)
                {
                    continue;
                }
                if (tower.GetComponent<Ballista>() != null)
                {
                    BallistaParts(tower, bolt);
                }
                else if (card.group == CardData.Group.Block)
                {
                    // A block is built like a tower and is a top surface (and four side ones) for the next one.
                    tower.AddComponent<Weapon>();
                    tower.AddComponent<ClickDetection>().placementType = CardData.PlacementType.TopBlock;
                    tower.layer = GroundLayer;
                    Faces(tower.transform);
                }
                else if (tower.GetComponent<Rockfall>() != null)
                {
                    TurretParts(tower, card.group == CardData.Group.Hammer ? smash : rock, card.range, card.group == CardData.Group.Hammer ? 6f : 5f);
                }
                else if (tower.GetComponent<BeamWeapon>() != null)
                {
                    BeamParts(tower, tower.name);
                }
                else if (tower.GetComponent<WeaponWithDamage>() != null)
                {
                    HolderParts(tower, card.group.ToString(), card.range);
                }
                else if (card.group == CardData.Group.Wall)
                {
                    // Enemies stop at a wall and attack it until it falls (its weapon only lets it be built).
                    tower.AddComponent<Weapon>();
                    tower.GetComponent<Tower>().isWall = true;
                }
                if (card.placement == CardData.PlacementType.TopBlock)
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

        /// <summary>
        /// The rockfall's and the hammer's turret (and the roof gadgets'): its RocketMaker throws the bullet from
        /// an aimer (a trigger of the card's range, a little out from the wall) at the first enemy in range.
        /// </summary>
        public static void TurretParts(GameObject tower, GameObject bullet, float range, float speed)
        {
            GameObject turret = Part(tower, "_turretTF");
            turret.layer = IgnoreRaycastLayer;
            turret.transform.localPosition = Vector3.up * 0.5f;
            SphereCollider aim = turret.AddComponent<SphereCollider>();
            aim.isTrigger = true;
            aim.radius = range;
            Part(tower, "_bulletAimTF").transform.SetParent(turret.transform, false);
            turret.transform.Find("_bulletAimTF").localPosition = Vector3.forward;

            RocketMaker rocketMaker = tower.GetComponent<RocketMaker>();
            Scenes.Set(rocketMaker, "_bulletPrefab", bullet.transform);
            Scenes.Set(rocketMaker, "_enemyAimer", turret.AddComponent<EnemyAimer>());
            Scenes.Set(rocketMaker, "_bulletSpeed", speed);
        }

        /// <summary>
        /// The beam towers: the beam holder carries the aim collider (resized to the card's range) with the
        /// beam of the tower: the laser's LazerBeam, the fire tower's FireBeam, the ice tower's slowing
        /// DamageOverTime.
        /// </summary>
        static void BeamParts(GameObject tower, string prefabName)
        {
            GameObject holder = Part(tower, "_beamHolderGO");
            holder.transform.localPosition = Vector3.up;
            GameObject beam = Part(tower, "_aimCollider");
            beam.transform.SetParent(holder.transform, false);
            beam.GetComponent<SphereCollider>().isTrigger = true;
            if (prefabName.StartsWith("Laser"))
            {
                beam.layer = IgnoreRaycastLayer;
                beam.AddComponent<LazerBeam>();
                return;
            }
            beam.layer = BulletLayer;
            if (prefabName.StartsWith("Fire"))
            {
                beam.AddComponent<FireBeam>().attackType = AttackType.Elemental;
            }
            else
            {
                DamageOverTime frost = beam.AddComponent<DamageOverTime>();
                frost.attackType = AttackType.Elemental;
                frost.slow = true;
            }
        }

        /// <summary>
        /// The weapons whose holder is shown while firing: the trap's FireTrap over the path tile, the
        /// spinner's blades (a DamageOverTime of the card's range) and the bomb's fuse, which shows the
        /// blast (of the card's range) when an enemy comes near; the blast despawns the bomb.
        /// </summary>
        static void HolderParts(GameObject tower, string group, float range)
        {
            GameObject holder = Part(tower, "weaponHolder");
            if (group == "Trap")
            {
                holder.layer = BulletLayer;
                holder.AddComponent<BoxCollider>().isTrigger = true;
                Scenes.Set(holder.AddComponent<FireTrap>().GetComponent<Bullet>(), "_invulunerable", true);
            }
            else if (group == "Spinner")
            {
                holder.layer = BulletLayer;
                SphereCollider blades = holder.AddComponent<SphereCollider>();
                blades.isTrigger = true;
                blades.radius = range;
                Scenes.Set(holder.AddComponent<DamageOverTime>(), "_invulunerable", true);
            }
            else
            {
                holder.layer = IgnoreRaycastLayer;
                holder.AddComponent<SphereCollider>().isTrigger = true;
                holder.AddComponent<ToggleOnEnemyEnter>();
                GameObject blast = Part(holder, "_activateGO");
                blast.layer = BulletLayer;
                SphereCollider area = blast.AddComponent<SphereCollider>();
                area.isTrigger = true;
                area.radius = range;
                Bullet bullet = blast.AddComponent<Bullet>();
                bullet.attackType = AttackType.Explosion;
                Scenes.Set(bullet, "_invulunerable", true);
                DespawnTowerOnEnable despawn = blast.AddComponent<DespawnTowerOnEnable>();
                despawn._tower = tower.GetComponent<Tower>();
                despawn._duration = 0.5f;
                blast.SetActive(false);
            }
        }

        /// <summary>
        /// The four side faces of a block, the surfaces side towers are built on: each is turned so its up is
        /// the face's outward normal (the turns GiantBladeRotationHelper knows), with a thin collider just
        /// outside the block.
        /// </summary>
        static void Faces(Transform block)
        {
            string[] names = { "Right", "Left", "Front", "Back" };
            Vector3[] turns = { new Vector3(0f, 0f, -90f), new Vector3(0f, 0f, 90f), new Vector3(90f, 0f, 0f), new Vector3(-90f, 0f, 0f) };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject face = Scenes.New(names[i], block, typeof(BoxCollider), typeof(ClickDetection));
                face.layer = GroundLayer;
                face.transform.localEulerAngles = turns[i];
                face.GetComponent<BoxCollider>().size = new Vector3(1f, 0.02f, 1f);
                face.GetComponent<BoxCollider>().center = Vector3.up * 0.51f;
                face.GetComponent<ClickDetection>().placementType = CardData.PlacementType.SideBlock;
            }
        }

        /// <summary>The blank child the engine made for a serialized field of a component added to owner.</summary>
        static GameObject Part(GameObject owner, string field)
        {
            return owner.transform.Find(field).gameObject;
        }

        /// <summary>Called from Scenes.BuildMain after the world: the blocks of each habitat, the helper balloon and its path over the map, the tap catcher and the build indicators.</summary>
        public static void BuildScene()
        {
            foreach (WorldMapController env in UnityEngine.Object.FindObjectsOfType<WorldMapController>())
            {
                env.blockTopPrefab = _blockTop;
                env.blockSidePrefab = _blockSide;
                env.blockPathPrefab = _blockPath;
                env.blockPathCornerPrefab = _blockPath;
            }

            Scenes.Set(UnityEngine.Object.FindObjectOfType<InGameHelperManager>(), "_balloonPrefabGO", _balloon);
            // The balloon flies in over the map's far side, across it and out.
            EnvironmentManager environment = UnityEngine.Object.FindObjectOfType<EnvironmentManager>();
            System.Collections.Generic.List<Transform> balloonPath = new System.Collections.Generic.List<Transform>();
            foreach (Vector3 point in new[] { new Vector3(-12f, 9f, 10f), new Vector3(0f, 9f, 0f), new Vector3(12f, 9f, -10f) })
            {
                Transform stop = Scenes.New("BalloonPath", environment.transform).transform;
                stop.position = point;
                balloonPath.Add(stop);
            }
            Scenes.Set(environment, "_balloonPathTFList", balloonPath);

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
            GameObject block = Prefabs.Asset(path, typeof(BoxCollider), typeof(ClickDetection));
            block.layer = GroundLayer;
            block.GetComponent<ClickDetection>().placementType = placement;
            return block;
        }
    }
}
