/// <summary>
/// Where code comes from: user code, custom assemblies or system assemblies.
/// </summary>
enum CodeOrigin
{
	UserCode,
	CustomAssemblyCode,
	SystemAssemblyCode
}
