/*
 * Shows, hides and moves the portal of a second enemy spawn location through a single static
 * instance. The portal is hidden when block generation starts or the map generator is hidden, and
 * SetPosition always shows it after moving it.
 */
using UnityEngine;

public class EnemySecondarySpawnPoint : CalriRio.Singleton<EnemySecondarySpawnPoint> {
	[SerializeField] private GameObject _portalGO;
	
	private Transform _myTF;

	public static Vector3 position {
		// Falls back to the world origin when no instance is registered.
		get { return s_InstanceExists ? s_Instance._myTF.position : Vector3.zero; }
	}
	
	#region MonoBehaviour
	void OnEnable() {
		_myTF = transform;

		RealityMapper.blockGenerationStartedEvent += Hide;
		MapGeneratorController.toggledEvent += OnGeneratorControllerToggled;
	}

	void OnDisable() {
		RealityMapper.blockGenerationStartedEvent -= Hide;
		MapGeneratorController.toggledEvent -= OnGeneratorControllerToggled;
	}
	#endregion MonoBehaviour

	public static void ToggleInstance(bool show) {
		if (s_InstanceExists) s_Instance.Toggle(show);
	}
	
	public static void SetPosition(Vector3 pos) {
		if (s_InstanceExists) {
			s_Instance._myTF.position = pos;
			// Only the portal child is toggled, so the transform stays usable while hidden.
			s_Instance.Toggle();
		}
	}
	
	protected void OnGeneratorControllerToggled(bool isShown) {
		if (isShown == false) Toggle(false);
	}
	
	protected void Hide() {
		Toggle(false);
	}
	
	protected void Toggle(bool show=true) {
		_portalGO.SetActive(show);
	}
}
