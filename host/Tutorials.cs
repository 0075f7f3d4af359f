using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The tutorial content of the Main scene: the shared tutorial panel's parts, the UI targets the
    /// tutorials point at, and the tutorial prefabs TutorialManager runs (each a TutorialInstance
    /// with its validator and its steps in order). Map 1 teaches building (the ballista at the
    /// start, another tower at wave 2 if short of two, the speed button at wave 3); map 2 the
    /// meteor at wave 1. The static tutorial map's own content (StaticMapTutorial, land hints with
    /// TutorialLandClick, PanCameraTutorial, TutorialDeckSlotEnabler) needs an authored map and is
    /// not here.
    /// </summary>
    public static class Tutorials
    {
        const string SpeedButtonPath = "UI Root/UIInGame/_panelGO/GameSpeedButton";
        const string FieldPath = "UIClickDetection";
        const string BallistaCardPath = "UI Root/UITowerControl/_grid/CardButtons0";
        const string MeteorPath = "UI Root/UIConsumables/_grid/Meteor";

        public static void Build(Transform root, Transform managers)
        {
            BuildPanel(root.GetComponentInChildren<UITutorialPanel>(true));

            // The speed button of the in-game screen (a UI collider), holding the speed label.
            UIInGame inGame = root.GetComponentInChildren<UIInGame>(true);
            GameObject speedButton = Scenes.New("GameSpeedButton", inGame.transform.Find("_panelGO"), typeof(BoxCollider));
            speedButton.layer = LayerMask.NameToLayer("UI");
            inGame.transform.Find("_gameSpeedLabel").SetParent(speedButton.transform, false);

            // NGUI's tap catcher of the play field and the in-game card and consumable buttons are UI
            // colliders; the buttons take their grid's layer when added (NGUITools.AddChild).
            Button(Object.FindObjectOfType<UIClickDetection>().gameObject);
            Button(Prefabs.Slot(typeof(UICardInGameSlot)));
            Button(Prefabs.Slot(typeof(UIConsumableSlot)));
            root.GetComponentInChildren<UITowerControl>(true).transform.Find("_grid").gameObject.layer = LayerMask.NameToLayer("UI");
            root.GetComponentInChildren<UIConsumables>(true).transform.Find("_grid").gameObject.layer = LayerMask.NameToLayer("UI");

            Scenes.Set(managers.GetComponentInChildren<TutorialManager>(true), "_tutorialPrefabs", new List<TutorialInstance>
            {
                BallistaTutorial(),
                BuildTowerTutorial(),
                GameSpeedTutorial(),
                ConsumableTutorial(),
            });
        }

        static void Button(GameObject go)
        {
            if (null == go.GetComponent<Collider>())
            {
                go.AddComponent<BoxCollider>();
            }
            go.layer = LayerMask.NameToLayer("UI");
        }

        /// <summary>Hand, text (with its label), character, mask and spotlight inside the panel, which starts hidden.</summary>
        static void BuildPanel(UITutorialPanel panel)
        {
            Transform panelGO = panel.transform.Find("_panelGO");
            foreach (string part in new[] { "handTextureTF", "textTF", "_characterGO", "_backgroundMask", "_spotlightSprite" })
            {
                panel.transform.Find(part).SetParent(panelGO, false);
            }
            panel.transform.Find("_textLabel").SetParent(panel.textTF, false);
            panel.transform.Find("_handAnimation").SetParent(panel.handTextureTF, false);
            panelGO.gameObject.SetActive(false);
        }

        /// <summary>Map 1 at game start, the player's first battle: an intro, then a ballista built by hand (field, card, card again), then a word of praise.</summary>
        static TutorialInstance BallistaTutorial()
        {
            GameObject go = Prefab("BallistaTutorial");
            MapAndWave(go.AddComponent<BallistaTutorialValidator>(), 1, 0);
            Panel(go, "The chickens are coming for your house! Build towers to hold them off.");
            BuildSteps(go, "Tap a spot beside the road.");
            Panel(go, "Well done! Ballistas shoot every chicken in range.");
            return Register(go);
        }

        /// <summary>Map 1 at wave 2, while fewer than two towers stand: another tower, built the same way.</summary>
        static TutorialInstance BuildTowerTutorial()
        {
            GameObject go = Prefab("BuildTowerTutorial");
            BuildTowerValidation validator = go.AddComponent<BuildTowerValidation>();
            MapAndWave(validator, 1, 2);
            Scenes.Set(validator, "triggerCount", 2);
            BuildSteps(go, "More chickens are coming. Build another tower!");
            return Register(go);
        }

        /// <summary>Map 1 at wave 3, if the speed is unchanged this session: the player taps the speed button, then a closing word.</summary>
        static TutorialInstance GameSpeedTutorial()
        {
            GameObject go = Prefab("GameSpeedTutorial");
            MapAndWave(go.AddComponent<GameSpeedTutorialValidator>(), 1, 3);

            TutorialOnClick click = Click(go, SpeedButtonPath, "Tap here to speed up the battle.");
            click.showSpotlight = true;
            click.timeoutSeconds = 10f;

            TutorialShowPanel done = Panel(go, "Tap it again any time to change the speed.");
            done.showBackgroundMask = false;
            return Register(go);
        }

        /// <summary>Map 2 at wave 1: a free meteor (if the player has none), its button, then the spot it falls on.</summary>
        static TutorialInstance ConsumableTutorial()
        {
            GameObject go = Prefab("ConsumableTutorial");
            MapAndWave(go.AddComponent<ConsumableTutorialValidator>(), 2, 1);
            Click(go, MeteorPath, "Here is a meteor for you. Tap it!").showSpotlight = true;
            Click(go, FieldPath, "Now tap where the chickens are.").showBackgroundMask = false;
            return Register(go);
        }

        static void MapAndWave(StaticMapTutorialValidator validator, int mapId, int wave)
        {
            Scenes.Set(validator, "_mapId", mapId);
            validator._wave = wave;
        }

        /// <summary>A tap on the field (its card tray opens), then on the ballista card twice (preview, then build).</summary>
        static void BuildSteps(GameObject go, string text)
        {
            Click(go, FieldPath, text).showBackgroundMask = false;
            Click(go, BallistaCardPath, "Tap the Ballista card.");
            Click(go, BallistaCardPath, "Tap it again to build it.");
        }

        /// <summary>A text without a hand, hidden after 2 s.</summary>
        static TutorialShowPanel Panel(GameObject go, string text)
        {
            TutorialShowPanel panel = go.AddComponent<TutorialShowPanel>();
            panel.showHand = false;
            panel.text = text;
            panel.autoHidePanelWaitSeconds = 2f;
            return panel;
        }

        /// <summary>The hand on the UI object at path; the step completes when the player clicks it.</summary>
        static TutorialOnClick Click(GameObject go, string path, string text)
        {
            TutorialOnClick click = go.AddComponent<TutorialOnClick>();
            click.targetPath = path;
            click.text = text;
            click.completeTrigger = TutorialTrigger.OnClick;
            click.animationClip = null;
            return click;
        }

        /// <summary>An inactive object, so the scripts added to it don't wake.</summary>
        static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Makes the object an asset (Tutorial/ + name), as a prefab file is.</summary>
        static TutorialInstance Register(GameObject go)
        {
            Resources.Register("Tutorial/" + go.name, go);
            go.SetActive(true);
            return go.GetComponent<TutorialInstance>();
        }
    }
}
