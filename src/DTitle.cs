/*
 * Reads the title screen settings from the stream in a fixed order: a discarded version number,
 * the logo flag, the logo and title images, the draw flag, background music, and a count-prefixed
 * list of button indices.
 */
using UnityEngine;

public class DTitle {
	public bool showLogo;
	public bool drawTitle;
	public DFileName logoImage;
	public DFileName titleImage;
	public DMusicItem bgm;
	public DButtonIndex[] buttons;

	public DTitle(OReadData read) {
		read.ReadInt();//title_version
		showLogo = read.ReadBool();
		logoImage = new DFileName(read);
		titleImage = new DFileName(read);
		drawTitle = read.ReadBool();
		bgm = new DMusicItem(read);
		int b_amount = read.ReadInt();
		buttons = new DButtonIndex[b_amount];
		for (int i = 0; i < b_amount; i++) {
			buttons[i] = new DButtonIndex(read);
		}
	}
}
