using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The parts of the Main scene that the core screens need: the card detail that the card info
    /// panel reveals (its exp bar, counter, stars and stat rows), the main menu's sound and music
    /// buttons, and the settings' sub-panels closed.
    /// </summary>
    public static class Core
    {
        static GameObject _detailPrefab;

        public static void Build(Transform root)
        {
            Scenes.Set(root.GetComponentInChildren<UICardInfo>(true), "_cardDetailPrefab", DetailPrefab());
            Scenes.New("UIMenuSettings", root.GetComponentInChildren<UIMainMenu>(true).transform, typeof(UIMenuSettings));

            // The settings' language list and credits start closed.
            UISettings settings = root.GetComponentInChildren<UISettings>(true);
            settings.transform.Find("_languageGO").gameObject.SetActive(false);
            settings.transform.Find("_creditsGO").gameObject.SetActive(false);
        }

        /// <summary>The card detail prefab (Scene/UICardDetails) with its parts, made once.</summary>
        static GameObject DetailPrefab()
        {
            if (null != _detailPrefab)
            {
                return _detailPrefab;
            }
            GameObject detailPrefab = _detailPrefab = Prefabs.Slot(typeof(UICardDetails));
            UICardDetails detail = detailPrefab.GetComponent<UICardDetails>();
            Scenes.Set(detail, "_expLerper", Scenes.New("ExpLerper", detailPrefab.transform, typeof(UILabel), typeof(LabelIntegerLerper)).GetComponent<LabelIntegerLerper>());
            Scenes.Set(detail, "_fillBar", Scenes.New("FillBar", detailPrefab.transform, typeof(ExpBar)).GetComponent<ExpBar>());
            Scenes.Set(detail, "_starGOList", new List<GameObject>(Scenes.Children(detailPrefab.transform, "Star", 5)));
            Scenes.Set(detail, "_statGOList", new List<GameObject>(Scenes.Children(detailPrefab.transform, "Stat", 3)));
            return detailPrefab;
        }
    }
}
