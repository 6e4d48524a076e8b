// Stand-in for FullSerializer's fsSerializer: object <-> fsData. The JSON work is handed to
// Newtonsoft.Json with a contract that follows FullSerializer's rules: public instance fields only
// (no properties), [fsProperty] names, enums by name, objects built without running a constructor
// when the type has no parameterless one, dictionaries with struct keys as {"Key","Value"} pairs,
// and "$version" for a versioned [fsObject].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	/// <summary>
	/// Converts objects to and from fsData by handing the JSON work to one Newtonsoft.Json
	/// serializer, which the constructor sets up with the field-only contract resolver below. That
	/// resolver renames fields by [fsProperty], adds a "$version" member that is checked on reading
	/// for a versioned [fsObject], and gives dictionaries with keys that are not text-like the
	/// converter that writes Key/Value pairs. Both Try methods turn any exception into a failed
	/// fsResult instead of throwing.
	/// </summary>
	public class fsSerializer
	{
		private readonly JsonSerializer json;

		public fsSerializer()
		{
			json = new JsonSerializer();
			json.ContractResolver = new FieldContractResolver();
			json.ObjectCreationHandling = ObjectCreationHandling.Replace;
			json.MissingMemberHandling = MissingMemberHandling.Ignore;
			// No type names are written or read. FullSerializer itself writes "$type" when the
			// runtime type differs from the declared one.
			json.TypeNameHandling = TypeNameHandling.None;
			json.DateParseHandling = DateParseHandling.None;
			json.Converters.Add(new StringEnumConverter());
		}

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			try
			{
				data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, json));
				return fsResult.Success;
			}
			catch (Exception ex)
			{
				data = new fsData(null);
				return fsResult.Fail("Serializing " + typeof(T).Name + ": " + ex.Message);
			}
		}

		// A null instance gets a new object; otherwise the data is read into the given one.
		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			if (data == null)
			{
				return fsResult.Fail("No data to deserialize " + typeof(T).Name + " from");
			}
			try
			{
				if (instance == null || typeof(T).IsValueType || data.token.Type != JTokenType.Object)
				{
					instance = data.token.ToObject<T>(json);
				}
				else
				{
					using (JsonReader reader = data.token.CreateReader())
					{
						json.Populate(reader, instance);
					}
				}
				return fsResult.Success;
			}
			catch (Exception ex)
			{
				return fsResult.Fail("Deserializing " + typeof(T).Name + ": " + ex.Message);
			}
		}

		private class FieldContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				fsPropertyAttribute named = member.GetCustomAttribute<fsPropertyAttribute>();
				if (named != null && !string.IsNullOrEmpty(named.Name))
				{
					property.PropertyName = named.Name;
				}
				return property;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				// A class without a parameterless constructor is built without running one.
				if (!objectType.IsValueType && !objectType.IsAbstract && contract.DefaultCreator == null)
				{
					contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				}
				contract.DefaultCreatorNonPublic = false;

				fsObjectAttribute fsObject = objectType.GetCustomAttribute<fsObjectAttribute>();
				if (fsObject != null && !string.IsNullOrEmpty(fsObject.VersionString))
				{
					contract.Properties.Insert(0, new JsonProperty
					{
						PropertyName = "$version",
						PropertyType = typeof(string),
						DeclaringType = objectType,
						ValueProvider = new VersionValueProvider(objectType, fsObject.VersionString),
						Readable = true,
						Writable = true
					});
				}
				return contract;
			}

			protected override JsonContract CreateContract(Type objectType)
			{
				JsonContract contract = base.CreateContract(objectType);
				Type keyType = DictionaryKeyType(objectType);
				if (keyType != null && !IsTextKey(keyType))
				{
					contract.Converter = new KeyValuePairsConverter();
				}
				return contract;
			}
		}

		private static Type DictionaryKeyType(Type type)
		{
			foreach (Type i in type.GetInterfaces().Concat(new[] { type }))
			{
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))
				{
					return i.GetGenericArguments()[0];
				}
			}
			return null;
		}

		// Keys that JSON object names can hold and give back.
		private static bool IsTextKey(Type keyType)
		{
			return keyType == typeof(string) || keyType.IsPrimitive || keyType.IsEnum || keyType == typeof(decimal);
		}

		private class VersionValueProvider : IValueProvider
		{
			private readonly Type type;
			private readonly string version;

			public VersionValueProvider(Type type, string version)
			{
				this.type = type;
				this.version = version;
			}

			public object GetValue(object target)
			{
				return version;
			}

			public void SetValue(object target, object value)
			{
				if ((string) value != version)
				{
					throw new JsonSerializationException(string.Format("{0} is version {1}; the data is version {2} and no previous model reads it", type.Name, version, value));
				}
			}
		}

		// A dictionary whose keys are not text-like is written as [{"Key":..,"Value":..}, ...].
		private class KeyValuePairsConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return DictionaryKeyType(objectType) != null;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteStartArray();
				foreach (DictionaryEntry entry in (IDictionary) value)
				{
					writer.WriteStartObject();
					writer.WritePropertyName("Key");
					serializer.Serialize(writer, entry.Key);
					writer.WritePropertyName("Value");
					serializer.Serialize(writer, entry.Value);
					writer.WriteEndObject();
				}
				writer.WriteEndArray();
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.Null)
				{
					return null;
				}
				Type[] args = objectType.GetInterfaces().Concat(new[] { objectType })
					.First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments();
				Type concrete = objectType.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : objectType;
				IDictionary dictionary = (IDictionary) (existingValue ?? Activator.CreateInstance(concrete));
				foreach (JToken pair in (JArray) token)
				{
					object key = pair["Key"].ToObject(args[0], serializer);
					dictionary[key] = pair["Value"].ToObject(args[1], serializer);
				}
				return dictionary;
			}
		}
	}
}
