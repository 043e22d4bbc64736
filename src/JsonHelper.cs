/*
 * Converts objects to and from JSON with two engines. The Newtonsoft helpers swallow failures into
 * empty or default results, while the DataContractJsonSerializer helpers let exceptions through.
 * JsonStructure and JsonCollection assemble JSON by hand from nested dictionaries and lists into a
 * JObject or JArray, then render it without indentation. JsonCollection relies on
 * JsonStructure.BuildJsonObject to build each array element.
 */
namespace DM2WebLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using DM2WebLib.Utils;

    public class JsonHelper
    {
        /// <summary>
        /// Serialize JSON.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeJson(object obj)
        {
            // A null object gives an empty string rather than the text null. A serialization
            // failure is logged at Info and also gives an empty string, so the two cases look the
            // same to callers.
            try
            {
                if (obj != null)
                {
                    return JsonConvert.SerializeObject(obj, Formatting.None);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("SerializeJson", LogUtil.LogLvl.Info, "Failed to serialize object. Exception msg [{0}]", ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// DeSerialize JSON.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T DeSerializeJson<T>(string value)
        {
            // Null input or unparsable text yields default(T): DeSerializeJson<int>("x") returns
            // 0, and a class type returns null. The failing text is written to the log.
            try
            {
                if (value != null)
                {
                    return JsonConvert.DeserializeObject<T>(value);
                }
            }
            catch (Exception ex)
            {
                LogUtil.getLogger().DebugLvl("DeSerializeJson", LogUtil.LogLvl.Info, "Failed to DeSerializeJson object [{0}]. Exception msg [{1}]", value, ex.Message);
            }
            return default(T);
        }

        /// <summary>
        /// Json serialize
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Serialize<T>(T obj)
        {
            // The serializer is chosen by obj's runtime type, so a null obj throws
            // NullReferenceException. Unlike SerializeJson, failures are not caught here.
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(obj.GetType());//Maintains the precision of double & null Values on serialize & deserialize .C#.
            var stream = new MemoryStream();
            serializer.WriteObject(stream, obj);
            // The serializer writes UTF-8, so the bytes are decoded as UTF-8.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// T needs a public parameterless constructor, because a throwaway instance is created only
        /// to obtain its runtime type. The JSON is handed over as UTF-16 (Encoding.Unicode) bytes,
        /// and parse errors propagate to the caller.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            T obj = Activator.CreateInstance<T>();
            MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json));
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(obj.GetType());
            obj = (T)serializer.ReadObject(ms);
            ms.Close();
            return obj;
        }
    }

    /// <summary>
    /// Accumulates objects into one array; two added structures render as [{...},{...}] on a single
    /// line.
    /// </summary>
    internal class JsonCollection
    {
        private JArray rootCollection = new JArray();

        public void AddJsonStructure(Dictionary<string, object> attributes)
        {
            JsonStructure attribute = new JsonStructure();
            JObject item = attribute.BuildJsonObject(attributes);
            rootCollection.Add(item);
        }

        public void AddJsonString(string attributes)
        {
            // The text is inserted as raw JSON without parsing, so it must already be valid JSON.
            // For example, {"a":1} appears verbatim as an array element.
            rootCollection.Add(new JRaw(attributes));
        }

        public override string ToString()
        {
            return rootCollection.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// Holds one root object that AddFields extends property by property and BuildStructure
    /// replaces wholesale.
    /// </summary>
    public class JsonStructure
    {
        private JObject root = new JObject();

        /// <summary>
        /// Building json nodes.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fields"></param>
        public void AddFields(string name, Dictionary<string, object> fields)
        {
            // JObject.Add throws ArgumentException when name is already present, and this applies
            // to both AddFields overloads.
            root.Add(new JProperty(name, BuildJsonObject(fields)));
        }

        /// <summary>
        /// Building json nodes.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddFields(string name, string value)
        {
            root.Add(new JProperty(name, value));
        }

        /// <summary>
        /// Get root json object in string format.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return root.ToString(Formatting.None);
        }

        /// <summary>
        /// Build json object.
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public JObject BuildJsonObject(Dictionary<string, object> attributes)
        {
            // Properties are added in the dictionary's enumeration order.
            JObject item = new JObject();
            foreach (var field in attributes)
            {
                // Types are matched exactly, so a subclass or any other dictionary type falls
                // through to the plain-value branch. A null value throws at GetType.
                if (field.Value.GetType() == typeof(Dictionary<string, string>))
                {
                    Dictionary<string, string> table = (Dictionary<string, string>)field.Value;
                    JObject tableContent = new JObject();
                    foreach (var row in table)
                    {
                        tableContent.Add(new JProperty(row.Key, row.Value));
                    }
                    item.Add(new JProperty(field.Key, tableContent));
                }
                else if (field.Value.GetType() == typeof(Dictionary<string, object>))
                {
                    // Nested Dictionary<string, object> values recurse to any depth.
                    item.Add(new JProperty(field.Key, BuildJsonObject((Dictionary<string, object>)field.Value)));
                }
                else if (field.Value.GetType() == typeof(List<string>))
                {
                    JArray listContent = new JArray();
                    foreach (string value in (List<string>)field.Value)
                    {
                        // Entries are inserted as raw JSON, so a list holding the texts 1 and "a"
                        // renders as [1,"a"]. Plain words must therefore carry their own quotes.
                        listContent.Add(new JRaw(value));
                    }
                    item.Add(new JProperty(field.Key, listContent));
                }
                else
                {
                    // Any other value is handed to JProperty as its content, so numbers, strings
                    // and booleans become JSON values.
                    item.Add(new JProperty(field.Key, field.Value));
                }
            }
            return item;
        }

        public void BuildStructure(Dictionary<string, object> attributes)
        {
            // Replaces the root, discarding anything previously added with AddFields.
            root = BuildJsonObject(attributes);
        }
    }
}
