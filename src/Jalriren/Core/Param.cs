/*
 * Turns a set of named request parameters into either an encoded form body or a URL query string.
 * Both conversions skip null values and expand arrays and lists into one repeated "key[]" entry
 * per element. The dictionary's contents are read each time a conversion runs, so changes made
 * after adding keys still show up.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalriren.Core
{
    public class Param : Dictionary<string, object>
    {
        public Param() : base() { }

        public byte[] data
        {
            get
            {
                // A new form is built on every read of the property, so each read encodes the
                // dictionary as it stands at that moment.
                var form = new UnityEngine.WWWForm();
                foreach (var kv in this)
                {
                    if (kv.Value == null) continue;
                    // Arrays are tested first; any other IList, such as a List<int>, falls through
                    // to the next branch, and both produce the same "key[]" fields.
                    if (kv.Value is Array)
                    {
                        foreach (var v in (Array)kv.Value)
                        {
                            form.AddField(kv.Key + "[]", v.ToString(), Encoding.UTF8);
                        }
                    }
                    else if (kv.Value is System.Collections.IList)
                    {
                        foreach (var v in (System.Collections.IList)kv.Value)
                        {
                            form.AddField(kv.Key + "[]", v.ToString(), Encoding.UTF8);
                        }
                    }
                    else if (kv.Value is int)
                    {
                        // Boxed ints use the AddField(string, int) overload, and all other scalar
                        // values are sent as their ToString text in UTF-8.
                        form.AddField(kv.Key, (int)kv.Value);
                    }
                    else
                    {
                        form.AddField(kv.Key, kv.Value.ToString(), Encoding.UTF8);
                    }
                }

                return form.data;
            }
        }

        public string ToQuery()
        {
            var query = string.Empty;
            // Appends one escaped "key=value" pair, adding an '&' separator only once the query
            // already holds a pair. Null values and values whose text is empty add nothing.
            Action<string, object> add = (key, obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                var val = obj.ToString();
                if (string.IsNullOrEmpty(val))
                {
                    return;
                }

                // Only the value is escaped; the key is written as given, so a space in a value
                // becomes %20.
                val = Uri.EscapeDataString(val);
                if (query.Length > 0)
                {
                    query += '&';
                }
                query += key + '=' + val;
            };

            foreach (var kv in this)
            {
                var key = kv.Key;
                var val = kv.Value;
                // Example: {"id": int[] {1, 2}, "name": "a b"} yields "?id[]=1&id[]=2&name=a%20b",
                // with pairs in the dictionary's enumeration order.
                if (val is Array)
                {
                    foreach (var obj in (Array)val)
                    {
                        add(key + "[]", obj);
                    }
                }
                else if (val is System.Collections.IList)
                {
                    foreach (var obj in (System.Collections.IList)val)
                    {
                        add(key + "[]", obj);
                    }
                }
                else
                {
                    add(key, val);
                }
            }

            // When every value was skipped, or the dictionary is empty, the result is an empty
            // string with no leading '?'.
            return query.Length > 0 ? '?' + query : string.Empty;
        }
    }
}
