/*
 * On each physics step, pushes and schedules despawn for every active prop within the sphere
 * collider's radius of this object. The radius is read once in Awake and scaled through
 * MapContainer. The prop list and the static-map flag are taken on each enable, so props are only
 * checked while this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class DestroyProps : MonoBehaviour {
	/////// VARIABLES
	[SerializeField] private float _despawnDelay = 2f;
	[SerializeField] private float _forceAmount = 30f;
	
	private Transform _myTF;
	private bool _staticMap;
	private float _colliderRadius;
	private List<Prop> _props = new List<Prop>();

	/////// UNITY METHODS //////
	private void Awake() {
		_myTF = transform;
		
		var sphereCollider = GetComponent<SphereCollider>();
		if(sphereCollider != null) _colliderRadius = MapContainer.Scale(sphereCollider.radius); 
	}

	private void OnEnable() {
		_staticMap = WorldManager.currentWorldIsInStaticMap;
		_props     = Prop.activePropList;
	}

	private void FixedUpdate() {
		// get all nearby targets
		for (var i = _props.Count - 1; i >= 0; i--) {
            // The scan runs backwards because DestroyProp removes the hit prop from the list
            // during the loop. A null entry ends the whole scan for this step, not just that
            // entry.
            var prop = _props[i];
			if(prop == null) return;
			if(Vector3.Distance(prop.myPosition, transform.position) < _colliderRadius) DestroyProp(prop);
		}
	}
	
	/////// PRIVATE METHODS ///////
	private void DestroyProp(Prop prop) {
        // destroy
        var project = (_myTF.position - prop.myPosition).normalized;
        // The direction runs from the prop toward this object and is normalized, so the force is
        // always _forceAmount long (30 by default).
        var force = project * _forceAmount;
        prop.AddForce(force);
        prop.DelayDespawn(_despawnDelay, _staticMap);
        if(_props.Contains(prop)) _props.Remove(prop);
	}
}
