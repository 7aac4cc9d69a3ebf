/*
 * FullSerializer wrappers that create a new fsSerializer for each call and assert success without
 * warnings, so any failure or warning throws instead of returning. Deserializing writes into the
 * passed instance and returns it.
 */
using UnityEngine;
using FullSerializer;

namespace Peldenor.Utils{
	public class JsonManager
	{
		public static T DeserializedJson<T>(T deserializedObject, string jsonContents){
			fsData fsData = fsJsonParser.Parse (jsonContents);
			fsSerializer _serializer = new fsSerializer();
			_serializer.TryDeserialize(fsData, ref deserializedObject).AssertSuccessWithoutWarnings();
			return deserializedObject;
		}

		public static string SerializedObject<T>(T objectToSerialize){
			fsSerializer _serializer = new fsSerializer();
			fsData fsSerializedObject;
			_serializer.TrySerialize<T>(objectToSerialize, out fsSerializedObject).AssertSuccessWithoutWarnings();
			return fsSerializedObject.ToString();
		}
	}
}
