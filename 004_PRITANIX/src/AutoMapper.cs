using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Data;

namespace PRITANIX
{
   internal static  class AutoMapper
    {

       /// <summary>
       /// Lazy: rows are read only as the result is enumerated, so the reader must stay open until
       /// then.
       /// </summary>
       public static IEnumerable<T> AutoMap<T>(this IDataReader reader)
       {
           while (reader.Read())
           {
               T _T = (T)Activator.CreateInstance(typeof(T));

               // Reflects over the properties again for every row.
               Dictionary<string, PropertyInfo> props = _T.GetType().GetProperties().ToDictionary(p => p.Name.ToLower());

               // Column and property names match case-insensitively; columns with no matching
               // property are skipped.
               foreach (string col in Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).Select(s => s.ToLower()))
               {
                   if (props.ContainsKey(col))
                   {
                       PropertyInfo p = props[col];
                       object Value = ChangeType(reader[reader.GetOrdinal( p.Name)], p.PropertyType);
                       p.SetValue(_T, Value);
                   }
               }
               yield return _T;
           }
       }
       /// <summary>
       /// Converts a value for a property type; for nullable types DBNull or null becomes null and
       /// other values convert to the underlying type; for other value types DBNull becomes the
       /// type's default (0 for an integer).
       /// </summary>
       public static object ChangeType(object value, Type conversion)
       {
           var t = conversion;

           if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
           {
               if (value == null || value == DBNull.Value)
               {
                   return null;
               }

               t = Nullable.GetUnderlyingType(t);
           }
           if (value == DBNull.Value && t.IsValueType)
           {
               return Activator.CreateInstance(t);
           }
           return Convert.ChangeType(value, t);
       }
    }
}
