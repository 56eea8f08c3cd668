/*
 * Returns every member of an enum type by reflection, either as a typed array or as boxed objects.
 * Both forms throw ArgumentException for a type that is not an enum, then keep only the literal
 * fields, which for an enum are exactly its named members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldenor.Infra.UILogic.Helpers
{
    public static class EnumHelper
    {
        public static T[] GetValues<T>()
        {
            Type enumType = typeof (T);

            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            }

            var enumValues = new List<T>();

            // An enum also has an instance field that holds the value; it is not literal, so this
            // filter drops it.
            var enumFieldInfos = enumType.GetFields().Where(
                field => field.IsLiteral);

            foreach (var enumFieldInfo in enumFieldInfos)
            {
                // Enum members are static, so the argument passed to GetValue is ignored; for
                // LicenseType the result holds Free, Trial and Paid.
                enumValues.Add((T) enumFieldInfo.GetValue(enumType));
            }

            return enumValues.ToArray();
        }

        public static object[] GetValues(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            }

            var values = new List<object>();

            foreach (var literalField in enumType.GetFields().Where(field => field.IsLiteral))
            {
                values.Add(literalField.GetValue(enumType));
            }

            return values.ToArray();
        }
    }
}
