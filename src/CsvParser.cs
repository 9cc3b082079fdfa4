/*
 * Turns CSV text into a rectangular string matrix. Each line is split on the delimiter characters
 * and kept in a growable list of rows. The rows are then copied into a grid as wide as the longest
 * row. Quoted fields get no special handling.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

public class CsvParser {
	public CsvParser ()
	{
	}

	/// <summary>
	/// Returns null when the input is null. Each character of the delimiter string splits a field
	/// on its own.
	/// </summary>
	public string[,] Parse(string pswCSVText, string delimiter = ",")
	{
		string[,] matrix = null;

		// Starts with room for 500 lines and grows as needed.
		ArrayList[] alCsv =  new ArrayList[500];
		int MaxColumn = 0;
		int MaxRow = 0;

		if (pswCSVText != null) {
			MemoryStream ms = new MemoryStream (Encoding.UTF8.GetBytes (pswCSVText));
			using(StreamReader r = new StreamReader(ms)) {
				string temp;
				string[] stringArray;
				char[] charArray = delimiter.ToCharArray();
				int c1=0;
				int c2=0;
				while((temp = r.ReadLine()) != null)
				{
					temp = RemoveNewLine(temp);
					// Doubles the row buffer when it fills, e.g. from 500 to 1000 slots when the
					// 501st line arrives.
					if(c1 >= alCsv.Length) Array.Resize(ref alCsv, alCsv.Length * 2);
					alCsv[c1]=new ArrayList();
					stringArray=temp.Split(charArray);
					for(int i=0;i<stringArray.Length;i++)
					{
						
						alCsv[c1].Add(stringArray[i]);
						c2=alCsv[c1].Count;
						if(c2>MaxColumn) MaxColumn=c2;
					}
					c1++;
				}
				ms.Dispose();
				MaxRow=c1;
				
				// Cells past the end of a shorter row stay null; a 2-field row in a 3-column
				// matrix leaves [i,2] null.
				matrix = new string[MaxRow,MaxColumn];
				for(int i=0; i<MaxRow; i++)
				{
					for(int j=0; j<alCsv[i].Count; j++)
					{
						matrix[i,j]=(string)alCsv[i][j];
					}
				}
			}


		}

		return matrix;
	}

	// 입력 string의 줄바꿈 삭제
	private string RemoveNewLine(string a_strSource)
	{
		bool bFindNewLine = false;
		char[] chArrayPair = {'\r','\n'};
		string[] strArrayPair;
		
		strArrayPair = a_strSource.Split(chArrayPair);
		for(int i=0; i<strArrayPair.Length; i++)
		{
			if(!System.String.IsNullOrEmpty(strArrayPair[i]))
			{
				bFindNewLine = true;
				break;
			}
		}
		
		// Keeps only the text before the first CR or LF if any split piece is nonempty. A string
		// made only of line breaks comes back unchanged.
		return bFindNewLine ? strArrayPair[0] : a_strSource;
	}
}
