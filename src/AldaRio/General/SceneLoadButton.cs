/*
 * Button handler that closes popups, fades the screen out, loads the named scene asynchronously
 * and fades back in, awaiting each step before the next.
 */
using System.Threading.Tasks;
using Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldaRio.General {
public class SceneLoadButton : MonoBehaviour {
	[SerializeField] private string sceneToLoad;

	private void Awake() {
		GetComponent<Button>().onClick.AddListener(LoadScene);
	}

	private void LoadScene() {
		LoadSceneAsync();
	}

	private async Task LoadSceneAsync() {
		PopupManager.ClosePopups();
		await ScreenFadeManager.Instance.Fade(true);
		await SceneManager.LoadSceneAsync(sceneToLoad);
		await ScreenFadeManager.Instance.Fade(false);
	}
}
}
