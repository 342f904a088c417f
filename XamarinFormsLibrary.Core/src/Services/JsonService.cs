/*
 * Wraps Newtonsoft.Json to serialize objects, read one top-level field and deserialize, turning
 * deserialization failures into logged default values.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace XamarinFormsLibrary.Services
{
    public class JsonService
    {
        public string GetValueForLabel(string json, string label)
        {
            // Only a top-level JSON object matches; arrays, scalars or a missing label return
            // null, while malformed text still throws from DeserializeObject. The value is
            // converted to a string, so a number 5 comes back as "5".
            if(JsonConvert.DeserializeObject(json) is JObject obj  && obj.TryGetValue(label, out var valueToken))
            {
                return valueToken.Value<string>();
            }
            return null;
        }

        public string ToJson(object val, JsonSerializerSettings settings = null)
        {
          return JsonConvert.SerializeObject(val, settings);
        }

        /// <summary>
        /// Any deserialization error is logged and defaultValue returned, so callers cannot tell a
        /// failure from JSON that deserializes to that same value.
        /// </summary>
        public T FromJson<T>(string json, T defaultValue = default, JsonSerializerSettings setting = null)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, setting);
            }
            catch(Exception exception)
            {
                LogService.WriteLine($"Err deserialize {nameof(T)} appSettings: {json}; err: {exception}");
                
            }

            return defaultValue;
        }

        public Task<T> FromJsonAssync<T>(string val)      
        {

            // Runs on the thread pool and returns default(T) on failure, with no caller-supplied
            // fallback or settings.
            return Task.Run(()=>
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(val);
                }
                catch (Exception exception)
                {
                    LogService.WriteLine($"Err deserialize {nameof(T)} appSettings: {val}; err: {exception}");

                }

                return default;
            });
            
        }
    }
}
