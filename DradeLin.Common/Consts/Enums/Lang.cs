namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Language of the program that binds a generated query's parameters. Only JAVA, ADODB and CS
    /// write positional "?" markers; the default writes named bind parameters, as this runtime binds them.
    /// Joined spellings: CS (Csharp, DOTNET).
    /// </summary>
    public enum Lang
    {
        /// <summary>Named bind parameters.</summary>
        Default = 0,
        /// <summary>Java.</summary>
        JAVA = 1,
        /// <summary>ADO (COM).</summary>
        ADODB = 2,
        /// <summary>C#.</summary>
        CS = 3
    }
}
