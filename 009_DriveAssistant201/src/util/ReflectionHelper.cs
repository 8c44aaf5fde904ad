using System;
using System.Collections.Generic;
using System.Reflection;

namespace DriveAssistant_2_0_1.util
{
    /// <summary>
    /// Flattens the public instance fields of a message object into dotted keys, e.g.
    /// "system.rcout.0.middlepos" (array elements by their index), and sets a value by such a key.
    /// </summary>
    public class ReflectionHelper
    {
        /// <summary>
        /// Every number field below obj, keyed by its path; an empty prefix gives keys without a
        /// leading dot.
        /// </summary>
        public static Dictionary<string, long> analyse(string prefix, object obj)
        {
            Dictionary<string, long> result = new Dictionary<string, long>();
            analyse(prefix, obj, result);
            return result;
        }

        /// <summary>analyse, adding to result</summary>
        public static void analyse(string prefix, object obj, Dictionary<string, long> result)
        {
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                add(prefix == "" ? field.Name : prefix + "." + field.Name, field.GetValue(obj), result);
            }
        }

        private static void add(string key, object value, Dictionary<string, long> result)
        {
            if (value == null || value is string)
            {
                return;
            }
            if (isNumber(value.GetType()))
            {
                result[key] = Convert.ToInt64(value);
            }
            else if (value is Array)
            {
                Array array = (Array)value;
                for (int i = 0; i < array.Length; i++)
                {
                    add(key + "." + i, array.GetValue(i), result);
                }
            }
            else
            {
                analyse(key, value, result);
            }
        }

        private static bool isNumber(Type type)
        {
            return type.IsPrimitive || type.IsEnum;
        }

        /// <summary>
        /// Sets the number field that key names below obj; false if there is no such field.
        /// </summary>
        public static bool setAttribute(string key, long value, object obj)
        {
            try
            {
                string[] parts = key.Split('.');
                object target = obj;
                for (int i = 0; i < parts.Length; i++)
                {
                    bool last = i == parts.Length - 1;
                    if (target is Array)
                    {
                        Array array = (Array)target;
                        int index = Convert.ToInt32(parts[i]);
                        Type elementType = array.GetType().GetElementType();
                        if (last)
                        {
                            if (!isNumber(elementType))
                            {
                                return false;
                            }
                            array.SetValue(toType(value, elementType), index);
                            return true;
                        }
                        target = array.GetValue(index);
                    }
                    else
                    {
                        FieldInfo field = target.GetType().GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
                        if (field == null)
                        {
                            return false;
                        }
                        if (last)
                        {
                            if (!isNumber(field.FieldType))
                            {
                                return false;
                            }
                            field.SetValue(target, toType(value, field.FieldType));
                            return true;
                        }
                        target = field.GetValue(target);
                    }
                    if (target == null)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static object toType(long value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            return Convert.ChangeType(value, type);
        }
    }
}
