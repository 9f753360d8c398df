/// <summary>
/// Records an asset file's name, MD5 and length; the name is set once.
/// </summary>
public class AssetFileDes
{
	public AssetFileDes(string fileName,string md5 ,int length)
	{
		this.fileName = fileName;
		this.md5 = md5;
		this.length = length;
	}
	
	public string fileName{ get; private set;}
	public string md5{ get; set;}
	public int length{ get; set;}
}
