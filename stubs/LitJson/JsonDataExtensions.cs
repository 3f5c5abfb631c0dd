// Stand-in for the JsonData accessors the game's LitJson had beyond NuGet LitJson 0.19.0: Int, Long, Double, Bool, String, ToEnum<T>(), Contains(key).
// Each reads the value whatever its JSON type (number, numeric string, bool); a JSON null or an unreadable string gives 0 / false / null.
using System;
using System.Globalization;
using LitJson;

public static class JsonDataExtensions
{
    extension(JsonData data)
    {
        public int Int
        {
            get
            {
                if (data == null) return 0;
                switch (data.GetJsonType())
                {
                    case JsonType.Int: return (int)data;
                    case JsonType.Long: return (int)(long)data;
                    case JsonType.Double: return (int)(double)data;
                    case JsonType.Boolean: return (bool)data ? 1 : 0;
                    case JsonType.String: return (int)ParseDouble((string)data);
                }
                return 0;
            }
        }

        public long Long
        {
            get
            {
                if (data == null) return 0L;
                switch (data.GetJsonType())
                {
                    case JsonType.Int: return (int)data;
                    case JsonType.Long: return (long)data;
                    case JsonType.Double: return (long)(double)data;
                    case JsonType.Boolean: return (bool)data ? 1L : 0L;
                    case JsonType.String:
                        {
                            long l;
                            string s = ((string)data).Trim();
                            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)ParseDouble(s);
                        }
                }
                return 0L;
            }
        }

        public double Double
        {
            get
            {
                if (data == null) return 0.0;
                switch (data.GetJsonType())
                {
                    case JsonType.Int: return (int)data;
                    case JsonType.Long: return (long)data;
                    case JsonType.Double: return (double)data;
                    case JsonType.Boolean: return (bool)data ? 1.0 : 0.0;
                    case JsonType.String: return ParseDouble((string)data);
                }
                return 0.0;
            }
        }

        // true, a non-zero number, "true" (any case) or a non-zero numeric string.
        public bool Bool
        {
            get
            {
                if (data == null) return false;
                switch (data.GetJsonType())
                {
                    case JsonType.Boolean: return (bool)data;
                    case JsonType.Int:
                    case JsonType.Long:
                    case JsonType.Double: return data.Double != 0.0;
                    case JsonType.String:
                        {
                            bool b;
                            string s = ((string)data).Trim();
                            return bool.TryParse(s, out b) ? b : ParseDouble(s) != 0.0;
                        }
                }
                return false;
            }
        }

        // The text of a string, a number or a bool; an object or array as JSON text; a JSON null as null.
        public string String
        {
            get
            {
                if (data == null) return null;
                switch (data.GetJsonType())
                {
                    case JsonType.String: return (string)data;
                    case JsonType.Int: return ((int)data).ToString(CultureInfo.InvariantCulture);
                    case JsonType.Long: return ((long)data).ToString(CultureInfo.InvariantCulture);
                    case JsonType.Double: return ((double)data).ToString(CultureInfo.InvariantCulture);
                    case JsonType.Boolean: return (bool)data ? "true" : "false";
                    case JsonType.Object:
                    case JsonType.Array: return data.ToJson();
                }
                return null;
            }
        }

        // A number as the enum's value, a string as a member name (exact case first) or a number.
        public T ToEnum<T>() where T : struct
        {
            if (data != null && data.GetJsonType() == JsonType.String)
            {
                string s = ((string)data).Trim();
                T named;
                if (Enum.TryParse(s, false, out named) || Enum.TryParse(s, true, out named)) return named;
            }
            return (T)Enum.ToObject(typeof(T), data.Long);
        }

        // Whether an object has the key (false for anything but an object).
        public bool Contains(string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key);
        }
    }

    static double ParseDouble(string s)
    {
        double d;
        return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
    }
}
