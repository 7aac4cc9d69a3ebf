/*
 * Integer ids for MessageKit messages, with one numeric block per feature. Observers are
 * registered and messages are posted per id, so each value must stay unique. SceneManager listens
 * on ChangeScene and AddScene and posts the matching Started and Ended ids.
 */
namespace Peldenor.Framework{
	public static class MessageType{
		/// <summary>
		/// Posted with a scene name. ChangeSceneEnded carries true after a load, or false when a
		/// change is refused because another one is running.
		/// </summary>
		public static int ChangeScene = 10;
		public static int ChangeSceneStarted = 11;
		public static int ChangeSceneEnded = 12;

		/// <summary>
		/// AddSceneEnded carries the scene name plus a bool.
		/// </summary>
		public static int AddScene = 13;
		public static int AddSceneStarted = 14;
		public static int AddSceneEnded = 15;

		public static int SetPermissions = 20;

		public static int PlayAudio = 30;
		public static int StopAudio = 31;

		public static int ImageLibraryReady = 40;
		public static int AudioLibraryReady = 41;

		public static int MenuMain = 50;
		public static int MenuPostStory = 51;
		public static int MenuShops = 52;
		public static int MenuProducts = 53;

		public static int OpenExcercise = 60;
		public static int PressNumeric = 61;
		public static int PressBack = 62;

		public static int ShowNumpad = 63;
		public static int HideNumpad = 64;

		public static int CalculatePoints = 65;

		public static int CreatedSphere = 100;
		public static int ChangedSphere = 101;
		public static int CreatedAsset = 102;
		public static int DeleteAsset = 103;
		public static int DeleteSphere = 104;

		public static int SwitchToMoveGizmo = 200;
		public static int SwitchToRotateGizmo = 201;
		public static int SwitchToScaleGizmo = 202;
		public static int ShowTransformGizmos = 203;
	}
}
