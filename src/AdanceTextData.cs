/*
 * Parses a comma-separated text of three integers into type, alignment and click settings.
 */
using System;

public class AdanceTextData
{
	public int type;
	public int alignmentpos;
	public int clickdispose;

	public AdanceTextData(string arc)
	{
		string[] subStr = arc.Split(',');
		// With fewer than three parts, all fields stay 0, and a non-numeric part makes int.Parse
		// throw.
		if (subStr.Length >= 3) {
			type = int.Parse(subStr[0]);
			int align = int.Parse(subStr[1]);
			// Alignment 0 maps to 0 and 1 maps to 2, and any other value leaves 0, so "1,1,0"
			// gives type 1, alignmentpos 2, clickdispose 0.
			if (align == 0) {
				alignmentpos = 0;
			} else if (align == 1) {
				alignmentpos = 2;
			}
			clickdispose = int.Parse(subStr[2]);
		}
	}
}
