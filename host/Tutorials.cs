using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The tutorial content of the Main scene: the shared tutorial panel's parts, the in-game speed
    /// button a tutorial points at, and the tutorial prefabs TutorialManager runs (each a
    /// TutorialInstance with its validator and its steps in order).
    /// </summary>
    public static class Tutorials
    {
        const string SpeedButtonPath = "UI Root/UIInGame/_panelGO/GameSpeedButton";

        public static void Build(Transform root, Transform managers)
        {
            BuildPanel(root.GetComponentInChildren<UITutorialPanel>(true));

            // The speed button of the in-game screen (a UI collider), holding the speed label.
            UIInGame inGame = root.GetComponentInChildren<UIInGame>(true);
            GameObject speedButton = Scenes.New("GameSpeedButton", inGame.transform.Find("_panelGO"), typeof(BoxCollider));
            speedButton.layer = LayerMask.NameToLayer("UI");
            inGame.transform.Find("_gameSpeedLabel").SetParent(speedButton.transform, false);

            Scenes.Set(managers.GetComponentInChildren<TutorialManager>(true), "_tutorialPrefabs", new List<TutorialInstance>
            {
                GameSpeedTutorial(),
            });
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

        /// <summary>Map 1 at game start: an intro, then the player taps the speed button, then a closing word.</summary>
        static TutorialInstance GameSpeedTutorial()
        {
            GameObject go = Prefab("GameSpeedTutorial");
            GameSpeedTutorialValidator validator = go.AddComponent<GameSpeedTutorialValidator>();
            Scenes.Set(validator, "_mapId", 1);
            validator._wave = 0;

            TutorialShowPanel intro = go.AddComponent<TutorialShowPanel>();
            intro.showHand = false;
            intro.text = "The chickens are coming for your house! Hold them off.";
            intro.autoHidePanelWaitSeconds = 2f;

            TutorialOnClick click = go.AddComponent<TutorialOnClick>();
            click.targetPath = SpeedButtonPath;
            click.text = "Tap here to speed up the battle.";
            click.completeTrigger = TutorialTrigger.OnClick;
            click.showSpotlight = true;
            click.animationClip = null;
            click.timeoutSeconds = 10f;

            TutorialShowPanel done = go.AddComponent<TutorialShowPanel>();
            done.showHand = false;
            done.showBackgroundMask = false;
            done.text = "Tap it again any time to change the speed.";
            done.autoHidePanelWaitSeconds = 2f;

            return Register(go);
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
