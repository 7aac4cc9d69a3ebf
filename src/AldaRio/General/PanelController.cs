using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace AldaRio.General {
/// <summary>
/// Shows or hides its object by fading its CanvasGroup; each Task ends when the fade has ended.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class PanelController : MonoBehaviour {
	[SerializeField] private float fadeDuration = 0.3f;

	public bool IsShown => gameObject.activeSelf;

	public Task ShowPanel() {
		if (!IsShown) {
			GetComponent<CanvasGroup>().alpha = 0f;
			gameObject.SetActive(true);
		}

		return Fade(1f);
	}

	public async Task HidePanel() {
		await Fade(0f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the panel, then waits delayMS before the next one of the sequence may start.
	/// </summary>
	public async Task ShowPanelSequentialy(int delayMS) {
		await ShowPanel();
		await Task.Delay(delayMS);
	}

	private Task Fade(float alpha) {
		var completion = new TaskCompletionSource<bool>();
		GetComponent<CanvasGroup>().DOFade(alpha, fadeDuration).OnComplete(() => completion.SetResult(true));
		return completion.Task;
	}
}
}
