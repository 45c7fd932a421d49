/// <summary>
/// Gives SpellInfo_Flags bitwise helpers that can be called as extension methods. Has is true when
/// every bit of value is also set in type, so Has(0) is always true and (A|B).Has(A) is true, while
/// Is needs exact equality, so (A|B).Is(A) is false. Add returns type OR value and Remove returns
/// type AND NOT value; neither changes the variable it is called on. If an exception is caught, Has
/// and Is return false, while Add and Remove rethrow it wrapped in an ArgumentException that names
/// the enum type.
/// </summary>
public static class SpellInfo_FlagsExtensions
{
    public static bool Has(this SpellInfo_Flags type, SpellInfo_Flags value)
    {
        try
        {
            return ((type & value) == value);
        }
        catch
        {
            return false;
        }
    }

    public static bool Is(this SpellInfo_Flags type, SpellInfo_Flags value)
    {
        try
        {
            return type == value;
        }
        catch
        {
            return false;
        }
    }

    public static SpellInfo_Flags Add(this SpellInfo_Flags type, SpellInfo_Flags value)
    {
        try
        {
            return type | value;
        }
        catch (System.Exception ex)
        {
            throw new System.ArgumentException(
                string.Format(
                    "Could not append value from enumerated type '{0}'.",
                    typeof(SpellInfo_Flags).Name
                ), ex);
        }
    }

    public static SpellInfo_Flags Remove(this SpellInfo_Flags type, SpellInfo_Flags value)
    {
        try
        {
            return type & ~value;
        }
        catch (System.Exception ex)
        {
            throw new System.ArgumentException(
                string.Format(
                    "Could not remove value from enumerated type '{0}'.",
                    typeof(SpellInfo_Flags).Name
                ), ex);
        }
    }
}
