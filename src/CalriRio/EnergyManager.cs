using System;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
    /// <summary>
    /// Energy (coffee): each game start takes one. Below the maximum one comes back every
    /// REFILL_SECONDS, counted from the saved time of the last refill, so it refills while the game
    /// is closed too. Bought or gifted energy may go above the maximum.
    /// </summary>
    public static class EnergyManager
    {
        public const int BASE_MAX_ENERGY = 20;
        public const int REFILL_SECONDS = 300;

        private const string PREF_ENERGY = "Energy";
        private const string PREF_LAST_REFILL_DATE_TIME = "EnergyLastRefillDateTime";

        public static event UnityAction<bool> shopUIToggledEvent;

        private static int _maxEnergyIncrement;

        /// <summary>
        /// The energy offer of the shop that is not a full refill.
        /// </summary>
        public static int buyEnergiesAmount { get { return BASE_MAX_ENERGY / 2; } }

        public static int maxEnergy { get { return BASE_MAX_ENERGY + _maxEnergyIncrement; } }

        public static int energyCount
        {
            get
            {
                Refill();
                return PlayerPrefs.GetInt(PREF_ENERGY, maxEnergy);
            }
        }

        /// <summary>
        /// Takes one energy for a game start; false when there is none.
        /// </summary>
        public static bool ConsumeEnergy()
        {
            int count = energyCount;
            if (count <= 0)
            {
                return false;
            }
            if (count >= maxEnergy)
            {
                // The refill clock starts when the energy drops below the maximum.
                DateTimeUtils.SetPlayerPrefsToNow(PREF_LAST_REFILL_DATE_TIME);
            }
            PlayerPrefs.SetInt(PREF_ENERGY, count - 1);
            return true;
        }

        public static void AddEnergy(int amount)
        {
            PlayerPrefs.SetInt(PREF_ENERGY, energyCount + amount);
        }

        /// <summary>
        /// Extra maximum energy, from the energy gadget.
        /// </summary>
        public static void SetMaxEnergyIncrement(int increment)
        {
            _maxEnergyIncrement = increment;
        }

        public static void ToggleShopUI(bool doShow = true)
        {
            if (shopUIToggledEvent != null) shopUIToggledEvent(doShow);
        }

        public static void HideShopUI()
        {
            ToggleShopUI(false);
        }

        private static void Refill()
        {
            if (!PlayerPrefs.HasKey(PREF_ENERGY))
            {
                return;
            }
            int count = PlayerPrefs.GetInt(PREF_ENERGY);
            if (count >= maxEnergy)
            {
                return;
            }
            DateTime lastRefill = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_REFILL_DATE_TIME, DateTimeUtils.Now());
            int refills = (int)((DateTimeUtils.Now() - lastRefill).TotalSeconds / REFILL_SECONDS);
            if (refills <= 0)
            {
                return;
            }
            PlayerPrefs.SetInt(PREF_ENERGY, Mathf.Min(maxEnergy, count + refills));
            DateTimeUtils.SetPlayerPrefs(PREF_LAST_REFILL_DATE_TIME, lastRefill.AddSeconds(refills * REFILL_SECONDS));
        }
    }
}
