/*
 * Asset, creatable from the editor's Assets menu, holding the achievements that are looked up by
 * name.
 */
using UnityEngine;
namespace Achievements
{
	[CreateAssetMenu]
	public class AchievementLibrary : ScriptableObject
	{
		public Achievement[] Achievements;
	}
}
