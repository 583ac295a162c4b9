/*
 * Captures a snapshot of a FilterInfo's parameters, font settings and color and point grids.
 * Parameter objects are copied through their Clone methods. The two-dimensional grids are copied
 * element by element into new arrays, so the snapshot does not share those arrays with the source.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;


#endregion

namespace RenleZa
{
    public class FIHistory
    {
	/// <summary>
	/// The constructor reads this many slots from info for each array, and a null slot in info
	/// stays null here.
	/// </summary>
	public IntParameter[]		intPar = new IntParameter[6];
	public BoolParameter[]		boolPar = new BoolParameter[6];
	public ColorParameter[]		colorPar = new ColorParameter[7];
	public ListParameter[]		listPar = new ListParameter[3];
	public StringParameter[]	stringPar = new StringParameter[1];
	/// <summary>
	/// These defaults last only until the constructor overwrites them from info.
	/// </summary>
	public string			familyName = "Arial";
	public float			emSize = 10;
	public FontStyle		fontStyle;
	public Color[,]			colors;
	public PointF[,]		points;

	public FIHistory(FilterInfo info)
	{
	    for (int i = 0; i < intPar.Length; i++)
		if (info.intPar[i] != null)
		    intPar[i] = info.intPar[i].Clone();

	    for (int i = 0; i < boolPar.Length; i++)
		if (info.boolPar[i] != null)
		    boolPar[i] = info.boolPar[i].Clone();

	    for (int i = 0; i < colorPar.Length; i++)
		if (info.colorPar[i] != null)
		    colorPar[i] = info.colorPar[i].Clone();

	    for (int i = 0; i < listPar.Length; i++)
		if (info.listPar[i] != null)
		    listPar[i] = info.listPar[i].Clone();

	    for (int i = 0; i < stringPar.Length; i++)
		if (info.stringPar[i] != null)
		    stringPar[i] = info.stringPar[i].Clone();

	    familyName = info.familyName;
	    emSize = info.emSize;
	    fontStyle = info.fontStyle;

	    // A null grid in info leaves the field null; otherwise a new array of the same dimensions
	    // receives every element, so a 3x4 grid copies 12 colors.
	    if (info.colors != null)
	    {
		colors = new Color[info.colors.GetLength(0), info.colors.GetLength(1)];

		for (int i = 0; i < colors.GetLength(0); i++)
		    for (int j = 0; j < colors.GetLength(1); j++)
			colors[i, j] = info.colors[i, j];
	    }

	    if (info.points != null)
	    {
		points = new PointF[info.points.GetLength(0), info.points.GetLength(1)];

		for (int i = 0; i < points.GetLength(0); i++)
		    for (int j = 0; j < points.GetLength(1); j++)
			points[i, j] = info.points[i, j];
	    }
	}
    }
}
