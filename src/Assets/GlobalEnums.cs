/// <summary>
/// Names four ways to change text case; Normal is the zero value, so it is the default.
/// </summary>
public enum TextTransformType
{
	Normal,
	Capitalize,
	Lowercase,
	Uppercase
}
