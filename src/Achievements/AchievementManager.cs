/*
 * Unlocks the achievements in the library once the player's stats hold at least each one's
 * RequiredCount evaluations of its event type. Each unlocked name is recorded in
 * Player.AchievementNames and announced in a small localised popup. One instance is reached
 * through Instance: Awake stores it, and the getter searches the scene if none is stored.
 */
using Peldenor.Localisation;
using Popup;
using UnityEngine;

namespace Achievements
{
    public class AchievementManager : MonoBehaviour
    {
        [SerializeField] private AchievementLibrary achievementLibrary;

        private static AchievementManager instance;
        public static AchievementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // The search covers callers that come before any Awake or after the stored
                    // instance was destroyed; Instance stays null when no AchievementManager
                    // exists.
                    instance = FindFirstObjectByType<AchievementManager>();
                }

                return instance;
            }
        }

        private void Awake()
        {
            // A later Awake replaces the stored instance, so the newest manager is the one
            // Instance returns.
            instance = this;
        }

        /// <summary>
        /// Unlocks every achievement whose rule the player's stats now meet and that the player does
        /// not have yet, and announces each in a small popup.
        /// </summary>
        public void CheckAchievements()
        {
            foreach (Achievement achievement in achievementLibrary.Achievements)
            {
                // Owned names are skipped, so calling this after each evaluation announces an
                // achievement once: with RequiredCount 3, it unlocks on the first call after the
                // count reaches 3.
                if (Player.AchievementNames.Contains(achievement.Name) ||
                    Player.Stats.GetEvaluationCount(achievement.EventType) < achievement.RequiredCount)
                {
                    continue;
                }

                Player.AchievementNames.Add(achievement.Name);
                PopupManager.ShowPopup(GetAchievementInfo(achievement));
            }
        }

        private static PopupCreateInfo GetAchievementInfo(Achievement achievement)
        {
            PopupContent iconContent = new PopupContent();
            iconContent.ContentType = PopupContentType.IMAGE;
            iconContent.Image = achievement.Icon;
            iconContent.Color = Color.white;

            PopupContent nameContent = new PopupContent();
            nameContent.ContentType = PopupContentType.TEXT;
            nameContent.Text = LocalisationManager.T(achievement.Name);

            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.SMALL;
            info.Title = LocalisationManager.T("Achievement unlocked!");
            info.Content = new PopupContent[] {iconContent, nameContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("OK")
            };

            return info;
        }
    }
}
