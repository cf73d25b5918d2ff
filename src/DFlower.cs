/*
 * Persists one flower count in its own file: construction either creates the file holding 0 or
 * loads the stored count into OVal's start and current values, and SaveData overwrites that file.
 */
using System.Collections.Generic;
using System.IO;
public class DFlower
{
		public DFlower()
		{
		if (!File.Exists(OVal.flowerPath)) {
			List<byte> list = new List<byte>();
			OWriteData.writeInt(list, 0, -1);
			OWriteData.writeFile(list.ToArray(), OVal.flowerPath);
		} else {
			OReadData read = new OReadData(OVal.flowerPath);
			OVal.startOwnFlowerNum = OVal.curentOwnFlowerNum = read.ReadInt();
		}
		}
	public void SaveData(int flowerNum) {
		// Saving only replaces a file that already exists; if it is missing, the count is not
		// written and a message is printed.
		if (File.Exists(OVal.flowerPath)) {
			File.Delete(OVal.flowerPath);
			List<byte> list = new List<byte>();
			OWriteData.writeInt(list, flowerNum, -1);
			OWriteData.writeFile(list.ToArray(), OVal.flowerPath);
		} else {
			OVal.print(OVal.flowerPath + "  不存在");
		}
		}
}
