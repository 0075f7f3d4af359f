using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    /// <summary>
    /// The tutorial content of the Main scene: the shared tutorial panel's parts, the UI targets the
    /// tutorials point at, and the tutorial prefabs TutorialManager runs (each a TutorialInstance
    /// with its validator and its steps in order). Map 1 teaches building (the ballista at the
    /// start, another tower at wave 2 if short of two, the speed button at wave 3); map 2 the
    /// meteor at wave 1. From map 5 with 25 gems the card machine (card shop, advance machine, the
    /// card dragged out); at map 10 the spell caster gadget (side bar, technology, its slot, buy,
    /// OK). The first tap of the ballista tutorial goes to a land hint (TutorialLandClick) over the
    /// top block beside map 1's road. The static tutorial map's own content (StaticMapTutorial,
    /// PanCameraTutorial, TutorialDeckSlotEnabler) needs an authored map and is not here.
    /// </summary>
    public static class Tutorials
    {
        const string SpeedButtonPath = "UI Root/UIInGame/_panelGO/GameSpeedButton";
        const string FieldPath = "UIClickDetection";
        const string RoadSidePath = "Managers/TutorialManager/BallistaTutorial/RoadSideBlock";
        const string BallistaCardPath = "UI Root/UITowerControl/_grid/CardButtons0";
        const string MeteorPath = "UI Root/UIConsumables/_grid/Meteor";
        const string CardShopButtonPath = "UI Root/UIMainMenu/_panelGO/CardShopButton";
        const string AdvanceMachinePath = "UI Root/UICardShop/_panelGO/AdvanceCardMachineButton";
        const string CardPath = "UI Root/UICardMachine/_cardTF";
        const string SideButtonPath = "UI Root/UIMainMenu/_sidePanelHolderGO/SideButton";
        const string TechnologyPath = "UI Root/UIMainMenu/_sidePanelHolderGO/TechnologyButton";
        const string SpellCasterSlotPath = "UI Root/UIGadgets/_gadgetTableGO/GadgetSlotSpell Caster";
        const string UpgradePath = "UI Root/UIGadgets/_upgradeButtonGO";
        const string ConfirmPath = "UI Root/UIMessage/_normalPanelGO/ConfirmButton";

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

            // The menu, shop, gadget and message buttons of those two tutorials, and the machine's card.
            UIMainMenu menu = root.GetComponentInChildren<UIMainMenu>(true);
            Button(CardShopButtonPath, menu.OnCardShopClick);
            Button(SideButtonPath, menu.OnSideButtonClick);
            Button(TechnologyPath, menu.OnTechnologyClick);
            Button(AdvanceMachinePath, root.GetComponentInChildren<UICardShop>(true).OnAdvanceCardMachineShopClick);
            Button(UpgradePath, root.GetComponentInChildren<UIGadgets>(true).OnPurchaseSelectedGadget);
            Button(ConfirmPath, root.GetComponentInChildren<UIMessage>(true).OnConfirmClick);
            Button(Prefabs.Slot(typeof(UIGadgetSlot)));
            root.GetComponentInChildren<UIGadgets>(true).transform.Find("_gadgetTableGO").gameObject.layer = LayerMask.NameToLayer("UI");
            TransformUtils.GetTransformByPath(CardPath).gameObject.layer = LayerMask.NameToLayer("UI");
            // The machine's card waits above it, where a draw drops it from (its hint sees it pulled out below).
            TransformUtils.GetTransformByPath(CardPath).localPosition = new Vector3(-18f, 390f, 58f);

            Scenes.Set(managers.GetComponentInChildren<TutorialManager>(true), "_tutorialPrefabs", new List<TutorialInstance>
            {
                BallistaTutorial(),
                BuildTowerTutorial(),
                GameSpeedTutorial(),
                ConsumableTutorial(),
                CardMachineTutorial(),
                GadgetTutorial(),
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

        /// <summary>The object at path (made if missing) as a UI button: a collider, and NGUI's OnClick sent on to the handler.</summary>
        static void Button(string path, UnityAction onClick)
        {
            int slash = path.LastIndexOf('/');
            Transform target = TransformUtils.GetTransformByPath(path);
            GameObject go = null != target ? target.gameObject : Scenes.New(path.Substring(slash + 1), TransformUtils.GetTransformByPath(path.Substring(0, slash)));
            go.AddComponent<OnClickSender>().onClick = onClick;
            Button(go);
        }

        /// <summary>What NGUI's UIButton does with its On Click list: calls it when the button is clicked.</summary>
        public class OnClickSender : MonoBehaviour
        {
            public UnityAction onClick;

            void OnClick()
            {
                onClick();
            }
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

        /// <summary>Map 1 at game start, the player's first battle: an intro, then a ballista built by hand (the block beside the road, card, card again), then a word of praise.</summary>
        static TutorialInstance BallistaTutorial()
        {
            GameObject go = Prefab("BallistaTutorial");
            MapAndWave(go.AddComponent<BallistaTutorialValidator>(), 1, 0);
            Panel(go, "The chickens are coming for your house! Build towers to hold them off.");
            BuildSteps(go, LandClick(go, "Tap a spot beside the road."));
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
            BuildSteps(go, Click(go, FieldPath, "More chickens are coming. Build another tower!"));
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

        /// <summary>From map 5 with 25 gems: the card shop, the advance machine (25 gems), then the card dragged out, which its hint reports.</summary>
        static TutorialInstance CardMachineTutorial()
        {
            GameObject go = Prefab("CardMachineTutorial");
            go.AddComponent<CardMachineTutorialValidator>();
            Click(go, CardShopButtonPath, "New cards come from the card shop. Tap here!");
            Click(go, AdvanceMachinePath, "Draw a card with 25 gems.");
            TutorialHighlight drag = go.AddComponent<TutorialHighlight>();
            drag.targetPath = CardPath;
            drag.text = "Drag the card down!";
            drag.showBackgroundMask = false;
            drag.completeTrigger = TutorialTrigger.Call;
            // The hint completes the step (a Call) once the card is down past the pull-out limit.
            Scenes.New("CardMachineTutorialHint", go.transform, typeof(CardMachineTutorialHint));
            return Register(go);
        }

        /// <summary>Map 10 at the main menu: the side bar, technology, the spell caster (its price given), buy, OK.</summary>
        static TutorialInstance GadgetTutorial()
        {
            GameObject go = Prefab("GadgetTutorial");
            go.AddComponent<GadgetTutorialValidation>();
            Click(go, SideButtonPath, "Tap here for more.");
            Click(go, TechnologyPath, "Technology is open now. Tap here!");
            Click(go, SpellCasterSlotPath, "Tap the Spell Caster.");
            Click(go, UpgradePath, "Here is what it costs. Get it!");
            Click(go, ConfirmPath, "Tap OK.");
            return Register(go);
        }

        static void MapAndWave(StaticMapTutorialValidator validator, int mapId, int wave)
        {
            Scenes.Set(validator, "_mapId", mapId);
            validator._wave = wave;
        }

        /// <summary>The first tap (on the field or a block: its card tray opens), then on the ballista card twice (preview, then build).</summary>
        static void BuildSteps(GameObject go, TutorialHighlight first)
        {
            first.showBackgroundMask = false;
            Click(go, BallistaCardPath, "Tap the Ballista card.");
            Click(go, BallistaCardPath, "Tap it again to build it.");
        }

        /// <summary>
        /// The hand on the top block beside map 1's road (the map is generated from its id, so the block
        /// is always there): the land hint over it completes the step (a Call) when a tap hits it.
        /// </summary>
        static TutorialHighlight LandClick(GameObject go, string text)
        {
            GameObject land = Scenes.New("RoadSideBlock", go.transform, typeof(BoxCollider), typeof(TutorialLandClick));
            land.transform.localPosition = new Vector3(-3f, 4f, -2.5f);
            // Its top face: a tap that first meets another block does not reach it.
            land.GetComponent<BoxCollider>().size = new Vector3(1f, 0.02f, 1f);
            land.GetComponent<BoxCollider>().center = Vector3.up * 0.5f;
            TutorialHighlight tap = go.AddComponent<TutorialHighlight>();
            tap.targetPath = RoadSidePath;
            tap.text = text;
            tap.completeTrigger = TutorialTrigger.Call;
            return tap;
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
