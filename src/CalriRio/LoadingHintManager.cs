namespace CalriRio
{
    /// <summary>
    /// The hints shown while loading; each read of hint picks one at random (a Loading term).
    /// </summary>
    public static class LoadingHintManager
    {
        static readonly string[] HINTS =
        {
            "Build towers along the path to stop the Chickas before they reach your house.",
            "Upgrade and evolve your cards to make your towers stronger.",
            "Walls make enemies stop and attack them. Use them to hold the Chickas in range.",
            "Consumables can turn a lost battle around. Use them in the hardest waves.",
            "Gadgets give your towers extra power. Unlock them with resources.",
            "Clear maps with more stars to earn better rewards.",
        };

        // Its own generator, so hints do not consume the game's seeded random numbers.
        static readonly System.Random _random = new System.Random(0);

        public static string hint
        {
            get { return HINTS[_random.Next(HINTS.Length)]; }
        }
    }
}
