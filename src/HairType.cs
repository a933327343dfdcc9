/// <summary>
/// Lists the hair styles: ponytail, short and bangs.
/// </summary>
public enum HairType
{
	Ponytail,
	Short,
	Bangs
}
