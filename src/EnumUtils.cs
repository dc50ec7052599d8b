/*
 * Converts between enum values and display strings. A value's string is the text of its
 * Description attribute if it has one, or else its member name. GetEnum matches input against
 * every value through GetString and throws if nothing matches, while Parse matches member names
 * through Enum.Parse and falls back to the default value.
 */
using System.ComponentModel;
using System.Reflection;
using System;

public class EnumUtils
{
    public static T GetEnum<T>(string str){
        return  GetEnum<T>(str, StringComparison.Ordinal);
    }
    /// <summary>
    /// T must be an enum type. The first value whose string matches wins: with OrdinalIgnoreCase,
    /// "fire" matches a member described as "Fire".
    /// </summary>
    public static T GetEnum<T>(string str, StringComparison comparisonType)
    {
        Type enumType = typeof(T);

        Array enumValArray = Enum.GetValues(enumType);

        foreach (T val in enumValArray)
        {
            if (GetString(val).Equals(str, comparisonType))
            {
                return val;
            }
        }

        throw new ArgumentException(string.Format(
        "EnumUtils.GetEnum() - {0} has no matching value in enum {1}", str, enumType));
    }
    public static string GetString<T>(T enumVal)
    {
        string enumValueShortName = enumVal.ToString();

        Type typee = enumVal.GetType();

        // The field is found by the ToString name, so enumVal is expected to be a named member.
        MemberInfo memberInfo = typee.GetField(enumValueShortName);

        DescriptionAttribute[] aAttributes = (DescriptionAttribute[])memberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

        if (aAttributes.Length > 0)
            return aAttributes[0].Description;

        return enumValueShortName;
    }

    /// <summary>
    /// 解析字符串为枚举
    /// 如果没有对应的枚举项，返回默认值
    /// </summary>
    /// <typeparam name="T">枚举类名</typeparam>
    /// <param name="str">值字符串</param>
    /// <returns></returns>
    public static T Parse<T>(string str)
    {
        T enumInst;
        try
        {
            enumInst = (T)Enum.Parse(typeof(T), str);
        }
        catch (Exception)
        {
            // A null, empty or unknown string all yield default(T), which for an enum is the value
            // 0.
            enumInst = default(T);
        }
        return enumInst;
    }
}
