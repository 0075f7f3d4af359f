/*
 * Singleton marker for the intersection point. Its visual is shown when SetPosition moves it, and
 * it is hidden when block generation starts or the map generator hides. Its local rotation is
 * reset on placement and when a map generation is confirmed.
 */
using UnityEngine;

public class IntersectionPoint : CalriRio.Singleton<IntersectionPoint> {
	[SerializeField] private GameObject _intersectionGO;
	
	private Transform _myTF;

	#region MonoBehaviour
	void OnEnable() {
		_myTF = transform;

		RealityMapper.blockGenerationStartedEvent += Hide;
		RealityMapper.mapGenerationConfirmedEvent += OnConfirmedMapGenerated;
		MapGeneratorController.toggledEvent += OnGeneratorControllerToggled;
	}

	void OnDisable() {
		RealityMapper.blockGenerationStartedEvent -= Hide;
		RealityMapper.mapGenerationConfirmedEvent -= OnConfirmedMapGenerated;
		MapGeneratorController.toggledEvent -= OnGeneratorControllerToggled;
	}
	#endregion MonoBehaviour

	public static void ToggleInstance(bool show) {
		if (s_InstanceExists) s_Instance.Toggle(show);
	}

	public static void SetPosition(Vector3 pos) {
		if (s_InstanceExists) {
			// The marker is shown first, then positioned, with its local rotation zeroed so it
			// stays level with its parent.
			s_Instance.Toggle();
			s_Instance._myTF.position = pos;
			s_Instance._myTF.localRotation = Quaternion.identity;
		}
	}

	private void OnConfirmedMapGenerated(ARPlane dump) {
		_myTF.localRotation = Quaternion.identity;
	}

	private void OnGeneratorControllerToggled(bool isShown) {
		if (isShown == false) Toggle(false);
	}

	private void Hide() {
		Toggle(false);
	}

	public void Toggle(bool show=true) {
		_intersectionGO.SetActive(show);
	}
}
