using System;
using DG.Tweening;
using UnityEngine;

namespace BTH.Tools
{
    /// <summary>
    /// Fades a CanvasGroup over the screen; each call returns the length of its fade in seconds.
    /// </summary>
    public class FadeCanvasGroupUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private float fadeDuration = 0.5f;

        /// <summary>
        /// Covers the screen; while it covers, the group takes the pointer's input.
        /// </summary>
        public float FadeIn()
        {
            canvasGroup.blocksRaycasts = true;
            canvasGroup.DOFade(1f, fadeDuration);
            return fadeDuration;
        }

        public float FadeOut(Action callback)
        {
            canvasGroup.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                canvasGroup.blocksRaycasts = false;
                callback?.Invoke();
            });
            return fadeDuration;
        }
    }
}
