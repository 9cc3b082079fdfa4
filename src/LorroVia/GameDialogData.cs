namespace LorroVia
{
	/// <summary>
	/// One line of a story dialog: who speaks (side 0 left, 1 right), their name and picture,
	/// the text, and how many seconds it stays before the next.
	/// </summary>
	public class GameDialogData
	{
		public int side;
		public string picAsset;
		public string text;
		public int delayClose;
		public string name;

		public static GameDialogData Create(int side, string picAsset, string text, int delayClose, string name)
		{
			GameDialogData data = new GameDialogData();
			data.side = side;
			data.picAsset = picAsset;
			data.text = text;
			data.delayClose = delayClose;
			data.name = name;
			return data;
		}
	}
}
