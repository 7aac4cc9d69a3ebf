using System.Collections.Generic;
using Money;
using Peldenor.Utils;
using UnityEngine;

/// <summary>
/// Keeps the player's game in PlayerPrefs as JSON.
/// </summary>
public static class SaveManager
{
    private const string SAVE_KEY = "Save";

    public static void SaveGame()
    {
        Save save = new Save
        {
            SerializableMoneyBreakdown = Player.GetMoneyBreakdown().ToJson(),
            Stats = Player.Stats,
            Achievements = new List<string>(Player.AchievementNames)
        };

        PlayerPrefs.SetString(SAVE_KEY, JsonManager.SerializedObject(save));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stored save, or null when none has been written.
    /// </summary>
    public static Save LoadGame()
    {
        if (!PlayerPrefs.HasKey(SAVE_KEY))
        {
            return null;
        }

        return JsonManager.DeserializedJson(new Save(), PlayerPrefs.GetString(SAVE_KEY));
    }
}
