// Stand-in for the helpers of the Suprema BioStar 2 SDK's C# wrapper: structures with their fixed
// arrays allocated, and device times as seconds since 1970-01-01 (the device clock, no zone shift).
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Access
{
    public static class Utilization
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public static T AllocateStructure<T>() where T : struct
        {
            return (T)Allocate(typeof(T));
        }

        public static T[] AllocateStructureArray<T>(int count) where T : struct
        {
            T[] items = new T[count];
            for (int i = 0; i < count; i++) items[i] = AllocateStructure<T>();
            return items;
        }

        private static object Allocate(Type type)
        {
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields())
            {
                MarshalAsAttribute marshalAs = field.GetCustomAttribute<MarshalAsAttribute>();
                if (field.FieldType.IsArray && marshalAs != null)
                {
                    Type element = field.FieldType.GetElementType();
                    Array array = Array.CreateInstance(element, marshalAs.SizeConst);
                    if (IsStructure(element))
                        for (int i = 0; i < array.Length; i++) array.SetValue(Allocate(element), i);
                    field.SetValue(value, array);
                }
                else if (IsStructure(field.FieldType))
                {
                    field.SetValue(value, Allocate(field.FieldType));
                }
            }
            return value;
        }

        private static bool IsStructure(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type != typeof(IntPtr);
        }

        public static double ConvertToUnixTimestamp(DateTime date)
        {
            return Math.Floor((date - Epoch).TotalSeconds);
        }

        public static DateTime ConvertFromUnixTimestamp(double timestamp)
        {
            return Epoch.AddSeconds(timestamp);
        }
    }

    public static class BiostarCommon
    {
        public static double ConvertToUnixTimestamp(DateTime date)
        {
            return Utilization.ConvertToUnixTimestamp(date);
        }
    }
}
