/// <summary>
/// One font resource path and a font type enum with a single member.
/// </summary>
public class FontConfig
{
	public static readonly string NanumBarunGothicPath = "Font/NanumBarunGothic";
	
}


public enum FontType
{
	NanumGothic,
	

}
