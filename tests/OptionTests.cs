using Options;
using Xunit;

/// <summary>The conversion options that govern the output, each turned from its default.</summary>
public class OptionTests
{
	private const string Person = "interface Named { String getName(); }\nclass Person implements Named {\n    private String name;\n    private int age = 3;\n" +
		"    public String getName() { return name; }\n    public void setName(String n) { name = n.trim(); }\n    public int getAge() { return age; }\n    void setAge(int age) { this.age = age; }\n" +
		"    public boolean isAdult() { return age >= 18; }\n    void greet(Person other) {\n        other.setName(getName());\n        setAge(other.getAge() + 1);\n    }\n}\n";

	[Fact]
	public void AccessorMethodsBecomePropertiesAndTheirCallsPropertyAccesses()
	{
		Assert.Equal("internal interface Named\n{\n\tstring Name\n\t{\n\t\tget;\n\t}\n}\ninternal class Person : Named\n{\n\tprivate string name;\n\tprivate int age = 3;\n" +
			"\tpublic virtual string Name\n\t{\n\t\tget\n\t\t{\n\t\t\treturn name;\n\t\t}\n\t\tset\n\t\t{\n\t\t\tname = value.Trim();\n\t\t}\n\t}\n" +
			"\tpublic virtual int Age\n\t{\n\t\tget\n\t\t{\n\t\t\treturn age;\n\t\t}\n\t\tinternal set\n\t\t{\n\t\t\tthis.age = value;\n\t\t}\n\t}\n" +
			"\tpublic virtual bool Adult\n\t{\n\t\tget\n\t\t{\n\t\t\treturn age >= 18;\n\t\t}\n\t}\n\tinternal virtual void greet(Person other)\n\t{\n\t\tother.Name = Name;\n\t\tAge = other.Age + 1;\n\t}\n}", Run.Snippet(Person));
		Run.WithSettings(() => ConversionOptions.ConvertMethodsToPropertiesIncludeIsPrefixMethods = false, () => Assert.Contains("\tpublic virtual bool isAdult()\n", Run.Snippet(Person)));
		Run.WithSettings(() => ConversionOptions.ConvertMethodsToProperties = false, () => Assert.Contains("\t\tother.setName(getName());\n", Run.Snippet(Person)));
	}

	[Fact]
	public void APropertyOverAPlainPrivateFieldBecomesAnAutoPropertyWithTheFieldsInitializer()
	{
		Run.WithSettings(() => ConversionOptions.ConvertToAutoPropertiesIfPossible = true, () =>
		{
			string result = Run.Snippet(Person);
			Assert.Contains("\tpublic virtual int Age\n\t{\n\t\tget;\n\t\tinternal set;\n\t} = 3;\n", result);
			Assert.Contains("\t\t\treturn Age >= 18;\n", result);
			Assert.DoesNotContain("int age", result);
			Assert.Contains("\tprivate string name;\n", result);
		});
	}
}
