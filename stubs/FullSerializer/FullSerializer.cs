// Stand-in for the parts of FullSerializer that src/FullSerializer lacks and JsonManager calls
// (fsData, fsJsonParser, fsSerializer, fsResult, fsBaseConverter). The JSON work is handed on to
// Newtonsoft.Json with Unity's field rules (public and [SerializeField] fields).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public abstract class fsBaseConverter { }

    public sealed class fsData
    {
        internal readonly JToken token;
        internal fsData(JToken token) => this.token = token;
        public override string ToString() => token.ToString(Formatting.None);
    }

    public static class fsJsonParser
    {
        /// <summary>Throws when the text is not JSON.</summary>
        public static fsData Parse(string input) => new fsData(JToken.Parse(input));
    }

    public struct fsResult
    {
        readonly string error;
        internal fsResult(string error) => this.error = error;
        public bool Succeeded => error == null;

        public fsResult AssertSuccessWithoutWarnings()
        {
            if (!Succeeded) throw new Exception(error);
            return this;
        }
    }

    public class fsSerializer
    {
        readonly JsonSerializer serializer = JsonSerializer.Create(UnityEngine.UnitySerialization.Settings);

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, serializer));
            return new fsResult(null);
        }

        /// <summary>An existing object is filled in place; otherwise a new one is made.</summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            try
            {
                if (instance != null && !typeof(T).IsValueType && data.token is JObject)
                    serializer.Populate(data.token.CreateReader(), instance);
                else instance = data.token.ToObject<T>(serializer);
                return new fsResult(null);
            }
            catch (JsonException e)
            {
                return new fsResult(e.Message);
            }
        }
    }
}
