/*
 * Fires one bullet from each spawn point toward the aim point at the same index. It returns the
 * last bullet spawned, which may be null, and adds no firing particles or warning.
 */
using UnityEngine;

public class MultiRocketMaker : RocketMaker {

    [SerializeField]
    private Transform[] _bulletSpawnTFs;
    [SerializeField]
    private Transform[] _bulletAimTFs;

    public override Transform ShootBullet(float force)
    {
        if (_enemyAimer != null && !_enemyAimer.hasTarget)
            return null;

        var bulletTF = default(Transform);
        for (int i = 0, iMax = _bulletSpawnTFs.Length; i < iMax; i++)
        {
            // The first missing aim transform stops the volley, so the aim array must be at least
            // as long as the spawn array.
            if (_bulletAimTFs[i] == null) break;
            bulletTF = ObjectsGenerator.SpawnLots(_bulletPrefab, _bulletSpawnTFs[i].position);
            if (bulletTF != null)
                ShootBullet(bulletTF, _bulletSpawnTFs[i], _bulletAimTFs[i], force);
        }
        return bulletTF;
    }
}
