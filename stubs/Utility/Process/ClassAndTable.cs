// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace TortaVia.Utility.Process
{
    /// <summary>
    /// Turns table rows into objects.
    /// </summary>
    public static class ClassAndTable
    {
        /// <summary>
        /// Makes one <typeparamref name="T"/> per row (any parameterless constructor, public or not) and fills its
        /// public fields and settable properties named by the keys of <paramref name="memberToHeader"/> from the columns
        /// named by the values. Blank cells and absent columns leave the member at its default. A cell that does not
        /// convert to the member's type is added to <paramref name="errors"/> as (row index, column header); the list is
        /// created when null.
        /// </summary>
        public static List<T> DataTableToEntities<T>(DataTable table, Dictionary<string, string> memberToHeader, ref List<KeyValuePair<int, string>> errors)
        {
            errors ??= new List<KeyValuePair<int, string>>();
            var result = new List<T>();
            if (table == null)
            {
                return result;
            }
            var members = new List<(MemberInfo Member, Type Type, string Header)>();
            foreach (KeyValuePair<string, string> pair in memberToHeader)
            {
                if (!table.Columns.Contains(pair.Value))
                {
                    continue;
                }
                FieldInfo field = typeof(T).GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo property = field == null ? typeof(T).GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance) : null;
                if (field == null && (property == null || !property.CanWrite))
                {
                    throw new ArgumentException($"{typeof(T).FullName} has no public field or settable property '{pair.Key}'.", nameof(memberToHeader));
                }
                members.Add(field != null ? (field, field.FieldType, pair.Value) : (property, property.PropertyType, pair.Value));
            }
            for (int row = 0; row < table.Rows.Count; row++)
            {
                T entity = (T)Activator.CreateInstance(typeof(T), true);
                foreach ((MemberInfo member, Type type, string header) in members)
                {
                    object cell = table.Rows[row][header];
                    string text = cell == null || cell == DBNull.Value ? null : Convert.ToString(cell, CultureInfo.InvariantCulture).Trim();
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    object value;
                    try
                    {
                        value = ConvertText(text, Nullable.GetUnderlyingType(type) ?? type);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
                    {
                        errors.Add(new KeyValuePair<int, string>(row, header));
                        continue;
                    }
                    if (member is FieldInfo field)
                    {
                        field.SetValue(entity, value);
                    }
                    else
                    {
                        ((PropertyInfo)member).SetValue(entity, value);
                    }
                }
                result.Add(entity);
            }
            return result;
        }

        private static object ConvertText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
