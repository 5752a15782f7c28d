// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's JSON rules over Newtonsoft.Json (public and [SerializeField] fields, no properties, enums as numbers)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// One shared Newtonsoft serializer does all the work; its resolver takes fields from
    /// Serialization.SerializedFields and sends UnityEngine.Object fields, and their array or list
    /// items, through ObjectReferenceConverter.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringWriter text = new StringWriter();
            using (JsonTextWriter writer = new JsonTextWriter(text))
            {
                if (prettyPrint)
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                }
                Serializer.Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrEmpty(json))
            {
                throw new ArgumentException("JSON parse error: The document is empty.");
            }
            if (type.IsValueType)
            {
                return Serializer.Deserialize(new StringReader(json), type);
            }
            object result = Serialization.New(type);
            Serializer.Populate(new StringReader(json), result);
            return result;
        }

        // 書いてあるフィールドだけを上書きする
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            Serializer.Populate(new StringReader(json), objectToOverwrite);
        }

        private static JsonSerializer serializer;

        internal static JsonSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.ContractResolver = new UnityContractResolver();
                    settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    settings.ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor;
                    settings.DateParseHandling = DateParseHandling.None;
                    settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    serializer = JsonSerializer.Create(settings);
                }
                return serializer;
            }
        }
    }

    // Unity の規則でフィールドだけを読み書きする
    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return new List<MemberInfo>(Serialization.SerializedFields(objectType));
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            FieldInfo field = (FieldInfo)member;
            property.PropertyName = field.Name;
            property.Readable = true;
            property.Writable = true;
            property.Ignored = false;
            property.ValueProvider = new UnityFieldValueProvider(field);
            Type t = field.FieldType;
            if (typeof(Object).IsAssignableFrom(t))
            {
                property.Converter = ObjectReferenceConverter.Instance;
            }
            else if ((t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                || (Serialization.IsList(t) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0])))
            {
                property.ItemConverter = ObjectReferenceConverter.Instance;
            }
            return property;
        }

        // 引数なしのコンストラクタがなければ、コンストラクタを走らせずに作る
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract
                && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }

    // Unity は null の文字列を ""、null の配列とリストを [] と書く
    internal sealed class UnityFieldValueProvider : IValueProvider
    {
        private readonly FieldInfo field;

        internal UnityFieldValueProvider(FieldInfo field)
        {
            this.field = field;
        }

        public object GetValue(object target)
        {
            object value = field.GetValue(target);
            if (value != null)
            {
                return value;
            }
            Type t = field.FieldType;
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (Serialization.IsList(t))
            {
                return Activator.CreateInstance(t);
            }
            return null;
        }

        public void SetValue(object target, object value)
        {
            field.SetValue(target, value);
        }
    }

    // UnityEngine.Object への参照: 画像や音などの資源は名前 (空の代わりもの)、
    // プレハブの中のオブジェクトとコンポーネントはプレハブの根からの道筋、ScriptableObject と TextAsset は Resources の道筋
    internal sealed class ObjectReferenceConverter : JsonConverter
    {
        internal static readonly ObjectReferenceConverter Instance = new ObjectReferenceConverter();

        public override bool CanConvert(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Unlike Unity, which writes every object reference as its instanceID, art assets are
        /// written by name here; ReadJson below accepts only a name or path string, so an
        /// instanceID object reads back as null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Object o = value as Object;
            if (Object.IsNull(o))
            {
                writer.WriteNull();
            }
            else if (Art.IsArt(o.GetType()))
            {
                writer.WriteValue(o.name);
            }
            else
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(o.GetInstanceID());
                writer.WriteEndObject();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            return Resolve(token, objectType);
        }

        internal static Object Resolve(JToken token, Type type)
        {
            if (token == null || token.Type != JTokenType.String)
            {
                return null;
            }
            string key = (string)token;
            if (Art.IsArt(type))
            {
                return key.Length == 0 ? null : Art.Get(type, key);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return PrefabLoader.ResolvePath(key, type);
            }
            return key.Length == 0 ? null : Resources.Load(key, type);
        }
    }
}
