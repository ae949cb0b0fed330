using System.Linq;

/// <summary>
/// The symbol table of the conversion: what the recording phases found in every file, asked
/// by name.
/// </summary>
internal sealed class _g2670
{
	/// <summary>The table of the conversion under way.</summary>
	public static _g2670 Copyright_LorriVik_g2621 { get; } = new();

	/// <summary>The name is a field of a type, or a parameter or local of a method, of the conversion.</summary>
	public bool _g1925(string name)
	{
		return ConversionContext.AllTypes.Any(t => t.FieldTypes.ContainsKey(name) || t.Methods.Any(m => m.Locals.ContainsKey(name)));
	}
}
