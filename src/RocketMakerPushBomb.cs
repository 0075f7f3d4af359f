/*
 * Instead of setting a velocity, tweens the bullet for 0.3 s to a point ahead of the turret. The
 * body stays kinematic during the tween, then returns to physics.
 */
using System.Collections;
using UnityEngine;

public class RocketMakerPushBomb : RocketMaker {

    protected override void ShootBullet(Transform bulletTF, Transform turretTF, Transform bulletAimTF, float speed) {
        if (_anim != null) {
            _anim.Play();
        }
        bulletTF.name = _bulletPrefab.name + Random.Range(1, 1000);
        Bullet part = bulletTF.GetComponentInChildren<Bullet>();
        if (part != null) {
            part.damage = _damage;
        }
        if (bulletAimTF != null) {
            var rigidbody = bulletTF.GetComponent<Rigidbody>();
            if (rigidbody != null) {

                // Despite its name, this is a target position: the turret position plus the scaled
                // direction times speed. For example, speed 2 straight ahead gives a point 2
                // scaled units in front.
                Vector3 moveVelocity = _turretTF.position + MapContainer.Scale((bulletAimTF.position - turretTF.position).normalized * speed);
                StartCoroutine(PushBullet(rigidbody, moveVelocity));
            }
            bulletTF.LookAt(bulletAimTF);
        }
    }

    IEnumerator PushBullet(Rigidbody bulletRB, Vector3 pos) {
        bulletRB.isKinematic = true;
        LeanTween.move(bulletRB.gameObject, pos, 0.3f);
        // The wait matches the tween length, so physics resumes only after the move ends.
        yield return new WaitForSeconds(0.3f);
        bulletRB.isKinematic = false;
    }
}
