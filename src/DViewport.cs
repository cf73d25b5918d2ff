/*
 * Reads a viewport rectangle after skipping one leading type integer.
 */
using UnityEngine;

public class DViewport {
	public int x;
	public int y;
	public int width;
	public int height;
	public DViewport(OReadData read) {
		read.ReadInt();//type
		x = read.ReadInt();
		y = read.ReadInt();
		width = read.ReadInt();
		height = read.ReadInt();
	}
}
