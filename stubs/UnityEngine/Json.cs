// Stand-in for Unity's JsonUtility, through Newtonsoft.Json: public and [SerializeField] fields, no properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Unlike Unity's JsonUtility, field types need no [Serializable] mark, and Newtonsoft
            /// still writes dictionary fields, which Unity skips.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var fields = new List<MemberInfo>();
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    fields.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                     .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, s_settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_settings);
    }
}
