/// <summary>
/// String constants for temporary type names; each specialized name is the Temp value followed by a
/// type suffix.
/// </summary>
internal static class CoreTempTypeNames
{
	public const string Temp = "DorbevoCoreTemp";
	public const string TempSignedChar = "DorbevoCoreTempSignedChar";
	public const string TempUnsignedChar = "DorbevoCoreTempUnsignedChar";
	public const string TempLong = "DorbevoCoreTempLong";
	public const string TempUnsignedInt = "DorbevoCoreTempUnsignedInt";
	public const string TempUnsignedLong = "DorbevoCoreTempUnsignedLong";
	public const string TempUnsignedShort = "DorbevoCoreTempUnsignedShort";
}
