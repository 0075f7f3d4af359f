using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// Multipliers on enemy hp, damage and speed. Enemies stop getting stronger once the wave
    /// difficulty passes EnemyChooser.DIFFICULTY_CAP, so past it the enemies themselves are
    /// buffed in proportion: at twice the cap they have twice the hp and damage.
    /// </summary>
    public static class BuffManager
    {
        private const float MAX_SPEED_BUFF = 1.5f;
        private const float SPEED_BUFF_PER_CAP = 0.1f;

        public static float hpBuff { get; private set; } = 1f;
        public static float damageBuff { get; private set; } = 1f;
        public static float speedBuff { get; private set; } = 1f;

        public static void ResetBuff()
        {
            hpBuff = 1f;
            damageBuff = 1f;
            speedBuff = 1f;
        }

        public static void UpdateBuff(int difficulty)
        {
            float overCap = Mathf.Max(1f, (float)difficulty / EnemyChooser.DIFFICULTY_CAP);
            hpBuff = overCap;
            damageBuff = overCap;
            speedBuff = Mathf.Min(MAX_SPEED_BUFF, 1f + (overCap - 1f) * SPEED_BUFF_PER_CAP);
        }
    }
}
