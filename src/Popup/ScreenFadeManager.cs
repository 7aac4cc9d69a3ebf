using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    /// <summary>
    /// Covers and uncovers the screen with a full-screen image. The first one persists across scene
    /// loads, so a fade begun before a load is ended after it; later copies remove themselves.
    /// </summary>
    public class ScreenFadeManager : MonoBehaviour
    {
        [SerializeField] private Image fadeImage;
        [SerializeField] private float fadeDuration = 0.5f;

        private static ScreenFadeManager instance;
        public static ScreenFadeManager Instance => instance;

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
            fadeImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// true fades the image in until it covers the screen; false fades it out and hides it.
        /// </summary>
        public Task Fade(bool fadeOut)
        {
            var completion = new TaskCompletionSource<bool>();
            fadeImage.gameObject.SetActive(true);
            fadeImage.DOFade(fadeOut ? 1f : 0f, fadeDuration).OnComplete(() =>
            {
                fadeImage.gameObject.SetActive(fadeOut);
                completion.SetResult(true);
            });
            return completion.Task;
        }
    }
}
