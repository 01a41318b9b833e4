/*
 * Sets the assembly signing attributes and exposes the assembly's public key as a string constant.
 * The leading comma and the PublicKey= prefix let the constant be appended directly to an assembly
 * name.
 */
[assembly: System.Reflection.AssemblyKeyName("")]
[assembly: System.Reflection.AssemblyDelaySign(false)]

internal static class PublicKey
{
    /// <summary>
    /// Открытая часть ключа сборки. Используется для интеграции с плагинами.
    /// </summary>
    public const string Key =
        ", PublicKey=0024000004800000940000000602000000240000525341310004000001000100" +
        "2149e33c3b51359ca18da48940659097f34e4ef36bd91fdd65d9e22d4fccf6f24febace453b56" +
        "187a9929bb76462c731a926c39ecad9b61a3354a58bfad1de51dc5652a68c9e5e53f120f3fbb1" +
        "b121faaf4f98848bbea09038f930f2b07339768a2067e9ddab100e79b6cd2ea0a276efa4f65c2" +
        "36efe7aa700bec63556c148c3";
}
