/*
 * Wraps Newtonsoft.Json's JsonConvert with its default settings, turning any object into JSON text
 * and back into an instance of a type chosen at runtime.
 */
using Newtonsoft.Json;
using System;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Serialización JSON (Newtonsoft.Json).
    /// </summary>
    public static class CLS_Json
    {
        public static string SerializeObject(object Value)
        {
            return JsonConvert.SerializeObject(Value);
        }

        /// <summary>
        /// The result is typed object, so callers must cast it to ObjectType themselves.
        /// </summary>
        public static object DeserializeObject(string Json, Type ObjectType)
        {
            return JsonConvert.DeserializeObject(Json, ObjectType);
        }
    }
}
