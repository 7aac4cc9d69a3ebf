/*
 * Builds one UI entry for each achievement the player holds. Each name in Player.AchievementNames
 * is matched against the library, a prefab instance is spawned under the parent, and its icon and
 * label are filled in. A copy of the last shown list lets repeated calls return early when nothing
 * changed. Every spawned entry is queued so that the next rebuild destroys the old ones first.
 * Names with no library entry are skipped.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Achievements
{
    public class AchievementPresentationManager : MonoBehaviour
    {
        [SerializeField] private GameObject achievementPrefab;
        [SerializeField] private Transform achievementParent;
        [SerializeField] private AchievementLibrary achievementLibrary;

        /// <summary>
        /// Holds each spawned container until the next rebuild destroys it.
        /// </summary>
        private readonly Queue<GameObject> achievementContainers = new Queue<GameObject>();

        private List<string> currentAchievementNames = new List<string>();

        public void ShowPlayerAchievements()
        {
            ShowAchievements(Player.AchievementNames);
        }

        private void ShowAchievements(List<string> newAchievementNames)
        {
            if (AreListsEqual(currentAchievementNames, newAchievementNames))
            {
                return; // No need to update
            }

            // Copies the names instead of keeping a reference to the caller's list. If that same
            // list were later changed in place, the comparison above would still see a difference.
            currentAchievementNames.Clear();
            currentAchievementNames.AddRange(newAchievementNames);
            
            ClearAchievements();

            foreach (string achievementName in newAchievementNames)
            {
                Achievement? achievement = GetAchievementByName(achievementName);
                
                if (achievement != null)
                {
                    GameObject newAchievementContainer = Instantiate(achievementPrefab, achievementParent);
                    achievementContainers.Enqueue(newAchievementContainer);

                    // GetComponentsInChildren includes the container itself, so index 1 is the
                    // second Image found; the prefab needs at least two Images.
                    Image icon = newAchievementContainer.GetComponentsInChildren<Image>()[1];
                    TMP_Text label = newAchievementContainer.GetComponentInChildren<TMP_Text>();
                    
                    icon.sprite = achievement.Value.Icon;
                    icon.preserveAspect = true;
                    label.text = achievement.Value.Name;
                }
            }
        }

        private void ClearAchievements()
        {
            while (achievementContainers.Count > 0)
            {
                GameObject achievementContainer = achievementContainers.Dequeue();

                // Unity's null check is also true for objects already destroyed, for example along
                // with their scene, so those are skipped.
                if(achievementContainer != null)
                    Destroy(achievementContainer);
            }
        }

        /// <summary>
        /// Linear scan that returns the first exact, case-sensitive match, so duplicate names
        /// resolve to the earliest entry; null when none match.
        /// </summary>
        private Achievement? GetAchievementByName(string name)
        {
            foreach (Achievement achievement in achievementLibrary.Achievements)
            {
                if (achievement.Name == name)
                {
                    return achievement;
                }
            }

            return null;
        }

        /// <summary>
        /// Order matters: ["A","B"] against ["B","A"] returns false and causes a full rebuild.
        /// </summary>
        private bool AreListsEqual(List<string> listA, List<string> listB)
        {
            if (listA.Count != listB.Count)
            {
                return false; // Lists have different lengths
            }

            for (int i = 0; i < listA.Count; i++)
            {
                if (listA[i] != listB[i])
                {
                    return false; // Elements in the same position are different
                }
            }

            return true; // Lists are equal
        }
    }
}
