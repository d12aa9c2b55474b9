/*
 * Copies each element of a non-generic list into a LitJson array, in order. The type is set first,
 * so an empty list still yields an empty array.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jalriren.Util
{
    public static class JsonMapperExtension
    {
        public static JsonData ToJsonData(this IList self)
        {
            var sender = new JsonData();
            sender.SetJsonType(JsonType.Array);
            foreach (var value in self)
            {
                sender.Add(value);
            }
            return sender;
        }
    }
}
