/*
 * Shows the controllers of a tagged panel after hiding every controller that is currently shown.
 * Initialize flattens all panels' controllers into one list without duplicates or nulls. Both open
 * methods hide that list in parallel and then show the matching panel's controllers.
 * OpenPanelAsync shows them all at once, while OpenPanelsSequentialy awaits them one by one. The
 * isLerping flag makes any open call that arrives mid-transition return without doing anything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace AldaRio.General {
public class PanelManager : MonoBehaviour {
	[SerializeField] private PanelInfo[] panels;

	private PanelController[] allPanelControllers;
	private bool isLerping;
	private static PanelManager instance;

	/// <summary>
	/// Lazily finds the scene's PanelManager and initializes it when the property is read before
	/// that object's Awake has run.
	/// </summary>
	public static PanelManager Instance {
		get {
			if (instance == null) {
				instance = FindFirstObjectByType<PanelManager>();
				instance.Initialize();
			}

			return instance;
		}
	}

	private void Awake() {
		Initialize();
	}

	private void Initialize() {
		var allControllersList = new List<PanelController>();
		for (int i = 0; i < panels.Length; i++) {
			var panelInfo = panels[i];
			for (int j = 0; j < panelInfo.PanelControllers.Length; j++) {
				// A controller shared by several panels is kept only once, so the hide pass calls
				// HidePanel on it a single time.
				if (!allControllersList.Contains(panelInfo.PanelControllers[j]) &&
					panelInfo.PanelControllers[j] != null) {
					allControllersList.Add(panelInfo.PanelControllers[j]);
				}
			}
		}

		allPanelControllers = allControllersList.ToArray();

		instance = this;
	}

	public void OpenPanel(PanelTag panelTag) {
		OpenPanelAsync(panelTag);
	}

	public async Task OpenPanelsSequentialy(PanelTag panelTag, int delayMS = 1000) {
		if (isLerping) return;
		isLerping = true;

		var tasks = new List<Task>();
		for (int i = 0; i < allPanelControllers.Length; i++) {
			if (allPanelControllers[i].IsShown) {
				tasks.Add(allPanelControllers[i].HidePanel());
			}
		}

		await Task.WhenAll(tasks);

		// Every PanelInfo with a matching tag contributes. Each controller is awaited before the
		// next starts, and each receives delayMS.
		for (int i = 0; i < panels.Length; i++) {
			if (panels[i].PanelTag == panelTag) {
				var panel = panels[i];
				for (int j = 0; j < panel.PanelControllers.Length; j++) {
					// Unassigned slots are skipped, as in Initialize.
					if (panel.PanelControllers[j] != null) await panel.PanelControllers[j].ShowPanelSequentialy(delayMS);
				}
			}
		}

		isLerping = false;
	}

	public async Task OpenPanelAsync(PanelTag panelTag) {
		if (isLerping) return;
		isLerping = true;

		var asyncTasks = new List<Task>();

		for (int i = 0; i < allPanelControllers.Length; i++) {
			if (allPanelControllers[i].IsShown) {
				asyncTasks.Add(allPanelControllers[i].HidePanel());
			}
		}

		await Task.WhenAll(asyncTasks);
		asyncTasks.Clear();

		for (int i = 0; i < panels.Length; i++) {
			if (panels[i].PanelTag == panelTag) {
				var panel = panels[i];
				for (int j = 0; j < panel.PanelControllers.Length; j++) {
					if (panel.PanelControllers[j] != null) asyncTasks.Add(panel.PanelControllers[j].ShowPanel());
				}
			}
		}

		await Task.WhenAll(asyncTasks);
		isLerping = false;
	}
}
}
